/*
 * Handler signature taking the sender and the OnRecvF0 event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvF0EventHandler(object sender, _DKSNet_DongleEvents_OnRecvF0Event e);
}
