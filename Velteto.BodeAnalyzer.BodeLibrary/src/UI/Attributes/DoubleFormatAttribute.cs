/*
 * Holds three untyped values, a format, a unit and a use-mult setting, exactly as given. Each can
 * be read or replaced through a property, and nothing here interprets them.
 */
using System;

namespace Velteto.BodeAnalyzer.UI.Attributes
{
	[Serializable]
	[AttributeUsage(AttributeTargets.All)]
	public class DoubleFormatAttribute : Attribute 
	{
		private object m_Format; 
		private object m_Unit;
		private object m_UseMult;

		public DoubleFormatAttribute(object format, object unit, object usemult)
		{
			m_Format = format;
			m_Unit = unit;
			m_UseMult = usemult;
		}

		public object Format
		{
			get { return m_Format;}
			set { m_Format = value; }
		}
		public object Unit
		{
			get { return m_Unit;}
			set { m_Unit = value; }
		}
		public object UseMult
		{
			get { return m_UseMult;}
			set { m_UseMult = value; }
		}
	}
}
