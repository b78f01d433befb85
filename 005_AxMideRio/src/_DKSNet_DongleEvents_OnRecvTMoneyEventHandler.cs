/*
 * Handler signature taking the sender and the TMoney event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvTMoneyEventHandler(object sender, _DKSNet_DongleEvents_OnRecvTMoneyEvent e);
}
