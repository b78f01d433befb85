/*
 * Holds the data and reader strings from the cash IC callback, stored as given.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvEncReaderCashICEvent
    {
        public string data;
        public string reader;

        public _DKSNet_DongleEvents_OnRecvEncReaderCashICEvent(string data, string reader)
        {
            this.data = data;
            this.reader = reader;
        }
    }
}
