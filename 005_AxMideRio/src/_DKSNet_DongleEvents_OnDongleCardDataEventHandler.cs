/*
 * Handler signature taking the sender and the card data event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnDongleCardDataEventHandler(object sender, _DKSNet_DongleEvents_OnDongleCardDataEvent e);
}
