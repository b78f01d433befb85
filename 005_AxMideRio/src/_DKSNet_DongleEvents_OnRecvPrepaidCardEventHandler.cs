/*
 * Handler signature taking the sender and the prepaid card event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvPrepaidCardEventHandler(object sender, _DKSNet_DongleEvents_OnRecvPrepaidCardEvent e);
}
