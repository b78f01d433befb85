/*
 * Holds the command ID, error code and data strings from the encrypted reader callback; the fields
 * are public, so handlers can change them.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvEncReaderEvent
    {
        public string cmdID;
        public string errCode;
        public string data;

        public _DKSNet_DongleEvents_OnRecvEncReaderEvent(string cmdID, string errCode, string data)
        {
            this.cmdID = cmdID;
            this.errCode = errCode;
            this.data = data;
        }
    }
}
