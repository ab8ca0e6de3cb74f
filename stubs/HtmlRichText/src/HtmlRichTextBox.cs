// Stand-in for the outside library HtmlRichText (HtmlRichTextBox: a RichTextBox that gives its
// text as HTML). Only the members the program calls.
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace HtmlRichText
{
    public class HtmlRichTextBox : RichTextBox
    {
        /// <summary>
        /// The text as HTML: each line becomes a paragraph; the font of the first character is
        /// written as a span style when withFont is set.
        /// </summary>
        public string GetHTML(bool withFont, bool withParagraphs)
        {
            StringBuilder sb = new StringBuilder();
            string style = string.Empty;
            if (withFont && Font != null)
            {
                Font f = Font;
                style = " style=\"font-family:" + f.FontFamily.Name + ";font-size:" + f.SizeInPoints + "pt"
                    + (f.Bold ? ";font-weight:bold" : "") + (f.Italic ? ";font-style:italic" : "") + "\"";
            }
            foreach (string line in Lines)
            {
                string enc = WebUtility.HtmlEncode(line);
                if (withParagraphs)
                    sb.Append("<p><span" + style + ">" + enc + "</span></p>");
                else
                    sb.Append("<span" + style + ">" + enc + "</span><br>");
            }
            return sb.ToString();
        }
    }
}
