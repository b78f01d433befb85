/*
 * Handler signature taking the sender and the cash IC event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvEncReaderCashICEventHandler(object sender, _DKSNet_DongleEvents_OnRecvEncReaderCashICEvent e);
}
