/*
 * Holds a single untyped order value as given; the value can be read or replaced.
 */
using System;

namespace Velteto.BodeAnalyzer.UI.Attributes
{
	[Serializable]
	[AttributeUsage(AttributeTargets.All)]
	public class OrderAttribute : Attribute 
	{
		private object m_Order; 

		public OrderAttribute(object Order)
		{
			m_Order = Order;
		}

		public object Order
		{
			get { return m_Order;}
			set { m_Order = value; }
		}
	}
}
