/*
 * String, StringBuilder and StringCollection helpers for display text, CSV quoting, path
 * shortening, recent-item lists and plain-text-to-HTML conversion. ToHtml splits text into
 * paragraphs, and EncodeParagraph HTML-encodes each one and turns its line breaks into <br />.
 * EncodeLinks then rewrites [[...]] markers into anchors, so those markers are parsed from text
 * that is already encoded.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace System.Text
{
    public static class Extensions
    {
        /// <summary>
        /// A space goes before every uppercase letter, and Trim removes the leading one.
        /// "PhaseMargin" becomes "Phase Margin", and a run of capitals such as "ABC" becomes "A B
        /// C".
        /// </summary>
        public static string InsertSpaces(this string source)
        {
            StringBuilder newText = new StringBuilder();
            foreach (char c in source)
            {
                if (Char.IsUpper(c))
                {
                    newText.Append(' ');
                }
                newText.Append(c);
            }
            return newText.ToString().Trim();
        }

        /// <summary>
        /// Quotes the text when no condition is given or the condition returns true.
        /// </summary>
        public static string WrapForCSV(this string source, Func<bool> condition = null)
        {
            if ((condition == null) || condition())
                return '"' + source + '"';
            else
                return source;
        }

        /// <summary>
        /// Follows the same rule as the string overload but changes the builder in place.
        /// </summary>
        public static void WrapForCSV(this StringBuilder source, Func<bool> condition = null)
        {
            if ((condition == null) || condition())
                source.Insert(0, '"').Append('"');
        }

        public static string TruncatePath(this string path, int length)
        {
            // A path shorter than the limit comes back unchanged. Otherwise the first and last
            // segments are kept, and inner segments are added alternately from the right end and
            // the left end while they fit.
            if (path.Length < length)
                return path;

            // Needs at least two non-empty segments; with one, the removal below leaves none and
            // indexing the last element throws.
            // A path written with the platform's separator ('/' under Mono) is joined with it again.
            char separator = path.IndexOf('\\') < 0 ? IO.Path.DirectorySeparatorChar : '\\';
            List<string> elements = new List<string>(path.Split(new char[] { '\\', IO.Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries));
            List<string> results = new List<string>();

            // A UNC prefix "\\\\" or a leading '/' is folded into the first kept segment, so it
            // survives the split.
            if (path.StartsWith("\\\\"))
                results.Add("\\\\" + elements[0]);
            else
                results.Add(path[0] == '/' ? "/" + elements[0] : elements[0]);
            
            elements.RemoveAt(0);

            results.Add(elements[elements.Count - 1]);

            elements.RemoveAt(elements.Count - 1);

            // The extra 5 counts "..." plus the two separators around it. Each inner segment added
            // later costs its length plus one separator.
            int curLen = results[0].Length + results[1].Length + 5;

            if (curLen >= length)
                return results[0] + separator + "..." + separator + results[1];

            // Left segments are inserted at i and advance it, while right segments are inserted at
            // i without advancing it. Both sides keep their original order, and "..." lands
            // between them. Example: "C:\a\bb\ccc\file.txt" with limit 18 starts at 15. "ccc"
            // fails because 18 is not below 18, "a" fits and brings the total to 17, and nothing
            // else fits, giving "C:\a\...\file.txt".
            int i = 1;
            bool addToRight = true;

            while (elements.Count > 0)
                if (addToRight && (curLen + elements[elements.Count - 1].Length < length))
                {
                    results.Insert(i, elements[elements.Count - 1]);
                    curLen += elements[elements.Count - 1].Length + 1;
                    elements.RemoveAt(elements.Count - 1);
                    addToRight = false;
                }
                else if (curLen + elements[0].Length < length)
                {
                    results.Insert(i++, elements[0]);
                    curLen += elements[0].Length + 1;
                    elements.RemoveAt(0);
                    addToRight = true;
                }
                else
                    break;

            results.Insert(i, "...");

            return String.Join(separator.ToString(), results.ToArray());
        }

        /// <summary>
        /// Keeps a most-recent-first list. An existing copy of the value is removed before the
        /// value is inserted at the front, then entries are dropped from the end until Count is
        /// within limit.
        /// </summary>
        public static void AddOrMoveToTop(this StringCollection source, string value, int limit = Int32.MaxValue)
        {
            if (source.Contains(value))
                source.Remove(value);
            source.Insert(0, value);

            while (source.Count > limit)
                source.RemoveAt(source.Count - 1);
        }

        /// <summary>
        /// Returns a new array in which entries containing a space are wrapped in double quotes and
        /// the rest are copied as they are.
        /// </summary>
        public static string[] EscapeIfNecessary(this string[] source)
        {
            string[] result = new string[source.Length];

            for (int i = 0; i < source.Length; i++)
                result[i] = source[i].Contains(" ") ? '"' + source[i] + '"' : source[i];

            return result;
        }
        public static string ToHtml(this string s)
        {
            return ToHtml(s, false);
        }
        /// <summary>
        /// Paragraphs are separated only by a blank line written as two CRLF pairs. Each piece is
        /// trimmed, and empty pieces produce no output.
        /// </summary>
        public static string ToHtml(this string s, bool nofollow)
        {
            StringBuilder output = new StringBuilder();
            int startIndex = 0;
            while (startIndex < s.Length)
            {
                // Treat paragraph by paragraph
                int i = startIndex;
                startIndex = s.IndexOf(_paraBreak, i);
                if (startIndex < 0)
                    startIndex = s.Length;
                string p = s.Substring(i, startIndex - i).Trim();
                if (p.Length > 0)
                {
                    EncodeParagraph(p, output, nofollow);
                }
                // Skipping the break length also ends the loop after the last paragraph, because
                // startIndex then passes s.Length.
                startIndex += _paraBreak.Length;
            }
            return output.ToString();
        }

        public static bool IsEmpty(this string s)
        {
            return String.IsNullOrEmpty(s);
        }

        /// <summary>
        /// Whitespace is trimmed and every trailing period is removed before one period is
        /// appended, so "Done.." becomes "Done.". Null or empty input is returned as is, and
        /// whitespace-only input becomes ".".
        /// </summary>
        public static string AddFullStop(this string sentence)
        {
            if (!String.IsNullOrEmpty(sentence))
            {
                sentence = sentence.Trim();
                sentence = sentence.TrimEnd('.');
                sentence +=".";
            }
            return sentence;
        }

        /// <summary>
        /// Encode a paragraph
        /// </summary>
        /// <param name="s">Paragraph</param>
        /// <param name="sb">StringBuilder used for output</param>
        private static void EncodeParagraph(string s, StringBuilder sb, bool nofollow)
        {
            // Start paragraph
            sb.AppendLine("<p>");

            // HTML encode
            s = HttpUtility.HtmlEncode(s);

            // Line breaks
            s = s.Replace(Environment.NewLine, "<br />\r\n");

            // Links
            EncodeLinks(s, sb, nofollow);

            // End paragraph
            sb.AppendLine("\r\n</p>");
        }

        /// <summary>
        /// Replace links in a paragraph.
        /// </summary>
        /// <param name="s">Paragraph text</param>
        /// <param name="sb">StringBuilder used for output</param>
        private static void EncodeLinks(string s, StringBuilder sb, bool nofollow)
        {
            // Text outside markers is copied unchanged. In "[[a][b]]", the part after "][" fills
            // the href and the part before it fills the link text, because the format receives t
            // before url. "[[a]]" uses a for both, and a marker with no closing "]]" takes the
            // rest of the paragraph.
            int startIndex = 0;
            while (startIndex < s.Length)
            {
                // Treat link by link
                int i = startIndex;
                startIndex = s.IndexOf("[[", startIndex);
                if (startIndex < 0)
                    startIndex = s.Length;
                sb.Append(s.Substring(i, startIndex - i));
                if (startIndex < s.Length)
                {
                    i = startIndex + 2;
                    startIndex = s.IndexOf("]]", i);
                    if (startIndex < 0)
                        startIndex = s.Length;
                    string url = s.Substring(i, startIndex - i);
                    string t;
                    int j = url.IndexOf("][");
                    if (j >= 0)
                    {
                        t = url.Substring(j + 2);
                        url = url.Substring(0, j);
                    }
                    else
                        t = url;

                    sb.Append(string.Format(nofollow ? _linkNoFollow : _link, t, url));
                    // Steps over "]]". For an unclosed marker this moves past s.Length and ends
                    // the loop.
                    startIndex += 2;
                }
            }
        }

        private static string _paraBreak = "\r\n\r\n";
        private static string _link = @"<a href=""{0}"">{1}</a>";
        private static string _linkNoFollow = @"<a href=""{0}"" rel=""nofollow"">{1}</a>";
    }
}
