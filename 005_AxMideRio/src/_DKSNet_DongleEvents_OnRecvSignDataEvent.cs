/*
 * Holds the data string from the sign data callback, stored without any change.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvSignDataEvent
    {
        public string data;

        public _DKSNet_DongleEvents_OnRecvSignDataEvent(string data)
        {
            this.data = data;
        }
    }
}
