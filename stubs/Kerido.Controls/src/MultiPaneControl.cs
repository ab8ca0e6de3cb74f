// Stand-in for the outside library Kerido.Controls (MultiPaneControl: a panel that shows one of
// its pages at a time). Only the members the program calls.
using System.Windows.Forms;

namespace Kerido.Controls
{
    public class MultiPanePage : Panel
    {
        public MultiPanePage()
        {
            Dock = DockStyle.Fill;
        }
    }

    public class MultiPaneControl : Panel
    {
        private MultiPanePage mSelectedPage;

        /// <summary>
        /// The visible page; the other pages are hidden.
        /// </summary>
        public MultiPanePage SelectedPage
        {
            get { return mSelectedPage; }
            set
            {
                mSelectedPage = value;
                foreach (Control c in Controls)
                {
                    if (c is MultiPanePage)
                        c.Visible = (c == value);
                }
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is MultiPanePage)
                e.Control.Visible = (mSelectedPage == null || e.Control == mSelectedPage);
            if (mSelectedPage == null && e.Control is MultiPanePage)
                mSelectedPage = (MultiPanePage)e.Control;
        }
    }
}
