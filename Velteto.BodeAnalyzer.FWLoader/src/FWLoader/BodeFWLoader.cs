/*
 * Finds connected instruments through the USB driver, reads each one's serial number and kind from
 * its EEPROM, and loads Intel HEX firmware into a chosen device. EnumerateDevices fills the shared
 * static ConnectedDevices table, and the static lookup methods then query it by index or by serial
 * number. A download opens the device and checks the VID and PID in its descriptor. It then parses
 * the HEX file into IntelHexRecord values, writes them one by one as vendor requests, and can poll
 * until the device shows a new PID. While a download runs, the static mSendEvents flag holds back
 * the plug and unplug events that instances forward to static subscribers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using System.IO;

using Velteto.USBIODriver;
using Velteto.BodeAnalyzer.Engine;
using System.Diagnostics;

namespace Velteto.BodeAnalyzer.FWLoader
{
	public enum FirmwareErrorCode
	{
		NoDeviceConnected = 0,
		Success,
		FirmwareDownloadFailed,
		WrongFirmwareFile
	}

	public class BodeFWLoader : IDisposable
	{
		/// <summary>
		/// Keyed by enumeration index 0..count-1, rebuilt from scratch by each EnumerateDevices
		/// call and shared by every loader instance.
		/// </summary>
		public static Dictionary<int, BodeDeviceInfo> ConnectedDevices = new Dictionary<int, BodeDeviceInfo>();
		/// <summary>
		/// Cleared by EnumerateDevices; OnRemoveDevice reports its first entry as the serial of the
		/// lost device.
		/// </summary>
		public static List<string> UsedDevices = new List<string>();

		private static event EventHandler mOnRemoveDeviceHandler;
		private static event EventHandler mOnAddDeviceHandler;

		public static event EventHandler OnRemoveDeviceHandler
		{
			add { mOnRemoveDeviceHandler += value; }
			remove { mOnRemoveDeviceHandler -= value; }
		}

		public static event EventHandler OnAddDeviceHandler
		{
			add { mOnAddDeviceHandler += value; }
			remove { mOnAddDeviceHandler -= value; }
		}

		private USBIOInterface3 mDevice;
		private int mConnectedVID;
		private int mConnectedPID;

#pragma warning disable 649
		private static int mDeviceAmount;
#pragma warning restore 649

		private System.Timers.Timer mTimeoutTimer;
		/// <summary>
		/// Set from the timer's thread when RenumerationTimeout elapses; the re-enumeration loop in
		/// Download polls it.
		/// </summary>
		private bool mTimeout;
		/// <summary>
		/// Static, so a download in one instance also silences events raised by every other
		/// instance until it finishes.
		/// </summary>
		private static bool mSendEvents;

		/// <summary>
		/// How long Download waits for the instrument to come back after the firmware is loaded.
		/// </summary>
		private const double RenumerationTimeout = 10000;

		/// <summary>
		/// Opens the driver object the loader works with, listens for plug and unplug of the
		/// instrument, and sets up the timer that ends the wait for re-enumeration.
		/// </summary>
		public BodeFWLoader()
		{
			int status;
			mDevice = new USBIOInterface3Class();
			mDevice.PnPAddNotification += new _IUSBIOInterfaceEvents3_PnPAddNotificationEventHandler(OnAddDevice);
			mDevice.PnPRemoveNotification += new _IUSBIOInterfaceEvents3_PnPRemoveNotificationEventHandler(OnRemoveDevice);
			mDevice.EnablePnPNotification(CommonDefs.UsbGUID, out status);

			mTimeoutTimer = new System.Timers.Timer(RenumerationTimeout);
			// Fires once per enable, so each re-enumeration wait gets a single 10 second deadline.
			mTimeoutTimer.AutoReset = false;
			mTimeoutTimer.Elapsed += new ElapsedEventHandler(OnTimerElapsed);

			mSendEvents = true;
		}

		public int DeviceCount
		{
			get { return mDeviceAmount; }
		}


		/// <summary>
		/// Logs the first serial in UsedDevices, or an empty string when the list is empty, then
		/// raises the static removal event unless a download is running.
		/// </summary>
		private void OnRemoveDevice(object obj)
		{
			string deviceSerial = String.Empty;
			if (UsedDevices.Count > 0)
			{
				deviceSerial = UsedDevices[0];
			}
			Trace.WriteLine(String.Format("Device {0} Connection Lost!", deviceSerial));
			if (mSendEvents && (mOnRemoveDeviceHandler != null))
			{
				mOnRemoveDeviceHandler(this, new EventArgs());
			}
		}

		private void OnAddDevice(object obj)
		{
			if (mSendEvents && (mOnAddDeviceHandler != null))
			{
				mOnAddDeviceHandler(this, new EventArgs());
			}
		}

		/// <summary>
		/// Clears both shared tables, asks the driver how many matching devices there are, and
		/// reads each one's EEPROM; a device whose engine throws still gets an entry, with
		/// DeviceType.None.
		/// </summary>
		public void EnumerateDevices()
		{
			ConnectedDevices.Clear();
			UsedDevices.Clear();
			mDevice.EnumerateDevices("{6D188118-9D9B-4988-9C6A-109C439BBC8C}", out mDeviceAmount);

			for (int i = 0; i < mDeviceAmount; i++)
			{
				ConnectedDevices.Add(i, GetDeviceInfoFromEEPROM(i));
			}
		}

		/// <summary>
		/// Linear scan that returns the first index whose serial matches, or -1 when none does;
		/// string == is ordinal, so case matters.
		/// </summary>
		public static int GetIdForSerialNumber(string serialNumber)
		{
			foreach (int device in ConnectedDevices.Keys)
			{
				if (serialNumber == ConnectedDevices[device].SerialNumber)
				{
					return device;
				}
			}

			return -1;
		}

		/// <summary>
		/// Returns an empty string rather than throwing for an index that is not in the table.
		/// </summary>
		public static String GetSerialNumber(int devId)
		{
			if (!ConnectedDevices.ContainsKey(devId))
			{
				return "";
			}
			return ConnectedDevices[devId].SerialNumber;
		}

		/// <summary>
		/// Opens a Bode100Engine on the index only long enough to read the EEPROM, then takes the
		/// serial and kind from fixed byte offsets.
		/// </summary>
		private static BodeDeviceInfo GetDeviceInfoFromEEPROM(int devId)
		{
			Trace.WriteLine("GetDeviceInfoFromEEPROM ...");
			byte[] eeprom = new byte[2048];
			IBode100 theEngine;
			bool result = false;
			try
			{
				theEngine = new Bode100Engine(devId, false);
				System.Threading.Thread.Sleep(100);
				Trace.WriteLine("GetDeviceInfoFromEEPROM: Calling ReadEEPROMData ...");
				result = theEngine.ReadEEPROMData(out eeprom);
				Trace.WriteLine(String.Format("GetDeviceInfoFromEEPROM calling ReadEEPROMData finished with return-code = {0}", result));
				theEngine.Dispose();
			}
			catch (EngineException)
			{
				Trace.WriteLine("GetDeviceInfoFromEEPROM: An exception occurred!");
				// A placeholder entry keeps the index in ConnectedDevices when opening or reading
				// throws.
				return new BodeDeviceInfo(devId, "emtpyDevice", DeviceType.None);
			}
			string serial = String.Empty;

			// The serial is bytes 13-17, plus byte 18 when that byte is nonzero: a zero there
			// gives a 5-character serial, anything else a 6-character one.
			if (eeprom[18] != 0)
			{
				serial = Encoding.ASCII.GetString(eeprom, 13, 6);
			}
			else
			{
				serial = Encoding.ASCII.GetString(eeprom, 13, 5);
			}

			DeviceType type = DeviceType.None;
			byte fgType = eeprom[10];
			// Bit 7 of byte 0 must agree with the byte-10 range: 0x25 with the bit clear gives
			// Bode200 and 0x35 with it set gives FRA, but 0x15 with it set matches no branch and
			// stays None.
			bool mHFMode = ((eeprom[0] & 0x80) != 0);

			if ((fgType >= 0x20) && (fgType <= 0x2F) && (!mHFMode))
			{
				type = DeviceType.Bode200;
			}
			else if ((fgType >= 0x30) && (fgType <= 0x3F) && (mHFMode == true))
			{
				type = DeviceType.FRA;
			}
			else if ((fgType >= 0x10) && (fgType <= 0x1F) && (!mHFMode))
			{
				type = DeviceType.Bode100;
			}

			return new BodeDeviceInfo(devId, serial, type);
		}

		private void OnTimerElapsed(object obj, ElapsedEventArgs args)
		{
			mTimeout = true;
		}

		/// <summary>
		/// Opens the device and reads its 18-byte USB device descriptor; a nonzero status from
		/// either call means NoDeviceConnected, otherwise the little-endian idVendor and idProduct
		/// at offsets 8 and 10 are cached.
		/// </summary>
		private FirmwareErrorCode InitDevice(int devId)
		{
			int numDevices = 0;
			byte[] devDesc = new byte[18];
			int length = 18;
			FirmwareErrorCode result = FirmwareErrorCode.Success;

			mDevice.OpenDevice(devId, out numDevices);

			if (numDevices != 0)
			{
				result = FirmwareErrorCode.NoDeviceConnected;
			}
			else
			{
				mDevice.GetDeviceDescriptor(ref devDesc, ref length, out numDevices);
				if (numDevices != 0)
				{
					result = FirmwareErrorCode.NoDeviceConnected;
				}
				else
				{
					// Example: bytes 8 and 9 holding 0x34 and 0x12 give VID 0x1234.
					mConnectedVID = (devDesc[9] << 8) + devDesc[8];
					mConnectedPID = (devDesc[11] << 8) + devDesc[10];
				}
			}

			return result;
		}

		private void CloseDevice()
		{
			mDevice.CloseDevice();
		}

		/// <summary>
		/// Passes PIDafter 0 and turns off the re-enumeration check, so it returns as soon as the
		/// records are written.
		/// </summary>
		public FirmwareErrorCode DownloadFirmwareWithoutCheck(int deviceId, int VID, int PID, String fileName)
		{
			// Held off for the whole download, so plug and unplug notifications that arrive
			// meanwhile are not forwarded.
			mSendEvents = false;
			FirmwareErrorCode result = Download(deviceId, VID, PID, 0, fileName, false);
			mSendEvents = true;
			return result;
		}

		public FirmwareErrorCode DownloadFirmware(int deviceId, int VID, int PIDbefore, int PIDafter, String fileName)
		{
			mSendEvents = false;
			FirmwareErrorCode result = Download(deviceId, VID, PIDbefore, PIDafter, fileName, true);
			mSendEvents = true;
			return result;
		}

		/// <summary>
		/// Results in order: NoDeviceConnected if opening fails or the VID differs; Success without
		/// writing anything if the PID is not PIDbefore; WrongFirmwareFile for a bad or unreadable
		/// file; FirmwareDownloadFailed if a record write fails or the wait times out.
		/// </summary>
		private FirmwareErrorCode Download(int deviceId, int VID, int PIDbefore, int PIDafter, String fileName, bool checkRenumeration)
		{
			byte[] buf = new byte[1];
			int received = 0;
			mTimeout = false;

			if (InitDevice(deviceId) == FirmwareErrorCode.Success)
			{
				if (mConnectedVID == VID)
				{
					if (mConnectedPID == PIDbefore)
					{
						// Only names ending in lowercase .hex are accepted, because
						// EndsWith(string) is case-sensitive.
						if ((!fileName.EndsWith(".hex")) || (!File.Exists(fileName)))
						{
							CloseDevice();
							return FirmwareErrorCode.WrongFirmwareFile;
						}

						String firmwareAsString;
						
						StreamReader aStreamReader = null;

						try
						{
							aStreamReader = new StreamReader(fileName, System.Text.Encoding.ASCII);
							firmwareAsString = aStreamReader.ReadToEnd();
							aStreamReader.Close();
						}
						catch (IOException)
						{
							CloseDevice();
							return FirmwareErrorCode.WrongFirmwareFile;
						}

						// The same vendor request is sent with value 1 before the records and with
						// 0 after them, bracketing the write.
						buf[0] = 1;
						mDevice.ClassOrVendorOutRequest(ref buf, (byte)0, 0x2, (byte)0,
							(byte)0, (byte)0xA0, 0x7F92, 0, out received);

						if (SendFirmwareToDevice(firmwareAsString))
						{
							buf[0] = 0;
							mDevice.ClassOrVendorOutRequest(ref buf, (byte)0, 0x2, (byte)0,
								(byte)0, (byte)0xA0, 0x7F92, 0, out received);

							CloseDevice();

							if (checkRenumeration)
							{
								// Starts at PIDbefore, so the loop keeps polling until a matching
								// descriptor has actually been read.
								int pidIs = PIDbefore;
								mTimeoutTimer.Enabled = true;

								do
								{
									// Each pass waits one second before re-enumerating, so the 10
									// second timer allows about ten polls.
									System.Threading.Thread.Sleep(1000);
									mDevice.EnumerateDevices("{6D188118-9D9B-4988-9C6A-109C439BBC8C}", out received);

									// Reads the descriptor only once the enumeration count is
									// large enough to contain deviceId; for example, deviceId 1
									// needs at least 2 devices.
									if (received >= deviceId + 1)
									{
										byte[] devDesc = new byte[18];
										int length = 18;
										mDevice.OpenDevice(deviceId, out received);
										mDevice.GetDeviceDescriptor(ref devDesc, ref length, out received);
										pidIs = (devDesc[11] << 8) + devDesc[10];
										mDevice.CloseDevice();
									}
								} while ((pidIs != PIDafter) && (!mTimeout));

								mTimeoutTimer.Enabled = false;

								// Checked after the loop, so a deadline that passes during the
								// last poll reports failure even if that poll saw PIDafter.
								if (mTimeout)
								{
									return FirmwareErrorCode.FirmwareDownloadFailed;
								}
							}
							return FirmwareErrorCode.Success;
						}

						CloseDevice();

						return FirmwareErrorCode.FirmwareDownloadFailed;
					}

					CloseDevice();
					return FirmwareErrorCode.Success;

				}

				CloseDevice();
				return FirmwareErrorCode.NoDeviceConnected;
			}

			CloseDevice();
			return FirmwareErrorCode.NoDeviceConnected;
		}


		/// <summary>
		/// Parses the whole file first, then writes the records in file order and stops at the
		/// first failed write; record types are not checked, so every record, including zero-length
		/// ones, is sent.
		/// </summary>
		private bool SendFirmwareToDevice(String firmwareAsString)
		{
			IntelHexRecord[] firmwareUploadBuffer = null;
			LoadFirmwareInBuffer(firmwareAsString, ref firmwareUploadBuffer);
			foreach (IntelHexRecord record in firmwareUploadBuffer)
			{
				if (!WriteRecord(record))
				{
					return false;
				}
			}

			return true;
		}


		/// <summary>
		/// Splits on ':' and drops the text before the first colon; each remaining segment is read
		/// as two hex digits of length, four of address and two of type, then that many data bytes,
		/// and anything after the data is ignored. Example: 03001000AABBCC gives length 3, address
		/// 0x0010, type 0, data AA BB CC.
		/// </summary>
		private static void LoadFirmwareInBuffer(String firmwareAsString, ref IntelHexRecord[] buffer)
		{
			int length = 0;

			String[] theString = firmwareAsString.Split(':');
			buffer = new IntelHexRecord[theString.Length - 1];

			for (int firmwareIndex = 0; firmwareIndex < buffer.Length; firmwareIndex++)
			{
				byte[] buf;
				String aLine = theString[firmwareIndex + 1];
				length = Convert.ToInt16(aLine.Substring(0, 2), 16);
				// Setting fields through the array index changes the struct element in place;
				// setting them on a copy held in a local would leave the buffer unchanged.
				buffer[firmwareIndex].Address = System.Convert.ToUInt16(aLine.Substring(2, 4), 16);
				buffer[firmwareIndex].Type = System.Convert.ToByte(aLine.Substring(6, 2), 16);

				buf = new byte[length];

				for (int lineIndex = 0; lineIndex < length; lineIndex++)
				{
					buf[lineIndex] = System.Convert.ToByte(aLine.Substring((lineIndex * 2) + 8, 2), 16);
				}

				buffer[firmwareIndex].StoreData(buf);
			}
		}


		/// <summary>
		/// Sends the record's data as one vendor out request aimed at the record's address; any
		/// nonzero status counts as failure.
		/// </summary>
		private bool WriteRecord(IntelHexRecord theRecord)
		{
			int received = 0;
			byte[] buf = theRecord.GetData();

			mDevice.ClassOrVendorOutRequest(ref buf, (byte)0, 0x2, (byte)0,
					 (byte)0, (byte)0xA0, theRecord.Address, 0, out received);

			if (received != 0)
			{
				return false;
			}

			return true;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the timer and drops the driver reference; the device is not closed here.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (mTimeoutTimer != null)
			{
				mTimeoutTimer.Dispose();
			}

			mDevice = null;
		}

		~BodeFWLoader()
		{
			Dispose(false);
		}
	}
}
