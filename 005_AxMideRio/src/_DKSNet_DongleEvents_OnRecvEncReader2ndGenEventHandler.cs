/*
 * Handler signature taking the sender and the second-generation reader event object.
 */
namespace AxMideRio
{
    public delegate void _DKSNet_DongleEvents_OnRecvEncReader2ndGenEventHandler(object sender, _DKSNet_DongleEvents_OnRecvEncReader2ndGenEvent e);
}
