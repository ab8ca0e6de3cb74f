/*
 * Abstract base for chained converters: each holds a successor link, and all share one static
 * debug flag.
 */
using System;
using System.Text;

namespace Velteto.BFC
{
	internal abstract class Converter
	{
		protected Converter _successor;
		protected static bool WRITE_CONV_FILES_TO_TEMP;

		public abstract StringBuilder run(StringBuilder reader, bool eanbleDebug);

		public abstract StringBuilder convert(StringBuilder reader);

		public abstract bool hasToConvert();
	}
}
