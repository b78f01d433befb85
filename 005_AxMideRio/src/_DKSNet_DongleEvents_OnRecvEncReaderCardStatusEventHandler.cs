/*
 * Handler signature taking the sender and the card status event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderCardStatusEventHandler(object sender, _DKSNet_DongleEvents_OnRecvEncReaderCardStatusEvent e);
}
