/*
 * Holds the card kind and bank account strings from the card kind callback, assigned in that
 * order.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvEncReaderCardKindEvent
    {
        public string cardKind;
        public string bankAccount;

        public _DKSNet_DongleEvents_OnRecvEncReaderCardKindEvent(string cardKind, string bankAccount)
        {
            this.cardKind = cardKind;
            this.bankAccount = bankAccount;
        }
    }
}
