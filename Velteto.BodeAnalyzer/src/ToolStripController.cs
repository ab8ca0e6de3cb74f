/*
 * Keeps the main frame's six tool strips in step with the application settings: it records which
 * ToolStripContainer panel each strip is docked in and whether it is visible, restores visibility
 * from the settings, and keeps the matching menu check items and left margins consistent.
 * setToolStripVisible is the path that changes one strip, updating the strip, the setting and the
 * menu check together, then recomputing margins for all strips. The constructor captures the strip
 * references once into fields and tsList; saveToolBarVisibilityPositions reads through the
 * MainFrame properties instead.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.UI;

namespace Velteto.BodeAnalyzer
{
    /// <summary>
    /// Controls the visibility, margins and stored positions of the main frame tool strips.
    /// </summary>
    internal class ToolStripController
    {
        /// <summary>
        /// Serves both as the X threshold and as the left margin applied: a visible strip at or
        /// left of 6 pixels gets a 6-pixel left margin.
        /// </summary>
        private const int TOOLSTRIP_MARGIN = 6;

        private MainFrame mMainFrame;
        private ToolStrip mTSMainF;
        private ToolStrip mTSMeasMode;
        private ToolStrip mTSCommentF;
        private ToolStrip mTSUserC;
        private ToolStrip mTSProbeC;
        private ToolStrip mTSTraceF;
        /// <summary>
        /// Replaced in the constructor; strips not in this list are skipped by margin correction
        /// and by EnableAllToolstrips.
        /// </summary>
        private List<ToolStrip> tsList = new List<ToolStrip>();

        /// <summary>
        /// MainFrame's strip properties must already be set, since the loops over tsList
        /// dereference each entry without a null check.
        /// </summary>
        public ToolStripController(MainFrame main)
        {
            mMainFrame = main;
            mTSMainF = mMainFrame.ToolStripMainFunctions;
            mTSMeasMode = mMainFrame.ToolStripMeasurementModes;
            mTSCommentF = mMainFrame.ToolStripCommentFunction;
            mTSProbeC = mMainFrame.ToolStripProbeCal;
            mTSUserC = mMainFrame.ToolStripUserCal;
            mTSTraceF = mMainFrame.ToolStripTraceFunction;
            tsList = new List<ToolStrip>() { mTSMainF, mTSMeasMode, mTSCommentF, mTSProbeC, mTSUserC, mTSTraceF };
        }

        /// <summary>
        /// Stores each strip's docking panel name and visibility, then persists the settings with
        /// Save(); a strip not docked in a container panel stores an empty name.
        /// </summary>
        public void saveToolBarVisibilityPositions()
        {
            Settings.Default.ToolStripMainFunctionsParentName = GetToolStripParentName(mMainFrame.ToolStripMainFunctions);
            Settings.Default.ToolStripMeasurementModesParentName = GetToolStripParentName(mMainFrame.ToolStripMeasurementModes);
            Settings.Default.ToolStripCommentFunctionParentName = GetToolStripParentName(mMainFrame.ToolStripCommentFunction);
            Settings.Default.ToolStripProbeCalParentName = GetToolStripParentName(mMainFrame.ToolStripProbeCal);
            Settings.Default.ToolStripUserCalParentName = GetToolStripParentName(mMainFrame.ToolStripUserCal);
            Settings.Default.ToolStripTraceFunctionParentName = GetToolStripParentName(mMainFrame.ToolStripTraceFunction);
            Settings.Default.ToolStripMainFunctionsVisible = mMainFrame.ToolStripMainFunctions.Visible;
            Settings.Default.ToolStripMeasurementModesVisible = mMainFrame.ToolStripMeasurementModes.Visible;
            Settings.Default.ToolStripCommentFunctionVisible = mMainFrame.ToolStripCommentFunction.Visible;
            Settings.Default.ToolStripProbeCalVisible = mMainFrame.ToolStripProbeCal.Visible;
            Settings.Default.ToolStripUserCalVisible = mMainFrame.ToolStripUserCal.Visible;
            Settings.Default.ToolStripTraceFunctionVisible = mMainFrame.ToolStripTraceFunction.Visible;
            Settings.Default.Save();
        }

        /// <summary>
        /// Each strip is set directly and again through setToolStripVisible, which writes the same
        /// value back to the setting, syncs its menu check item and recomputes margins; the
        /// settings are not saved here.
        /// </summary>
        public void restoreToolbarVisibility()
        {
            mMainFrame.ToolStripMainFunctions.Visible = Settings.Default.ToolStripMainFunctionsVisible;
            setToolStripVisible(ToolStripeType.Main, Settings.Default.ToolStripMainFunctionsVisible);
            mMainFrame.ToolStripMeasurementModes.Visible = Settings.Default.ToolStripMeasurementModesVisible;
            setToolStripVisible(ToolStripeType.MeasurementModes, Settings.Default.ToolStripMeasurementModesVisible);
            mMainFrame.ToolStripCommentFunction.Visible = Settings.Default.ToolStripCommentFunctionVisible;
            setToolStripVisible(ToolStripeType.CommentFunction, Settings.Default.ToolStripCommentFunctionVisible);
            mMainFrame.ToolStripProbeCal.Visible = Settings.Default.ToolStripProbeCalVisible;
            setToolStripVisible(ToolStripeType.ProbeCal, Settings.Default.ToolStripProbeCalVisible);
            mMainFrame.ToolStripUserCal.Visible = Settings.Default.ToolStripUserCalVisible;
            setToolStripVisible(ToolStripeType.UserCal, Settings.Default.ToolStripUserCalVisible);
            mMainFrame.ToolStripTraceFunction.Visible = Settings.Default.ToolStripTraceFunctionVisible;
            setToolStripVisible(ToolStripeType.TraceFunctions, Settings.Default.ToolStripTraceFunctionVisible);
        }

        public void CorrectToolStripMargin()
        {
            if (tsList == null)
            {
                return;
            }

            foreach (ToolStrip toolStrip in tsList)
            {
                // Example: a visible strip at X=3 gets Padding(6,0,0,0); one at X=120, or any
                // hidden strip, gets zero margin.
                if (toolStrip.Location.X <= TOOLSTRIP_MARGIN && toolStrip.Visible)
                {
                    toolStrip.Margin = new Padding(TOOLSTRIP_MARGIN, 0, 0, 0);
                }
                else
                {
                    toolStrip.Margin = new Padding(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Sets Visible directly, bypassing setToolStripVisible, so settings, menu check items and
        /// margins are left unchanged.
        /// </summary>
        public void EnableAllToolstrips()
        {
            foreach (ToolStrip toolStrip in tsList)
            {
                toolStrip.Visible = true;
            }
        }

        /// <summary>
        /// Walks strip to ToolStripPanel to ToolStripContainer and names the side panel by
        /// reference comparison; a strip without such parents, or in a panel matching none of the
        /// four, yields string.Empty.
        /// </summary>
        private string GetToolStripParentName(ToolStrip toolStrip)
        {
            ToolStripPanel panel = toolStrip.Parent as ToolStripPanel;
            string name = string.Empty;
            if (panel == null)
            {
                return name;
            }

            ToolStripContainer container = panel.Parent as ToolStripContainer;
            if (container == null)
            {
                return name;
            }

            if (panel == container.LeftToolStripPanel)
            {
                return "LeftToolStripPanel";
            }
            if (panel == container.RightToolStripPanel)
            {
                return "RightToolStripPanel";
            }
            if (panel == container.TopToolStripPanel)
            {
                return "TopToolStripPanel";
            }
            if (panel == container.BottomToolStripPanel)
            {
                return "BottomToolStripPanel";
            }
            return name;
        }

        /// <summary>
        /// A value outside the six cases changes no strip, yet margins are still recomputed.
        /// </summary>
        public void setToolStripVisible(ToolStripeType stripe, bool visible)
        {
            switch (stripe)
            {
                case ToolStripeType.Main:
                    mTSMainF.Visible = visible;
                    Settings.Default.ToolStripMainFunctionsVisible = visible;
                    mMainFrame.ToolStripItemMainFunctionChecked = visible;
                    break;
                case ToolStripeType.UserCal:
                    mTSUserC.Visible = visible;
                    Settings.Default.ToolStripUserCalVisible = visible;
                    mMainFrame.ToolStripItemUserCalChecked = visible;
                    break;
                case ToolStripeType.ProbeCal:
                    mTSProbeC.Visible = visible;
                    Settings.Default.ToolStripProbeCalVisible = visible;
                    mMainFrame.ToolStripItemProbeCalChecked = visible;
                    break;
                case ToolStripeType.TraceFunctions:
                    mTSTraceF.Visible = visible;
                    Settings.Default.ToolStripTraceFunctionVisible = visible;
                    mMainFrame.ToolStripItemTraceFunctionChecked = visible;
                    break;
                case ToolStripeType.MeasurementModes:
                    mTSMeasMode.Visible = visible;
                    Settings.Default.ToolStripMeasurementModesVisible = visible;
                    mMainFrame.ToolStripItemMeasurementModesChecked = visible;
                    break;
                case ToolStripeType.CommentFunction:
                    mTSCommentF.Visible = visible;
                    Settings.Default.ToolStripCommentFunctionVisible = visible;
                    mMainFrame.ToolStripItemCommentFunctionChecked = visible;
                    break;
            }
            CorrectToolStripMargin();
        }

        public enum ToolBarRestore : int
        {
            PositionOnly = 0,
            PositionAndVisibility = 1
        }

        /// <summary>
        /// Each value selects one case in setToolStripVisible, which maps it to one strip field,
        /// one setting and one menu check property.
        /// </summary>
        public enum ToolStripeType : int
        {
            Main = 0,
            UserCal = 1,
            ProbeCal = 2,
            TraceFunctions = 3,
            MeasurementModes = 4,
            CommentFunction = 5
        }
    }
}
