/*
 * Holds the data string from the OnRecv51 callback, stored unchanged.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecv51Event
    {
        public string data;

        public _DKSNet_DongleEvents_OnRecv51Event(string data)
        {
            this.data = data;
        }
    }
}
