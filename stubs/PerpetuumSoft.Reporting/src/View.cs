// Stand-in for PerpetuumSoft.Reporting.View (outside report library): the viewer control, the preview
// form and the print document. They draw the pages of the rendered document; printing goes through
// System.Drawing.Printing, i.e. the system's print path. The viewer shows its actions as plain buttons.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using PerpetuumSoft.Reporting.Components;
using PerpetuumSoft.Reporting.Windows.Forms;

namespace PerpetuumSoft.Reporting.View
{
    /// <summary>
    /// Draws the rendered Document of an IReportSource, rendering it first when it has none. The
    /// viewer stacks fixed 600 by 848 pixel pages with 40-pixel margins in a scrolling panel. The
    /// print document draws one page per printer page until the document's page count is reached,
    /// and the preview form wraps one viewer. Zoom, ViewMode, PageIndex, SplashForm and the Show
    /// flags are only stored here and painting ignores them, unlike the vendor's viewer, whose
    /// display and toolbar they change.
    /// </summary>
    public enum ViewMode
    {
        Normal,
        WholePage,
        WholePageWidth
    }

    public enum ZoomMode
    {
        Normal,
        WholePage,
        PageWidth
    }

    public class Zoom
    {
        public Zoom(ZoomMode mode, double scale)
        {
            Mode = mode;
            Scale = scale;
        }

        public ZoomMode Mode { get; set; }
        public double Scale { get; set; }
    }

    /// <summary>Prints the rendered document of its source, one page per printer page.</summary>
    public class ReportPrintDocument : PrintDocument
    {
        private int mPage;

        public IReportSource Source { get; set; }

        public DOM.Document Document { get { return Source == null ? null : Source.Document; } }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            mPage = 0;
            if (Source != null && Source.Document == null)
            {
                Source.RenderDocument();
            }
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            if (Document == null)
            {
                return;
            }
            using (Font font = new Font(FontFamily.GenericMonospace, 9f))
            using (Font title = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold))
            {
                RectangleF bounds = e.MarginBounds;
                Document.DrawPage(e.Graphics, mPage, bounds, font, title);
                mPage++;
                e.HasMorePages = mPage < Document.PageCount(e.Graphics, font, bounds.Height);
            }
        }
    }

    /// <summary>
    /// Shows the pages of the rendered document of its source, one below the other, under a strip
    /// with a button for each of its actions.
    /// </summary>
    public class ReportViewer : UserControl
    {
        private const int PageWidth = 600;
        private const int PageHeight = 848;
        private const int Gap = 12;
        private IReportSource mSource;
        private readonly ActionCollection mActions = new ActionCollection();
        private readonly ToolStrip mToolStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        private readonly Panel mPages = new Panel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.Gray };
        private readonly Font mFont = new Font(FontFamily.GenericMonospace, 8f);
        private readonly Font mTitleFont = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);

        public ReportViewer()
        {
            mPages.Paint += PaintPages;
            Controls.Add(mPages);
            Controls.Add(mToolStrip);
            mActions.Added += (s, e) =>
            {
                PerpetuumSoft.Reporting.Windows.Forms.Action action = (PerpetuumSoft.Reporting.Windows.Forms.Action)s;
                mToolStrip.Items.Add(new ToolStripButton(action.Text, null, (b, c) => action.ExecuteAction(), action.Name) { ToolTipText = action.ToolTipText });
            };
            Zoom = new Zoom(ZoomMode.Normal, 1.0);
            // The standard action: print the document on the default printer.
            new PerpetuumSoft.Reporting.Windows.Forms.Action(mActions, "Print", "Print", "Print", false, (s, e) => Print(null));
        }

        public IReportSource Source
        {
            get { return mSource; }
            set
            {
                mSource = value;
                if (mSource != null && mSource.Document == null)
                {
                    mSource.RenderDocument();
                }
                UpdateScrollSize();
                mPages.Invalidate();
            }
        }

        public ActionCollection Actions { get { return mActions; } }

        public Zoom Zoom { get; set; }
        public int PageIndex { get; set; }
        public bool ShowContent { get; set; }
        public bool ShowDesigner { get; set; }
        public bool ShowExport { get; set; }
        public bool ShowNavigator { get; set; }
        public bool ShowOpen { get; set; }
        public bool ShowSave { get; set; }
        public Form SplashForm { get; set; }
        public ViewMode ViewMode { get; set; }

        /// <summary>Prints the document; null printer settings mean the default printer.</summary>
        public void Print(PrinterSettings settings)
        {
            using (ReportPrintDocument document = new ReportPrintDocument())
            {
                if (settings != null)
                {
                    document.PrinterSettings = settings;
                }
                document.Source = mSource;
                document.Print();
            }
        }

        private int PageCount(Graphics g)
        {
            return (mSource == null || mSource.Document == null) ? 0 : mSource.Document.PageCount(g, mFont, PageHeight - 2 * 40);
        }

        private void UpdateScrollSize()
        {
            using (Graphics g = mPages.CreateGraphics())
            {
                mPages.AutoScrollMinSize = new Size(PageWidth + 2 * Gap, PageCount(g) * (PageHeight + Gap) + Gap);
            }
        }

        private void PaintPages(object sender, PaintEventArgs e)
        {
            if (mSource == null || mSource.Document == null)
            {
                return;
            }
            e.Graphics.TranslateTransform(mPages.AutoScrollPosition.X, mPages.AutoScrollPosition.Y);
            int pages = PageCount(e.Graphics);
            for (int page = 0; page < pages; page++)
            {
                Rectangle paper = new Rectangle(Gap, Gap + page * (PageHeight + Gap), PageWidth, PageHeight);
                e.Graphics.FillRectangle(Brushes.White, paper);
                RectangleF bounds = new RectangleF(paper.Left + 40, paper.Top + 40, paper.Width - 80, paper.Height - 80);
                mSource.Document.DrawPage(e.Graphics, page, bounds, mFont, mTitleFont);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mFont.Dispose();
                mTitleFont.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A window with a viewer for one report source.</summary>
    public class PreviewForm : Form
    {
        private readonly ReportViewer mViewer;

        public PreviewForm(IReportSource source)
        {
            Text = "Preview";
            Size = new Size(680, 760);
            mViewer = new ReportViewer();
            mViewer.Dock = DockStyle.Fill;
            Controls.Add(mViewer);
            mViewer.Source = source;
        }
    }
}
