/*
 * Handler signature taking the sender and the OnRecvF3 event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvF3EventHandler(object sender, _DKSNet_DongleEvents_OnRecvF3Event e);
}
