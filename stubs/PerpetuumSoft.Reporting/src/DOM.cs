// Stand-in for PerpetuumSoft.Reporting.DOM (outside report library): the rendered document the
// renderer of this stand-in produces, plus the few DOM types the program names.
using System;
using System.Collections.Generic;
using System.Drawing;
using PerpetuumSoft.Framework.Drawing;

namespace PerpetuumSoft.Reporting.DOM
{
    public enum PaperKind
    {
        A4,
        Letter
    }

    /// <summary>A control of a report page: name, location and size in document units.</summary>
    public class ReportControl
    {
        public string Name { get; set; }
        public Vector Location { get; set; }
        public Vector Size { get; set; }
    }

    /// <summary>
    /// A report document: the template text it was loaded from and, once rendered, its title and
    /// the lines laid out from the data sources. Pages are cut from the lines when drawn.
    /// </summary>
    public class Document
    {
        private readonly List<string> mLines = new List<string>();

        public Document()
        {
        }

        public Document(string template)
        {
            Template = template;
        }

        public string Template { get; set; }

        public string Title { get; set; }

        public IList<string> Lines { get { return mLines; } }

        /// <summary>Lines that fit on one page of the given height with the given font.</summary>
        public int LinesPerPage(Graphics g, Font font, float pageHeight)
        {
            float lineHeight = font.GetHeight(g);
            return Math.Max(1, (int)((pageHeight - 2 * lineHeight) / lineHeight));
        }

        public int PageCount(Graphics g, Font font, float pageHeight)
        {
            int perPage = LinesPerPage(g, font, pageHeight);
            return Math.Max(1, (mLines.Count + perPage - 1) / perPage);
        }

        /// <summary>Draws page pageIndex (title on the first line) into bounds.</summary>
        public void DrawPage(Graphics g, int pageIndex, RectangleF bounds, Font font, Font titleFont)
        {
            float lineHeight = font.GetHeight(g);
            float y = bounds.Top;
            if (!string.IsNullOrEmpty(Title))
            {
                g.DrawString(Title, titleFont, Brushes.Black, bounds.Left, y);
            }
            y += 2 * lineHeight;
            int perPage = LinesPerPage(g, font, bounds.Height);
            int first = pageIndex * perPage;
            for (int i = first; i < Math.Min(mLines.Count, first + perPage); i++)
            {
                g.DrawString(mLines[i], font, Brushes.Black, new RectangleF(bounds.Left, y, bounds.Width, lineHeight));
                y += lineHeight;
            }
        }
    }
}
