/*
 * Handler signature taking the sender and the PIN data event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvPinDataEventHandler(object sender, _DKSNet_DongleEvents_OnRecvPinDataEvent e);
}
