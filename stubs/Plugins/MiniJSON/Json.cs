// Stand-in for MiniJSON (MiniJSON.Json): Deserialize hands the text on to System.Text.Json and gives
// back what MiniJSON gives: Dictionary<string, object> for an object, List<object> for an array,
// string, long for a whole number, double for any other number, bool, or null. Text that is not
// JSON gives null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}

			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
				{
					return toObject(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object toObject(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
				{
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
					{
						dictionary[property.Name] = toObject(property.Value);
					}
					return dictionary;
				}
				case JsonValueKind.Array:
				{
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
					{
						list.Add(toObject(item));
					}
					return list;
				}
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
				{
					long whole;
					if (element.TryGetInt64(out whole))
					{
						return whole;
					}
					return element.GetDouble();
				}
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
