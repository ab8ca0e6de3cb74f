/*
 * XML-serializable line appearance settings, with a cursor variant that builds its default styles
 * from the shared CommonSettings instance.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Xml.Serialization;

using Velteto.BodeAnalyzer.BodeCommon.Xml;

namespace Velteto.BodeAnalyzer.BodeCommon.TraceMemory
{
    [Serializable]
    public class LineStyleSettings
    {
        public string Title { get; set; }

        /// <summary>
        /// Color is serialized through the XmlColor type named here rather than directly.
        /// </summary>
        [XmlElement(Type = typeof(XmlColor))]
        public Color Color { get; set; }

        public DashStyle Style { get; set; }

        public int Weight { get; set; }
    }

    [Serializable]
    public class CursorStyleSettings : LineStyleSettings
    {
        public int CursorId { get; set; }

        /// <summary>
        /// Only ids 0 and 1 have defaults. A missing default falls back to red, dashed, weight 1,
        /// and the title is one-based, so id 1 gives "Cursor 2". A negative id yields empty
        /// settings with CursorId 0, and ids above 1 throw IndexOutOfRangeException.
        /// </summary>
        public static CursorStyleSettings GetDefaultStyle(int cursorId)
        {
            CursorStyleSettings[] lineStyleSettings = new CursorStyleSettings[2] {CommonSettings.Instance.DefaultCursorStyle1, CommonSettings.Instance.DefaultCursorStyle2};

            if (cursorId >= 0)
            {
                CursorStyleSettings result = new CursorStyleSettings()
                {
                    Color = lineStyleSettings[cursorId] != null ? lineStyleSettings[cursorId].Color : Color.Red,
                    Style = lineStyleSettings[cursorId] != null ? lineStyleSettings[cursorId].Style : DashStyle.Dash,
                    Weight = lineStyleSettings[cursorId] != null ? lineStyleSettings[cursorId].Weight : 1,
                    Title = "Cursor " + (cursorId + 1),
                    CursorId = cursorId
                };

                return result;
            }
            else
                return new CursorStyleSettings();
        }

    }
}
