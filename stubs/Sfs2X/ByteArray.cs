// Stand-in for the SmartFoxServer 2X client API (Sfs2X): ByteArray, a growable byte buffer with a
// read/write position. Numbers are written big-endian; a UTF string is a 2-byte length and its
// UTF-8 bytes.
using System;
using System.Text;

namespace Sfs2X.Util
{
	/// <summary>
	/// Unlike the Sfs2X ByteArray, this stub has no Compress or Uncompress, so nothing in it packs
	/// or unpacks the buffer.
	/// </summary>
	public class ByteArray
	{
		private byte[] m_Buffer;
		private int m_Length;
		private int m_Position;

		public ByteArray()
		{
			m_Buffer = new byte[16];
		}

		public ByteArray(byte[] buf)
		{
			m_Buffer = buf == null ? new byte[0] : (byte[])buf.Clone();
			m_Length = m_Buffer.Length;
		}

		/// <summary>A copy of the whole content; setting it replaces the content and rewinds.</summary>
		public byte[] Bytes
		{
			get
			{
				byte[] copy = new byte[m_Length];
				Buffer.BlockCopy(m_Buffer, 0, copy, 0, m_Length);
				return copy;
			}
			set
			{
				m_Buffer = value == null ? new byte[0] : (byte[])value.Clone();
				m_Length = m_Buffer.Length;
				m_Position = 0;
			}
		}

		public int Length
		{
			get { return m_Length; }
		}

		public int Position
		{
			get { return m_Position; }
			set
			{
				if (value < 0 || value > m_Length)
				{
					throw new ArgumentOutOfRangeException("value", "Position " + value + " is outside 0.." + m_Length);
				}
				m_Position = value;
			}
		}

		public int BytesAvailable
		{
			get { return m_Length - m_Position; }
		}

		private void ensure(int count)
		{
			int need = m_Position + count;
			if (need > m_Buffer.Length)
			{
				int size = Math.Max(need, m_Buffer.Length * 2);
				byte[] grown = new byte[size];
				Buffer.BlockCopy(m_Buffer, 0, grown, 0, m_Length);
				m_Buffer = grown;
			}
		}

		private void put(byte[] data, int offset, int count)
		{
			ensure(count);
			Buffer.BlockCopy(data, offset, m_Buffer, m_Position, count);
			m_Position += count;
			if (m_Position > m_Length)
			{
				m_Length = m_Position;
			}
		}

		private void putBigEndian(byte[] data)
		{
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(data);
			}
			put(data, 0, data.Length);
		}

		private byte[] take(int count)
		{
			if (count < 0 || count > BytesAvailable)
			{
				throw new IndexOutOfRangeException("ByteArray: wanted " + count + " bytes, " + BytesAvailable + " left");
			}
			byte[] data = new byte[count];
			Buffer.BlockCopy(m_Buffer, m_Position, data, 0, count);
			m_Position += count;
			return data;
		}

		private byte[] takeBigEndian(int count)
		{
			byte[] data = take(count);
			if (BitConverter.IsLittleEndian)
			{
				Array.Reverse(data);
			}
			return data;
		}

		public void WriteByte(byte b)
		{
			ensure(1);
			m_Buffer[m_Position++] = b;
			if (m_Position > m_Length)
			{
				m_Length = m_Position;
			}
		}

		public void WriteBool(bool b)
		{
			WriteByte(b ? (byte)1 : (byte)0);
		}

		public void WriteBytes(byte[] data)
		{
			put(data, 0, data.Length);
		}

		public void WriteBytes(byte[] data, int offset, int count)
		{
			put(data, offset, count);
		}

		public void WriteShort(short s)
		{
			putBigEndian(BitConverter.GetBytes(s));
		}

		public void WriteUShort(ushort s)
		{
			putBigEndian(BitConverter.GetBytes(s));
		}

		public void WriteInt(int i)
		{
			putBigEndian(BitConverter.GetBytes(i));
		}

		public void WriteLong(long l)
		{
			putBigEndian(BitConverter.GetBytes(l));
		}

		public void WriteFloat(float f)
		{
			putBigEndian(BitConverter.GetBytes(f));
		}

		public void WriteDouble(double d)
		{
			putBigEndian(BitConverter.GetBytes(d));
		}

		public void WriteUTF(string str)
		{
			byte[] data = Encoding.UTF8.GetBytes(str == null ? string.Empty : str);
			if (data.Length > ushort.MaxValue)
			{
				throw new ArgumentException("ByteArray.WriteUTF: string longer than " + ushort.MaxValue + " bytes");
			}
			WriteUShort((ushort)data.Length);
			WriteBytes(data);
		}

		public byte ReadByte()
		{
			return take(1)[0];
		}

		public bool ReadBool()
		{
			return ReadByte() != 0;
		}

		public byte[] ReadBytes(int count)
		{
			return take(count);
		}

		public short ReadShort()
		{
			return BitConverter.ToInt16(takeBigEndian(2), 0);
		}

		public ushort ReadUShort()
		{
			return BitConverter.ToUInt16(takeBigEndian(2), 0);
		}

		public int ReadInt()
		{
			return BitConverter.ToInt32(takeBigEndian(4), 0);
		}

		public long ReadLong()
		{
			return BitConverter.ToInt64(takeBigEndian(8), 0);
		}

		public float ReadFloat()
		{
			return BitConverter.ToSingle(takeBigEndian(4), 0);
		}

		public double ReadDouble()
		{
			return BitConverter.ToDouble(takeBigEndian(8), 0);
		}

		public string ReadUTF()
		{
			int count = ReadUShort();
			return Encoding.UTF8.GetString(take(count));
		}

		public override string ToString()
		{
			return "[ByteArray: " + m_Length + " bytes, position " + m_Position + "]";
		}
	}
}
