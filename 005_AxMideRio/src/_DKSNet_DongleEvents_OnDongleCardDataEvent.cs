/*
 * Holds the data string passed by the dongle card data callback.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnDongleCardDataEvent
    {
        public string data;

        public _DKSNet_DongleEvents_OnDongleCardDataEvent(string data)
        {
            this.data = data;
        }
    }
}
