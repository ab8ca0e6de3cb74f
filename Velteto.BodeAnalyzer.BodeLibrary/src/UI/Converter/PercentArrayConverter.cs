/*
 * An array converter that passes PercentConverter and false to its SpecialDoubleArrayConverter
 * base.
 */
using System;

namespace Velteto.BodeAnalyzer.UI.Converter
{
	public class PercentArrayConverter : SpecialDoubleArrayConverter
	{
		public PercentArrayConverter() : base(typeof(PercentConverter), false)
		{
		}
	}
}
