/*
 * Copies an object's public fields to and from SmartFoxServer data by reflection, in two formats.
 * One is ISFSObject entries keyed by field position or field name; the other is a flat byte stream
 * written with DSWriteBuffer and read with DSReadBuffer. Only byte, short, int, string, float and
 * long fields are handled, and other fields are skipped on both write and read, so the two sides
 * stay aligned. Positional keys and the byte layout follow GetFields order, so writer and reader
 * must use the same type. A failure on any field becomes a plain Exception naming only the helper.
 */
using System;
using System.Reflection;
using System.Text;

using Sfs2X.Entities.Data;
using Sfs2X.Util;

using UnityEngine;

public class SFSObjectUtil
{
    /// <summary>
    /// Used to decode strings on read; the writer calls Encoding.UTF8 directly, which is the same
    /// encoding.
    /// </summary>
    private static System.Text.Encoding encoding = Encoding.UTF8;
	/// <summary>
	/// Field i reads key i as text, so the third public field reads key "2". Returns data filled in
	/// place, or null if either argument is null.
	/// </summary>
	public static System.Object setSFSObjectToObjectData (ISFSObject obj, System.Object data)
	{
		if (data == null || null == obj)
			return null;
		
		System.Type objectType = data.GetType ();
		FieldInfo[] fields = objectType.GetFields ();
		for (int i = 0; i < fields.Length; i++) {
			setObjectData (fields [i], i.ToString (), data, obj);
		}
		return data;
	}
	/// <summary>
	/// Keys are field names here, so this form does not depend on field order.
	/// </summary>
	public static System.Object setSFSObjectToObjectDataName (ISFSObject obj, System.Object data)
	{
		if (data == null || null == obj)
			return null;
		
		System.Type objectType = data.GetType ();
		FieldInfo[] fields = objectType.GetFields ();
		for (int i = 0; i < fields.Length; i++) {
			setObjectData (fields [i], fields [i].Name, data, obj);
		}
		return data;
	}


	/// <summary>
	/// Picks the getter by the field's exact type, so an enum or nullable field matches none and
	/// keeps its value.
	/// </summary>
	private static void setObjectData (FieldInfo field, string index, System.Object data, ISFSObject sfsObject)
	{
        try
        {
            if (field.FieldType == typeof(byte))
            {
                field.SetValue(data, sfsObject.GetByte(index));
            }
            else if (field.FieldType == typeof(short))
            {
                field.SetValue(data, sfsObject.GetShort(index));
            }
            else if (field.FieldType == typeof(int))
            {
                field.SetValue(data, sfsObject.GetInt(index));
            }
            else if (field.FieldType == typeof(string))
            {
                field.SetValue(data, sfsObject.GetUtfString(index));
            }
            else if (field.FieldType == typeof(float))
            {
                field.SetValue(data, sfsObject.GetFloat(index));
            }
            else if (field.FieldType == typeof(long))
            {
                field.SetValue(data, sfsObject.GetLong(index));
            }
        } catch (System.Exception) {
            
            // The original exception and the failing field are not carried in the new one.
            throw new System.Exception("Exception!! setObjectData");
        }
	}

	/// <summary>
	/// Writes each field under its position as key, mirroring setSFSObjectToObjectData. There is no
	/// null check, so a null data throws at GetType.
	/// </summary>
	public static SFSObject setObjectDataToSFSObject (System.Object data, SFSObject obj)
	{
		
		System.Type objectType = data.GetType ();
		FieldInfo[] fields = objectType.GetFields ();
		for (int i = 0; i < fields.Length; i++) {
			setSFSObject (fields [i], i.ToString (), data, obj);
		}
		return obj;
	}

	private static void setSFSObject (FieldInfo field, string index, System.Object data, SFSObject obj)
	{
        try
        {
            if (field.FieldType == typeof(byte))
            {
                obj.PutByte(index, (byte)field.GetValue(data));
            }
            else if (field.FieldType == typeof(short))
            {
                obj.PutShort(index, (short)field.GetValue(data));
            }
            else if (field.FieldType == typeof(int))
            {
                obj.PutInt(index, (int)field.GetValue(data));
            }
            else if (field.FieldType == typeof(string))
            {
                obj.PutUtfString(index, (string)field.GetValue(data));
            }
            else if (field.FieldType == typeof(float))
            {
                obj.PutFloat(index, (float)field.GetValue(data));
            }
            else if (field.FieldType == typeof(long))
            {
                obj.PutLong(index, (long)field.GetValue(data));
            }
        } catch (System.Exception) {
            
            throw new System.Exception("Exception!! setSFSObject");
        }
	}

    /// <summary>
    /// Writes all handled fields into a fresh buffer, then writes those bytes into array and
    /// returns it. Null input returns null.
    /// </summary>
    public static ByteArray getObjectToByteArray(object data, ByteArray array)
    {
        if (data == null || null == array)
            return null;

        FieldInfo[] fields = data.GetType().GetFields();
        DSWriteBuffer write = new DSWriteBuffer();
		for (int i = 0; i < fields.Length; i++)
		{
			setByteArray(fields[i], data, write);
		}
        array.WriteBytes(write.getData());
		return array ;
    }

    private static void setByteArray(FieldInfo field, object data, DSWriteBuffer buffer)
    {
        try
        {
            if (field.FieldType == typeof(byte))
            {
                buffer.write((byte)field.GetValue(data));
            }
            else if (field.FieldType == typeof(short))
            {
                buffer.writeShort((short)field.GetValue(data));
            }
            else if (field.FieldType == typeof(int))
            {
                buffer.writeInt((int)field.GetValue(data));
            }
            else if (field.FieldType == typeof(string))
            {
                // Strings go out as an int byte count followed by the UTF-8 bytes: "héllo" is 6
                // bytes, so 6 is written before them. A null string makes GetByteCount throw,
                // which surfaces as the generic exception.
                string value = (string)field.GetValue(data);
				buffer.writeInt(Encoding.UTF8.GetByteCount(value));
				buffer.write(Encoding.UTF8.GetBytes(value));
            }
            else if (field.FieldType == typeof(float))
            {
                buffer.writeFloat((float)field.GetValue(data));
            }
            else if (field.FieldType == typeof(long))
            {
                buffer.writeLong((long)field.GetValue(data));
            }
        }
        catch (Exception) {

            throw new Exception("Exception!! setByteArray");
        }
    }

    /// <summary>
    /// Reads fields in the same order getObjectToByteArray wrote them, starting at the beginning of
    /// array.Bytes.
    /// </summary>
    public static System.Object getByteArrayToObject(ByteArray array, System.Object data)
    {
        if (data == null || null == array)
            return null;

        Type objectType = data.GetType();
        FieldInfo[] fields = objectType.GetFields();

        DSReadBuffer read = new DSReadBuffer(array.Bytes);
        for (int i = 0; i < fields.Length; i++)
        {
            setObjectData(fields[i], read, data);
        }
        read.Dispose();
        return data;
    }

    /// <summary>
    /// This overload of the key-based setObjectData reads the next value from the stream instead of
    /// a named entry.
    /// </summary>
    private static void setObjectData(FieldInfo field, DSReadBuffer buffer, System.Object data)
    {
        try
        {
            if (field.FieldType == typeof(byte))
            {
                field.SetValue(data, buffer.Get());
            }
            else if (field.FieldType == typeof(short))
            {
                field.SetValue(data, buffer.GetShort());
            }
            else if (field.FieldType == typeof(int))
            {
                field.SetValue(data, buffer.GetInt());
            }
            else if (field.FieldType == typeof(string))
            {
                // This is the length prefix written by setByteArray; zero yields an empty string
                // without reading further bytes.
                int Length = buffer.GetInt();
                if (Length == 0)
                {
                    field.SetValue(data, string.Empty);
                }
                else
                {
                    byte[] result = buffer.Get(Length);
                    field.SetValue(data, encoding.GetString(result));
                }
            }
            else if (field.FieldType == typeof(float))
            {
                field.SetValue(data, buffer.GetFloat());
            }
            else if (field.FieldType == typeof(long))
            {
                field.SetValue(data, buffer.GetLong());
            }
        }
        catch (Exception)
        {

            throw new Exception("Exception!! setObjectData");
        }
    }

    /// <summary>
    /// Reads an int count, then that many elements of type in the setByteArray encoding, into a new
    /// array. For an unhandled type nothing more is read, and the elements keep their defaults,
    /// which is null for reference types.
    /// </summary>
    public static Array getObject(ByteArray array, Type type)
    {
        DSReadBuffer read = new DSReadBuffer(array.Bytes);
        int count = read.GetInt();
        Array field = Array.CreateInstance(type, count);

        for (int i = 0; i < count; i++)
        {
            if (type == typeof(byte))
            {
                field.SetValue(read.Get(), i);
            }
            else if (type == typeof(short))
            {
                field.SetValue(read.GetShort(), i);
            }
            else if (type == typeof(int))
            {
                field.SetValue(read.GetInt(), i);
            }
            else if (type == typeof(string))
            {
                // Strings use the same length-prefixed layout as in setObjectData.
                int Length = read.GetInt();
                if (Length == 0)
                {
                    field.SetValue(string.Empty, i);
                }
                else
                {
                    byte[] result = read.Get(Length);
                    field.SetValue(encoding.GetString(result), i);
                }
            }
            else if (type == typeof(float))
            {
                field.SetValue(read.GetFloat(), i);
            }
            else if (type == typeof(long))
            {
                field.SetValue(read.GetLong(), i);
            }
        }
        return field;
    }
}
