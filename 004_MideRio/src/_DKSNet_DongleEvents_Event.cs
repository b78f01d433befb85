namespace MideRio
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The event side of the coclass. The runtime hands its subscriptions to
    /// _DKSNet_DongleEvents_EventProvider, which advises one sink helper per handler. The provider
    /// exposes add_/remove_ methods rather than C# events, so the interface itself declares none.
    /// </summary>
    [ComEventInterface(typeof(_DKSNet_DongleEvents), typeof(_DKSNet_DongleEvents_EventProvider)), TypeLibType(TypeLibTypeFlags.FHidden), ComVisible(false)]
    public interface _DKSNet_DongleEvents_Event
    {
    }
}
