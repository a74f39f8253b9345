// Stand-in for the SmartFoxServer 2X client API (Sfs2X): ISFSArray and SFSArray, an ordered list of
// typed values with a binary form of this replacement's own (see SFSData.cs). A Get of a NULL
// element gives 0, false or null; a Get of another type throws. foreach yields each element's
// value (an SFSObject for an object element, a boxed int for an int, ...).
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Unlike the Sfs2X ISFSArray, this interface has no bool, double or UTF string array elements,
	/// and no IsNull, Contains or RemoveElementAt, so code written against the full API will not
	/// compile here.
	/// </summary>
	public interface ISFSArray : IEnumerable
	{
		int Size();
		int Count { get; }
		ByteArray ToBinary();
		string GetDump();
		string GetDump(bool format);

		void AddNull();
		void AddBool(bool val);
		void AddByte(byte val);
		void AddShort(short val);
		void AddInt(int val);
		void AddLong(long val);
		void AddFloat(float val);
		void AddDouble(double val);
		void AddUtfString(string val);
		void AddByteArray(ByteArray val);
		void AddShortArray(short[] val);
		void AddIntArray(int[] val);
		void AddLongArray(long[] val);
		void AddFloatArray(float[] val);
		void AddSFSArray(ISFSArray val);
		void AddSFSObject(ISFSObject val);

		bool GetBool(int index);
		byte GetByte(int index);
		short GetShort(int index);
		int GetInt(int index);
		long GetLong(int index);
		float GetFloat(int index);
		double GetDouble(int index);
		string GetUtfString(int index);
		ByteArray GetByteArray(int index);
		short[] GetShortArray(int index);
		int[] GetIntArray(int index);
		long[] GetLongArray(int index);
		float[] GetFloatArray(int index);
		ISFSArray GetSFSArray(int index);
		ISFSObject GetSFSObject(int index);
	}

	public class SFSArray : ISFSArray
	{
		private readonly List<SFSValue> m_Values = new List<SFSValue>();

		public static SFSArray NewInstance()
		{
			return new SFSArray();
		}

		public static SFSArray NewFromBinaryData(ByteArray ba)
		{
			return (SFSArray)SFSCodec.ReadRoot(ba, SFSDataKind.SFS_ARRAY);
		}

		internal SFSValue GetValue(int index)
		{
			return m_Values[index];
		}

		internal void AddValue(SFSValue value)
		{
			m_Values.Add(value);
		}

		private void add(SFSDataKind kind, object val)
		{
			m_Values.Add(new SFSValue(val == null ? SFSDataKind.NULL : kind, val));
		}

		private T get<T>(int index, SFSDataKind kind)
		{
			return SFSValue.As<T>(m_Values[index], kind, "array element " + index);
		}

		public int Size()
		{
			return m_Values.Count;
		}

		public int Count
		{
			get { return m_Values.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Values.Count; i++)
			{
				yield return m_Values[i].Data;
			}
		}

		public ByteArray ToBinary()
		{
			return SFSCodec.WriteRoot(new SFSValue(SFSDataKind.SFS_ARRAY, this));
		}

		public string GetDump()
		{
			return GetDump(true);
		}

		public string GetDump(bool format)
		{
			StringBuilder sb = new StringBuilder();
			SFSCodec.Dump(sb, new SFSValue(SFSDataKind.SFS_ARRAY, this), 0, format);
			return sb.ToString();
		}

		public override string ToString()
		{
			return GetDump(false);
		}

		public void AddNull()
		{
			add(SFSDataKind.NULL, null);
		}

		public void AddBool(bool val)
		{
			add(SFSDataKind.BOOL, val);
		}

		public void AddByte(byte val)
		{
			add(SFSDataKind.BYTE, val);
		}

		public void AddShort(short val)
		{
			add(SFSDataKind.SHORT, val);
		}

		public void AddInt(int val)
		{
			add(SFSDataKind.INT, val);
		}

		public void AddLong(long val)
		{
			add(SFSDataKind.LONG, val);
		}

		public void AddFloat(float val)
		{
			add(SFSDataKind.FLOAT, val);
		}

		public void AddDouble(double val)
		{
			add(SFSDataKind.DOUBLE, val);
		}

		public void AddUtfString(string val)
		{
			add(SFSDataKind.UTF_STRING, val);
		}

		public void AddByteArray(ByteArray val)
		{
			add(SFSDataKind.BYTE_ARRAY, val);
		}

		public void AddShortArray(short[] val)
		{
			add(SFSDataKind.SHORT_ARRAY, val);
		}

		public void AddIntArray(int[] val)
		{
			add(SFSDataKind.INT_ARRAY, val);
		}

		public void AddLongArray(long[] val)
		{
			add(SFSDataKind.LONG_ARRAY, val);
		}

		public void AddFloatArray(float[] val)
		{
			add(SFSDataKind.FLOAT_ARRAY, val);
		}

		public void AddSFSArray(ISFSArray val)
		{
			add(SFSDataKind.SFS_ARRAY, val);
		}

		public void AddSFSObject(ISFSObject val)
		{
			add(SFSDataKind.SFS_OBJECT, val);
		}

		public bool GetBool(int index)
		{
			return get<bool>(index, SFSDataKind.BOOL);
		}

		public byte GetByte(int index)
		{
			return get<byte>(index, SFSDataKind.BYTE);
		}

		public short GetShort(int index)
		{
			return get<short>(index, SFSDataKind.SHORT);
		}

		public int GetInt(int index)
		{
			return get<int>(index, SFSDataKind.INT);
		}

		public long GetLong(int index)
		{
			return get<long>(index, SFSDataKind.LONG);
		}

		public float GetFloat(int index)
		{
			return get<float>(index, SFSDataKind.FLOAT);
		}

		public double GetDouble(int index)
		{
			return get<double>(index, SFSDataKind.DOUBLE);
		}

		public string GetUtfString(int index)
		{
			return get<string>(index, SFSDataKind.UTF_STRING);
		}

		public ByteArray GetByteArray(int index)
		{
			return get<ByteArray>(index, SFSDataKind.BYTE_ARRAY);
		}

		public short[] GetShortArray(int index)
		{
			return get<short[]>(index, SFSDataKind.SHORT_ARRAY);
		}

		public int[] GetIntArray(int index)
		{
			return get<int[]>(index, SFSDataKind.INT_ARRAY);
		}

		public long[] GetLongArray(int index)
		{
			return get<long[]>(index, SFSDataKind.LONG_ARRAY);
		}

		public float[] GetFloatArray(int index)
		{
			return get<float[]>(index, SFSDataKind.FLOAT_ARRAY);
		}

		public ISFSArray GetSFSArray(int index)
		{
			return get<ISFSArray>(index, SFSDataKind.SFS_ARRAY);
		}

		public ISFSObject GetSFSObject(int index)
		{
			return get<ISFSObject>(index, SFSDataKind.SFS_OBJECT);
		}
	}
}
