/*
 * Handler signature taking the sender and the encrypted reader event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderEventHandler(object sender, _DKSNet_DongleEvents_OnRecvEncReaderEvent e);
}
