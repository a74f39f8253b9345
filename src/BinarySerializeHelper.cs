/*
 * Writes an object graph to a file with BinaryFormatter and reads one back from a file or a byte
 * array. Each method calls MonoReflectionSerializer before creating its own formatter.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class BinarySerializeHelper
{

	public static void SerializeBinary(string filePath, object dataObject)
	{
		//如果檔案已存在將其刪除
		FileInfo file = new FileInfo(filePath);
		if (file.Exists)
		{
			file.Delete();
		}
		//序列化
		MonoReflectionSerializer();

		IFormatter formatter = new BinaryFormatter();
		// FileMode.CreateNew throws if the file already exists, so the delete above is what lets
		// an existing path be overwritten.
		Stream stream = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.None);

		formatter.Serialize(stream, dataObject);
		stream.Close();
		stream.Dispose();
	}


	public static T DeserializeBinary<T>(string filePath)
	{
		//判斷檔案是否存在
		FileInfo file = new FileInfo(filePath);
		if (!file.Exists)
		{
			// A missing file yields default(T), which is null for reference types, instead of an
			// exception.
			return default(T);
		}
		//反序列化
		MonoReflectionSerializer();
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.None);
		// The cast throws InvalidCastException when the stored graph's root object is not a T.
		T result = (T)formatter.Deserialize(stream);
		stream.Close();
		stream.Dispose();
		return result;
	}

	public static T DeserializeBinaryBytes<T>(byte[] file)
	{
		//反序列化
		MonoReflectionSerializer();
		IFormatter formatter = new BinaryFormatter();

		Stream stream = new MemoryStream(file);
		T result = (T)formatter.Deserialize(stream);
		stream.Close();
		stream.Dispose();
		return result;
	}


	public static void MonoReflectionSerializer()
	{
		//BinaryFormatter基於實際物件類型而不是基於靜態的宣告參照類型來執行反射
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
	}

}
