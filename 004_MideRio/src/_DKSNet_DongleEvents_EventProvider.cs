#pragma warning disable 1591

namespace MideRio
{
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;


    internal sealed partial class _DKSNet_DongleEvents_EventProvider : _DKSNet_DongleEvents_Event, IDisposable
    {
        // IConnectionPointContainer object.
        private IConnectionPointContainer m_ConnectionPointContainer;

        // The cached IConnectionPoint object.
        private IConnectionPoint m_ConnectionPoint;

        // Event sink helpers.
        private ArrayList m_aEventSinkHelpers;

        // Helper method used to initalize the event provider class.
        private void Init()
        {
            // Try to find the connection point.
            IConnectionPoint connectionPoint = null;
            // Names the outgoing event interface whose connection point is requested from the
            // container. The container must expose a connection point for exactly this interface.
            Guid connectionPointGuid = new Guid(new byte[] { 0xf2,0xb3,0xe5,0xa6,0x8b,0x8a,0x7f,0x49,0x84,0x52,0x0e,0x6a,0x21,0xd5,0x00,0xf0 });


            // A failing lookup throws before any field is assigned. m_ConnectionPoint then stays
            // null and the next add runs Init again.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref connectionPointGuid, out connectionPoint);

            // Cache the IConnectionPoint object.
            this.m_ConnectionPoint = connectionPoint;

            // Create the list of event sink helpers.
            this.m_aEventSinkHelpers = new ArrayList();
        }

        #region OnRecvSignData Members

        /// <summary>
        /// Each call advises a fresh sink helper, so adding the same handler twice makes two
        /// connections and the handler runs twice per event. The lock serializes Init, adds and
        /// removes for every event, because they all share the list and the connection point.
        /// </summary>
        public void add_OnRecvSignData(_DKSNet_DongleEvents_OnRecvSignDataEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                // If Advise throws, the helper never reaches the list and the handler stays
                // unsubscribed. The returned cookie is the only key Unadvise accepts later.
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                // Kept on the helper because remove reaches the connection only through the helper
                // that holds the matching delegate.
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvSignDataDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes at most one subscription per call: the first helper whose sign-data delegate
        /// equals the handler. A handler added twice needs two remove calls. A handler never added,
        /// or a remove before any add, leaves all state unchanged.
        /// </summary>
        public void remove_OnRecvSignData(_DKSNet_DongleEvents_OnRecvSignDataEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    // Captured before RemoveAt shrinks the list. The stale value is harmless
                    // because the loop breaks right after a removal. A value of 1 then means the
                    // list has just become empty.
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    // Guards the do-while against an empty list. That happens when the first
                    // Advise threw after Init had already created the list.
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // A helper carries only the delegate for the event it was added for,
                            // so the null check skips helpers that belong to other events.
                            // Delegate Equals compares target and method, so a new delegate built
                            // from the same instance method still matches.
                            if (EventSinkHelper.m_OnRecvSignDataDelegate != null && EventSinkHelper.m_OnRecvSignDataDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // The helper list is shared by all events, so the connection point
                                // is released only when the last subscription of any event goes
                                // away. It is not released when the last sign-data subscription
                                // goes. Example: with one sign-data and one PIN handler attached,
                                // removing the sign-data handler sees a count of 2 and keeps the
                                // connection point.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    // Cleared so no later call touches the released wrapper. A
                                    // null here is also what makes the next add run Init again.
                                    m_ConnectionPoint = null;

                                    // With the list null, later removes return at once and the
                                    // next add gets a fresh list from Init.
                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            // Reached only when this helper did not match.
                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvPinData Members

        /// <summary>
        /// Advises a new sink helper that carries only the PIN-data delegate. The shared connection
        /// point is looked up on the first add of any event and reused afterwards.
        /// </summary>
        public void add_OnRecvPinData(_DKSNet_DongleEvents_OnRecvPinDataEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvPinDataDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Detaches the first PIN-data subscription whose delegate equals the handler. One call
        /// undoes one add, and an unknown handler leaves the list untouched.
        /// </summary>
        public void remove_OnRecvPinData(_DKSNet_DongleEvents_OnRecvPinDataEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers created for other events hold a null PIN-data delegate and
                            // are skipped.
                            if (EventSinkHelper.m_OnRecvPinDataDelegate != null && EventSinkHelper.m_OnRecvPinDataDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // A count of 1 before the removal means no subscription of any
                                // event remains, so the connection point and the list are dropped.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnDiscUsb Members

        /// <summary>
        /// Each call opens its own connection carrying only the OnDiscUsb delegate. Repeating the
        /// add with the same handler subscribes it again.
        /// </summary>
        public void add_OnDiscUsb(_DKSNet_DongleEvents_OnDiscUsbEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnDiscUsbDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Undoes a single OnDiscUsb add for the first equal delegate. Calls before any add, or
        /// after the list was dropped, do nothing.
        /// </summary>
        public void remove_OnDiscUsb(_DKSNet_DongleEvents_OnDiscUsbEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Only helpers added through add_OnDiscUsb have this field set.
                            if (EventSinkHelper.m_OnDiscUsbDelegate != null && EventSinkHelper.m_OnDiscUsbDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Reached with 1 only when this was the last helper across all
                                // events.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnDongleCardData Members

        /// <summary>
        /// Creates one sink helper per handler for OnDongleCardData. Init runs only while no
        /// connection point is held.
        /// </summary>
        public void add_OnDongleCardData(_DKSNet_DongleEvents_OnDongleCardDataEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnDongleCardDataDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first OnDongleCardData helper whose delegate equals the handler and
        /// unadvises its cookie. Other matches stay connected.
        /// </summary>
        public void remove_OnDongleCardData(_DKSNet_DongleEvents_OnDongleCardDataEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // The null test skips helpers registered for any other event.
                            if (EventSinkHelper.m_OnDongleCardDataDelegate != null && EventSinkHelper.m_OnDongleCardDataDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // The shared connection point is released only when the whole
                                // list, not just this event's share, empties.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnReadMSR Members

        /// <summary>
        /// Subscribes a handler for OnReadMSR through a dedicated sink helper and cookie. The same
        /// handler added twice is advised twice.
        /// </summary>
        public void add_OnReadMSR(_DKSNet_DongleEvents_OnReadMSREventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnReadMSRDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Drops one OnReadMSR subscription per call, matched by delegate equality. A handler that
        /// was never added changes nothing.
        /// </summary>
        public void remove_OnReadMSR(_DKSNet_DongleEvents_OnReadMSREventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Only the OnReadMSR field is set on helpers added for this event.
                            // Other helpers fail the null check.
                            if (EventSinkHelper.m_OnReadMSRDelegate != null && EventSinkHelper.m_OnReadMSRDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // One entry before removal means the list is now empty for every
                                // event, so the connection point goes too.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnTerminalReadMSR Members

        /// <summary>
        /// Advises a sink helper that carries only the OnTerminalReadMSR delegate. A null
        /// connection point first triggers Init.
        /// </summary>
        public void add_OnTerminalReadMSR(_DKSNet_DongleEvents_OnTerminalReadMSREventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnTerminalReadMSRDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Unadvises the first helper whose OnTerminalReadMSR delegate equals the handler, then
        /// stops searching.
        /// </summary>
        public void remove_OnTerminalReadMSR(_DKSNet_DongleEvents_OnTerminalReadMSREventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers belonging to other events have no OnTerminalReadMSR delegate
                            // and never match.
                            if (EventSinkHelper.m_OnTerminalReadMSRDelegate != null && EventSinkHelper.m_OnTerminalReadMSRDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Releases the connection point only when the last subscription of
                                // any event is gone.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvLineTouch Members

        /// <summary>
        /// Each add for OnRecvLineTouch gets its own connection. Duplicate handlers receive
        /// duplicate calls.
        /// </summary>
        public void add_OnRecvLineTouch(_DKSNet_DongleEvents_OnRecvLineTouchEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvLineTouchDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes one OnRecvLineTouch subscription. Call it once per matching add to detach a
        /// handler fully.
        /// </summary>
        public void remove_OnRecvLineTouch(_DKSNet_DongleEvents_OnRecvLineTouchEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Skips helpers whose OnRecvLineTouch slot is empty, which covers
                            // every helper added for another event.
                            if (EventSinkHelper.m_OnRecvLineTouchDelegate != null && EventSinkHelper.m_OnRecvLineTouchDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Only a count of 1 leaves the list empty after this removal, so
                                // the shared state is torn down then.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvF0 Members

        /// <summary>
        /// Subscribes to OnRecvF0 with a new helper and cookie. The first add after teardown looks
        /// the connection point up again.
        /// </summary>
        public void add_OnRecvF0(_DKSNet_DongleEvents_OnRecvF0EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvF0Delegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Detaches the first OnRecvF0 helper whose delegate equals the handler. An unmatched
        /// handler leaves state unchanged.
        /// </summary>
        public void remove_OnRecvF0(_DKSNet_DongleEvents_OnRecvF0EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // The null check limits the match to helpers created for OnRecvF0.
                            if (EventSinkHelper.m_OnRecvF0Delegate != null && EventSinkHelper.m_OnRecvF0Delegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Teardown happens only when no subscription of any event is left.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvF2 Members

        /// <summary>
        /// Adds an OnRecvF2 handler through its own sink helper. Repeat adds create repeat
        /// connections.
        /// </summary>
        public void add_OnRecvF2(_DKSNet_DongleEvents_OnRecvF2EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvF2Delegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Undoes one OnRecvF2 add for the first equal delegate and leaves later duplicates
        /// connected.
        /// </summary>
        public void remove_OnRecvF2(_DKSNet_DongleEvents_OnRecvF2EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers for other events carry a null OnRecvF2 delegate and are
                            // passed over.
                            if (EventSinkHelper.m_OnRecvF2Delegate != null && EventSinkHelper.m_OnRecvF2Delegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // The connection point is released only once the shared list holds
                                // nothing for any event.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvF3 Members

        /// <summary>
        /// Creates a separate connection for each OnRecvF3 handler. Init runs only when no
        /// connection point is cached.
        /// </summary>
        public void add_OnRecvF3(_DKSNet_DongleEvents_OnRecvF3EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvF3Delegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes one OnRecvF3 subscription per call. A call before any add returns without
        /// effect.
        /// </summary>
        public void remove_OnRecvF3(_DKSNet_DongleEvents_OnRecvF3EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Only helpers added through add_OnRecvF3 pass the null check.
                            if (EventSinkHelper.m_OnRecvF3Delegate != null && EventSinkHelper.m_OnRecvF3Delegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // With the last helper of all events gone, the connection point
                                // and the list are both dropped.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecv51 Members

        /// <summary>
        /// Advises a helper carrying only the OnRecv51 delegate and keeps its cookie for later
        /// unadvising.
        /// </summary>
        public void add_OnRecv51(_DKSNet_DongleEvents_OnRecv51EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecv51Delegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Detaches the first OnRecv51 helper whose delegate equals the handler, then breaks.
        /// </summary>
        public void remove_OnRecv51(_DKSNet_DongleEvents_OnRecv51EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers for other events have no OnRecv51 delegate and are skipped.
                            if (EventSinkHelper.m_OnRecv51Delegate != null && EventSinkHelper.m_OnRecv51Delegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Only the removal of the very last subscription across all events
                                // frees the connection point.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvBC Members

        /// <summary>
        /// Each OnRecvBC add opens its own connection, so one handler added twice runs twice.
        /// </summary>
        public void add_OnRecvBC(_DKSNet_DongleEvents_OnRecvBCEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvBCDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Undoes a single OnRecvBC add. An unknown handler leaves the list untouched.
        /// </summary>
        public void remove_OnRecvBC(_DKSNet_DongleEvents_OnRecvBCEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // The match is restricted to helpers whose OnRecvBC slot is set.
                            if (EventSinkHelper.m_OnRecvBCDelegate != null && EventSinkHelper.m_OnRecvBCDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // A count of 1 here means the shared list is now empty, so the
                                // shared state is released.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecv54 Members

        /// <summary>
        /// Subscribes an OnRecv54 handler with a fresh sink helper and cookie.
        /// </summary>
        public void add_OnRecv54(_DKSNet_DongleEvents_OnRecv54EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecv54Delegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first OnRecv54 helper equal to the handler and unadvises only that cookie.
        /// </summary>
        public void remove_OnRecv54(_DKSNet_DongleEvents_OnRecv54EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers added for other events fail this null check.
                            if (EventSinkHelper.m_OnRecv54Delegate != null && EventSinkHelper.m_OnRecv54Delegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // The connection point stays while any subscription of any event
                                // remains.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncReader Members

        /// <summary>
        /// Advises one helper per OnRecvEncReader handler. A null connection point first triggers
        /// Init.
        /// </summary>
        public void add_OnRecvEncReader(_DKSNet_DongleEvents_OnRecvEncReaderEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncReaderDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Drops one OnRecvEncReader subscription per call, matched by delegate equality.
        /// </summary>
        public void remove_OnRecvEncReader(_DKSNet_DongleEvents_OnRecvEncReaderEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Only helpers created for OnRecvEncReader carry this delegate.
                            if (EventSinkHelper.m_OnRecvEncReaderDelegate != null && EventSinkHelper.m_OnRecvEncReaderDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Teardown runs only when this removal empties the list shared by
                                // all events.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncReaderCard Members

        /// <summary>
        /// Each add for OnRecvEncReaderCard gets its own connection. Duplicates are advised
        /// separately.
        /// </summary>
        public void add_OnRecvEncReaderCard(_DKSNet_DongleEvents_OnRecvEncReaderCardEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncReaderCardDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Undoes one OnRecvEncReaderCard add for the first equal delegate. A call before any add
        /// does nothing.
        /// </summary>
        public void remove_OnRecvEncReaderCard(_DKSNet_DongleEvents_OnRecvEncReaderCardEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // The null check passes over helpers that belong to other events.
                            if (EventSinkHelper.m_OnRecvEncReaderCardDelegate != null && EventSinkHelper.m_OnRecvEncReaderCardDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Releases the connection point only when no subscription of any
                                // event is left.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncReaderInsert Members

        /// <summary>
        /// Subscribes an OnRecvEncReaderInsert handler through a dedicated helper and cookie.
        /// </summary>
        public void add_OnRecvEncReaderInsert(_DKSNet_DongleEvents_OnRecvEncReaderInsertEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncReaderInsertDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first OnRecvEncReaderInsert helper whose delegate equals the handler.
        /// Further duplicates stay advised.
        /// </summary>
        public void remove_OnRecvEncReaderInsert(_DKSNet_DongleEvents_OnRecvEncReaderInsertEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers without an OnRecvEncReaderInsert delegate never match.
                            if (EventSinkHelper.m_OnRecvEncReaderInsertDelegate != null && EventSinkHelper.m_OnRecvEncReaderInsertDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // One entry before removal means the list is empty for all events
                                // afterwards.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncReaderRemove Members

        /// <summary>
        /// Creates a separate connection for each OnRecvEncReaderRemove handler.
        /// </summary>
        public void add_OnRecvEncReaderRemove(_DKSNet_DongleEvents_OnRecvEncReaderRemoveEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncReaderRemoveDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Detaches one OnRecvEncReaderRemove subscription. An unknown handler leaves state as it
        /// was.
        /// </summary>
        public void remove_OnRecvEncReaderRemove(_DKSNet_DongleEvents_OnRecvEncReaderRemoveEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // The null check restricts the match to helpers added for this event.
                            if (EventSinkHelper.m_OnRecvEncReaderRemoveDelegate != null && EventSinkHelper.m_OnRecvEncReaderRemoveDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // The shared connection point is dropped only with the last
                                // subscription of any event.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncReader2ndGen Members

        /// <summary>
        /// Advises a helper holding only the OnRecvEncReader2ndGen delegate. Init runs only while
        /// nothing is cached.
        /// </summary>
        public void add_OnRecvEncReader2ndGen(_DKSNet_DongleEvents_OnRecvEncReader2ndGenEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncReader2ndGenDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Undoes a single OnRecvEncReader2ndGen add, matched by delegate equality.
        /// </summary>
        public void remove_OnRecvEncReader2ndGen(_DKSNet_DongleEvents_OnRecvEncReader2ndGenEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers for other events carry a null OnRecvEncReader2ndGen
                            // delegate.
                            if (EventSinkHelper.m_OnRecvEncReader2ndGenDelegate != null && EventSinkHelper.m_OnRecvEncReader2ndGenDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Teardown happens only when the whole shared list empties.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncPCPOS Members

        /// <summary>
        /// Each OnRecvEncPCPOS add opens its own connection, so a repeated add means repeated
        /// calls.
        /// </summary>
        public void add_OnRecvEncPCPOS(_DKSNet_DongleEvents_OnRecvEncPCPOSEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncPCPOSDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first OnRecvEncPCPOS helper equal to the handler, then stops.
        /// </summary>
        public void remove_OnRecvEncPCPOS(_DKSNet_DongleEvents_OnRecvEncPCPOSEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Only helpers added through add_OnRecvEncPCPOS pass this check.
                            if (EventSinkHelper.m_OnRecvEncPCPOSDelegate != null && EventSinkHelper.m_OnRecvEncPCPOSDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // A count of 1 means this was the last subscription across all
                                // events.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecv52 Members

        /// <summary>
        /// Subscribes an OnRecv52 handler with a fresh sink helper and cookie.
        /// </summary>
        public void add_OnRecv52(_DKSNet_DongleEvents_OnRecv52EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecv52Delegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Drops one OnRecv52 subscription per call. A call before any add returns at once.
        /// </summary>
        public void remove_OnRecv52(_DKSNet_DongleEvents_OnRecv52EventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers registered for other events are skipped by the null check.
                            if (EventSinkHelper.m_OnRecv52Delegate != null && EventSinkHelper.m_OnRecv52Delegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // The connection point stays while any subscription of any event
                                // remains.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvFirmwareUpdate Members

        /// <summary>
        /// Advises one helper per OnRecvFirmwareUpdate handler. The first add after teardown
        /// repeats the lookup.
        /// </summary>
        public void add_OnRecvFirmwareUpdate(_DKSNet_DongleEvents_OnRecvFirmwareUpdateEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvFirmwareUpdateDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Undoes one OnRecvFirmwareUpdate add for the first equal delegate.
        /// </summary>
        public void remove_OnRecvFirmwareUpdate(_DKSNet_DongleEvents_OnRecvFirmwareUpdateEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Only helpers carrying an OnRecvFirmwareUpdate delegate can match.
                            if (EventSinkHelper.m_OnRecvFirmwareUpdateDelegate != null && EventSinkHelper.m_OnRecvFirmwareUpdateDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Releases the shared connection point only when this removal
                                // empties the list.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvTMoney Members

        /// <summary>
        /// Creates a separate connection for each OnRecvTMoney handler. Duplicates are advised
        /// twice.
        /// </summary>
        public void add_OnRecvTMoney(_DKSNet_DongleEvents_OnRecvTMoneyEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvTMoneyDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first OnRecvTMoney helper whose delegate equals the handler. Unknown
        /// handlers change nothing.
        /// </summary>
        public void remove_OnRecvTMoney(_DKSNet_DongleEvents_OnRecvTMoneyEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers for other events have no OnRecvTMoney delegate and never
                            // match.
                            if (EventSinkHelper.m_OnRecvTMoneyDelegate != null && EventSinkHelper.m_OnRecvTMoneyDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Teardown runs only with the last subscription of any event.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncReaderCashIC Members

        /// <summary>
        /// Subscribes an OnRecvEncReaderCashIC handler through its own helper and cookie.
        /// </summary>
        public void add_OnRecvEncReaderCashIC(_DKSNet_DongleEvents_OnRecvEncReaderCashICEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncReaderCashICDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Detaches one OnRecvEncReaderCashIC subscription per call, matched by delegate equality.
        /// </summary>
        public void remove_OnRecvEncReaderCashIC(_DKSNet_DongleEvents_OnRecvEncReaderCashICEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // The null check limits the match to helpers created for this event.
                            if (EventSinkHelper.m_OnRecvEncReaderCashICDelegate != null && EventSinkHelper.m_OnRecvEncReaderCashICDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // A count of 1 before removal means no subscription remains for
                                // any event.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncReaderCardKind Members

        /// <summary>
        /// Advises a helper carrying only the OnRecvEncReaderCardKind delegate. Init runs only
        /// while no connection point is cached.
        /// </summary>
        public void add_OnRecvEncReaderCardKind(_DKSNet_DongleEvents_OnRecvEncReaderCardKindEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncReaderCardKindDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Undoes a single OnRecvEncReaderCardKind add. Further duplicates stay connected.
        /// </summary>
        public void remove_OnRecvEncReaderCardKind(_DKSNet_DongleEvents_OnRecvEncReaderCardKindEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers added for other events fail this null check.
                            if (EventSinkHelper.m_OnRecvEncReaderCardKindDelegate != null && EventSinkHelper.m_OnRecvEncReaderCardKindDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // The connection point is released only once the shared list is
                                // empty.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvPrepaidCard Members

        /// <summary>
        /// Each OnRecvPrepaidCard add opens its own connection and keeps its cookie on the helper.
        /// </summary>
        public void add_OnRecvPrepaidCard(_DKSNet_DongleEvents_OnRecvPrepaidCardEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvPrepaidCardDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Removes the first OnRecvPrepaidCard helper equal to the handler. A call before any add
        /// does nothing.
        /// </summary>
        public void remove_OnRecvPrepaidCard(_DKSNet_DongleEvents_OnRecvPrepaidCardEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Only helpers created through add_OnRecvPrepaidCard carry this
                            // delegate.
                            if (EventSinkHelper.m_OnRecvPrepaidCardDelegate != null && EventSinkHelper.m_OnRecvPrepaidCardDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Teardown happens only when no subscription of any event is left.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion

        #region OnRecvEncReaderCardStatus Members

        /// <summary>
        /// Subscribes an OnRecvEncReaderCardStatus handler with a fresh sink helper. Repeat adds
        /// repeat the connection.
        /// </summary>
        public void add_OnRecvEncReaderCardStatus(_DKSNet_DongleEvents_OnRecvEncReaderCardStatusEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check and see if we have already initialized the event provider.
                if (this.m_ConnectionPoint == null)
                    this.Init();

                // Create a new event sink helper.
                _DKSNet_DongleEvents_SinkHelper eventSinkHelper = new _DKSNet_DongleEvents_SinkHelper();

                // Advise the connection point of the event sink that we are trying to connect.
                Int32 cookie = 0;
                this.m_ConnectionPoint.Advise(eventSinkHelper, out cookie);
                eventSinkHelper.m_dwCookie = cookie;

                // Cache the delegates in our custom EventSinkHelper so that they can be invoked.
                eventSinkHelper.m_OnRecvEncReaderCardStatusDelegate = handler;

                // Add the event sink helper to the list of event sink helpers.
                this.m_aEventSinkHelpers.Add(eventSinkHelper);
            }
        }

        /// <summary>
        /// Drops one OnRecvEncReaderCardStatus subscription per call. An unknown handler leaves the
        /// list untouched.
        /// </summary>
        public void remove_OnRecvEncReaderCardStatus(_DKSNet_DongleEvents_OnRecvEncReaderCardStatusEventHandler handler)
        {
            // Lock this object instance before modifying the internal state.
            lock (this)
            {
                // Check to see if we have already been advised.
                if (m_aEventSinkHelpers != null)
                {
                    // Search the list of stored event sink helpers for the one
                    // that corresponds with the specified event delegate.
                    Int32 nIndex = 0;
                    Int32 numAdvisedSinks = m_aEventSinkHelpers.Count;
                    if (nIndex < numAdvisedSinks)
                    {
                        do
                        {
                            _DKSNet_DongleEvents_SinkHelper EventSinkHelper = (_DKSNet_DongleEvents_SinkHelper)(m_aEventSinkHelpers[nIndex]);
                            // Helpers for other events carry a null OnRecvEncReaderCardStatus
                            // delegate and are skipped.
                            if (EventSinkHelper.m_OnRecvEncReaderCardStatusDelegate != null && EventSinkHelper.m_OnRecvEncReaderCardStatusDelegate.Equals(handler) == true)
                            {
                                // Remove the event sink helper from the list of event sink.
                                m_aEventSinkHelpers.RemoveAt(nIndex);

                                // Unadvise the connection point.
                                m_ConnectionPoint.Unadvise(EventSinkHelper.m_dwCookie);

                                // Only the removal of the last subscription across all events
                                // frees the connection point.
                                if (numAdvisedSinks == 1)
                                {
                                    // Release the connection point.
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;

                                    m_aEventSinkHelpers = null;
                                }

                                // Break out of the loop.
                                break;
                            }

                            nIndex += 1;
                        }
                        while (nIndex < numAdvisedSinks);
                    }
                }
            }
        }
        #endregion


        // Constructor.
        public _DKSNet_DongleEvents_EventProvider(Object container)
        {
            // The cast throws InvalidCastException when the object is not a connection point
            // container. No COM call is made here, so a container without the event interface is
            // only noticed on the first add.
            this.m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Runs the finalization cleanup on demand instead of waiting for the garbage collector.
        /// </summary>
        public void Dispose()
        {
            this.Unadvise();
            // Comes after the cleanup so the collector does not run it a second time on this
            // object.
            GC.SuppressFinalize(this);
        }
    }
}
#pragma warning restore 1591
