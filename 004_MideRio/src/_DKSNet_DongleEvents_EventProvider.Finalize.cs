namespace MideRio
{
    using System;
    using System.Runtime.InteropServices;

    internal sealed partial class _DKSNet_DongleEvents_EventProvider
    {
        // Finalizer.
        ~_DKSNet_DongleEvents_EventProvider()
        {
            this.Unadvise();
        }

        /// <summary>
        /// Unadvises every sink helper still connected and releases the connection point. Errors
        /// are ignored: the control may already be gone.
        /// </summary>
        private void Unadvise()
        {
            lock (this)
            {
                try
                {
                    if (m_ConnectionPoint != null)
                    {
                        foreach (_DKSNet_DongleEvents_SinkHelper helper in m_aEventSinkHelpers)
                            m_ConnectionPoint.Unadvise(helper.m_dwCookie);

                        Marshal.ReleaseComObject(m_ConnectionPoint);
                        m_ConnectionPoint = null;
                        m_aEventSinkHelpers = null;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
