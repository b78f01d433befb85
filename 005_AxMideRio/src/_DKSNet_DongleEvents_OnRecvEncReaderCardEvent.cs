/*
 * Holds seven strings from the encrypted reader card callback; every field is public and any
 * handler can change it.
 */
namespace AxMideRio
{
    public class _DKSNet_DongleEvents_OnRecvEncReaderCardEvent
    {
        public string resCode;
        public string cardType;
        public string count;
        public string reader;
        public string encData;
        public string encCardNo;
        /// <summary>
        /// Kept apart from encCardNo, because the constructor assigns each field only from the
        /// parameter of the same name.
        /// </summary>
        public string noEncCardNo;

        public _DKSNet_DongleEvents_OnRecvEncReaderCardEvent(string resCode, string cardType, string count, string reader, string encData, string encCardNo, string noEncCardNo)
        {
            this.resCode = resCode;
            this.cardType = cardType;
            this.count = count;
            this.reader = reader;
            this.encData = encData;
            this.encCardNo = encCardNo;
            this.noEncCardNo = noEncCardNo;
        }
    }
}
