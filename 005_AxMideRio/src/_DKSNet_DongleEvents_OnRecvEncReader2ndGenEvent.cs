/*
 * Holds the result code and print data strings from the second-generation reader callback, in
 * constructor order.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvEncReader2ndGenEvent
    {
        public string resCode;
        public string printData;

        public _DKSNet_DongleEvents_OnRecvEncReader2ndGenEvent(string resCode, string printData)
        {
            this.resCode = resCode;
            this.printData = printData;
        }
    }
}
