using System.Windows.Forms;

namespace Velteto.BodeAnalyzer.Forms
{
    /// <summary>
    /// The tab control of a sweep trace's settings. With AllEnabled off, only the first page
    /// (the trace's basic settings) can be selected while its trace is switched off.
    /// </summary>
    public class TraceTabControl : TabControl
    {
        private bool mAllEnabled = true;

        public bool AllEnabled
        {
            get { return mAllEnabled; }
            set
            {
                mAllEnabled = value;
                if (!value && SelectedIndex > 0)
                    SelectedIndex = 0;
            }
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            if (!mAllEnabled && e.TabPageIndex > 0)
            {
                e.Cancel = true;
                return;
            }
            base.OnSelecting(e);
        }
    }
}
