/*
 * Handler signature taking the sender and the sign data event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvSignDataEventHandler(object sender, _DKSNet_DongleEvents_OnRecvSignDataEvent e);
}
