/*
 * Holds the data string from the OnRecv54 callback, stored unchanged.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecv54Event
    {
        public string data;

        public _DKSNet_DongleEvents_OnRecv54Event(string data)
        {
            this.data = data;
        }
    }
}
