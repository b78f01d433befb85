/*
 * Empty type whose blank service-map entry selects the eForm25/ fallback URL.
 */
namespace DORLERIO.eForm.NetUtility.Dto
{
    public class DumyDto
    {
    }
}
