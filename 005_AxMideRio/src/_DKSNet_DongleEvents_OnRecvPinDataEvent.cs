/*
 * Holds the data string from the PIN data callback, stored without any change.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvPinDataEvent
    {
        public string data;

        public _DKSNet_DongleEvents_OnRecvPinDataEvent(string data)
        {
            this.data = data;
        }
    }
}
