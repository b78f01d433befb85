/*
 * Handler signature taking the sender and the OnRecv52 event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecv52EventHandler(object sender, _DKSNet_DongleEvents_OnRecv52Event e);
}
