// Plain stand-in for the 엠에스 EMR's decryption of the resident number it hands over
// (JUMIN_NO_ALL): that scheme belongs to the EMR and cannot be had, so the EMR stand-in hands the
// number over in plain text and this returns it as it is.
namespace QUAVOVEX.Sign.Utility
{
    public static class MsInfotecEmrService
    {
        public static string Decrypt(string value)
        {
            return value;
        }
    }
}
