/*
 * Holds the data string from the OnRecvF3 callback, stored unchanged.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvF3Event
    {
        public string data;

        public _DKSNet_DongleEvents_OnRecvF3Event(string data)
        {
            this.data = data;
        }
    }
}
