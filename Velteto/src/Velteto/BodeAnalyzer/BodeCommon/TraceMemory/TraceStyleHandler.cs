/*
 * Holds one trace's style, its memory-trace styles and its cursor styles as a single unit that is
 * XML-serialized through a shared static serializer. Which memory trace is active is not stored
 * separately; it is read from the IsActive flags on the memory styles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Velteto.BodeAnalyzer.BodeCommon.TraceMemory
{
    [Serializable]
    public class TraceStyleHandler
    {
        public static XmlSerializer TraceStyleSerializer = new XmlSerializer(typeof(TraceStyleHandler));

        public TraceStyleSettings TraceStyle { get; set; }
        public List<MemoryTraceStyleSettings> MemoryStyles { get; set; }
        public List<CursorStyleSettings> CursorStyles { get; set; }

        /// <summary>
        /// this is used such that serialization will be done without namespace declarations
        /// </summary>
        [XmlNamespaceDeclarations]
        public XmlSerializerNamespaces Namespaces
        {
            get
            {
                var ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops the serializer from
                // writing the default xmlns declarations.
                ns.Add("", "");
                return ns;
            }
        }

        /// <summary>
        /// Ignored by XML because it is derived from the IsActive flags, which are already
        /// serialized.
        /// </summary>
        [XmlIgnore]
        public MemoryTraceStyleSettings ActiveMemoryTrace
        {
            get
            {
                // Returns the first active entry, or null if none is active.
                return MemoryStyles.Where(m => m.IsActive).FirstOrDefault();
            }
            set
            {
                // The value must already be in MemoryStyles, as tested by Contains; otherwise
                // nothing is changed.
                if (!MemoryStyles.Contains(value))
                {
                    throw new ArgumentException("Unknown memory trace!");
                }
                var mem = MemoryStyles.Where(m => m.IsActive);
                // Clearing every active flag before setting the new one leaves exactly one active
                // entry after this setter runs.
                foreach (var m in mem)
                {
                    m.IsActive = false;
                }
                value.IsActive = true;
            }
        }

        /// <summary>
        /// Clears the creation time and hides each memory trace, but keeps the styles and the
        /// active flag.
        /// </summary>
        public void ResetMemoryTraces()
        {
            if (MemoryStyles == null || MemoryStyles.Count == 0)
            {
                return;
            }
            foreach (var m in MemoryStyles)
            {
                m.DateTimeCreated = null;
                m.IsVisible = false;
            }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it defaults to trace 0.
        /// </summary>
        public TraceStyleHandler()
            : this(0)
        {
        }

        public TraceStyleHandler(int traceId)
        {
            TraceStyle = TraceStyleSettings.GetDefaultStyle(traceId);
            // The lists start empty, not null.
            MemoryStyles = new List<MemoryTraceStyleSettings>();
            CursorStyles = new List<CursorStyleSettings>();
        }
    }

}
