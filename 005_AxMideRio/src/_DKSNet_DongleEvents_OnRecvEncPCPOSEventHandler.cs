/*
 * Handler signature taking the sender and the PCPOS event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvEncPCPOSEventHandler(object sender, _DKSNet_DongleEvents_OnRecvEncPCPOSEvent e);
}
