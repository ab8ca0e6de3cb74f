/*
 * Holds a single untyped resolution value as given; the value can be read or replaced through its
 * property.
 */
using System;

namespace Velteto.BodeAnalyzer.UI.Attributes
{
	[Serializable]
	[AttributeUsage(AttributeTargets.All)]
	public class ResolutionAttribute : Attribute 
	{
		private object m_Resolution; 

		public ResolutionAttribute(object Resolution)
		{
			m_Resolution = Resolution;
		}

		public object Resolution
		{
			get { return m_Resolution;}
			set { m_Resolution = value; }
		}
	}
}
