// Stand-in for PerpetuumSoft.Reporting.Components (outside report library): report manager, data
// sources and report slots. Rendering lays out what the data sources hold, one "Name: value" line per
// public property, instead of the vendor's template engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using PerpetuumSoft.Reporting.DOM;

namespace PerpetuumSoft.Reporting.Components
{
    /// <summary>
    /// Builds the report output from parameters and data: GetReportParameter handlers fill a fresh
    /// parameter list, and each named data source follows in order. A BindingSource is unwrapped to
    /// its DataSource, and null or Type entries are skipped. A list becomes one tab-separated row
    /// per item; any other object becomes one line per readable, non-indexed public property, with
    /// nested lists indented by four spaces. Prepare renders and then raises RenderCompleted.
    /// Unlike the vendor's engine, the template kept in DocumentStream is never interpreted: it
    /// only passes through LoadReport, SaveReport and the rendered Document.
    /// </summary>
    public delegate void GetReportParameterEventHandler(object sender, GetReportParameterEventArgs e);

    /// <summary>A named report parameter.</summary>
    public class ReportParameter
    {
        public ReportParameter(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public object Value { get; set; }
    }

    /// <summary>Parameters by name; asking for an unknown name adds it.</summary>
    public class ReportParameterCollection : IEnumerable<ReportParameter>
    {
        private readonly List<ReportParameter> mItems = new List<ReportParameter>();

        public ReportParameter this[string name]
        {
            get
            {
                ReportParameter p = mItems.Find(x => x.Name == name);
                if (p == null)
                {
                    p = new ReportParameter(name);
                    mItems.Add(p);
                }
                return p;
            }
        }

        public IEnumerator<ReportParameter> GetEnumerator() { return mItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return mItems.GetEnumerator(); }
    }

    public class GetReportParameterEventArgs : EventArgs
    {
        private readonly ReportParameterCollection mParameters;

        public GetReportParameterEventArgs(ReportParameterCollection parameters)
        {
            mParameters = parameters;
        }

        public ReportParameterCollection Parameters { get { return mParameters; } }
    }

    /// <summary>Something the viewer and the print document can render and show.</summary>
    public interface IReportSource
    {
        event GetReportParameterEventHandler GetReportParameter;

        /// <summary>The rendered document (null before RenderDocument).</summary>
        Document Document { get; }

        void RenderDocument();
    }

    /// <summary>Data sources by name, as the designer lists them.</summary>
    public class ObjectPointerCollection : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> mItems = new List<KeyValuePair<string, object>>();

        public ObjectPointerCollection(string[] names, object[] objects)
        {
            for (int i = 0; i < names.Length && i < objects.Length; i++)
            {
                mItems.Add(new KeyValuePair<string, object>(names[i], objects[i]));
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() { return mItems.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return mItems.GetEnumerator(); }
    }

    public class ReportSlotCollection : List<ReportSlot>
    {
        private readonly ReportManager mManager;

        public ReportSlotCollection(ReportManager manager)
        {
            mManager = manager;
        }

        public new void AddRange(IEnumerable<ReportSlot> slots)
        {
            foreach (ReportSlot slot in slots)
            {
                slot.Manager = mManager;
                Add(slot);
            }
        }
    }

    /// <summary>Holds the data sources and the reports that render from them.</summary>
    public class ReportManager : Component
    {
        private readonly ReportSlotCollection mReports;

        public ReportManager()
        {
            mReports = new ReportSlotCollection(this);
            DataSources = new ObjectPointerCollection(new string[0], new object[0]);
        }

        public ReportManager(IContainer container) : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public ObjectPointerCollection DataSources { get; set; }

        public Form OwnerForm { get; set; }

        public ReportSlotCollection Reports { get { return mReports; } }
    }

    /// <summary>
    /// A report: template text, name and the manager whose data sources it renders.
    /// </summary>
    public abstract class ReportSlot : Component, IReportSource
    {
        private Document mDocument;

        protected ReportSlot()
        {
        }

        protected ReportSlot(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        public event EventHandler RenderCompleted;

        public event GetReportParameterEventHandler GetReportParameter;

        public string DocumentStream { get; set; }

        public string ReportName { get; set; }

        public ReportManager Manager { get; set; }

        public Document Document { get { return mDocument; } }

        /// <summary>Renders the report and tells RenderCompleted.</summary>
        public void Prepare()
        {
            RenderDocument();
            EventHandler handler = RenderCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>The report template as a document.</summary>
        public Document LoadReport()
        {
            return new Document(DocumentStream);
        }

        /// <summary>Keeps the template of the given document.</summary>
        public void SaveReport(Document document)
        {
            if (document != null)
            {
                DocumentStream = document.Template;
            }
        }

        /// <summary>
        /// Lays out the parameters, then every data source that holds data (not only a type):
        /// one line per public property, lists item by item.
        /// </summary>
        public void RenderDocument()
        {
            // Only the template text is carried over, and nothing below reads it, whereas the
            // vendor's renderer builds the pages from that template.
            Document doc = new Document(DocumentStream);
            doc.Title = ReportName;

            ReportParameterCollection parameters = new ReportParameterCollection();
            GetReportParameterEventHandler handler = GetReportParameter;
            if (handler != null)
            {
                handler(this, new GetReportParameterEventArgs(parameters));
            }
            foreach (ReportParameter p in parameters)
            {
                doc.Lines.Add(p.Name + ": " + Format(p.Value));
            }

            if (Manager != null && Manager.DataSources != null)
            {
                foreach (KeyValuePair<string, object> source in Manager.DataSources)
                {
                    object data = source.Value;
                    BindingSource bindingSource = data as BindingSource;
                    if (bindingSource != null)
                    {
                        data = bindingSource.DataSource;
                    }
                    if (data == null || data is Type)
                    {
                        continue;
                    }
                    doc.Lines.Add(string.Empty);
                    doc.Lines.Add("[" + source.Key + "]");
                    AddObject(doc.Lines, data, string.Empty);
                }
            }
            mDocument = doc;
        }

        private static void AddObject(IList<string> lines, object data, string indent)
        {
            IEnumerable list = data as IEnumerable;
            if (list != null && !(data is string))
            {
                foreach (object item in list)
                {
                    lines.Add(indent + RowOf(item));
                }
                return;
            }
            foreach (PropertyInfo property in data.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value = ValueOf(property, data);
                IEnumerable values = value as IEnumerable;
                if (values != null && !(value is string))
                {
                    lines.Add(indent + property.Name + ":");
                    AddObject(lines, value, indent + "    ");
                }
                else
                {
                    lines.Add(indent + property.Name + ": " + Format(value));
                }
            }
        }

        /// <summary>One item of a list as one row: its property values separated by tabs.</summary>
        private static string RowOf(object item)
        {
            if (item == null || item is string || item.GetType().IsPrimitive)
            {
                return Format(item);
            }
            List<string> cells = new List<string>();
            foreach (PropertyInfo property in item.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    cells.Add(Format(ValueOf(property, item)));
                }
            }
            return string.Join("\t", cells.ToArray());
        }

        /// <summary>A property whose getter fails (a value never set) is laid out empty.</summary>
        private static object ValueOf(PropertyInfo property, object data)
        {
            try
            {
                return property.GetValue(data, null);
            }
            catch (TargetInvocationException)
            {
                return null;
            }
        }

        private static string Format(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            string text = value as string;
            if (text != null && text.StartsWith(@"{\rtf", StringComparison.Ordinal))
            {
                // Rich text (comments, chart pictures) is shown as its plain text.
                try
                {
                    using (RichTextBox box = new RichTextBox())
                    {
                        box.Rtf = text;
                        return box.Text.Replace('\n', ' ').Trim();
                    }
                }
                catch (ArgumentException)
                {
                    return "(picture)";
                }
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
        }
    }

    /// <summary>A report whose template is kept in the form (DocumentStream).</summary>
    public class InlineReportSlot : ReportSlot
    {
        public InlineReportSlot()
        {
        }

        public InlineReportSlot(IContainer container) : base(container)
        {
        }
    }
}
