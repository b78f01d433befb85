namespace DORLERIO.eForm.NetUtility.Dto
{
    /// <summary>
    /// Marks the DTOs that CallRemoteMethod sends as a JSON "parameter" body.
    /// </summary>
    public interface IEFormModel
    {
    }
}
