/*
 * Draws the owner-drawn status-bar items and handles the File, Help, configuration and calibration
 * commands of the main window. The status items (device, signal source, and an overload bar for
 * each channel) recompute their look on every paint from mBodeApp's state and the stored overload
 * values. Open, New and Save share one pattern: remember whether a test was running, stop or pause
 * it, ask through SaveFileIfNecessary whether unsaved changes may be dropped, do the work, then
 * restore the running state, with mPerformChanges held false in between. OpenFile unpacks .bodz
 * archives to the temp folder, deserializes and re-initialises the window; when loading fails it
 * falls back to a New through the toolbar button, with the save prompt switched off for that one
 * pass. The calibration and correction dialogs save an undo state, undo on Cancel, clear averaged
 * data when the calibration changed, and then restart measuring according to the one-shot mode in
 * mStartMeasurementAfterCalibration.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Configuration;
using System.Xml.Serialization;
using System.Diagnostics;

using Velteto.BodeAnalyzer.Device;
using Velteto.BodeAnalyzer.Forms;
using Velteto.BodeAnalyzer.BodeCommon;
using Velteto.BodeAnalyzer.Measurement;
using Velteto.BodeAnalyzer.Device.Setup;
using Velteto.BodeAnalyzer.Measurement.SweepImpAdapters;
using static Velteto.BodeAnalyzer.Measurement.BaseTest;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using static Velteto.BodeAnalyzer.Measurement.Sweep.SweepTest;
using Velteto.BodeAnalyzer.Measurement.SweepExternalCoupler;
using Velteto.BodeAnalyzer.Properties;
using Velteto.BodeAnalyzer.Calibration;
using System.Xml;
using Velteto.BodeAnalyzer.BodeCommon.Zip;

namespace Velteto.BodeAnalyzer.UI
{
    public partial class MainFrame : Form
    {
        #region Methods

        #region Paint Eventhandler

        /// <summary>
        /// Paints the device status item: the OK background with the selected device's serial
        /// number when an application object exists and is online; otherwise the error background
        /// with the "no device connected" text.
        /// </summary>
        private void OnPaintDeviceStatus(object sender, PaintEventArgs e)
        {
            // Because e is replaced, all the geometry below is relative to the item's own origin,
            // so the inset rectangle starts at (2,2).
            e = new PaintEventArgs(e.Graphics, new Rectangle(Point.Empty, ((ToolStripItem)sender).Size)); // the item's own area (Mono passes the whole strip as ClipRectangle)
            // Builds a timestamped trace of the paint steps, plus the exception text if drawing
            // fails, in a local string.
            string bla = DateTime.Now.ToString()+": ";
            Brush brush = BRUSH_BACK_OK;
            string tmpName = "";
            try
            {
                if (mBodeApp == null)
                {
                    brush     = BRUSH_BACK_ERROR;
                    tmpName = Resources.NoDeviceConnected;
                }
                else
                {
                    if (mBodeApp.IsOnline)
                    {
                        brush = BRUSH_BACK_OK;
                        tmpName = mBodeApp.Document.SelectedDevice.SerialNumber;
                    }
                    else
                    {
                        brush     = BRUSH_BACK_ERROR;
                        tmpName = Resources.NoDeviceConnected;
                    }
                }
                bla += Environment.NewLine + "OnPaintDeviceStatus: Text to show:" + tmpName;
                bla += Environment.NewLine + " Testpoint 1";
                const int border = 2;
                // Insets by the 2 px border on each side and takes one more pixel off the size;
                // for a 100x22 item: w = 100-4-1 = 95, h = 22-4-1 = 17, drawn at (2,2).
                int w = e.ClipRectangle.Width - border * 2 - 1;
                int h = e.ClipRectangle.Height - border * 2 - 1;
                int x = e.ClipRectangle.X + border;
                int y = e.ClipRectangle.Y + border;

                bla += Environment.NewLine + " Testpoint 2";
                e.Graphics.FillRectangle(brush, x, y, w, h);

                bla += Environment.NewLine + " Testpoint 3";
                SolidBrush    textBrush  = new SolidBrush(Color.White);
                Rectangle       textRect   = new Rectangle(x, y, w, h);

                bla += Environment.NewLine + "OnPaintDeviceStatus: e.Graphics.DrawString: mStatusBarFont/mStatusBarTextFormat" + mStatusBarFont.ToString() + "/" + mStatusBarTextFormat.ToString();
                e.Graphics.DrawString(tmpName,
                mStatusBarFont,textBrush,
                textRect,mStatusBarTextFormat);
            }
            catch (Exception ex) {
                // Any failure while painting is caught here, so no exception leaves the paint
                // event; the item may stay partly drawn.
                bla += Environment.NewLine + "OnPaintDeviceStatus Exception occured " + ex.Message + Environment.NewLine + tmpName + "/" + (brush == null?"no brush":brush.ToString());
            }
        }

        /// <summary>
        /// Paints the source status item. The text is always the source description resource
        /// followed by the name of Source1State, and the background encodes that state. On, and any
        /// value not listed, give the OK brush. Off gives yellow. Auto gives the OK brush when
        /// Source1On is set, otherwise dark slate gray. When not online the background is
        /// transparent.
        /// </summary>
        private void OnPaintSourceStatus(object sender, PaintEventArgs e)
        {
            e = new PaintEventArgs(e.Graphics, new Rectangle(Point.Empty, ((ToolStripItem)sender).Size)); // the item's own area (Mono passes the whole strip as ClipRectangle)
            try
            {            
                // The setup is read before the branches below, because every branch that builds
                // text uses Source1State from it.
                DeviceSetup setup = mBodeApp.Document.SelectedDevice.DeviceSetup;

                Brush textBrush;
                Brush brushYellow = Brushes.Yellow;
                Brush brushDarkGreen = Brushes.DarkSlateGray;

                Brush brush = BRUSH_BACK_OK;
                Brush brushNoApp = Brushes.Transparent;
                String text = "";


                if (mBodeApp == null)
                {
                    brush = brushNoApp;
                    text = Resources.SourceDescription + Resources.SourceNoApp;
                }
                else if (mBodeApp.IsOnline)
                {
                    switch (setup.Source1State)
                    {
                        case SourceState.On:
                            {
                                brush = BRUSH_BACK_OK;
                                text = Resources.SourceDescription + setup.Source1State.ToString();
                                break;
                            }
                        case SourceState.Off:
                            {
                                brush = brushYellow;
                                text = Resources.SourceDescription + setup.Source1State.ToString();
                                break;
                            }
                        case SourceState.Auto:
                            {
                                // In Auto mode the state value alone does not show whether the
                                // output is active, so Source1On picks between the active colour
                                // and the dimmer one.
                                if (setup.Source1On)
                                {
                                    brush = BRUSH_BACK_OK;
                                }
                                else
                                {
                                    brush = brushDarkGreen;
                                }
                                text = Resources.SourceDescription + setup.Source1State.ToString();
                                break;
                            }
                        default:
                        {
                            brush = BRUSH_BACK_OK;
                            text = Resources.SourceDescription + setup.Source1State.ToString();
                            break;
                        }
                    }
                }
                else
                {
                    brush = Brushes.Transparent;
                    text = Resources.SourceDescription + setup.Source1State.ToString();
                }



                const int border = 2;
                int w = e.ClipRectangle.Width - border * 2 - 1;
                int h = e.ClipRectangle.Height - border * 2 - 1;
                int x = e.ClipRectangle.X + border;
                int y = e.ClipRectangle.Y + border;

                e.Graphics.FillRectangle(brush, x, y, w, h);
                // The text colour is chosen by comparing brush references with the locals assigned
                // above: dark gray on the no-app brush, black on yellow for contrast, and white on
                // everything else.
                if (brush == brushNoApp)
                {
                    textBrush = new SolidBrush(Color.DarkGray);
                }
                else if (brush == brushYellow)
                {
                    textBrush = new SolidBrush(Color.Black);
                }
                else
                {
                    textBrush = new SolidBrush(Color.White);
                }

                Rectangle textRect = new Rectangle(x, y, w, h);
                e.Graphics.DrawString(text,
                mStatusBarFont, textBrush,
                textRect, mStatusBarTextFormat);
            }
            catch
            {

            }
        }

        private void OnPaintOverloadCH2(object sender, PaintEventArgs e)
        {
            e = new PaintEventArgs(e.Graphics, new Rectangle(Point.Empty, ((ToolStripItem)sender).Size)); // the item's own area (Mono passes the whole strip as ClipRectangle)
            // Passes the stored channel 2 overload ratio; at 1.0 the bar reaches the threshold
            // line.
            DrawOverloadStatus(mCh2Overload, Resources.Channel2, e);
        }

        private void OnPaintOverloadCH1(object sender, PaintEventArgs e)
        {
            e = new PaintEventArgs(e.Graphics, new Rectangle(Point.Empty, ((ToolStripItem)sender).Size)); // the item's own area (Mono passes the whole strip as ClipRectangle)
            // Same as the channel 2 handler, but with the channel 1 ratio and label.
            DrawOverloadStatus(mCh1Overload, Resources.Channel1, e);
        }

        /// <summary>
        /// Draws a bar whose full inner width w stands for an overload ratio of 1.5, so the
        /// threshold 1.0 sits at two thirds of w (x2), marked by a black line. Up to 1.0 only a
        /// green part is drawn, with length w/1.5*value. Above 1.0 the whole green part up to x2 is
        /// filled, and red covers the rest. Example with w = 90: value 0.5 gives a 30 px green bar;
        /// value 1.2 gives width 72, a 60 px green box and red from x2+1 with width 72-60-1 = 11.
        /// </summary>
        private void DrawOverloadStatus(double overloadValue, string text, PaintEventArgs e)
        {
            const int border = 2;
            int w = e.ClipRectangle.Width - border * 2 - 1;
            int h = e.ClipRectangle.Height - border * 2 - 1;
            int x = e.ClipRectangle.X + border;
            int y = e.ClipRectangle.Y + border;

            int width = (int) (w/1.5*overloadValue);
            // Clamps ratios above 1.5 to the full width; for example, 2.0 with w = 90 gives 120,
            // limited to 90, so the red part is 90-60-1 = 29 px.
            width = Math.Min(width, w);
            // Integer arithmetic: w*2/3 is truncated; for w = 91 the offset is 60.
            int x2 = x+w*2/3;

            Rectangle boxGreen = new Rectangle(x, y, x2-x, h);
            if (overloadValue <= 1.0)
            {
                e.Graphics.FillRectangle(BRUSH_BACK_OK, new Rectangle(x, y, width, h));
            }
            else
            {
                e.Graphics.FillRectangle(BRUSH_BACK_OK, boxGreen);
                e.Graphics.FillRectangle(BRUSH_BACK_ERROR, new Rectangle(x2+1, y, width-w*2/3-1, h));
            }
            // The channel label is always drawn inside the green region, so it keeps the same
            // place whatever the overload level.
            e.Graphics.DrawString(text, mStatusBarFont, Brushes.DarkGray, boxGreen, mStatusBarTextFormat);
            e.Graphics.DrawLine(new Pen(Brushes.Black, 1.0f), x2, y, x2, y+h-1);
        }

        #endregion        

        #endregion       

        #region file management

        /// <summary>
        /// Clears all data for a new start.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickFileNew(object sender, EventArgs e)
        {
            // Held false while the document is replaced, and set back to true as the last step of
            // this handler.
            mPerformChanges = false;
            
            Cursor = Cursors.WaitCursor;

            // Taken before StopMeasurement so that the running state can be restored further down,
            // whatever the user answers to the save prompt.
            bool wasRunning = mBodeApp.TestRunning;

            StopMeasurement();

            // The averaging loop below runs before this result is checked, so averaging is
            // switched off in every test that supports it, even when the user cancels.
            bool continueNewOperation = SaveFileIfNecessary();

            // as AVG was not carried over to another file, disable it 
            int tabCount = 0;
            // tabCount advances with the foreach, so it always equals the position of form in
            // TestForms; each form that supports averaging gets its averaging mode turned off and
            // its averaged data cleared.
            foreach (BaseTestForm form in mBodeApp.Document.TestForms)
            {
                if (form.Test != null)
                {
                    if (mBodeApp.Document.TestForms[tabCount].Test.AveragingSupported)
                    {
                        mBodeApp.Document.TestForms[tabCount].Test.SetAVGSettingsAverageMode(false, false);
                        
                        // clear data
                        ResetAVG(true);
                    }
                }
                
                tabCount++;
            }

            if (continueNewOperation)
            {
                // A new document is made by loading the default configuration file through the
                // same OpenFile path used for user files.
                OpenFile (mBodeApp.DefaultConfigurationFilePath);
                UpdateSelectedPropertyGrid ();
                foreach (BaseTestForm form in mBodeApp.Document.TestForms) {
                    form.InitFormOnNew();
                }
                // Calls the status timer handler directly, with null arguments, so the status
                // items are refreshed at once rather than at the next tick.
                OnStatusTimer(null, null);
                SetWindowCaption (null);
                commentToolStripButton.Checked = false;
                // Clears the comment of every test and pushes the empty text into each form's
                // comment field.
                foreach (BaseTestForm baseForm in mBodeApp.Document.TestForms) {
                    (baseForm.Test.Comments as Measurement.BaseTest.TestComments).CommentPlainText = "";
                    baseForm.UpdateCommentField ();
                }
            }
            CheckComment();
            // The measurement is restarted on every path, including a cancelled save prompt, using
            // the running state captured before the stop.
            MeasurementRunning = wasRunning;
            StartMeasurement(true);
            Cursor = Cursors.Default;
            mPerformChanges = true;
        }
        #endregion
        #region Open Files

        /// <summary>
        /// Opens file dialog and opens selected file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickFileOpen (object sender, EventArgs e)
        {
            // Uses the defaults: an empty path, so the open dialog is shown, and a save prompt for
            // the current document.
            OpenFileWithStoppedMeasurement();
        }

        /// <summary>
        /// Saves file if necessary, performing changes and showing
        /// messagebox asking user.
        /// </summary>
        /// <returns>Whether to continue.</returns>
        private bool SaveFileIfNecessary ()
        {
            // Decides whether the current document may be replaced. A document that was never
            // saved under a name is compared against the default configuration or the last-session
            // configuration, as the StartUpDefault option selects. A file that was saved is
            // compared against its own path.
            string currentFile = currentFilePath;
            var continueNewOperation = true;
            bool fileChanged;

            if (currentFile == null)
            {
                fileChanged = mBodeApp.FileChanged(Properties.Options.Default.StartUpDefault ? mBodeApp.DefaultConfigurationFilePath : mBodeApp.LastSessionConfigurationFilePath);
            }
            else
            {
                fileChanged = mBodeApp.FileChanged(CurrentFilePath);
            }
            if (fileChanged)
            {
                DialogResult res;
                // When the prompt is suppressed, the answer is taken as No, so changes are dropped
                // without asking.
                if (mShowSaveDialogBeforeOpeningFile)
                {
                    if (currentFile == null)
                    {
                        res = MessageBox.Show(string.Format(Properties.Resources.MsgBoxSaveFileWarningText),
                            Properties.Resources.BodeMainCaption,
                            MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Warning);
                    }
                    else
                    {
                        res = MessageBox.Show(string.Format(Properties.Resources.MsgBoxLeaveWarningText, currentFile),
                            Properties.Resources.BodeMainCaption,
                            MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    res = DialogResult.No;
                }
                if (res == DialogResult.Cancel)
                {
                    continueNewOperation = false;
                }
                else if (res == DialogResult.Yes)
                {
                    // On Yes the normal save runs. The operation continues only if a file path now
                    // exists and the document no longer differs from it. Cancelling the save
                    // dialog or a failed save therefore also stops the caller.
                    OnClickFileSave(null, null);
                    continueNewOperation = CurrentFilePath != null && !mBodeApp.FileChanged(CurrentFilePath);
                }
            }
            // Re-arms the prompt, so a suppression set by an OpenFile error path applies to one
            // call only.
            mShowSaveDialogBeforeOpeningFile = true;
            return continueNewOperation;
        }

        /// <summary>
        /// Opens file.
        /// </summary>
        /// <param name="filePath"></param>
        public void OpenFile(string filePath)
        {
            int firstTestIdx = BodeApplication.Document.SelectedTestIdx; // remember selected test for return, as Init() resets it
            // Starts as the given path; for a .bodz archive it becomes the location handed to
            // Unpack.
            string filePathAfterUnpack = filePath;

            // Compares the last five characters without regard to case, so ".BODZ" is treated as
            // an archive too.
            if (string.Compare(filePath.Substring(filePath.Length - 5), ".bodz", true) == 0)
            {
                try
                {
                    filePathAfterUnpack = Path.GetTempPath();
                    // The target is passed by ref, so Unpack may replace it; whatever it holds
                    // afterwards is what DeSerialize reads.
                    Zip.Unpack(filePath, ref filePathAfterUnpack, true);
                }
                catch (Exception ex)
                {
                    // When unpacking fails, the method returns before any document state is
                    // changed.
                    MessageBox.Show("Cannot unpack the file because " + ex.Message);
                    return;
                }
            }
            try
            {
                mBodeApp.DisableAutoOptimize();

                Cursor = Cursors.WaitCursor;

                // Deserialization happens before Init, because Init rebuilds the window from the
                // loaded document.
                mBodeApp.DeSerialize(ref filePathAfterUnpack);
                
                Init();

                Cursor = Cursors.Default;
                Refresh();
            }
            catch (XmlException xmlEx)
            {
                // Each error path shows the message and then clicks the New toolbar button, so
                // that a default document replaces the partly loaded one. Clearing
                // mShowSaveDialogBeforeOpeningFile makes that New skip the save prompt.
                MessageBox.Show(xmlEx.Message, Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SelectTest(firstTestIdx);
                mShowSaveDialogBeforeOpeningFile = false;
                newToolStripButton.PerformClick();
                return;
            }
            catch (FileNotFoundException fnfe)
            {
                // Unlike the other handlers, this one does not restore the previously selected
                // test before the New.
                MessageBox.Show(fnfe.Message, Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                mShowSaveDialogBeforeOpeningFile = false;
                newToolStripButton.PerformClick();
                return;
            }
            catch (ArgumentOutOfRangeException aoore)
            {
                MessageBox.Show(aoore.Message, Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SelectTest(firstTestIdx);
                mShowSaveDialogBeforeOpeningFile = false;
                newToolStripButton.PerformClick();
                return;
            } catch (InvalidOperationException ioe) {
                MessageBox.Show(ioe.Message, Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SelectTest(firstTestIdx);
                mShowSaveDialogBeforeOpeningFile = false;
                newToolStripButton.PerformClick();
                return;
            }
            catch (Exception ex)
            {
                // The general handler leaves the save prompt enabled, so the New that follows may
                // still ask the user about saving.
                MessageBox.Show(ex.Message, Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                SelectTest(firstTestIdx);
                newToolStripButton.PerformClick();
                return;
            }

            // Everything from here runs only after a successful load, and it re-applies the
            // toolbar layout and window state for the new document.
            Trace.WriteLine("File opened: " + filePath);

            SetWindowCaption(filePath);
            mToolStripController.restoreToolbarVisibility();

            CheckToolStripSplitter();

            mToolStripController.CorrectToolStripMargin();

            // The loaded document always starts with measurement stopped; OnClickFileNew restarts
            // it afterwards, while OpenFileWithStoppedMeasurement does not.
            MeasurementRunning = false;

            // Uses the selected index stored in the loaded document, not firstTestIdx.
            SelectAndSetupTest(mBodeApp.Document.SelectedTestIdx);

            // display values loaded into the setup
            mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].ImmediatelyUpdateUI(true);

            // Update PropertyGrid on device. Necessary for FollowerMode.
            UpdateSelectedPropertyGrid();

            // Averaging settings are taken from the loaded document first, then any old averaged
            // data is discarded and the button state is updated to match.
            UpdateAVGSettings();
            ResetAVG(false);
            setAVGButtonState();

            SetTabControls();
            
            OnStatusTimer(null, null);
        }

        /// <summary>
        /// Positions 2, 3 and 4 of TestForms are used as sweep forms here; OnClickCalibration reads
        /// the sweep, external-coupler and impedance-adapter settings from the same positions.
        /// </summary>
        private void SetTabControls()
        {
            (mBodeApp.Document.TestForms[2] as BaseSweepForm).ResetTabControls();
            (mBodeApp.Document.TestForms[3] as BaseSweepForm).ResetTabControls();
            (mBodeApp.Document.TestForms[4] as BaseSweepForm).ResetTabControls();
        }

        /// <summary>
        /// Stops any running measurement before anything else. If the user cancels the save prompt,
        /// the previous running state is restored and measurement restarts. Otherwise the given
        /// path is opened, or the user picks one in a dialog; if the dialog is cancelled the path
        /// stays empty and nothing is opened. After a successful open, measurement stays stopped.
        /// </summary>
        private void OpenFileWithStoppedMeasurement(string filePath="", bool askForSaveCurrent=true)
        {
            bool bodeAppTestRunning = mBodeApp.TestRunning;

            mPerformChanges = false;

            MeasurementRunning = false;
            
            StopMeasurement();

            bool continueNewOperation = true;
            if (askForSaveCurrent)
            {
                continueNewOperation = SaveFileIfNecessary();
            }

            if (continueNewOperation)
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    // .bodz archives are accepted here because OpenFile unpacks them before
                    // deserializing.
                    String Extension = "*.bodex;*.bode;*.bodz";
                    openFileDialog.Filter = string.Format(Properties.Resources.FilterBodeFilesWithParam, Extension);
                    // mFileDialogIsOpen is true only while the modal dialog is showing.
                    mFileDialogIsOpen = true;
                    if (openFileDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        filePath = openFileDialog.FileName;
                    }
                    mFileDialogIsOpen = false;
                    openFileDialog.Dispose();
                }

                if (!string.IsNullOrEmpty(filePath))
                {
                    OpenFile(filePath);
                }
            }
            else
            {
                MeasurementRunning = bodeAppTestRunning;
                StartMeasurement(false);
            }

            mPerformChanges = true;
            Cursor = Cursors.Default;
            CheckComment();
        }

        #endregion

        #region Save File

        private void ShowSaveDialog()
        {
            // DefaultExt takes the extension without its leading dot, while the filter keeps the
            // dot form.
            saveFileDialog.DefaultExt = BodeCommon.TestComments.EXTENSION_FILE_NAME.Replace(".", "");
            saveFileDialog.Filter = string.Format(Properties.Resources.FilterBodeAnalyzerWithParam, BodeCommon.TestComments.EXTENSION_FILE_NAME);
            mFileDialogIsOpen = true;
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                // Makes sure the chosen name ends in the native extension before saving.
                string fileName = AddFileExtension(saveFileDialog.FileName);
                FileSave(fileName, true);
            }
            mFileDialogIsOpen = false;
            saveFileDialog.Dispose();
        }

        private string AddFileExtension(string filename)
        {
            // Path.GetExtension includes the dot and the comparison is case-sensitive, so a name
            // whose extension differs only in case gets the extension appended a second time.
            if (Path.GetExtension(filename) != BodeCommon.TestComments.EXTENSION_FILE_NAME)
            {
                filename += BodeCommon.TestComments.EXTENSION_FILE_NAME;
            }
            return filename;
        }

        /// <summary>
        /// A failed Serialize is reported in a message box and not rethrown. The caption changes
        /// only after a successful write, yet the trace line is written either way.
        /// </summary>
        private void FileSave(String filePath, bool setCaption)
        {
            try
            {
                mBodeApp.Serialize(filePath);
                if (setCaption)
                {
                    SetWindowCaption(filePath);
                }
            }
            catch
            {
                MessageBox.Show(string.Format(Velteto.BodeAnalyzer.Properties.Resources.MsgBoxSaveBodeFileFailed, filePath), Velteto.BodeAnalyzer.Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Trace.WriteLine("File saved: " + filePath);
        }

        /// <summary>
        /// Chooses between a dialog and saving in place. A document without a current file, a
        /// read-only file or a configuration file always goes through the dialog, with the default
        /// name. .bode and .bodz files go through the dialog with their base name and the native
        /// extension, so they are not overwritten in their own format. Other files use the dialog
        /// on Save As and are written in place on Save.
        /// </summary>
        private void SaveOrSaveAs(bool saveAs)
        {
            string curFilePath = CurrentFilePath;
            // Path.GetExtension returns null for a null path, which is mapped to an empty string;
            // the result is lowercased, so ".BODE" matches the .bode branch.
            string curExt = (Path.GetExtension(curFilePath) ?? string.Empty).ToLower();
            string curFileNameWithoutExtension = Path.GetFileNameWithoutExtension(curFilePath);

            if (currentFilePath == null || CurrentFileReadOnly || curExt.Equals("." + Properties.Resources.DefExtBode100Config))
            {
                saveFileDialog.Title = (saveAs) ? Properties.Resources.SaveAsDialgoTitle : Properties.Resources.SaveDialogTitle;
                saveFileDialog.FileName = Properties.Resources.DefaultFileName;
                ShowSaveDialog();
            }
            else if (curExt.Equals (".bode".ToLower()) || curExt.Equals (".bodz")) {
                saveFileDialog.Title = (saveAs) ? Properties.Resources.SaveAsDialgoTitle : Properties.Resources.SaveDialogTitle;
                saveFileDialog.FileName = curFileNameWithoutExtension + BodeCommon.TestComments.EXTENSION_FILE_NAME;
                ShowSaveDialog ();
            } else if (saveAs) {
                saveFileDialog.Title = Properties.Resources.SaveAsDialgoTitle;
                saveFileDialog.FileName = curFileNameWithoutExtension + BodeCommon.TestComments.EXTENSION_FILE_NAME;
                ShowSaveDialog ();
            } else {
                FileSave (CurrentFilePath, true);
            }
        }

        /// <summary>
        /// A running test is paused rather than stopped while saving, then resumed. Pending field
        /// edits are applied first so that they are included in the file. SaveFileIfNecessary also
        /// calls this handler, with null arguments.
        /// </summary>
        private void OnClickFileSave(Object sender, EventArgs e)
        {
            bool bodeAppTestRunning = mBodeApp.TestRunning;
            if (bodeAppTestRunning)
            {
                mBodeApp.PauseTesting();
            }

            PerformFieldChanges();
            SaveOrSaveAs(false);

            // reset to running
            MeasurementRunning = bodeAppTestRunning;

            if (bodeAppTestRunning)
            {
                mBodeApp.ResumeTesting();
            }
        }

        /// <summary>
        /// Same pause and resume as Save, but pending field edits are not applied before the
        /// dialog.
        /// </summary>
        private void OnClickFileSaveAs(Object sender, EventArgs e)
        {
            bool bodeAppTestRunning = mBodeApp.TestRunning;
            if (bodeAppTestRunning)
            {
                mBodeApp.PauseTesting();
            }

            SaveOrSaveAs(true);

            // reset to running
            MeasurementRunning = bodeAppTestRunning;

            if (bodeAppTestRunning)
            {
                mBodeApp.ResumeTesting();
            }
        }

        #endregion

        private void OnClickFileExit(Object sender, EventArgs e)
        {
            Close();
        }

        #region Help Menu

        private void OnClickHelpAbout(Object sender, EventArgs e)
        {
            var aboutForm = new AboutFormNew();
            // The hidden feature of the about dialog is enabled only while the selected test is
            // not running.
            aboutForm.HiddenFeatureActivated = !mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].Test.Running;
            aboutForm.ShowDialog(this);
        }

        private void OnClickHelpContents(Object sender, EventArgs e)
        {
            Help.ShowHelp(this, mHelpFilePath, HelpNavigator.TableOfContents);
        }
        #endregion
        #region Configuration

        private void OnClickConfigurationInternal(object sender, System.EventArgs e)
        {
            // The SourceIndex value is cast to int because OnSetup takes the index as a plain
            // integer.
            OnSetup((int)SourceIndex.Internal);
        }

        private void OnClickConfigurationExternal(object sender, System.EventArgs e)
        {
            OnSetup((int)SourceIndex.External);
        }
        /// <summary>
        /// Restarting after averaging follows the same post-calibration mode rules.
        /// </summary>
        private void StartMeasurementAfterAverage ()
        {
            StartMeasurementAfterCalibration ();            
        }
        /// <summary>
        /// Restarts measuring according to mStartMeasurementAfterCalibration, but only if the
        /// selected form allows measuring. Default just starts. Continuous and Single first reset
        /// the start/stop controls, tick the matching menu item and mirror it onto the toolbar
        /// button; Single also marks the selected test as a single measurement. The mode is
        /// one-shot: it falls back to Default on every call, even when nothing was started.
        /// </summary>
        private void StartMeasurementAfterCalibration() {
            bool allowed = mBodeApp.Document.TestForms[mBodeApp.Document.SelectedTestIdx].MeasuringAllowed ();
            switch (mStartMeasurementAfterCalibration)
            {
                case (SweepMeasurementBehaviourAfterCal.Default):
                    if (allowed)
                    {
                        StartMeasurement (false);
                    }
                    break;
                case (SweepMeasurementBehaviourAfterCal.Continuous):
                    if (allowed)
                    {
                        // reset Start / Stop Buttons
                        ResetStartStopToolbar();
                        ResetStartStopMenu();

                        // activate infinite sweep
                        continuousMeasurementToolStripMenuItem.Checked = true;
                        continuousToolStripButton.Checked = continuousMeasurementToolStripMenuItem.Checked;

                        // reactivate last mesurement setting
                        StartMeasurement(false);
                    }
                    break;
                case (SweepMeasurementBehaviourAfterCal.Single):      
                    if (allowed)
                    {
                        // reset Start / Stop Buttons
                        ResetStartStopToolbar();
                        ResetStartStopMenu();

                        // activate single sweep
                        singleMeasurementToolStripMenuItem.Checked = true;
                        singleToolStripButton.Checked = singleMeasurementToolStripMenuItem.Checked;

                        mBodeApp.Document.SelectedTest.SingleMeasurement = true;
                        StartMeasurement(false);
                    }
                    break;
            }

            mStartMeasurementAfterCalibration = SweepMeasurementBehaviourAfterCal.Default;
        }

        /// <summary>
        /// Opens calibration dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickCalibration(object sender, System.EventArgs e)
        {
            // Stops measuring and applies pending field edits, so that the calibrator is updated
            // from the current setup before any dialog reads it.
            StopMeasurement();
            PerformFieldChanges();
            mBodeApp.UpdateCalibratorWithSelectedMeasurementSetup ();

            BaseCalibrationDialog calDialog = null;
            string helpFile = "Bode100.UserCalibration.htm";

            switch (mBodeApp.Document.SelectedTest.MeasType)
            {
                case MeasurementType.Sweep:
                    {
                        // The three sweep types share one dialog class but take their settings
                        // from TestForms positions 2, 3 and 4 respectively.
                        calDialog = new SweepCalDialog(mBodeApp, mHelpFilePath, helpFile, (BaseSweepTest.BaseSweepTestSettings)mBodeApp.Document.TestForms[2].Test.Settings, mBodeApp.Document.SelectedTest.MeasType);
                        calDialog.CalibrationStatusBarUpdate += new BaseCalibrationDialog.CalibrationStatusBarUpdateHandler(calDialog_CalibrationStatusBarUpdate);
                    }
                    break;
                case MeasurementType.SweepExternalCoupler:
                    {
                        calDialog = new SweepCalDialog(mBodeApp, mHelpFilePath, helpFile, (BaseSweepTest.BaseSweepTestSettings)mBodeApp.Document.TestForms[3].Test.Settings, mBodeApp.Document.SelectedTest.MeasType);
                        calDialog.CalibrationStatusBarUpdate += new BaseCalibrationDialog.CalibrationStatusBarUpdateHandler(calDialog_CalibrationStatusBarUpdate);
                    }
                    break;
                case MeasurementType.SweepImpAdapters:
                    {
                        calDialog = new SweepCalDialog(mBodeApp, mHelpFilePath, helpFile, (BaseSweepTest.BaseSweepTestSettings)mBodeApp.Document.TestForms[4].Test.Settings, mBodeApp.Document.SelectedTest.MeasType);
                        calDialog.CalibrationStatusBarUpdate += new BaseCalibrationDialog.CalibrationStatusBarUpdateHandler(calDialog_CalibrationStatusBarUpdate);
                    }
                    break;
                case MeasurementType.SingleFrequency:
                    {
                        calDialog = new GainCalDialog(mBodeApp, mHelpFilePath, helpFile);
                        calDialog.CalibrationStatusBarUpdate += new BaseCalibrationDialog.CalibrationStatusBarUpdateHandler(calDialog_CalibrationStatusBarUpdate);
                    }
                    break;
                case MeasurementType.Impedance:
                    {
                        calDialog = new ImpedanceCalDialog(mBodeApp, mHelpFilePath, helpFile);
                        calDialog.CalibrationStatusBarUpdate += new BaseCalibrationDialog.CalibrationStatusBarUpdateHandler(calDialog_CalibrationStatusBarUpdate);
                    }
                    break;
                // Any other measurement type gets no dialog; the restart at the end still runs.
                default:
                    break;                
            }

            if (calDialog != null)
            {
                // The undo state is saved before the dialog opens, so that Cancel can restore the
                // calibration that was in effect before.
                calDialog.SaveUndoState ();
                if (calDialog.ShowDialog(this) == DialogResult.Cancel)
                {
                    calDialog.UndoLastCalibration();
                }
                else
                {
                    int selectedIndex = mBodeApp.Document.SelectedTestIdx;
                    // Averaged data is discarded only when the test supports averaging and the
                    // calibration actually differs from the previous one.
                    if (mBodeApp.Document.TestForms[selectedIndex].Test.AveragingSupported && calDialog.CheckDiffernceToLastCalibration())
                    {
                        ResetAVG(false);
                    }
                }

                // The calibration buttons are repainted so that their on/off look matches the new
                // calibration data.
                RepaintCalButtons();
            }

            // Restarts measurement whether or not a dialog was shown and whatever the dialog
            // result.
            StartMeasurementAfterCalibration();
        }

        /// <summary>
        /// Opens correction dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickCorrection(object sender, System.EventArgs e)
        {
            // Same sequence as OnClickCalibration, but a correction dialog is always created: the
            // impedance-adapter variant, with settings from TestForms position 4, for that
            // measurement type, and the broadband dialog for all others.
            StopMeasurement();
            PerformFieldChanges();
            mBodeApp.UpdateCalibratorWithSelectedMeasurementSetup();

            BaseCalibrationDialog calDialog;

            if (mBodeApp.Document.SelectedTest.MeasType == MeasurementType.SweepImpAdapters)
            {
                calDialog = new BroadbandImpAdapterCalDialog(mBodeApp, mHelpFilePath, "Bode100.ProbeCalibration.htm", mBodeApp.Document.SelectedTest.MeasType, (BaseSweepTest.BaseSweepTestSettings)mBodeApp.Document.TestForms[4].Test.Settings);
            }
            else
            {
                calDialog = new BroadbandCalDialog(mBodeApp, mHelpFilePath, "Bode100.ProbeCalibration.htm", mBodeApp.Document.SelectedTest.MeasType);
            }
            calDialog.SaveUndoState ();
            if (calDialog.ShowDialog(this) == DialogResult.Cancel)
            {
                calDialog.UndoLastCalibration();
            }
            else
            {
                int selectedIndex = mBodeApp.Document.SelectedTestIdx;
                if (mBodeApp.Document.TestForms[selectedIndex].Test.AveragingSupported && calDialog.CheckDiffernceToLastCalibration())
                {
                    ResetAVG(false);
                }
            }
            RepaintCalButtons();
            StartMeasurementAfterCalibration();
        }

        /// <summary>
        /// Invalidates the four calibration and correction buttons, then Update forces the pending
        /// paint to happen at once instead of waiting for the message loop.
        /// </summary>
        private void RepaintCalButtons()
        {
            toolStripButtonGainCalOnOff.Invalidate();
            toolStripButtonImpCalOnOff.Invalidate();
            toolStripButtonGainCorOnOff.Invalidate();
            toolStripButtonImpCorOnOff.Invalidate();
            this.Update();
        }

        /// <summary>
        /// Turns toggle on or off.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickGainCalOnOff(object sender, System.EventArgs e)
        {
            // Toggles gain calibration in the selected test's user calibration data. Averaged
            // results were taken with the old setting, so they are cleared when averaging is
            // supported.
            mBodeApp.Document.SelectedTest.UserCalibrationData.UseGainCalibration = !mBodeApp.Document.SelectedTest.UserCalibrationData.UseGainCalibration;

            int selectedIndex = mBodeApp.Document.SelectedTestIdx;
            if (mBodeApp.Document.TestForms[selectedIndex].Test.AveragingSupported)
            {
                ResetAVG(false);
            }
            UpdateCalibrationStatus();
        }

        /// <summary>
        /// Turns toggle on or off.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClickGainCorOnOff(object sender, System.EventArgs e)
        {
            // Same as the gain calibration toggle, but on the current probe correction data.
            mBodeApp.Document.CurrentProbeCalData.UseGainCalibration = !mBodeApp.Document.CurrentProbeCalData.UseGainCalibration;

            int selectedIndex = mBodeApp.Document.SelectedTestIdx;
            if (mBodeApp.Document.TestForms[selectedIndex].Test.AveragingSupported)
            {
                ResetAVG(false);
            }
            UpdateCalibrationStatus();
        }

        private void OnClickImpCalOnOff(object sender, System.EventArgs e)
        {
            // Reads the button states as they are when the handler runs. For test positions 3 and
            // 4 the impedance calibration is not switched off while the impedance correction
            // button is unchecked: an error message is shown, the button is forced back to
            // checked, and the flag is left unchanged. In every other case the flag is toggled.
            if (toolStripButtonImpCalOnOff.Checked && !toolStripButtonImpCorOnOff.Checked)
            {
                if (mBodeApp.Document.SelectedTestIdx == 3 || mBodeApp.Document.SelectedTestIdx == 4)
                {
                    string msgText = Properties.Resources.MsgBoxCouldNotToggleImpCalExtCoupler;
                    // Position 4 gets the impedance-adapter message; position 3 keeps the
                    // external-coupler message.
                    if (mBodeApp.Document.SelectedTestIdx == 4)
                    {
                        msgText = Properties.Resources.MsgBoxCouldNotToggleImpCalImpAdapter;
                    }
                    MessageBox.Show(msgText, Properties.Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    toolStripButtonImpCalOnOff.Checked = true;
                }
                else
                {
                    mBodeApp.Document.CurrentUserCalData.UseImpedanceCalibration = !mBodeApp.Document.CurrentUserCalData.UseImpedanceCalibration;
                }
            }
            else
            {
                mBodeApp.Document.CurrentUserCalData.UseImpedanceCalibration = !mBodeApp.Document.CurrentUserCalData.UseImpedanceCalibration;
            }

            // Averaged data is cleared here whenever averaging is supported, including when the
            // toggle above was refused.
            int selectedIndex = mBodeApp.Document.SelectedTestIdx;
            if (mBodeApp.Document.TestForms[selectedIndex].Test.AveragingSupported)
            {
                ResetAVG(false);
            }
            UpdateCalibrationStatus();
        }

        #endregion
    }
}
