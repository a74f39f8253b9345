// Stand-in for the SmartFoxServer 2X client API (Sfs2X): ISFSObject and SFSObject, a string-keyed
// map of typed values (kept in insertion order) with a binary form of this replacement's own
// (see SFSData.cs). A Get of a missing key gives 0, false or null; a Get of another type throws.
using System.Collections.Generic;
using System.Text;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// This interface has fewer members than Sfs2X's ISFSObject: it has no IsNull, no way to remove
	/// a key, and no Put or Get for bool, double or UTF string arrays.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);
		string[] GetKeys();
		int Size();
		ByteArray ToBinary();
		string GetDump();
		string GetDump(bool format);

		void PutNull(string key);
		void PutBool(string key, bool val);
		void PutByte(string key, byte val);
		void PutShort(string key, short val);
		void PutInt(string key, int val);
		void PutLong(string key, long val);
		void PutFloat(string key, float val);
		void PutDouble(string key, double val);
		void PutUtfString(string key, string val);
		void PutByteArray(string key, ByteArray val);
		void PutShortArray(string key, short[] val);
		void PutIntArray(string key, int[] val);
		void PutLongArray(string key, long[] val);
		void PutFloatArray(string key, float[] val);
		void PutSFSArray(string key, ISFSArray val);
		void PutSFSObject(string key, ISFSObject val);

		bool GetBool(string key);
		byte GetByte(string key);
		short GetShort(string key);
		int GetInt(string key);
		long GetLong(string key);
		float GetFloat(string key);
		double GetDouble(string key);
		string GetUtfString(string key);
		ByteArray GetByteArray(string key);
		short[] GetShortArray(string key);
		int[] GetIntArray(string key);
		long[] GetLongArray(string key);
		float[] GetFloatArray(string key);
		ISFSArray GetSFSArray(string key);
		ISFSObject GetSFSObject(string key);
	}

	public class SFSObject : ISFSObject
	{
		private readonly Dictionary<string, SFSValue> m_Values = new Dictionary<string, SFSValue>();
		private readonly List<string> m_Keys = new List<string>();

		public static SFSObject NewInstance()
		{
			return new SFSObject();
		}

		public static SFSObject NewFromBinaryData(ByteArray ba)
		{
			return (SFSObject)SFSCodec.ReadRoot(ba, SFSDataKind.SFS_OBJECT);
		}

		internal SFSValue GetValue(string key)
		{
			SFSValue value;
			m_Values.TryGetValue(key, out value);
			return value;
		}

		internal void SetValue(string key, SFSValue value)
		{
			if (key == null)
			{
				throw new System.ArgumentNullException("key");
			}
			if (!m_Values.ContainsKey(key))
			{
				m_Keys.Add(key);
			}
			m_Values[key] = value;
		}

		private void put(string key, SFSDataKind kind, object val)
		{
			SetValue(key, new SFSValue(val == null ? SFSDataKind.NULL : kind, val));
		}

		private T get<T>(string key, SFSDataKind kind)
		{
			return SFSValue.As<T>(GetValue(key), kind, "key '" + key + "'");
		}

		public bool ContainsKey(string key)
		{
			return m_Values.ContainsKey(key);
		}

		public string[] GetKeys()
		{
			return m_Keys.ToArray();
		}

		public int Size()
		{
			return m_Keys.Count;
		}

		public ByteArray ToBinary()
		{
			return SFSCodec.WriteRoot(new SFSValue(SFSDataKind.SFS_OBJECT, this));
		}

		public string GetDump()
		{
			return GetDump(true);
		}

		public string GetDump(bool format)
		{
			StringBuilder sb = new StringBuilder();
			SFSCodec.Dump(sb, new SFSValue(SFSDataKind.SFS_OBJECT, this), 0, format);
			return sb.ToString();
		}

		public override string ToString()
		{
			return GetDump(false);
		}

		public void PutNull(string key)
		{
			put(key, SFSDataKind.NULL, null);
		}

		public void PutBool(string key, bool val)
		{
			put(key, SFSDataKind.BOOL, val);
		}

		public void PutByte(string key, byte val)
		{
			put(key, SFSDataKind.BYTE, val);
		}

		public void PutShort(string key, short val)
		{
			put(key, SFSDataKind.SHORT, val);
		}

		public void PutInt(string key, int val)
		{
			put(key, SFSDataKind.INT, val);
		}

		public void PutLong(string key, long val)
		{
			put(key, SFSDataKind.LONG, val);
		}

		public void PutFloat(string key, float val)
		{
			put(key, SFSDataKind.FLOAT, val);
		}

		public void PutDouble(string key, double val)
		{
			put(key, SFSDataKind.DOUBLE, val);
		}

		public void PutUtfString(string key, string val)
		{
			put(key, SFSDataKind.UTF_STRING, val);
		}

		public void PutByteArray(string key, ByteArray val)
		{
			put(key, SFSDataKind.BYTE_ARRAY, val);
		}

		public void PutShortArray(string key, short[] val)
		{
			put(key, SFSDataKind.SHORT_ARRAY, val);
		}

		public void PutIntArray(string key, int[] val)
		{
			put(key, SFSDataKind.INT_ARRAY, val);
		}

		public void PutLongArray(string key, long[] val)
		{
			put(key, SFSDataKind.LONG_ARRAY, val);
		}

		public void PutFloatArray(string key, float[] val)
		{
			put(key, SFSDataKind.FLOAT_ARRAY, val);
		}

		public void PutSFSArray(string key, ISFSArray val)
		{
			put(key, SFSDataKind.SFS_ARRAY, val);
		}

		public void PutSFSObject(string key, ISFSObject val)
		{
			put(key, SFSDataKind.SFS_OBJECT, val);
		}

		public bool GetBool(string key)
		{
			return get<bool>(key, SFSDataKind.BOOL);
		}

		public byte GetByte(string key)
		{
			return get<byte>(key, SFSDataKind.BYTE);
		}

		public short GetShort(string key)
		{
			return get<short>(key, SFSDataKind.SHORT);
		}

		public int GetInt(string key)
		{
			return get<int>(key, SFSDataKind.INT);
		}

		public long GetLong(string key)
		{
			return get<long>(key, SFSDataKind.LONG);
		}

		public float GetFloat(string key)
		{
			return get<float>(key, SFSDataKind.FLOAT);
		}

		public double GetDouble(string key)
		{
			return get<double>(key, SFSDataKind.DOUBLE);
		}

		public string GetUtfString(string key)
		{
			return get<string>(key, SFSDataKind.UTF_STRING);
		}

		public ByteArray GetByteArray(string key)
		{
			return get<ByteArray>(key, SFSDataKind.BYTE_ARRAY);
		}

		public short[] GetShortArray(string key)
		{
			return get<short[]>(key, SFSDataKind.SHORT_ARRAY);
		}

		public int[] GetIntArray(string key)
		{
			return get<int[]>(key, SFSDataKind.INT_ARRAY);
		}

		public long[] GetLongArray(string key)
		{
			return get<long[]>(key, SFSDataKind.LONG_ARRAY);
		}

		public float[] GetFloatArray(string key)
		{
			return get<float[]>(key, SFSDataKind.FLOAT_ARRAY);
		}

		public ISFSArray GetSFSArray(string key)
		{
			return get<ISFSArray>(key, SFSDataKind.SFS_ARRAY);
		}

		public ISFSObject GetSFSObject(string key)
		{
			return get<ISFSObject>(key, SFSDataKind.SFS_OBJECT);
		}
	}
}
