/*
 * Bridges a COM connection point to managed events. Each subscription to one of the
 * _DCTSChartEvents_Event events creates a new _DCTSChartEvents_SinkHelper, advises it on the
 * container's connection point, and keeps it in a list together with the cookie returned. The
 * connection point is looked up lazily by Init on the first add. Every add and remove runs under a
 * lock on this instance, so the helper list and the connection point change together. Removing a
 * handler finds its helper by delegate equality and unadvises its cookie; when that helper was the
 * only one listed, the connection point is released so the next add starts over through Init.
 */
namespace VELTETO.CTSChartNDS
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;
    
    /// <summary>
    /// Wraps a COM event source as a managed event source for the event sinks to hook into.
    /// </summary>
    internal sealed class _DCTSChartEvents_EventProvider : _DCTSChartEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor and never changed. Init asks it for the connection point
        /// each time the provider goes from no subscriptions to one.
        /// </summary>
        private UCOMIConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per successful add, across all event kinds rather than one list
        /// per event. It is null before the first add and again after the last helper is removed;
        /// the remove methods treat null as an empty list.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means there is no live connection. Every add checks it to decide whether Init must
        /// run first, and the remove path that drops the last helper releases it and sets it back
        /// to null.
        /// </summary>
        private UCOMIConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Initialize event cookie variables and store the interface pointers
        /// </summary>
        private void Init()
        {
            // Runs only from an add method, inside the lock, when m_ConnectionPoint is null. If
            // FindConnectionPoint fails, the exception passes out through the add and
            // m_ConnectionPoint stays null, so the next add tries the lookup again.
            UCOMIConnectionPoint tmp;
            // The fixed GUID is the interface ID passed to FindConnectionPoint; the container
            // returns the connection point registered under that ID.
            Guid tmpGuid = new System.Guid(0xbff827a3u, 0x6347, 0x11d2, 0x95, 0x6a, 0x00, 0xa0, 0xc9, 0x61, 0x25, 0xb2);
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tmp);
            // FindConnectionPoint already yields a UCOMIConnectionPoint, so the cast changes
            // nothing. The field is assigned only after the lookup has returned.
            this.m_ConnectionPoint = ((UCOMIConnectionPoint)(tmp));
            // Creating a fresh list here mirrors the remove path, which nulls the list at the same
            // moment it drops the connection point, so the two are created and cleared as a pair.
            this.m_aEventSinkHelpers = new ArrayList();
        }
        
        /// <summary>
        /// Subscribes one handler: it makes sure a connection exists, creates a sink helper,
        /// advises it and records it. Each call makes its own helper and its own Advise. Adding the
        /// same handler twice therefore yields two helpers and two cookies, and the handler then
        /// needs two removes to be fully detached.
        /// </summary>
        public void add_RButtonDownEx(_DCTSChartEvents_RButtonDownExEventHandler handler)
        {
            // Every add and remove method enters this same monitor, so lookups, Advise and
            // Unadvise calls, and list edits never interleave between threads.
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                // The helper has one delegate slot per event kind, and only the slot for this
                // event is filled. The remove methods tell which event a helper belongs to by
                // which slot is non-null.
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                // Advise hands the helper to the COM source as its sink and returns a cookie
                // identifying that registration. If Advise throws, the helper is never added to
                // the list, so there is nothing to unadvise later.
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                // The cookie is kept on the helper because Unadvise in the remove method needs
                // exactly this value to end this one registration.
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_RButtonDownExDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                // Exit in finally pairs with the Enter above on every path, including exceptions
                // thrown by Init or Advise.
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Finds the first helper whose RButtonDownEx slot equals the handler, removes it from the
        /// list and unadvises its cookie. Equality is Delegate.Equals, so a different delegate
        /// instance with the same target and method still matches. If nothing matches, or the list
        /// is null because nothing was added, the loop exits and nothing changes.
        /// </summary>
        public void remove_RButtonDownEx(_DCTSChartEvents_RButtonDownExEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                // len is read once, before any removal. After RemoveAt the loop breaks on both
                // branches, so the stale count is never used to index the shortened list.
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_RButtonDownExDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_RButtonDownExDelegate.Equals(((System.Delegate)(handler)))))) {
                        // The helper leaves the list before Unadvise runs. If Unadvise throws, the
                        // lock is still released, but the helper is already gone from the list.
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        // len counts helpers for all events as they stood before the removal.
                        // Example: with helpers for MouseMove and ToolTip, removing the MouseMove
                        // handler gives len 2, so 1 < 2 holds and the connection stays open for
                        // ToolTip. Removing ToolTip next gives len 1, so the code falls through
                        // and tears the connection down.
                        if ((1 < len)) {
                            break;
                        }
                        // Reached only when the removed helper was the last one. Releasing the COM
                        // reference and nulling both fields returns the provider to its initial
                        // state, so the next add runs Init and looks up the connection point
                        // again.
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        // Nulling the list, rather than leaving it empty, puts the provider in the
                        // same state as before the first subscription; the len check at the top of
                        // each remove already handles that state.
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Same sequence as add_RButtonDownEx, filling the ToolTip slot of a new helper. The first
        /// add of any event kind runs Init, and later adds of any kind share the connection point
        /// it found.
        /// </summary>
        public void add_ToolTip(_DCTSChartEvents_ToolTipEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                // The connection point is shared by all event kinds, so this test is true only for
                // the first subscription after construction or after the last removal.
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_ToolTipDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Searches the shared list for a helper whose ToolTip slot equals the handler; helpers
        /// advised for other events have a null ToolTip slot and are skipped. Only the first match
        /// is removed, so one of two identical subscriptions survives a single call.
        /// </summary>
        public void remove_ToolTip(_DCTSChartEvents_ToolTipEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    // The null test comes first, so Equals is never called on an empty slot. A
                    // helper added with a null handler keeps its slot null and is therefore never
                    // matched here.
                    if (((_DCTSChartEvents_SinkHelper.m_ToolTipDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_ToolTipDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Subscribes a FocusLost handler through a new helper with its own Advise and cookie. A
        /// null handler is not rejected: a helper is still created and advised, with an empty
        /// FocusLost slot.
        /// </summary>
        public void add_FocusLost(_DCTSChartEvents_FocusLostEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                // Advise is called on the shared connection point. The lock keeps a concurrent
                // remove from releasing that connection point between the null check above and
                // this call.
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_FocusLostDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Matches on the FocusLost slot. When the match was the only helper left, the connection
        /// point is released and both fields are nulled before the lock is exited.
        /// </summary>
        public void remove_FocusLost(_DCTSChartEvents_FocusLostEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_FocusLostDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_FocusLostDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        // The cookie stored at add time identifies which sink registration the COM
                        // source should drop; the registrations of other helpers are untouched.
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an LButtonUpEx handler. The list grows by one helper per call, so the source holds
        /// as many registrations from this provider as there are entries in the list.
        /// </summary>
        public void add_LButtonUpEx(_DCTSChartEvents_LButtonUpExEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_LButtonUpExDelegate = handler;
                // The helper is listed only after Advise returned and its cookie and delegate were
                // set, so each listed helper carries the cookie from its own Advise.
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Detaches one LButtonUpEx handler. The loop stops at the first match, so a second helper
        /// holding an equal delegate stays advised until another call removes it.
        /// </summary>
        public void remove_LButtonUpEx(_DCTSChartEvents_LButtonUpExEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_LButtonUpExDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_LButtonUpExDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an LButtonDownEx handler, following the same Init-if-needed, create, Advise, record
        /// sequence as the other add methods.
        /// </summary>
        public void add_LButtonDownEx(_DCTSChartEvents_LButtonDownExEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_LButtonDownExDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes the first helper whose LButtonDownEx slot equals the handler. Because the lock
        /// is held for the whole scan, no add can append to the list while the index i is walking
        /// it.
        /// </summary>
        public void remove_LButtonDownEx(_DCTSChartEvents_LButtonDownExEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_LButtonDownExDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_LButtonDownExDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        // Breaking here keeps the connection point and the list alive for the
                        // remaining helpers of any event kind.
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an LButtonUp handler. If Init throws because the container has no matching
        /// connection point, no helper is created and the exception reaches the caller after the
        /// lock is released.
        /// </summary>
        public void add_LButtonUp(_DCTSChartEvents_LButtonUpEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_LButtonUpDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one LButtonUp subscription. For a handler that was never added, it scans the
        /// whole list and returns without any COM call.
        /// </summary>
        public void remove_LButtonUp(_DCTSChartEvents_LButtonUpEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_LButtonUpDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_LButtonUpDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a MouseMove handler through its own helper and cookie; subscriptions to other
        /// events never share this helper.
        /// </summary>
        public void add_MouseMove(_DCTSChartEvents_MouseMoveEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_MouseMoveDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one MouseMove subscription. Example: with the list [MouseMove h1, MouseMove h2],
        /// removing h2 gives len 2. At i 0 the Equals test fails; at i 1 it matches, so RemoveAt(1)
        /// runs and h2's cookie is unadvised. Then 1 &lt; 2 breaks, and h1 stays advised.
        /// </summary>
        public void remove_MouseMove(_DCTSChartEvents_MouseMoveEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_MouseMoveDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_MouseMoveDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an LButtonDown handler; the add accessor of the LButtonDown interface event
        /// forwards here.
        /// </summary>
        public void add_LButtonDown(_DCTSChartEvents_LButtonDownEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_LButtonDownDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one LButtonDown subscription. The list is nulled only together with the
        /// connection point, so a later add that finds a connection point also finds a list to
        /// append to.
        /// </summary>
        public void remove_LButtonDown(_DCTSChartEvents_LButtonDownEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_LButtonDownDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_LButtonDownDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a ZoomModeChanged handler. The provider keeps no per-event delegate chain; the only
        /// record of the subscription is the helper placed in m_aEventSinkHelpers.
        /// </summary>
        public void add_ZoomModeChanged(_DCTSChartEvents_ZoomModeChangedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_ZoomModeChangedDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one ZoomModeChanged subscription. It matches by delegate equality on that slot
        /// only, so an equal delegate added under another event is not affected.
        /// </summary>
        public void remove_ZoomModeChanged(_DCTSChartEvents_ZoomModeChangedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_ZoomModeChangedDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_ZoomModeChangedDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a Help handler. The lock is held across Init and Advise, so two first subscriptions
        /// on different threads do not both run Init.
        /// </summary>
        public void add_Help(_DCTSChartEvents_HelpEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_HelpDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one Help subscription. When len is 1 and the single helper belongs to another
        /// event, the slot test fails and the connection is kept.
        /// </summary>
        public void remove_Help(_DCTSChartEvents_HelpEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_HelpDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_HelpDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds an LButtonDblClk handler via a new helper; each repeated add of the same delegate
        /// makes one more Advise call on the connection point.
        /// </summary>
        public void add_LButtonDblClk(_DCTSChartEvents_LButtonDblClkEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_LButtonDblClkDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one LButtonDblClk subscription. Once the last helper of any kind is gone, the
        /// provider holds no reference to the connection point, though it still holds the
        /// container.
        /// </summary>
        public void remove_LButtonDblClk(_DCTSChartEvents_LButtonDblClkEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_LButtonDblClkDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_LButtonDblClkDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a CaretMoved handler; m_dwCookie and the delegate slot are both written before the
        /// helper appears in the list.
        /// </summary>
        public void add_CaretMoved(_DCTSChartEvents_CaretMovedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_CaretMovedDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one CaretMoved subscription. The loop index is the list position, so RemoveAt(i)
        /// drops exactly the helper that was just tested.
        /// </summary>
        public void remove_CaretMoved(_DCTSChartEvents_CaretMovedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_CaretMovedDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_CaretMovedDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a ComtradeLoaded handler using the shared sequence; the interface event's add
        /// accessor forwards its value here unchanged.
        /// </summary>
        public void add_ComtradeLoaded(_DCTSChartEvents_ComtradeLoadedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_ComtradeLoadedDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one ComtradeLoaded subscription. Convert.ToBoolean applied to the bool returned
        /// by Equals yields that same value.
        /// </summary>
        public void remove_ComtradeLoaded(_DCTSChartEvents_ComtradeLoadedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_ComtradeLoadedDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_ComtradeLoadedDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a HandleExists handler. Like every add it returns nothing, so the caller never sees
        /// the cookie, which is kept only on the helper in the list.
        /// </summary>
        public void add_HandleExists(_DCTSChartEvents_HandleExistsEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_HandleExistsDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one HandleExists subscription by unadvising the cookie that add_HandleExists
        /// recorded on that helper.
        /// </summary>
        public void remove_HandleExists(_DCTSChartEvents_HandleExistsEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_HandleExistsDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_HandleExistsDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a DisplayChanged handler. Subscriptions to different events sit in one list in call
        /// order, which is also the order the remove methods scan.
        /// </summary>
        public void add_DisplayChanged(_DCTSChartEvents_DisplayChangedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_DisplayChangedDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one DisplayChanged subscription. Earlier list entries are tested first, so with
        /// duplicates the oldest matching helper is the one removed.
        /// </summary>
        public void remove_DisplayChanged(_DCTSChartEvents_DisplayChangedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_DisplayChangedDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_DisplayChangedDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a RangeChanged handler. If m_ConnectionPoint is already set, Init is skipped and
        /// the existing list receives the new helper.
        /// </summary>
        public void add_RangeChanged(_DCTSChartEvents_RangeChangedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_RangeChangedDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one RangeChanged subscription. It never calls Init, so on a provider with no
        /// connection it changes nothing.
        /// </summary>
        public void remove_RangeChanged(_DCTSChartEvents_RangeChangedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_RangeChangedDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_RangeChangedDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a ContextMenu handler, creating the connection on demand if this is the first
        /// subscription of any kind.
        /// </summary>
        public void add_ContextMenu(_DCTSChartEvents_ContextMenuEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_ContextMenuDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one ContextMenu subscription. A match on the sole remaining helper ends with
        /// both fields null, the same state as right after construction.
        /// </summary>
        public void remove_ContextMenu(_DCTSChartEvents_ContextMenuEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_ContextMenuDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_ContextMenuDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Adds a CursorMoved handler; the CursorMoved interface event, declared first below,
        /// forwards here.
        /// </summary>
        public void add_CursorMoved(_DCTSChartEvents_CursorMovedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                if ((this.m_ConnectionPoint == null)) {
                    this.Init();
                }
                _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = new _DCTSChartEvents_SinkHelper();
                int cookie = 0;
                this.m_ConnectionPoint.Advise(_DCTSChartEvents_SinkHelper, out cookie);
                _DCTSChartEvents_SinkHelper.m_dwCookie = cookie;
                _DCTSChartEvents_SinkHelper.m_CursorMovedDelegate = handler;
                this.m_aEventSinkHelpers.Add(_DCTSChartEvents_SinkHelper);
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// Removes one CursorMoved subscription under the same lock as every other add and remove,
        /// so it cannot run between another thread's Advise and its list insert.
        /// </summary>
        public void remove_CursorMoved(_DCTSChartEvents_CursorMovedEventHandler handler)
        {
            Monitor.Enter(this);
            try {
                int len = ((this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count);
                int i = 0;
                for (
                ; (i < len); 
                i = (i + 1)) {
                    _DCTSChartEvents_SinkHelper _DCTSChartEvents_SinkHelper = ((_DCTSChartEvents_SinkHelper)(this.m_aEventSinkHelpers[i]));
                    if (((_DCTSChartEvents_SinkHelper.m_CursorMovedDelegate != null) 
                                && Convert.ToBoolean(_DCTSChartEvents_SinkHelper.m_CursorMovedDelegate.Equals(((System.Delegate)(handler)))))) {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(_DCTSChartEvents_SinkHelper.m_dwCookie);
                        if ((1 < len)) {
                            break;
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                        this.m_ConnectionPoint = null;
                        this.m_aEventSinkHelpers = null;
                        break;
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }
        
        /// <summary>
        /// The events of _DCTSChartEvents_Event, each routed to its add_/remove_ method above.
        /// </summary>
        event _DCTSChartEvents_CursorMovedEventHandler _DCTSChartEvents_Event.CursorMoved { add { this.add_CursorMoved(value); } remove { this.remove_CursorMoved(value); } }
        /// <summary>
        /// Each accessor passes its value straight to the matching method, so the locking, lazy
        /// Init and tear-down rules of those methods apply to every subscription made through the
        /// interface.
        /// </summary>
        event _DCTSChartEvents_ContextMenuEventHandler _DCTSChartEvents_Event.ContextMenu { add { this.add_ContextMenu(value); } remove { this.remove_ContextMenu(value); } }
        event _DCTSChartEvents_RangeChangedEventHandler _DCTSChartEvents_Event.RangeChanged { add { this.add_RangeChanged(value); } remove { this.remove_RangeChanged(value); } }
        event _DCTSChartEvents_DisplayChangedEventHandler _DCTSChartEvents_Event.DisplayChanged { add { this.add_DisplayChanged(value); } remove { this.remove_DisplayChanged(value); } }
        event _DCTSChartEvents_HandleExistsEventHandler _DCTSChartEvents_Event.HandleExists { add { this.add_HandleExists(value); } remove { this.remove_HandleExists(value); } }
        event _DCTSChartEvents_ComtradeLoadedEventHandler _DCTSChartEvents_Event.ComtradeLoaded { add { this.add_ComtradeLoaded(value); } remove { this.remove_ComtradeLoaded(value); } }
        event _DCTSChartEvents_CaretMovedEventHandler _DCTSChartEvents_Event.CaretMoved { add { this.add_CaretMoved(value); } remove { this.remove_CaretMoved(value); } }
        event _DCTSChartEvents_LButtonDblClkEventHandler _DCTSChartEvents_Event.LButtonDblClk { add { this.add_LButtonDblClk(value); } remove { this.remove_LButtonDblClk(value); } }
        event _DCTSChartEvents_HelpEventHandler _DCTSChartEvents_Event.Help { add { this.add_Help(value); } remove { this.remove_Help(value); } }
        event _DCTSChartEvents_ZoomModeChangedEventHandler _DCTSChartEvents_Event.ZoomModeChanged { add { this.add_ZoomModeChanged(value); } remove { this.remove_ZoomModeChanged(value); } }
        event _DCTSChartEvents_LButtonDownEventHandler _DCTSChartEvents_Event.LButtonDown { add { this.add_LButtonDown(value); } remove { this.remove_LButtonDown(value); } }
        event _DCTSChartEvents_MouseMoveEventHandler _DCTSChartEvents_Event.MouseMove { add { this.add_MouseMove(value); } remove { this.remove_MouseMove(value); } }
        event _DCTSChartEvents_LButtonUpEventHandler _DCTSChartEvents_Event.LButtonUp { add { this.add_LButtonUp(value); } remove { this.remove_LButtonUp(value); } }
        event _DCTSChartEvents_LButtonDownExEventHandler _DCTSChartEvents_Event.LButtonDownEx { add { this.add_LButtonDownEx(value); } remove { this.remove_LButtonDownEx(value); } }
        event _DCTSChartEvents_LButtonUpExEventHandler _DCTSChartEvents_Event.LButtonUpEx { add { this.add_LButtonUpEx(value); } remove { this.remove_LButtonUpEx(value); } }
        event _DCTSChartEvents_FocusLostEventHandler _DCTSChartEvents_Event.FocusLost { add { this.add_FocusLost(value); } remove { this.remove_FocusLost(value); } }
        event _DCTSChartEvents_ToolTipEventHandler _DCTSChartEvents_Event.ToolTip { add { this.add_ToolTip(value); } remove { this.remove_ToolTip(value); } }
        event _DCTSChartEvents_RButtonDownExEventHandler _DCTSChartEvents_Event.RButtonDownEx { add { this.add_RButtonDownEx(value); } remove { this.remove_RButtonDownEx(value); } }

        /// <summary>
        /// Casts the argument to UCOMIConnectionPointContainer, so an object that does not
        /// implement it fails here with InvalidCastException. No connection point is looked up yet;
        /// that waits for the first add.
        /// </summary>
        public _DCTSChartEvents_EventProvider(object connectionPointContainer)
        {
            this.m_ConnectionPointContainer = ((UCOMIConnectionPointContainer)(connectionPointContainer));
        }
        
        /// <summary>
        /// Looks up the Finalize method declared on object, invokes it through reflection on this
        /// instance, then calls GC.SuppressFinalize so the runtime does not finalize this instance
        /// again later.
        /// </summary>
        public void Dispose()
        {
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
}
