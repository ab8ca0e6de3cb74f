/*
 * Receives chart control events through the _DCTSChartEvents interface and forwards each one to a
 * matching delegate held in a public field. Code in the same assembly creates the sink with its
 * internal constructor and assigns delegates to whichever fields it wants. The interface methods
 * then call those delegates as events arrive. Each method checks its own field for null first, so
 * an event whose field was never set, or was set back to null, is dropped without error. Apart
 * from the delegates, the sink holds only an integer cookie field.
 */
namespace VELTETO.CTSChartNDS
{
    // <summary>
    //Helper sink class for initializing the event delegates.
    // </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _DCTSChartEvents_SinkHelper : VELTETO.CTSChartNDS._DCTSChartEvents
    {
        /// <summary>
        /// Every delegate field below is public and is read again on each call, so assigning,
        /// replacing or clearing one takes effect for the next matching event. Each field holds a
        /// single delegate value, so several handlers can reach one event only as a combined
        /// multicast delegate stored here.
        /// </summary>
        public _DCTSChartEvents_RButtonDownExEventHandler m_RButtonDownExDelegate;
        
        public _DCTSChartEvents_ToolTipEventHandler m_ToolTipDelegate;
        
        public _DCTSChartEvents_FocusLostEventHandler m_FocusLostDelegate;
        
        public _DCTSChartEvents_LButtonUpExEventHandler m_LButtonUpExDelegate;
        
        public _DCTSChartEvents_LButtonDownExEventHandler m_LButtonDownExDelegate;
        
        public _DCTSChartEvents_LButtonUpEventHandler m_LButtonUpDelegate;
        
        public _DCTSChartEvents_MouseMoveEventHandler m_MouseMoveDelegate;
        
        public _DCTSChartEvents_LButtonDownEventHandler m_LButtonDownDelegate;
        
        public _DCTSChartEvents_ZoomModeChangedEventHandler m_ZoomModeChangedDelegate;
        
        public _DCTSChartEvents_HelpEventHandler m_HelpDelegate;
        
        public _DCTSChartEvents_LButtonDblClkEventHandler m_LButtonDblClkDelegate;
        
        public _DCTSChartEvents_CaretMovedEventHandler m_CaretMovedDelegate;

        public _DCTSChartEvents_ComtradeLoadedEventHandler m_ComtradeLoadedDelegate;

        public _DCTSChartEvents_HandleExistsEventHandler m_HandleExistsDelegate;

        public _DCTSChartEvents_DisplayChangedEventHandler m_DisplayChangedDelegate;

        public _DCTSChartEvents_RangeChangedEventHandler m_RangeChangedDelegate;

        public _DCTSChartEvents_ContextMenuEventHandler m_ContextMenuDelegate;

        public _DCTSChartEvents_CursorMovedEventHandler m_CursorMovedDelegate;
        
        /// <summary>
        /// Set to zero by the constructor; nothing in this class reads or changes it afterwards, so
        /// its value is left to the code that owns the sink.
        /// </summary>
        public int m_dwCookie;
        
        public void RButtonDownEx(int ClickTime, short nX, short nY, int ClickPosX, int ClickPosY)
        {
            // When no handler is assigned the call returns without doing anything, which is the
            // pattern every method in this class follows.
            if ((this.m_RButtonDownExDelegate != null))
            {
                // All five arguments pass through unchanged and in the same order. The Ex variants
                // add ClickTime and two int positions to the short coordinates that the plain
                // button methods carry.
                this.m_RButtonDownExDelegate(ClickTime, nX, nY, ClickPosX, ClickPosY);
            }
        }
        
        public void ToolTip(short nX, short nY, ref string strTipText)
        {
            if ((this.m_ToolTipDelegate != null))
            {
                // Because strTipText is passed by ref, any text the handler writes replaces the
                // caller's string. With no handler, the string comes back exactly as it went in.
                this.m_ToolTipDelegate(nX, nY, ref strTipText);
            }
        }
        
        public void FocusLost()
        {
            if ((this.m_FocusLostDelegate != null))
            {
                this.m_FocusLostDelegate();
            }
        }
        
        public void LButtonUpEx(int ClickTime, short nX, short nY, int ClickPosX, int ClickPosY)
        {
            if ((this.m_LButtonUpExDelegate != null))
            {
                this.m_LButtonUpExDelegate(ClickTime, nX, nY, ClickPosX, ClickPosY);
            }
        }
        
        public void LButtonDownEx(int ClickTime, short nX, short nY, int ClickPosX, int ClickPosY)
        {
            if ((this.m_LButtonDownExDelegate != null))
            {
                this.m_LButtonDownExDelegate(ClickTime, nX, nY, ClickPosX, ClickPosY);
            }
        }
        
        /// <summary>
        /// Carries only the two short coordinates, unlike LButtonUpEx, so a handler for one form
        /// cannot be assigned to the other form's field.
        /// </summary>
        public void LButtonUp(short nX, short nY)
        {
            if ((this.m_LButtonUpDelegate != null))
            {
                this.m_LButtonUpDelegate(nX, nY);
            }
        }
        
        public void MouseMove(short nX, short nY)
        {
            if ((this.m_MouseMoveDelegate != null))
            {
                this.m_MouseMoveDelegate(nX, nY);
            }
        }
        
        public void LButtonDown(short nX, short nY)
        {
            if ((this.m_LButtonDownDelegate != null))
            {
                this.m_LButtonDownDelegate(nX, nY);
            }
        }
        
        public void ZoomModeChanged()
        {
            if ((this.m_ZoomModeChangedDelegate != null))
            {
                this.m_ZoomModeChangedDelegate();
            }
        }
        
        public void Help()
        {
            if ((this.m_HelpDelegate != null))
            {
                this.m_HelpDelegate();
            }
        }
        
        public void LButtonDblClk(short nX, short nY)
        {
            if ((this.m_LButtonDblClkDelegate != null))
            {
                this.m_LButtonDblClkDelegate(nX, nY);
            }
        }
        
        public void CaretMoved(short nX, short nY)
        {
            if ((this.m_CaretMovedDelegate != null))
            {
                this.m_CaretMovedDelegate(nX, nY);
            }
        }

        /// <summary>
        /// Parameterless events like this one forward no data, so a handler learns only that the
        /// event happened.
        /// </summary>
        public void ComtradeLoaded()
        {
            if ((this.m_ComtradeLoadedDelegate != null))
            {
                this.m_ComtradeLoadedDelegate();
            }
        }

        public void HandleExists()
        {
            if ((this.m_HandleExistsDelegate != null))
            {
                this.m_HandleExistsDelegate();
            }
        }

        public void DisplayChanged()
        {
            if ((this.m_DisplayChangedDelegate != null))
            {
                this.m_DisplayChangedDelegate();
            }
        }

        public void RangeChanged()
        {
            if ((this.m_RangeChangedDelegate != null))
            {
                this.m_RangeChangedDelegate();
            }
        }

        public void ContextMenu(short nX, short nY)
        {
            if ((this.m_ContextMenuDelegate != null))
            {
                this.m_ContextMenuDelegate(nX, nY);
            }
        }

        /// <summary>
        /// Takes no arguments, unlike CaretMoved, which passes nX and nY.
        /// </summary>
        public void CursorMoved()
        {
            if ((this.m_CursorMovedDelegate != null))
            {
                this.m_CursorMovedDelegate();
            }
        }
        /// <summary>
        /// Internal, so only code in this assembly can create a sink, and it starts with no
        /// handlers attached.
        /// </summary>
        internal _DCTSChartEvents_SinkHelper()
            : base()
        {
            // These assignments give the same values the runtime already uses for new fields, so a
            // fresh sink forwards nothing until a caller assigns delegates.
            this.m_dwCookie = 0;
            this.m_RButtonDownExDelegate = null;
            this.m_ToolTipDelegate = null;
            this.m_FocusLostDelegate = null;
            this.m_LButtonUpExDelegate = null;
            this.m_LButtonDownExDelegate = null;
            this.m_LButtonUpDelegate = null;
            this.m_MouseMoveDelegate = null;
            this.m_LButtonDownDelegate = null;
            this.m_ZoomModeChangedDelegate = null;
            this.m_HelpDelegate = null;
            this.m_LButtonDblClkDelegate = null;
            this.m_CaretMovedDelegate = null;
            this.m_ComtradeLoadedDelegate = null;
            this.m_HandleExistsDelegate = null;
            this.m_DisplayChangedDelegate = null;
            this.m_RangeChangedDelegate = null;
            this.m_ContextMenuDelegate = null;
            this.m_CursorMovedDelegate = null;
        }
    }
}
