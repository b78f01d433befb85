/*
 * Holds the single lien string from the line touch callback, stored as given.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvLineTouchEvent
    {
        public string lien;

        public _DKSNet_DongleEvents_OnRecvLineTouchEvent(string lien)
        {
            this.lien = lien;
        }
    }
}
