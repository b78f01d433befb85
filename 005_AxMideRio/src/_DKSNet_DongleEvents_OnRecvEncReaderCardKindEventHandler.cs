/*
 * Handler signature taking the sender and the card kind event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderCardKindEventHandler(object sender, _DKSNet_DongleEvents_OnRecvEncReaderCardKindEvent e);
}
