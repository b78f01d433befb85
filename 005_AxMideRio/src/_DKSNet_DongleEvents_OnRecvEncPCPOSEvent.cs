/*
 * Holds the error code, the data string and a separately supplied length from the PCPOS callback;
 * dataLen is not derived from data.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvEncPCPOSEvent
    {
        public string errCode;
        public string data;
        public int dataLen;

        public _DKSNet_DongleEvents_OnRecvEncPCPOSEvent(string errCode, string data, int dataLen)
        {
            this.errCode = errCode;
            this.data = data;
            this.dataLen = dataLen;
        }
    }
}
