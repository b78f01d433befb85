/*
 * Holds the data string from the OnRecvF0 callback, stored unchanged.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvF0Event
    {
        public string data;

        public _DKSNet_DongleEvents_OnRecvF0Event(string data)
        {
            this.data = data;
        }
    }
}
