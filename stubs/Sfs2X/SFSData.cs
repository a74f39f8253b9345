// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the typed value kinds that SFSObject and
// SFSArray hold, and this replacement's own wire format for them (not SmartFox's).
//
// Wire format (all numbers big-endian, see ByteArray): a value is one kind byte and its payload.
//   NULL: nothing; BOOL, BYTE: 1 byte; SHORT 2; INT 4; LONG 8; FLOAT 4; DOUBLE 8;
//   UTF_STRING: int byte count + UTF-8 bytes; BYTE_ARRAY: int count + bytes;
//   SHORT_ARRAY, INT_ARRAY, LONG_ARRAY, FLOAT_ARRAY: int count + the elements;
//   SFS_ARRAY: int count + that many values;
//   SFS_OBJECT: int count + per entry a key (ushort byte count + UTF-8) and a value.
// ToBinary writes an object or array as a value (kind byte first); NewFromBinaryData reads one back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Sfs2X.Util;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Only sixteen kinds: Sfs2X's data types also include bool, double and UTF string arrays,
	/// which have no counterpart here, and these numbers belong to this format alone.
	/// </summary>
	internal enum SFSDataKind : byte
	{
		NULL = 0,
		BOOL = 1,
		BYTE = 2,
		SHORT = 3,
		INT = 4,
		LONG = 5,
		FLOAT = 6,
		DOUBLE = 7,
		UTF_STRING = 8,
		BYTE_ARRAY = 9,
		SHORT_ARRAY = 10,
		INT_ARRAY = 11,
		LONG_ARRAY = 12,
		FLOAT_ARRAY = 13,
		SFS_ARRAY = 14,
		SFS_OBJECT = 15
	}

	internal sealed class SFSValue
	{
		public readonly SFSDataKind Kind;
		public readonly object Data;

		public SFSValue(SFSDataKind kind, object data)
		{
			Kind = kind;
			Data = data;
		}

		/// <summary>The value as T; a missing entry or NULL gives default(T), another kind throws.</summary>
		public static T As<T>(SFSValue value, SFSDataKind kind, string where)
		{
			if (value == null || value.Kind == SFSDataKind.NULL)
			{
				return default(T);
			}
			if (value.Kind != kind)
			{
				throw new InvalidCastException("SFS " + where + " holds " + value.Kind + ", not " + kind);
			}
			return (T)value.Data;
		}
	}

	internal static class SFSCodec
	{
		public static void Write(ByteArray ba, SFSValue value)
		{
			ba.WriteByte((byte)value.Kind);
			switch (value.Kind)
			{
				case SFSDataKind.NULL:
					break;
				case SFSDataKind.BOOL:
					ba.WriteBool((bool)value.Data);
					break;
				case SFSDataKind.BYTE:
					ba.WriteByte((byte)value.Data);
					break;
				case SFSDataKind.SHORT:
					ba.WriteShort((short)value.Data);
					break;
				case SFSDataKind.INT:
					ba.WriteInt((int)value.Data);
					break;
				case SFSDataKind.LONG:
					ba.WriteLong((long)value.Data);
					break;
				case SFSDataKind.FLOAT:
					ba.WriteFloat((float)value.Data);
					break;
				case SFSDataKind.DOUBLE:
					ba.WriteDouble((double)value.Data);
					break;
				case SFSDataKind.UTF_STRING:
				{
					byte[] data = Encoding.UTF8.GetBytes((string)value.Data);
					ba.WriteInt(data.Length);
					ba.WriteBytes(data);
					break;
				}
				case SFSDataKind.BYTE_ARRAY:
				{
					byte[] data = ((ByteArray)value.Data).Bytes;
					ba.WriteInt(data.Length);
					ba.WriteBytes(data);
					break;
				}
				case SFSDataKind.SHORT_ARRAY:
				{
					short[] data = (short[])value.Data;
					ba.WriteInt(data.Length);
					for (int i = 0; i < data.Length; i++)
					{
						ba.WriteShort(data[i]);
					}
					break;
				}
				case SFSDataKind.INT_ARRAY:
				{
					int[] data = (int[])value.Data;
					ba.WriteInt(data.Length);
					for (int i = 0; i < data.Length; i++)
					{
						ba.WriteInt(data[i]);
					}
					break;
				}
				case SFSDataKind.LONG_ARRAY:
				{
					long[] data = (long[])value.Data;
					ba.WriteInt(data.Length);
					for (int i = 0; i < data.Length; i++)
					{
						ba.WriteLong(data[i]);
					}
					break;
				}
				case SFSDataKind.FLOAT_ARRAY:
				{
					float[] data = (float[])value.Data;
					ba.WriteInt(data.Length);
					for (int i = 0; i < data.Length; i++)
					{
						ba.WriteFloat(data[i]);
					}
					break;
				}
				case SFSDataKind.SFS_ARRAY:
				{
					SFSArray data = (SFSArray)value.Data;
					ba.WriteInt(data.Size());
					for (int i = 0; i < data.Size(); i++)
					{
						Write(ba, data.GetValue(i));
					}
					break;
				}
				case SFSDataKind.SFS_OBJECT:
				{
					SFSObject data = (SFSObject)value.Data;
					string[] keys = data.GetKeys();
					ba.WriteInt(keys.Length);
					for (int i = 0; i < keys.Length; i++)
					{
						ba.WriteUTF(keys[i]);
						Write(ba, data.GetValue(keys[i]));
					}
					break;
				}
				default:
					throw new InvalidOperationException("SFS: unknown value kind " + value.Kind);
			}
		}

		private static int readCount(ByteArray ba, int elementSize)
		{
			int count = ba.ReadInt();
			if (count < 0 || (long)count * elementSize > ba.BytesAvailable)
			{
				throw new FormatException("SFS binary data: bad element count " + count);
			}
			return count;
		}

		public static SFSValue Read(ByteArray ba)
		{
			SFSDataKind kind = (SFSDataKind)ba.ReadByte();
			switch (kind)
			{
				case SFSDataKind.NULL:
					return new SFSValue(kind, null);
				case SFSDataKind.BOOL:
					return new SFSValue(kind, ba.ReadBool());
				case SFSDataKind.BYTE:
					return new SFSValue(kind, ba.ReadByte());
				case SFSDataKind.SHORT:
					return new SFSValue(kind, ba.ReadShort());
				case SFSDataKind.INT:
					return new SFSValue(kind, ba.ReadInt());
				case SFSDataKind.LONG:
					return new SFSValue(kind, ba.ReadLong());
				case SFSDataKind.FLOAT:
					return new SFSValue(kind, ba.ReadFloat());
				case SFSDataKind.DOUBLE:
					return new SFSValue(kind, ba.ReadDouble());
				case SFSDataKind.UTF_STRING:
					return new SFSValue(kind, Encoding.UTF8.GetString(ba.ReadBytes(readCount(ba, 1))));
				case SFSDataKind.BYTE_ARRAY:
					return new SFSValue(kind, new ByteArray(ba.ReadBytes(readCount(ba, 1))));
				case SFSDataKind.SHORT_ARRAY:
				{
					short[] data = new short[readCount(ba, 2)];
					for (int i = 0; i < data.Length; i++)
					{
						data[i] = ba.ReadShort();
					}
					return new SFSValue(kind, data);
				}
				case SFSDataKind.INT_ARRAY:
				{
					int[] data = new int[readCount(ba, 4)];
					for (int i = 0; i < data.Length; i++)
					{
						data[i] = ba.ReadInt();
					}
					return new SFSValue(kind, data);
				}
				case SFSDataKind.LONG_ARRAY:
				{
					long[] data = new long[readCount(ba, 8)];
					for (int i = 0; i < data.Length; i++)
					{
						data[i] = ba.ReadLong();
					}
					return new SFSValue(kind, data);
				}
				case SFSDataKind.FLOAT_ARRAY:
				{
					float[] data = new float[readCount(ba, 4)];
					for (int i = 0; i < data.Length; i++)
					{
						data[i] = ba.ReadFloat();
					}
					return new SFSValue(kind, data);
				}
				case SFSDataKind.SFS_ARRAY:
				{
					int count = readCount(ba, 1);
					SFSArray data = SFSArray.NewInstance();
					for (int i = 0; i < count; i++)
					{
						data.AddValue(Read(ba));
					}
					return new SFSValue(kind, data);
				}
				case SFSDataKind.SFS_OBJECT:
				{
					int count = readCount(ba, 3);
					SFSObject data = SFSObject.NewInstance();
					for (int i = 0; i < count; i++)
					{
						string key = ba.ReadUTF();
						data.SetValue(key, Read(ba));
					}
					return new SFSValue(kind, data);
				}
				default:
					throw new FormatException("SFS binary data: unknown value kind " + (byte)kind);
			}
		}

		/// <summary>Reads one value of the given kind from the start of the bytes.</summary>
		public static object ReadRoot(ByteArray data, SFSDataKind kind)
		{
			ByteArray ba = new ByteArray(data.Bytes);
			SFSValue value = Read(ba);
			if (value.Kind != kind)
			{
				throw new FormatException("SFS binary data holds " + value.Kind + ", not " + kind);
			}
			return value.Data;
		}

		public static ByteArray WriteRoot(SFSValue value)
		{
			ByteArray ba = new ByteArray();
			Write(ba, value);
			ba.Position = 0;
			return ba;
		}

		private static string arrayText<T>(T[] items)
		{
			StringBuilder sb = new StringBuilder("[");
			for (int i = 0; i < items.Length; i++)
			{
				if (i > 0)
				{
					sb.Append(", ");
				}
				sb.Append(Convert.ToString(items[i], CultureInfo.InvariantCulture));
			}
			return sb.Append("]").ToString();
		}

		public static void Dump(StringBuilder sb, SFSValue value, int depth, bool format)
		{
			string newLine = format ? "\n" : " ";
			string indent = format ? new string('\t', depth + 1) : string.Empty;
			string closeIndent = format ? new string('\t', depth) : string.Empty;
			switch (value.Kind)
			{
				case SFSDataKind.NULL:
					sb.Append("null");
					break;
				case SFSDataKind.UTF_STRING:
					sb.Append('"').Append((string)value.Data).Append('"');
					break;
				case SFSDataKind.BYTE_ARRAY:
					sb.Append("bytes[").Append(((ByteArray)value.Data).Length).Append("]");
					break;
				case SFSDataKind.SHORT_ARRAY:
					sb.Append(arrayText((short[])value.Data));
					break;
				case SFSDataKind.INT_ARRAY:
					sb.Append(arrayText((int[])value.Data));
					break;
				case SFSDataKind.LONG_ARRAY:
					sb.Append(arrayText((long[])value.Data));
					break;
				case SFSDataKind.FLOAT_ARRAY:
					sb.Append(arrayText((float[])value.Data));
					break;
				case SFSDataKind.SFS_ARRAY:
				{
					SFSArray data = (SFSArray)value.Data;
					sb.Append("[").Append(newLine);
					for (int i = 0; i < data.Size(); i++)
					{
						SFSValue item = data.GetValue(i);
						sb.Append(indent).Append("(").Append(item.Kind).Append(") ");
						Dump(sb, item, depth + 1, format);
						sb.Append(newLine);
					}
					sb.Append(closeIndent).Append("]");
					break;
				}
				case SFSDataKind.SFS_OBJECT:
				{
					SFSObject data = (SFSObject)value.Data;
					sb.Append("{").Append(newLine);
					foreach (string key in data.GetKeys())
					{
						SFSValue item = data.GetValue(key);
						sb.Append(indent).Append(key).Append(": (").Append(item.Kind).Append(") ");
						Dump(sb, item, depth + 1, format);
						sb.Append(newLine);
					}
					sb.Append(closeIndent).Append("}");
					break;
				}
				default:
					sb.Append(Convert.ToString(value.Data, CultureInfo.InvariantCulture));
					break;
			}
		}
	}
}
