using System;
using System.ComponentModel;
using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.BodeLibrary
{
    /// <summary>
    /// Pairs a type converter with an optional context. Tuple supplies value equality over both
    /// items.
    /// </summary>
    public class FormatterContextPair : Tuple<TypeConverter, TypeDescriptorContext>
    {
        private TypeConverter mConverter;
        private TypeDescriptorContext mContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormatterContextPair"/> class.
        /// </summary>
        /// <param name="converter">The converter.</param>
        /// <param name="context">The context.</param>
        public FormatterContextPair(TypeConverter converter, TypeDescriptorContext context = null)
            : base(converter, context)
        {
          mConverter = converter;
          mContext = context;
        }

        /// <summary>
        /// Gets the converter.
        /// </summary>
        /// <value>
        /// The converter.
        /// </value>
        public TypeConverter Converter
        {
          get
          {
            // Read from the tuple item, which holds the same converter as mConverter because both
            // are set only in the constructor.
            return Item1;
          }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public TypeDescriptorContext Context
        {
          get
          {
            // Null when the pair was built without a context.
            return Item2;
          }
        }
    }
}
