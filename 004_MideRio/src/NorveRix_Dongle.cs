namespace MideRio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface: the dispatch interface and its events under one name, created as
    /// NorveRix_DongleClass.
    /// </summary>
    [ComImport, Guid("51AA9532-2B63-4247-A853-5AFA8409F063"), CoClass(typeof(NorveRix_DongleClass))]
    public interface NorveRix_Dongle : _DKSNet_Dongle, _DKSNet_DongleEvents_Event
    {
    }
}
