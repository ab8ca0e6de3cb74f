/*
 * Holds one parsed Intel HEX line, made of a 16-bit load address, a record type and the data
 * bytes, with the length kept in step with the data by StoreData.
 */
using System;

namespace Velteto.BodeAnalyzer.FWLoader
{
	public struct IntelHexRecord
	{
		private byte mLength;
		private ushort mAddress;
		private byte mType;
		private byte[] mData;

		public override bool Equals(object obj)
		{
			return ((obj is IntelHexRecord) && (this == (IntelHexRecord)obj));
		}

		public override int GetHashCode()
		{
			return mLength.GetHashCode() ^ mAddress.GetHashCode() ^ mType.GetHashCode() ^ mData.GetHashCode();
		}

		/// <summary>
		/// Data arrays are compared by reference, so two records with equal bytes in separate
		/// arrays are unequal.
		/// </summary>
		public static bool operator ==(IntelHexRecord a, IntelHexRecord b)
		{
			return ((a.Length == b.Length) && (a.Address == b.Address) && (a.Type == b.Type) && (a.GetData() == b.GetData()));
		}

		public static bool operator !=(IntelHexRecord a, IntelHexRecord b)
		{
			return !(a == b);
		}

		/// <summary>
		/// The length is cast to byte, so 256 data bytes would store a length of 0.
		/// </summary>
		public void StoreData(byte[] data)
		{
			mData = data;
			mLength = (byte)mData.Length;
		}

		public byte[] GetData()
		{
			return mData;
		}

		public byte Length
		{
			get { return mLength; }
		}

		public UInt16 Address
		{
			get { return mAddress; }
			set { mAddress = value; }
		}

		public byte Type
		{
			get { return mType; }
			set { mType = value; }
		}
	}
}
