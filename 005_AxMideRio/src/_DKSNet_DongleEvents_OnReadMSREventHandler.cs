/*
 * Handler signature taking the sender and the MSR read event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnReadMSREventHandler(object sender, _DKSNet_DongleEvents_OnReadMSREvent e);
}
