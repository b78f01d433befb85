/*
 * Holds the card number string passed by the MSR read callback.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnReadMSREvent
    {
        public string cardnum;

        public _DKSNet_DongleEvents_OnReadMSREvent(string cardnum)
        {
            this.cardnum = cardnum;
        }
    }
}
