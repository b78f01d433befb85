/*
 * Handler signature taking the sender and the OnRecv51 event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecv51EventHandler(object sender, _DKSNet_DongleEvents_OnRecv51Event e);
}
