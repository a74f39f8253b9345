/*
 * Reads and builds binary messages using MemoryStream with BinaryReader or BinaryWriter.
 * DSReadBuffer and IoBuffer read identically, taking values in order from a fixed byte array.
 * DSWriteBuffer appends values through chained calls and hands back the bytes once through
 * getData.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// 메세지 읽기
/// </summary>
public class DSReadBuffer
{
	private MemoryStream stream;
	private BinaryReader reader;

	/// <summary>
	/// Reads start at offset 0 and advance. A fixed-size read past the end throws
	/// EndOfStreamException, while Get(count) returns fewer bytes instead.
	/// </summary>
	public DSReadBuffer(byte[] readBuffer)
	{
		this.stream = new MemoryStream(readBuffer);
		this.reader = new BinaryReader(this.stream);
	}

	public byte Get() { return this.reader.ReadByte(); }
	public byte[] Get(int count) { return this.reader.ReadBytes(count); }
	public char GetChar() { return this.reader.ReadChar(); }
	public short GetShort() { return this.reader.ReadInt16(); }
	public int GetInt() { return this.reader.ReadInt32(); }
	public long GetLong() { return this.reader.ReadInt64(); }
	public float GetFloat() { return this.reader.ReadSingle(); }
	public double GetDouble() { return this.reader.ReadDouble(); }

	/// <summary>
	/// Closes the reader and the stream and swallows any error, so a second call does no harm.
	/// </summary>
	public void Dispose()
	{
		try
		{
			this.reader.Close();
			this.stream.Dispose();
		}
		catch { }
	}
}

/// <summary>
/// 메세지 쓰기
/// </summary>
public class DSWriteBuffer
{
	private MemoryStream stream;
	private BinaryWriter writer;

	public DSWriteBuffer()
	{
		this.stream = new MemoryStream();
		this.writer = new BinaryWriter(this.stream);
	}

	public DSWriteBuffer write(byte value) { this.writer.Write(value); return this; }
	/// <summary>
	/// Writes the raw bytes with no length prefix, so the reader must already know the count to
	/// pass to Get(count).
	/// </summary>
	public DSWriteBuffer write(byte[] value) { this.writer.Write(value); return this; }
	public DSWriteBuffer writeChar(char value) { this.writer.Write(BitConverter.GetBytes(value)); return this; }
	public DSWriteBuffer writeShort(short value) { this.writer.Write(BitConverter.GetBytes(value)); return this; }
	/// <summary>
	/// BitConverter uses the machine's byte order, while BinaryReader always reads little-endian.
	/// They match on little-endian platforms; for example, writeInt(1) gives 01 00 00 00.
	/// </summary>
	public DSWriteBuffer writeInt(int value) { this.writer.Write(BitConverter.GetBytes(value)); return this; }
	public DSWriteBuffer writeLong(long value) { this.writer.Write(BitConverter.GetBytes(value)); return this; }
	public DSWriteBuffer writeFloat(float value) { this.writer.Write(BitConverter.GetBytes(value)); return this; }
	public DSWriteBuffer writeDouble(double value) { this.writer.Write(BitConverter.GetBytes(value)); return this; }

	/// <summary>
	/// Copies the bytes out and then closes the writer and stream, so the buffer is single-use and
	/// any later write throws ObjectDisposedException.
	/// </summary>
	public byte[] getData()
	{
		byte[] buf = this.stream.ToArray();
		this.writer.Close();
		this.stream.Close();
		return buf;
	}
}

public class IoBuffer
{ //IO 바이트 읽는법
	private MemoryStream stream;
	private BinaryReader reader;

	public IoBuffer(byte[] readBuffer)
	{
		this.stream = new MemoryStream(readBuffer);
		this.reader = new BinaryReader(this.stream);
	}

	public byte Get() { return this.reader.ReadByte(); }
	public byte[] Get(int count) { return this.reader.ReadBytes(count); }
	public char GetChar() { return this.reader.ReadChar(); }
	public short GetShort() { return this.reader.ReadInt16(); }
	public int GetInt() { return this.reader.ReadInt32(); }
	public long GetLong() { return this.reader.ReadInt64(); }
	public float GetFloat() { return this.reader.ReadSingle(); }
	public double GetDouble() { return this.reader.ReadDouble(); }

	public void Dispose()
	{
		try
		{
			this.reader.Close();
			this.stream.Dispose();
		}
		catch { }
	}
}
