/*
 * Handler signature taking the sender and the encrypted reader card event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderCardEventHandler(object sender, _DKSNet_DongleEvents_OnRecvEncReaderCardEvent e);
}
