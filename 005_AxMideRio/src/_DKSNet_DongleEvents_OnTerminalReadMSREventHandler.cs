/*
 * Handler signature taking the sender and the terminal MSR read event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnTerminalReadMSREventHandler(object sender, _DKSNet_DongleEvents_OnTerminalReadMSREvent e);
}
