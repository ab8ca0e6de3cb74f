/*
 * Lets the user choose, for each of two traces, whether the measurement is averaged or held at its
 * minimum or maximum. It also sets one process depth that both traces share, either a number
 * within the Average limits or unlimited. The constructor stores the incoming values as working
 * values and as snapshots, then fills the depth list and checks the matching radio buttons. The
 * typed depth is committed by validating, when the combo box loses focus or Enter is pressed,
 * while the radio choices are read only when OK is clicked. Cancel and Escape restore the
 * snapshots, and FormClosed compares the working values with the snapshots to set the changed
 * flags that the caller reads through the properties after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Velteto.BodeAnalyzer.Automation;
using Velteto.BodeAnalyzer.Measurement.Sweep;
using Velteto.BodeAnalyzer.Properties;

namespace Velteto.BodeAnalyzer.Forms
{
    public class formAVGSettings : Form
    {
        /// <summary>
        /// Sentinel text for unlimited depth; it must match the list item that initAVGDeepBox adds.
        /// </summary>
        private static string mInfText = "Infinity";
        private int mMaxDeep;
        private int mMinDeep;
        /// <summary>
        /// Working depth, changed by validating and by the Default button; a value passed to the
        /// constructor above mMaxDeep is shown as unlimited.
        /// </summary>
        private int mActDeep;
        private int mDefaultDepth;
        /// <summary>
        /// Keeps the constructor value until the combo box validates or the Default button clears
        /// it.
        /// </summary>
        private bool mDeepIsInfinite;
        private string mHelpPath;
        private string mHelpTopic;
        private AVGType mTypeTR1;
        private AVGType mTypeTR2;
        private AVGType mTypeTR1OnCallForm;
        private AVGType mTypeTR2OnCallForm;
        private int mActDeepOnCallForm;
        private bool mDeepIsInfiniteOnCallForm;
        /// <summary>
        /// Computed in FormClosed; while the dialog is still open both read false.
        /// </summary>
        private bool mAverageSettingsTR1Changed;
        private bool mAverageSettingsTR2Changed;

        private IContainer components;
        protected Button buttonHelp;
        private FlowLayoutPanel flowLayoutPanelButtons;
        protected Button buttonCancel;
        protected Button buttonOk;
        private GroupBox groupBox1;
        private RadioButton radioButtonMAXTR1;
        private RadioButton radioButtonMINTR1;
        private RadioButton radioButtonAVGTR1;
        private GroupBox groupBox2;
        private RadioButton radioButtonMAXTR2;
        private RadioButton radioButtonMINTR2;
        private RadioButton radioButtonAVGTR2;
        private Button buttonSetToDefault;
        private ComboBox comboBoxAVGDeep;
        private FlowLayoutPanel flowLayoutPanel2;
        private FlowLayoutPanel flowLayoutPanel1;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// A depth change sets both per-trace flags, so a depth change alone makes this true.
        /// </summary>
        public bool AverageSettingsChanged { get { return ((mAverageSettingsTR1Changed) || (mAverageSettingsTR2Changed)); } }
        public bool AverageSettingsTR1Changed { get { return mAverageSettingsTR1Changed; } }
        public bool AverageSettingsTR2Changed { get { return mAverageSettingsTR2Changed; } }
        public AVGType TypeTR1 { get { return mTypeTR1; } }
        public AVGType TypeTR2 { get { return mTypeTR2; } }
        public bool DeepIsInfinite { get { return mDeepIsInfinite; } }
        public int ActDeep { get { return mActDeep; } }
        public int MaxDeep { get { return mMaxDeep; } set { mMaxDeep = value; } }

        public formAVGSettings(int actDeep, bool isInf, AVGType typeTr1, bool tr1Available, AVGType typeTr2, bool tr2Available, string helpPath, string helpTopic)
        {
            // Must run first, because initAVGDeepBox and initGroupBoxes work on the controls it
            // creates.
            InitializeComponent();

            mHelpPath = helpPath;
            mHelpTopic = helpTopic;

            // The limits must be set before initAVGDeepBox and validating use them. Setting
            // MaxDeep later changes only the clamping, not the list.
            mMaxDeep = Average.MaxNrOfLines;
            mMinDeep = Average.MinNrOfLines;
            mDefaultDepth = Average.DefaultNrOfLines;
            // F1 raises HelpRequested, so F1 and the Help button open the same topic.
            this.HelpRequested += new HelpEventHandler(formAVGSettings_HelpRequested);
            mActDeep = actDeep;
            mDeepIsInfinite = isInf;
            mTypeTR1 = typeTr1;
            mTypeTR2 = typeTr2;
            // These snapshots are what Cancel restores and what FormClosed compares against to set
            // the changed flags.
            mActDeepOnCallForm = mActDeep;
            mDeepIsInfiniteOnCallForm = mDeepIsInfinite;
            mTypeTR1OnCallForm = mTypeTR1;
            mTypeTR2OnCallForm = mTypeTR2;
            // initAVGDeepBox reads mActDeep and initGroupBoxes reads mTypeTR1 and mTypeTR2, so
            // both calls must come after those fields are set.
            initAVGDeepBox();
            initGroupBoxes();
        }

        private void formAVGSettings_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            ShowHelp();
        }

        /// <summary>
        /// buttonOk has DialogResult.OK, so the dialog closes after this handler returns and
        /// FormClosed then compares the values read here.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Only the radio selections are read here; the depth was already stored when the combo
            // box validated.
            mTypeTR1 = checkComboBoxesTRx(groupBox1);
            mTypeTR2 = checkComboBoxesTRx(groupBox2);
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Pressing Cancel first moves focus away from the combo box, which can run validating
            // and overwrite mActDeep; cancelForm undoes that.
            cancelForm();
        }

        private void cancelForm()
        {
            // Restores the values before Close, so that FormClosed sees no change and both flags
            // stay false.
            mActDeep = mActDeepOnCallForm;
            mDeepIsInfinite = mDeepIsInfiniteOnCallForm;
            mTypeTR1 = mTypeTR1OnCallForm;
            mTypeTR2 = mTypeTR2OnCallForm;
            mAverageSettingsTR1Changed = false;
            mAverageSettingsTR2Changed = false;
            comboBoxAVGDeep.CausesValidation = false;
            this.Close();
        }

        private void initAVGDeepBox()
        {
            // BeginUpdate and EndUpdate stop the list from redrawing while it is rebuilt, and the
            // wait cursor covers the same span.
            comboBoxAVGDeep.BeginUpdate();
            this.Cursor = Cursors.WaitCursor;
            comboBoxAVGDeep.Items.Clear();
            comboBoxAVGDeep.Items.Add(mMinDeep);
            // Rebuilds the list from the Average limits and replaces the designer items. With a
            // maximum of 95 it gives the minimum, then 10 to 90, then 95, then "Infinity".
            for (var i = 10; i <= mMaxDeep; i += 10)
            {
                comboBoxAVGDeep.Items.Add(i);
            }

            // The items are boxed ints, so Contains matches by value. With a maximum of 100, the
            // loop has already added 100, so it is not added a second time.
            if (!comboBoxAVGDeep.Items.Contains(mMaxDeep))
            {
                comboBoxAVGDeep.Items.Add(mMaxDeep);
            }
            comboBoxAVGDeep.Items.Add(mInfText);
            comboBoxAVGDeep.EndUpdate();

            // A depth above the maximum means infinite.
            if (mActDeep > mMaxDeep)
            {
                // Only mActDeep decides this, not mDeepIsInfinite. A caller that wants Infinity
                // shown must pass a depth above mMaxDeep, for example 100 with a maximum of 99.
                comboBoxAVGDeep.Text = mInfText;
            }
            else
            {
                // Any value up to the maximum is shown as text even if it is not a list entry.
                // With a minimum of 2, a value of 1 shows as "1" until validation raises it to 2.
                comboBoxAVGDeep.Text = mActDeep.ToString();
            }
            this.Cursor = Cursors.Default;
        }

        private void initGroupBoxes()
        {
            // Both calls use the same routine, which tells the boxes apart by their caption, not
            // by the argument's identity.
            setGroupBoxTRx(groupBox1);
            setGroupBoxTRx(groupBox2);
        }

        private void listBoxAVGDeep_Validating(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Relies on each radio button's Name containing an AVGType member name (AVG, MIN, MAX).
        /// Returns DATA if nothing is checked.
        /// </summary>
        private AVGType checkComboBoxesTRx(GroupBox gb)
        {
            // Only radio buttons directly inside a FlowLayoutPanel are examined. Each group box
            // keeps its radios in one panel, where checking one unchecks the others, so the first
            // checked button found is the selection.
            foreach (Control ctrl in gb.Controls)
            {
                if (ctrl is FlowLayoutPanel)
                {
                    foreach (Control o in ctrl.Controls)
                    {
                        if ((o is RadioButton) && (o as RadioButton).Checked)
                        {
                            return getAvgType(o.Name);
                        }
                    }
                }
            }
            return AVGType.DATA;
        }

        private AVGType getAvgType(string text)
        {
            // Returns the first enum value whose name is a substring of the control name, so enum
            // order matters if one name contains another.
            foreach (var avgType in Enum.GetValues(typeof(AVGType)))
            {
                // String.Contains is ordinal and case-sensitive, so the upper-case part of a name
                // such as radioButtonAVGTR1 is what matches.
                if (text.Contains(avgType.ToString()))
                {
                    return (AVGType)avgType;
                }
            }
            // Reached when no enum name occurs in the text, the same fallback as a group with
            // nothing checked.
            return AVGType.DATA;
        }

        private void setGroupBoxTRx(GroupBox gb)
        {
            AVGType tracex = AVGType.DATA;
            bool enableTracex = true;
            // Picks the trace by the group box caption, so renaming "Trace 1" would make both
            // boxes show trace 2.
            if (gb.Text.Contains("Trace 1"))
            {
                tracex = mTypeTR1;
            }
            else
            {
                tracex = mTypeTR2;
            }

            bool searchDefault = false;
            foreach (Control ctrl in gb.Controls)
            {
                if (ctrl is FlowLayoutPanel)
                {
                    foreach (Control o in ctrl.Controls)
                    {
                        if (o is RadioButton)
                        {
                            // tracex.ToString gives the enum name, for example MAX, which occurs
                            // in radioButtonMAXTR1 and radioButtonMAXTR2.
                            if (o.Name.Contains(tracex.ToString()))
                            {
                                ((o as RadioButton)).Checked = true;
                                searchDefault = true;
                            }
                            ((o as RadioButton)).Enabled = enableTracex;
                        }
                    }
                }
            }

            // When the type matches no button, for example DATA, the button tagged "Default" is
            // checked instead.
            if (!searchDefault)
            {
                foreach (Control ctrl in gb.Controls)
                {
                    if (ctrl is FlowLayoutPanel)
                    {
                        foreach (Control o in ctrl.Controls)
                        {
                            if ((o is RadioButton) && (o.Tag != null) && (o.Tag.Equals("Default")))
                            {
                                ((o as RadioButton)).Checked = true;
                                // break leaves only the loop over the panel's controls; the outer
                                // loop continues with the next child of the group box.
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void validating(object sender)
        {
            mDeepIsInfinite = false;
            var avgStr = (sender as ComboBox).Text;
            var avgInt = 0;
            // Any numeric entry clears the infinite flag; only the exact "Infinity" text sets it
            // again.
            var indexInf = comboBoxAVGDeep.Items.IndexOf(mInfText);
            // TryParse accepts surrounding spaces and a leading sign. So " 30" is stored as 30 and
            // the box is rewritten as "30", while "-5" is raised to the minimum.
            if (Int32.TryParse(avgStr, out avgInt))
            {
                // Out-of-range numbers are clamped and written back to the box. With a minimum of
                // 2 and a maximum of 99, "150" becomes 99 and "0" becomes 2.
                if ((avgInt >= mMinDeep) && (avgInt <= mMaxDeep))
                {
                    mActDeep = avgInt;
                }
                else if (avgInt < mMinDeep)
                {
                    mActDeep = mMinDeep;
                }

                if (avgInt > mMaxDeep)
                {
                    mActDeep = mMaxDeep;
                }
                (sender as ComboBox).Text = mActDeep.ToString();
            }
            else
            {
                // Equals here is exact and case-sensitive, so "infinity" or "inf." is not treated
                // as the sentinel and drops to the minimum depth.
                if (comboBoxAVGDeep.Text.Equals(mInfText))
                {
                    mDeepIsInfinite = true;
                    // Infinite depth is stored as one past the maximum, which is what
                    // initAVGDeepBox checks to show "Infinity" again.
                    mActDeep = mMaxDeep + 1;
                }
                else
                {
                    // Any other text falls back to the minimum depth.
                    mActDeep = mMinDeep;
                    (sender as ComboBox).Text = mActDeep.ToString();
                }
            }
        }

        private void comboBoxAVGDeep_Validating(object sender, CancelEventArgs e)
        {
            // e.Cancel is never set, so focus always leaves the box; invalid text is corrected
            // instead of rejected.
            validating(sender);
        }

        private void comboBoxAVGDeep_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter applies the typed depth without moving focus out of the combo box.
            if (e.KeyChar == '\r')
            {
                validating(sender);
            }
        }

        private AVGType GetDefaultAVGType()
        {
            return AVGType.AVG;
        }

        private void buttonSetToDefault_Click(object sender, EventArgs e)
        {
            // Changes only the working values, not the snapshots, so Cancel still returns to the
            // values passed in.
            mTypeTR1 = AVGType.AVG;
            mTypeTR2 = AVGType.AVG;
            // mDefaultDepth is Average.DefaultNrOfLines, captured in the constructor.
            mActDeep = mDefaultDepth;
            mDeepIsInfinite = false;
            // Rebuilding the controls from the new working values makes the default depth take
            // effect without validation, because mActDeep is already set.
            initAVGDeepBox();
            initGroupBoxes();
        }

        private void formAVGSettings_Validated(object sender, EventArgs e)
        {
        }

        private AVGType InternalAVGType(AVGType currentAVGType)
        {
            // Maps DATA to GetDefaultAVGType. For example, a trace passed in as DATA and closed
            // with Average checked compares AVG with AVG and is not marked changed.
            if (currentAVGType == AVGType.DATA)
            {
                return GetDefaultAVGType();
            }
            else
            {
                return currentAVGType;
            }
        }

        private void formAVGSettings_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs on every close, whether through OK, Cancel, Escape or the title bar, and
            // recomputes both flags from the final working values.
            mAverageSettingsTR1Changed = false;
            mAverageSettingsTR2Changed = false;
            // A depth change marks both traces as changed, because the depth is shared.
            if (mActDeepOnCallForm != mActDeep)
            {
                mAverageSettingsTR1Changed = true;
                mAverageSettingsTR2Changed = true;
            }

            // Checked separately because the flag can change while the depth does not. Opened with
            // 100 and isInf false and a maximum of 99, choosing Infinity stores 100 again but sets
            // the flag, so both traces count as changed.
            if (mDeepIsInfiniteOnCallForm != mDeepIsInfinite)
            {
                mAverageSettingsTR1Changed = true;
                mAverageSettingsTR2Changed = true;
            }

            // DATA and AVG count as the same, because a DATA type has no radio button and is shown
            // and returned as Average.
            if (InternalAVGType(mTypeTR1OnCallForm) != InternalAVGType(mTypeTR1))
            {
                mAverageSettingsTR1Changed = true;
            }

            if (InternalAVGType(mTypeTR2OnCallForm) != InternalAVGType(mTypeTR2))
            {
                mAverageSettingsTR2Changed = true;
            }
        }

        private void formAVGSettings_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // KeyPreview lets Escape reach the form from any focused control.
                cancelForm();
            }
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void ShowHelp()
        {
            try
            {
                // Opens mHelpPath at the topic mHelpTopic. Any exception is turned into an error
                // box, so it does not escape the F1 or button handler.
                Help.ShowHelp(this, mHelpPath, HelpNavigator.Topic, mHelpTopic);
            }
            catch
            {
                MessageBox.Show(Resources.MsgBoxShowHelpFailed, Resources.MsgBoxCaptionError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose, where disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Several settings here are read by the logic above. The "Trace 1" and "Trace 2" captions
        /// pick the trace in setGroupBoxTRx, and the AVG, MIN and MAX parts of the radio names are
        /// matched by getAvgType. The "Default" Tag on each Average radio marks the fallback
        /// choice. Each trace's radios sit in their own panel, so they form a separate exclusive
        /// group. The designer's depth items are replaced by initAVGDeepBox, and the DialogResult
        /// values on OK and Cancel close the dialog after their Click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonHelp = new Button();
            this.flowLayoutPanelButtons = new FlowLayoutPanel();
            this.buttonCancel = new Button();
            this.buttonOk = new Button();
            this.groupBox1 = new GroupBox();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.radioButtonAVGTR1 = new RadioButton();
            this.radioButtonMINTR1 = new RadioButton();
            this.radioButtonMAXTR1 = new RadioButton();
            this.groupBox2 = new GroupBox();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.radioButtonAVGTR2 = new RadioButton();
            this.radioButtonMINTR2 = new RadioButton();
            this.radioButtonMAXTR2 = new RadioButton();
            this.buttonSetToDefault = new Button();
            this.comboBoxAVGDeep = new ComboBox();
            this.groupBox3 = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.flowLayoutPanelButtons.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonHelp
            // 
            this.buttonHelp.AutoSize = true;
            this.buttonHelp.Cursor = Cursors.Default;
            this.buttonHelp.Location = new Point(245, 4);
            this.buttonHelp.Margin = new Padding(4);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new Size(80, 23);
            this.buttonHelp.TabIndex = 14;
            this.buttonHelp.Text = "Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);
            // 
            // flowLayoutPanelButtons
            // 
            this.flowLayoutPanelButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.flowLayoutPanelButtons.Controls.Add(this.buttonHelp);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonCancel);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonOk);
            this.flowLayoutPanelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanelButtons.Location = new Point(8, 380);
            this.flowLayoutPanelButtons.Margin = new Padding(4);
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            this.flowLayoutPanelButtons.Size = new Size(329, 36);
            this.flowLayoutPanelButtons.TabIndex = 11;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.Cursor = Cursors.Default;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(157, 4);
            this.buttonCancel.Margin = new Padding(4);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(80, 23);
            this.buttonCancel.TabIndex = 13;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.AutoSize = true;
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new Point(69, 4);
            this.buttonOk.Margin = new Padding(4);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(80, 23);
            this.buttonOk.TabIndex = 12;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.flowLayoutPanel2);
            this.groupBox1.Location = new Point(16, 18);
            this.groupBox1.Margin = new Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new Padding(4);
            this.groupBox1.Size = new Size(313, 118);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Trace 1";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.radioButtonAVGTR1);
            this.flowLayoutPanel2.Controls.Add(this.radioButtonMINTR1);
            this.flowLayoutPanel2.Controls.Add(this.radioButtonMAXTR1);
            this.flowLayoutPanel2.Dock = DockStyle.Fill;
            this.flowLayoutPanel2.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel2.Location = new Point(4, 17);
            this.flowLayoutPanel2.Margin = new Padding(2);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new Size(305, 97);
            this.flowLayoutPanel2.TabIndex = 5;
            // 
            // radioButtonAVGTR1
            // 
            this.radioButtonAVGTR1.AutoSize = true;
            this.radioButtonAVGTR1.Location = new Point(4, 4);
            this.radioButtonAVGTR1.Margin = new Padding(4);
            this.radioButtonAVGTR1.Name = "radioButtonAVGTR1";
            this.radioButtonAVGTR1.Size = new Size(65, 17);
            this.radioButtonAVGTR1.TabIndex = 2;
            this.radioButtonAVGTR1.TabStop = true;
            this.radioButtonAVGTR1.Tag = "Default";
            this.radioButtonAVGTR1.Text = "Average";
            this.radioButtonAVGTR1.UseVisualStyleBackColor = true;
            // 
            // radioButtonMINTR1
            // 
            this.radioButtonMINTR1.AutoSize = true;
            this.radioButtonMINTR1.Location = new Point(4, 29);
            this.radioButtonMINTR1.Margin = new Padding(4);
            this.radioButtonMINTR1.Name = "radioButtonMINTR1";
            this.radioButtonMINTR1.Size = new Size(67, 17);
            this.radioButtonMINTR1.TabIndex = 3;
            this.radioButtonMINTR1.TabStop = true;
            this.radioButtonMINTR1.Text = "Min Hold";
            this.radioButtonMINTR1.UseVisualStyleBackColor = true;
            // 
            // radioButtonMAXTR1
            // 
            this.radioButtonMAXTR1.AutoSize = true;
            this.radioButtonMAXTR1.Location = new Point(4, 54);
            this.radioButtonMAXTR1.Margin = new Padding(4);
            this.radioButtonMAXTR1.Name = "radioButtonMAXTR1";
            this.radioButtonMAXTR1.Size = new Size(70, 17);
            this.radioButtonMAXTR1.TabIndex = 4;
            this.radioButtonMAXTR1.TabStop = true;
            this.radioButtonMAXTR1.Text = "Max Hold";
            this.radioButtonMAXTR1.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.AutoSize = true;
            this.groupBox2.Controls.Add(this.flowLayoutPanel1);
            this.groupBox2.Location = new Point(16, 145);
            this.groupBox2.Margin = new Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new Padding(4);
            this.groupBox2.Size = new Size(313, 118);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Trace 2";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.radioButtonAVGTR2);
            this.flowLayoutPanel1.Controls.Add(this.radioButtonMINTR2);
            this.flowLayoutPanel1.Controls.Add(this.radioButtonMAXTR2);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new Point(4, 17);
            this.flowLayoutPanel1.Margin = new Padding(2);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(305, 97);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // radioButtonAVGTR2
            // 
            this.radioButtonAVGTR2.AutoSize = true;
            this.radioButtonAVGTR2.Location = new Point(4, 4);
            this.radioButtonAVGTR2.Margin = new Padding(4);
            this.radioButtonAVGTR2.Name = "radioButtonAVGTR2";
            this.radioButtonAVGTR2.Size = new Size(65, 17);
            this.radioButtonAVGTR2.TabIndex = 6;
            this.radioButtonAVGTR2.TabStop = true;
            this.radioButtonAVGTR2.Tag = "Default";
            this.radioButtonAVGTR2.Text = "Average";
            this.radioButtonAVGTR2.UseVisualStyleBackColor = true;
            // 
            // radioButtonMINTR2
            // 
            this.radioButtonMINTR2.AutoSize = true;
            this.radioButtonMINTR2.Location = new Point(4, 29);
            this.radioButtonMINTR2.Margin = new Padding(4);
            this.radioButtonMINTR2.Name = "radioButtonMINTR2";
            this.radioButtonMINTR2.Size = new Size(67, 17);
            this.radioButtonMINTR2.TabIndex = 7;
            this.radioButtonMINTR2.TabStop = true;
            this.radioButtonMINTR2.Text = "Min Hold";
            this.radioButtonMINTR2.UseVisualStyleBackColor = true;
            // 
            // radioButtonMAXTR2
            // 
            this.radioButtonMAXTR2.AutoSize = true;
            this.radioButtonMAXTR2.Location = new Point(4, 54);
            this.radioButtonMAXTR2.Margin = new Padding(4);
            this.radioButtonMAXTR2.Name = "radioButtonMAXTR2";
            this.radioButtonMAXTR2.Size = new Size(70, 17);
            this.radioButtonMAXTR2.TabIndex = 8;
            this.radioButtonMAXTR2.TabStop = true;
            this.radioButtonMAXTR2.Text = "Max Hold";
            this.radioButtonMAXTR2.UseVisualStyleBackColor = true;
            // 
            // buttonSetToDefault
            // 
            this.buttonSetToDefault.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonSetToDefault.AutoSize = true;
            this.buttonSetToDefault.Location = new Point(107, 7);
            this.buttonSetToDefault.Margin = new Padding(4);
            this.buttonSetToDefault.Name = "buttonSetToDefault";
            this.buttonSetToDefault.Size = new Size(80, 23);
            this.buttonSetToDefault.TabIndex = 10;
            this.buttonSetToDefault.Text = "Default";
            this.buttonSetToDefault.UseVisualStyleBackColor = true;
            this.buttonSetToDefault.Click += new EventHandler(this.buttonSetToDefault_Click);
            // 
            // comboBoxAVGDeep
            // 
            this.comboBoxAVGDeep.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.comboBoxAVGDeep.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.comboBoxAVGDeep.AutoCompleteSource = AutoCompleteSource.ListItems;
            this.comboBoxAVGDeep.FormattingEnabled = true;
            this.comboBoxAVGDeep.Items.AddRange(new object[] {
            "2",
            "10",
            "20",
            "30",
            "40",
            "50",
            "60",
            "70",
            "80",
            "90",
            "99",
            "inf."});
            this.comboBoxAVGDeep.Location = new Point(4, 9);
            this.comboBoxAVGDeep.Margin = new Padding(4);
            this.comboBoxAVGDeep.Name = "comboBoxAVGDeep";
            this.comboBoxAVGDeep.Size = new Size(80, 21);
            this.comboBoxAVGDeep.TabIndex = 9;
            this.comboBoxAVGDeep.Text = "2";
            this.comboBoxAVGDeep.KeyPress += new KeyPressEventHandler(this.comboBoxAVGDeep_KeyPress);
            this.comboBoxAVGDeep.Validating += new CancelEventHandler(this.comboBoxAVGDeep_Validating);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox3.AutoSize = true;
            this.groupBox3.Controls.Add(this.tableLayoutPanel1);
            this.groupBox3.Location = new Point(16, 279);
            this.groupBox3.Margin = new Padding(2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new Padding(2);
            this.groupBox3.Size = new Size(313, 51);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Process Depth";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.buttonSetToDefault, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxAVGDeep, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(2, 15);
            this.tableLayoutPanel1.Margin = new Padding(2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(309, 34);
            this.tableLayoutPanel1.TabIndex = 11;
            // 
            // formAVGSettings
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(342, 427);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.flowLayoutPanelButtons);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.Margin = new Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formAVGSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Trace Functions - Settings";
            this.FormClosed += new FormClosedEventHandler(this.formAVGSettings_FormClosed);
            this.KeyDown += new KeyEventHandler(this.formAVGSettings_KeyDown);
            this.Validated += new EventHandler(this.formAVGSettings_Validated);
            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.flowLayoutPanelButtons.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
