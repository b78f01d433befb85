/*
 * Holds the data string from the terminal MSR read callback, stored unchanged.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnTerminalReadMSREvent
    {
        public string data;

        public _DKSNet_DongleEvents_OnTerminalReadMSREvent(string data)
        {
            this.data = data;
        }
    }
}
