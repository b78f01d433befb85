/*
 * Holds the command ID, result code, data and a caller-supplied dataLength from the TMoney
 * callback; dataLength is not recomputed from data, so any mismatch passes through.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvTMoneyEvent
    {
        public string commandID;
        public string resultCode;
        public string data;
        public int dataLength;

        public _DKSNet_DongleEvents_OnRecvTMoneyEvent(string commandID, string resultCode, string data, int dataLength)
        {
            this.commandID = commandID;
            this.resultCode = resultCode;
            this.data = data;
            this.dataLength = dataLength;
        }
    }
}
