/*
 * Declares shared members of the main window form. They are static colors and brushes for the ok,
 * warning and error states, a delegate that takes one message string, a two-value result enum, and
 * the sweep measurement modes used after calibration. The second partial declaration adds a
 * delegate for updating a status label.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using Velteto.BodeAnalyzer.Engine;
using Velteto.BodeAnalyzer.Helper;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Properties;
using AlgoType = Velteto.BodeAnalyzer.Device.Setup.AlgoType;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.UI {
    /// <summary>
    /// This is the Bode-Analyzer control application (the main window).
    /// </summary>
    #region class MainFrame
    public partial class MainFrame : Form {
        private static Color COLOR_BACK_OK = Color.Green;
        private static Color COLOR_BACK_WARNING = Color.LightGreen;
        private static Color COLOR_FRONT_OK = Color.White;
        private static Brush BRUSH_BACK_OK = Brushes.Green;
        private static Brush BRUSH_BACK_WARNING = Brushes.LightGreen;
        private static Brush BRUSH_BACK_ERROR = Brushes.Red;
        private static Brush BRUSH_FRONT_OK = Brushes.White;
        private delegate void MessageInvoker(String message);
        private enum Ret { OK, ERROR }
        /// <summary>
        /// Sets whether a sweep measurement after calibration uses the default behaviour, a single
        /// run or continuous runs.
        /// </summary>
        private enum SweepMeasurementBehaviourAfterCal { 
            Default, 
            Single, 
            Continuous 
        };
    }
    #endregion

    #region class MainFrame
    public partial class MainFrame {
        /// <summary>
        /// Takes the label and every value to show, so one call can set the text, tooltip and both
        /// colors together.
        /// </summary>
        private delegate void ToolStripStatusExternalCalibrationUpdater(ToolStripStatusLabel label, String text, String toolTipText, Color backcolor, Color forecolor);
    }
    #endregion
}
