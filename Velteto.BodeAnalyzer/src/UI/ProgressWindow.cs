/*
 * Lays the window out in code and routes every worker call through OnUi, which posts it to the UI
 * thread and drops it while no window handle exists. The worker and the UI thread share the
 * volatile flags mAborting and mEnded. End sets mEnded first, so a window that is shown only after
 * the work has ended closes itself in OnShown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Forms;

namespace Velteto.BodeAnalyzer.UI
{
    /// <summary>
    /// Modal progress display for work on another thread (device set-up when no splash screen is
    /// shown). The worker calls the IProgressCallback members; End closes the window; Cancel asks
    /// the worker to stop (IsAborting).
    /// </summary>
    public class ProgressWindow : Form, IProgressCallback
    {
        private readonly Label mLabel;
        private readonly ProgressBar mBar;
        private readonly Button mCancel;
        /// <summary>
        /// Set by AbortWork and read from the worker thread through IsAborting, so it is volatile.
        /// </summary>
        private volatile bool mAborting;
        private volatile bool mEnded;

        public ProgressWindow()
        {
            mLabel = new Label { Dock = DockStyle.Top, Height = 36, TextAlign = ContentAlignment.MiddleLeft };
            mBar = new ProgressBar { Dock = DockStyle.Top, Height = 22 };
            mCancel = new Button { Text = "Cancel", Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Size = new Size(80, 26) };
            // Places the button at the bottom right of the 300 by 100 client area: x = 300 - 80 -
            // 16 = 204 and y = 100 - 26 - 12 = 62.
            mCancel.Location = new Point(300 - 80 - 16, 100 - 26 - 12);
            mCancel.Click += (s, e) => AbortWork();
            ClientSize = new Size(300, 100);
            Padding = new Padding(10);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ControlBox = false;
            ShowInTaskbar = false;
            // Docked controls added later are laid out first, so the label ends up above the bar.
            Controls.Add(mCancel);
            Controls.Add(mBar);
            Controls.Add(mLabel);
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The work may have ended before the window was shown.
            if (mEnded)
            {
                Close();
            }
        }

        /// <summary>
        /// Calls made before the handle exists are lost, which is why End also records mEnded.
        /// </summary>
        private void OnUi(MethodInvoker action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else if (IsHandleCreated)
            {
                action();
            }
        }

        public void Begin(int minimum, int maximum)
        {
            SetRange(minimum, maximum);
        }

        public void Begin()
        {
        }

        public void SetRange(int minimum, int maximum)
        {
            OnUi(() => { mBar.Minimum = minimum; mBar.Maximum = maximum; });
        }

        public void SetText(string text)
        {
            OnUi(() => mLabel.Text = text);
        }

        public void StepTo(int val)
        {
            // Clamped because ProgressBar.Value throws outside Minimum..Maximum; with a range of
            // 0..100, StepTo(150) shows 100.
            OnUi(() => mBar.Value = Math.Max(mBar.Minimum, Math.Min(mBar.Maximum, val)));
        }

        public void Increment(int val)
        {
            OnUi(() => mBar.Value = Math.Max(mBar.Minimum, Math.Min(mBar.Maximum, mBar.Value + val)));
        }

        public bool IsAborting
        {
            get { return mAborting; }
        }

        public void AbortWork()
        {
            mAborting = true;
            OnUi(() => mCancel.Enabled = false);
        }

        public void End()
        {
            mEnded = true;
            OnUi(Close);
        }
    }
}
