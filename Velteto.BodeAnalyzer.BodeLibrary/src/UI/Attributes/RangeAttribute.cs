/*
 * Holds an untyped minimum and maximum as given; nothing here compares them or checks that minimum
 * is below maximum.
 */
using System;

namespace Velteto.BodeAnalyzer.UI.Attributes
{
	[Serializable]
	[AttributeUsage(AttributeTargets.All)]
	public class RangeAttribute : Attribute 
	{
		private object m_Minimum; 
		private object m_Maximum;

		public RangeAttribute(object minimum, object maximum)
		{
			m_Minimum = minimum;
			m_Maximum = maximum;
		}

		public object Minimum
		{
			get { return m_Minimum;}
			set { m_Minimum = value; }
		}
		public object Maximum
		{
			get { return m_Maximum;}
			set { m_Maximum = value; }
		}
	}
}
