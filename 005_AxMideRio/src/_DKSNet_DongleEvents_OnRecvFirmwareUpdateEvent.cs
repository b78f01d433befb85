/*
 * Holds the error code from the firmware update callback, kept as a short with no widening.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvFirmwareUpdateEvent
    {
        public short errCode;

        public _DKSNet_DongleEvents_OnRecvFirmwareUpdateEvent(short errCode)
        {
            this.errCode = errCode;
        }
    }
}
