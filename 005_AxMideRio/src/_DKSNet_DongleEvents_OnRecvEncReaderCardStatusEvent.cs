/*
 * Holds the result code and data strings from the card status callback; both are assigned
 * unchanged.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvEncReaderCardStatusEvent
    {
        public string resCode;
        public string data;

        public _DKSNet_DongleEvents_OnRecvEncReaderCardStatusEvent(string resCode, string data)
        {
            this.resCode = resCode;
            this.data = data;
        }
    }
}
