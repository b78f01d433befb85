/*
 * Handler signature taking the sender and the firmware update event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvFirmwareUpdateEventHandler(object sender, _DKSNet_DongleEvents_OnRecvFirmwareUpdateEvent e);
}
