/*
 * Handler signature taking the sender and the OnRecvF2 event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvF2EventHandler(object sender, _DKSNet_DongleEvents_OnRecvF2Event e);
}
