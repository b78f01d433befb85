/*
 * Handler signature taking the sender and the OnRecv54 event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecv54EventHandler(object sender, _DKSNet_DongleEvents_OnRecv54Event e);
}
