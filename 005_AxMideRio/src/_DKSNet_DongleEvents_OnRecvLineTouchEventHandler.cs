/*
 * Handler signature taking the sender and the line touch event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvLineTouchEventHandler(object sender, _DKSNet_DongleEvents_OnRecvLineTouchEvent e);
}
