/*
 * Holds the error code, command ID, result code, data and a separately given length from the
 * prepaid card callback.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvPrepaidCardEvent
    {
        public string errCode;
        public string commandID;
        public string resultCode;
        public string data;
        /// <summary>
        /// Copied as supplied and not tied to data.Length, so handlers should not assume that the
        /// two agree.
        /// </summary>
        public int dataLen;

        public _DKSNet_DongleEvents_OnRecvPrepaidCardEvent(string errCode, string commandID, string resultCode, string data, int dataLen)
        {
            this.errCode = errCode;
            this.commandID = commandID;
            this.resultCode = resultCode;
            this.data = data;
            this.dataLen = dataLen;
        }
    }
}
