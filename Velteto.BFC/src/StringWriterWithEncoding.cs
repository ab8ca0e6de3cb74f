/*
 * Makes a StringWriter report a chosen encoding. An XmlWriter writing into it then declares that
 * encoding, UTF-8 in the converters, instead of the StringWriter's built-in UTF-16. Constructors
 * that take an Encoding store it, and the others leave it null, which keeps the base behaviour.
 */
using System;
using System.Text;
using System.IO;

namespace Velteto.BFC
{
    // StringWriter hardcoded to UTF-16

    public class StringWriterWithEncoding : StringWriter
    {
        /// <summary>
        /// Null unless a constructor with an Encoding parameter was used.
        /// </summary>
        private readonly Encoding _encoding;

        public StringWriterWithEncoding()
        {
        }

        public StringWriterWithEncoding(IFormatProvider formatProvider)
            : base(formatProvider)
        {
        }

        public StringWriterWithEncoding(StringBuilder sb)
            : base(sb)
        {
        }

        public StringWriterWithEncoding(StringBuilder sb, IFormatProvider formatProvider)
            : base(sb, formatProvider)
        {
        }

        public StringWriterWithEncoding(Encoding encoding)
        {
            this._encoding = encoding;
        }

        public StringWriterWithEncoding(IFormatProvider formatProvider, Encoding encoding)
            : base(formatProvider)
        {
            this._encoding = encoding;
        }

        public StringWriterWithEncoding(StringBuilder sb, Encoding encoding)
            : base(sb)
        {
            this._encoding = encoding;
        }

        public StringWriterWithEncoding(StringBuilder sb, IFormatProvider formatProvider, Encoding encoding)
            : base(sb, formatProvider)
        {
            this._encoding = encoding;
        }

        public override Encoding Encoding
        {
            get
            {
                // With a stored encoding the override reports it. Otherwise it falls back to
                // StringWriter's own encoding.
                if (this._encoding != null)
                    return this._encoding;
                return base.Encoding;
            }
        }
    }
}
