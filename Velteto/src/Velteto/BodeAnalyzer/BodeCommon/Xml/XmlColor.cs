using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Velteto.BodeAnalyzer.BodeCommon.Xml
{
    /// <summary>
    /// Stands in for System.Drawing.Color when XmlSerializer writes or reads it: the colour is kept as its web name or #AARRGGBB.
    /// </summary>
    public class XmlColor
    {
        private Color mColor = Color.Black;

        public XmlColor() { }

        public XmlColor(Color color)
        {
            mColor = color;
        }

        [XmlText]
        public string Web
        {
            get
            {
                return mColor.IsNamedColor ? mColor.Name : "#" + mColor.ToArgb().ToString("X8");
            }
            set
            {
                mColor = value.StartsWith("#")
                    ? Color.FromArgb(Convert.ToInt32(value.Substring(1), 16))
                    : Color.FromName(value);
            }
        }

        public static implicit operator Color(XmlColor xmlColor)
        {
            return xmlColor.mColor;
        }

        public static implicit operator XmlColor(Color color)
        {
            return new XmlColor(color);
        }
    }
}
