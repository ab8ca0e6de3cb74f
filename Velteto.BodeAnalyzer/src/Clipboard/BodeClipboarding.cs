using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Velteto.BodeAnalyzer.Measurement;

namespace Velteto.BodeAnalyzer.Clipboard
{
    /// <summary>
    /// Copies a chart of the single-frequency, impedance or shaped-level window to the clipboard:
    /// the chart as a picture and, with AdvancedClipping, the report data of the measurement as
    /// text, one "caption TAB value" line per value.
    /// </summary>
    public class BodeClipboarding
    {
        private object mDataSource;
        private object mGeneralSource;

        /// <summary>
        /// ownerHandle is the window the clipboard is opened for; the clipboard of Windows Forms needs no owner.
        /// </summary>
        public BodeClipboarding(IntPtr ownerHandle)
        {
        }

        /// <summary>Puts the measurement data as text next to the chart picture.</summary>
        public bool AdvancedClipping { get; set; }

        public MeasurementType MeasurementType { get; set; }

        public bool IsGainMode { get; set; }

        public bool IsImpedanceMode { get; set; }

        public bool IsAdmittanceMode { get; set; }

        public bool IsReflectionMode { get; set; }

        /// <summary>
        /// The report data (single frequency, impedance or shaped level) and the general data of
        /// the measurement; either may be null.
        /// </summary>
        public void LoadDataSources(object data, object general)
        {
            mDataSource = data;
            mGeneralSource = general;
        }

        /// <summary>
        /// The text that goes to the clipboard: first the measurement data, then the general data.
        /// </summary>
        public string GetText()
        {
            StringBuilder text = new StringBuilder();
            AppendSource(text, mDataSource);
            AppendSource(text, mGeneralSource);
            return text.ToString();
        }

        /// <summary>
        /// Copies the chart as drawn on screen and, with AdvancedClipping, the text; width and height
        /// are the picture size the window asks for (its ChartSize in millimetres, or pixels).
        /// </summary>
        public void Copy(Control chart, int width, int height)
        {
            DataObject data = new DataObject();
            if (AdvancedClipping)
            {
                string text = GetText();
                data.SetData(DataFormats.UnicodeText, text);
                data.SetData(DataFormats.Text, text);
            }
            if (chart != null && width > 0 && height > 0)
            {
                Bitmap picture = new Bitmap(chart.Width, chart.Height);
                // each part is drawn as the report's chart pictures are: Mono's DrawToBitmap leaves out child controls
                foreach (Control part in chart.Controls)
                    part.DrawToBitmap(picture, part.Bounds);
                data.SetData(DataFormats.Bitmap, picture);
            }
            System.Windows.Forms.Clipboard.SetDataObject(data, true);
        }

        /// <summary>
        /// The value of a property of the report data; a value that was never set reads as null.
        /// </summary>
        private static object ValueOf(PropertyInfo property, object source)
        {
            try
            {
                return property.GetValue(source, null);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }

        /// <summary>
        /// One line per value: the caption comes from the "…Label" property of the same name when
        /// the data class has one, else the property name. Empty values and rich text are left out.
        /// </summary>
        private static void AppendSource(StringBuilder text, object source)
        {
            if (source == null)
            {
                return;
            }
            PropertyInfo[] properties = source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            Dictionary<string, PropertyInfo> byName = new Dictionary<string, PropertyInfo>();
            foreach (PropertyInfo property in properties)
            {
                byName[property.Name] = property;
            }
            foreach (PropertyInfo property in properties)
            {
                if (property.Name.EndsWith("Label", StringComparison.Ordinal) || property.GetIndexParameters().Length > 0 || !property.CanRead)
                {
                    continue;
                }
                object value = ValueOf(property, source);
                if (value is System.Collections.IEnumerable && !(value is string))
                {
                    foreach (object item in (System.Collections.IEnumerable)value)
                    {
                        AppendSource(text, item);
                    }
                    continue;
                }
                string valueText = Convert.ToString(value);
                if (string.IsNullOrEmpty(valueText) || valueText.StartsWith(@"{\rtf", StringComparison.Ordinal) || valueText.StartsWith("<", StringComparison.Ordinal))
                {
                    continue;
                }
                string caption = property.Name;
                PropertyInfo label;
                if (byName.TryGetValue(property.Name + "Label", out label))
                {
                    string labelText = Convert.ToString(ValueOf(label, source));
                    if (!string.IsNullOrEmpty(labelText))
                    {
                        caption = labelText;
                    }
                }
                text.Append(caption).Append('\t').Append(valueText).Append(Environment.NewLine);
            }
        }
    }
}
