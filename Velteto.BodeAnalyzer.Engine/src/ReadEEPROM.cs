/*
 * Reads the device EEPROM. Three single-byte commands go out over the given control pipe, with
 * pauses between them. A separately opened driver instance on the same device ID then reads the
 * data from an input endpoint and is released before returning.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Velteto.USBIODriver;

namespace Velteto.BodeAnalyzer.Engine
{
	public class ReadEEPROM 
	{
		public static bool ReadData(out byte[] returnData, int devId, IUSBIOInterface3 controlPipe)
		{
			if (controlPipe == null)
				throw new ArgumentNullException("controlPipe");

			int lastError;
			
			byte[] read = new byte[1];
			read[0]=0x02;
			controlPipe.WriteData(ref read,0,out lastError); // Read address of EEPROM in MB

			Thread.Sleep(50); // short pause between the commands
			read[0]=0x06;
			controlPipe.WriteData(ref read,0,out lastError); // Read address of EEPROM 16Bit
			
			Thread.Sleep(50); // short pause between the commands
			read[0]=0x04;
			controlPipe.WriteData(ref read,0,out lastError); // Read EEPROM
	

			
			// This instance is separate from controlPipe and belongs only to this method, which
			// unbinds, unconfigures and closes it.
			USBIOInterface3 theUSBIODriver = new USBIOInterface3Class();
			theUSBIODriver.OpenDevice(devId,out lastError); 
			
			theUSBIODriver.Bind(CommonDefs.InEndpointAddress1,out lastError);
			theUSBIODriver.ResetPipe(out lastError);

			theUSBIODriver.StartReading(CommonDefs.EEPROMSize, 5, 5,out lastError);
			returnData = new byte[CommonDefs.EEPROMSize];
			int byteAmount = 0;
			int i = 0;
			// Polls up to 20 times with 50 ms waits, about one second in all, and stops at the
			// first read that reports lastError 0.
			do 
			{
				i++;
				Thread.Sleep(50);
				theUSBIODriver.ReadData(ref returnData, out byteAmount,out lastError);
			}
			while (lastError!=0 && i<20);
			theUSBIODriver.Unbind(out lastError);
			theUSBIODriver.UnconfigureDevice(out lastError);
			theUSBIODriver.CloseDevice();
			theUSBIODriver = null;
			
			// returnData is allocated even on failure, so callers must check the result. Success
			// needs the literal 2048 bytes, not CommonDefs.EEPROMSize.
			if ((byteAmount!=2048)) 
			{
				Trace.WriteLine("ReadData: ByteAmount = " + byteAmount.ToString(CultureInfo.InvariantCulture));
				return false;
			}

			return true;
		}
	}
}
