/*
 * Defines the instrument kinds the loader can tell apart, and a fixed record that pairs an
 * enumeration index with the serial number and kind read from that device's EEPROM.
 */
using System;

namespace Velteto.BodeAnalyzer
{
	public enum DeviceType
	{
		Bode100 = 0,
		Bode200,
		FRA,
		None
	}
}

namespace Velteto.BodeAnalyzer.FWLoader
{
	public class BodeDeviceInfo
	{
		private string mSerialNumber;
		private int mDeviceId;
		private DeviceType mType;

		public DeviceType Type
		{
			get { return mType; }
		}

		public int DeviceId
		{
			get { return mDeviceId; }
		}

		public string SerialNumber
		{
			get { return mSerialNumber; }
		}

		public BodeDeviceInfo(int devId, string serialNumber, DeviceType type)
		{
			mDeviceId = devId;
			mSerialNumber = serialNumber;
			mType = type;
		}
	}
}
