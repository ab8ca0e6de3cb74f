using System;
using System.ComponentModel;
using System.Collections;
using System.Net;

namespace Velteto.BodeAnalyzer.UI.Converter
{
	public class LocalIPAdressConverter : TypeConverter
	{
		public bool AddLoopBackAddress
		{
			get {return m_AddLoopBackAddress;}
			set {m_AddLoopBackAddress = value;}
		}
		private bool m_AddLoopBackAddress = true;
		private IPHostEntry m_hostEntry;

		public LocalIPAdressConverter()
		{
			// The lookup runs at construction, so addresses that change later are not picked up,
			// and any DNS exception surfaces from the constructor.
			m_hostEntry = Dns.GetHostEntry(Dns.GetHostName());
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Values outside the list are still accepted, because GetStandardValuesExclusive keeps
			// its default of false.
			return true;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList addresses = new ArrayList();

			if (m_AddLoopBackAddress) 
			{
				addresses.Add("127.0.0.1");
			}
			foreach (IPAddress ip in m_hostEntry.AddressList)
			{
				addresses.Add(ip.ToString());
			}

			StandardValuesCollection collection = new StandardValuesCollection(addresses);
			return collection;
		}
	}
}
