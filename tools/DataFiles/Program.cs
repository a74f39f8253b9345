// Makes the data files of Resources/Download: `dotnet run --project tools/DataFiles`. For each file
// named in records.json it fills the loader's record type (its public fields by name, absent ones
// left at their default), writes each record as SFSObjectUtil does, the list as an SFSArray of byte
// arrays, and encrypts it with the data-file iv, as the loaders read them back.
using System;
using System.IO;
using System.Reflection;
using System.Text.Json;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

public static class Program
{
	public static int Main(string[] args)
	{
		string here = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", ".."));
		string output = Path.Combine(here, "..", "..", "Resources", "Download");
		JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(Path.Combine(here, "records.json")), options))
		{
			AesEncrypterWindow.AesEncrypter aes = new AesEncrypterWindow.AesEncrypter(document.RootElement.GetProperty("iv").GetString());
			foreach (JsonProperty file in document.RootElement.GetProperty("files").EnumerateObject())
			{
				Type type = typeof(SFSObjectUtil).Assembly.GetType(file.Value.GetProperty("type").GetString(), true);
				SFSArray records = new SFSArray();
				foreach (JsonElement json in file.Value.GetProperty("records").EnumerateArray())
				{
					object record = Activator.CreateInstance(type);
					foreach (FieldInfo field in type.GetFields())
					{
						JsonElement value;
						if (json.TryGetProperty(field.Name, out value))
						{
							field.SetValue(record, field.FieldType == typeof(string) ? value.GetString() : Convert.ChangeType(value.GetDouble(), field.FieldType));
						}
						else if (field.FieldType == typeof(string) && field.GetValue(record) == null)
						{
							field.SetValue(record, string.Empty);
						}
					}
					records.AddByteArray(SFSObjectUtil.getObjectToByteArray(record, new ByteArray()));
				}
				File.WriteAllBytes(Path.Combine(output, file.Name), aes.encrypt(records.ToBinary().Bytes));
				Console.WriteLine(file.Name + ": " + records.Size() + " records");
			}
		}
		return 0;
	}
}
