// Stand-in for the game's servers (the auth zone and the game zones): a plain server on 127.0.0.1
// that speaks the Sfs2X replacement's protocol (stubs/Sfs2X/SFSWire.cs). It is not a rebuild of the
// real servers: it answers with what the run's replies file says, and nothing more.
//
// Replies file (JSON; comments and trailing commas allowed):
// {
//   "sessionToken": "0123456789abcdef0123456789abcdef",   // given to every connection
//                                                         // (default: a new random 32-hex token)
//   "zones": {                                            // answers to a LoginRequest, per zone name
//     "some_zone": { "data": { ...typed object... } },    // LOGIN with that data
//     "other_zone": [                                     // a list: used in order, the last repeats
//       { "error": { "code": 2, "message": "13" } },      // LOGIN_ERROR: errorCode 2, the server
//                                                         // text "13" (errorMessage after the
//                                                         // client's SFSErrorCodes format)
//       { "data": {}, "push": [ ...messages... ] }
//     ],
//     "*": { "data": {} }                                 // any zone not named
//   },                                                    // (no entry at all: LOGIN, empty data)
//   "commands": {                                         // answers to an ExtensionRequest, per
//     "11": [ { "params": { ...typed object... } } ],     // command; a list used in order, the
//     "3": { "params": {...},                             // last one repeating (one object = a
//            "push": [ { "cmd": "5", "params": {...} } ] } // list of one). "push": messages for
//   }                                                     // other commands, sent right after it.
// }                                                       // A null entry sends nothing that time;
//                                                         // a command not named gets no reply.
// An entry with "when": { "key": value, ... } answers only a request whose params hold those
// values (compared as text), each time, ahead of the entries without one; the list's order is
// that of the entries without "when". An entry with "after": "cmd" answers likewise, once the
// server has received that command (the state the player has reached); it may hold both.
// "after": { "cmd": "cmd", "when": {...} } waits for a request of that command holding those values.
// A zone's entry with "when" likewise answers only a login whose params hold those values.
//
// Typed values (in "data", "params" and inside them):
//   { "byte": 0 }  { "short": 3 }  { "int": 5 }  { "long": 1500000000000 }  { "float": 1.5 }
//   { "double": 2.5 }  { "bool": true }  { "utf": "text" }  { "null": null }
//   { "bytes": "BASE64" }  { "short[]": [1, 2] }  { "int[]": [1, 2] }  { "long[]": [1] }
//   { "float[]": [0.5] }  { "obj": { "key": value, ... } }  { "arr": [ value, ... ] }
// Shorthands: "text" is utf, true/false is bool, null is null, a whole number is int, a number
// with a fraction or exponent is double, [ ... ] is arr, and any other { ... } is obj. (An
// object whose only key is a type name is read as a typed value; write { "obj": { ... } } there.)
// Example, the result byte "0" and an object "1":
//   "params": { "0": { "byte": 0 }, "1": { "0": "game1.example", "1": 9933, "2": 9933, "3": 1 } }
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Util;

namespace GameServer
{
	/// <summary>One request the server received: Kind "login", "logout", "extension" or "udp".</summary>
	public class ServerRequest
	{
		public readonly string Kind;
		/// <summary>The zone of a login, the command of an extension request.</summary>
		public readonly string Name;
		public readonly SFSObject Params;

		public ServerRequest(string kind, string name, SFSObject parameters)
		{
			Kind = kind;
			Name = name;
			Params = parameters;
		}
	}

	public class Server : IDisposable
	{
		private readonly string m_SessionToken;
		private readonly Dictionary<string, List<JsonElement?>> m_Zones = new Dictionary<string, List<JsonElement?>>();
		private readonly Dictionary<string, List<JsonElement?>> m_Commands = new Dictionary<string, List<JsonElement?>>();
		private readonly Dictionary<string, int> m_Used = new Dictionary<string, int>();
		private readonly List<ServerRequest> m_Received = new List<ServerRequest>();
		private readonly List<TcpClient> m_Clients = new List<TcpClient>();
		private readonly object m_Lock = new object();
		private TcpListener m_Listener;
		private volatile bool m_Running;

		/// <summary>repliesJson: the path of the replies file, or its JSON text itself.</summary>
		public Server(string repliesJson)
		{
			string text = repliesJson == null ? "{}" : repliesJson;
			string source = "replies text";
			if (!text.TrimStart().StartsWith("{", StringComparison.Ordinal))
			{
				source = text;
				text = File.ReadAllText(text);
			}
			JsonDocumentOptions options = new JsonDocumentOptions();
			options.AllowTrailingCommas = true;
			options.CommentHandling = JsonCommentHandling.Skip;
			JsonElement root;
			using (JsonDocument document = JsonDocument.Parse(text, options))
			{
				root = document.RootElement.Clone();
			}
			try
			{
				JsonElement token;
				if (root.TryGetProperty("sessionToken", out token) && token.ValueKind == JsonValueKind.String)
				{
					m_SessionToken = token.GetString();
				}
				readLists(root, "zones", m_Zones);
				readLists(root, "commands", m_Commands);
				foreach (KeyValuePair<string, List<JsonElement?>> zone in m_Zones)
				{
					foreach (JsonElement? entry in zone.Value)
					{
						checkLogin(entry, "zones." + zone.Key);
					}
				}
				foreach (KeyValuePair<string, List<JsonElement?>> command in m_Commands)
				{
					foreach (JsonElement? entry in command.Value)
					{
						checkReply(entry, "commands." + command.Key);
					}
				}
			}
			catch (Exception e)
			{
				throw new FormatException(source + ": " + e.Message, e);
			}
		}

		/// <summary>The port it listens on, once started.</summary>
		public int Port { get; private set; }

		/// <summary>What the server has received so far, oldest first.</summary>
		public ServerRequest[] Received
		{
			get
			{
				lock (m_Lock)
				{
					return m_Received.ToArray();
				}
			}
		}

		/// <summary>Listens on 127.0.0.1 at the port given (0: a free port, see Port).</summary>
		public void Start(int port = 0)
		{
			m_Listener = new TcpListener(IPAddress.Loopback, port);
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
			m_Running = true;
			Thread thread = new Thread(acceptLoop);
			thread.IsBackground = true;
			thread.Name = "GameServer accept";
			thread.Start();
		}

		public void Stop()
		{
			m_Running = false;
			if (m_Listener != null)
			{
				m_Listener.Stop();
			}
			TcpClient[] clients;
			lock (m_Lock)
			{
				clients = m_Clients.ToArray();
				m_Clients.Clear();
			}
			foreach (TcpClient client in clients)
			{
				client.Close();
			}
		}

		public void Dispose()
		{
			Stop();
		}

		private static void readLists(JsonElement root, string name, Dictionary<string, List<JsonElement?>> lists)
		{
			JsonElement section;
			if (!root.TryGetProperty(name, out section) || section.ValueKind == JsonValueKind.Null)
			{
				return;
			}
			if (section.ValueKind != JsonValueKind.Object)
			{
				throw new FormatException("\"" + name + "\" must be an object");
			}
			foreach (JsonProperty property in section.EnumerateObject())
			{
				List<JsonElement?> list = new List<JsonElement?>();
				if (property.Value.ValueKind == JsonValueKind.Array)
				{
					foreach (JsonElement item in property.Value.EnumerateArray())
					{
						list.Add(item.ValueKind == JsonValueKind.Null ? (JsonElement?)null : item);
					}
				}
				else
				{
					list.Add(property.Value.ValueKind == JsonValueKind.Null ? (JsonElement?)null : property.Value);
				}
				if (list.Count == 0)
				{
					list.Add(null);
				}
				lists[property.Name] = list;
			}
		}

		private static void checkLogin(JsonElement? entry, string where)
		{
			if (entry == null)
			{
				return;
			}
			JsonElement value = entry.Value;
			JsonElement part;
			if (value.TryGetProperty("data", out part))
			{
				toObject(part, where + ".data");
			}
			if (value.TryGetProperty("error", out part))
			{
				errorOf(part, where + ".error");
			}
			checkPush(value, where);
		}

		private static void checkReply(JsonElement? entry, string where)
		{
			if (entry == null)
			{
				return;
			}
			JsonElement part;
			if (entry.Value.TryGetProperty("params", out part))
			{
				toObject(part, where + ".params");
			}
			checkPush(entry.Value, where);
		}

		private static void checkPush(JsonElement value, string where)
		{
			JsonElement push;
			if (!value.TryGetProperty("push", out push))
			{
				return;
			}
			if (push.ValueKind != JsonValueKind.Array)
			{
				throw new FormatException(where + ".push must be a list");
			}
			int i = 0;
			foreach (JsonElement message in push.EnumerateArray())
			{
				JsonElement cmd;
				if (!message.TryGetProperty("cmd", out cmd) || cmd.ValueKind != JsonValueKind.String)
				{
					throw new FormatException(where + ".push[" + i + "] needs a \"cmd\" string");
				}
				JsonElement part;
				if (message.TryGetProperty("params", out part))
				{
					toObject(part, where + ".push[" + i + "].params");
				}
				i++;
			}
		}

		private static void errorOf(JsonElement error, string where, out short code, out string message)
		{
			JsonElement part;
			if (!error.TryGetProperty("code", out part) || !part.TryGetInt16(out code))
			{
				throw new FormatException(where + " needs a whole number \"code\"");
			}
			message = string.Empty;
			if (error.TryGetProperty("message", out part))
			{
				message = part.ValueKind == JsonValueKind.String ? part.GetString() : part.GetRawText();
			}
		}

		private static void errorOf(JsonElement error, string where)
		{
			short code;
			string message;
			errorOf(error, where, out code, out message);
		}

		/// <summary>A typed-JSON object (see the top of this file) as an SFSObject.</summary>
		private static SFSObject toObject(JsonElement json, string where)
		{
			JsonElement inner;
			if (isTyped(json, out inner) == "obj")
			{
				json = inner;
			}
			return objectOf(json, where);
		}

		private static SFSObject objectOf(JsonElement json, string where)
		{
			if (json.ValueKind != JsonValueKind.Object)
			{
				throw new FormatException(where + " must be an object");
			}
			SFSObject obj = SFSObject.NewInstance();
			foreach (JsonProperty property in json.EnumerateObject())
			{
				put(obj, property.Name, property.Value, where + "." + property.Name);
			}
			return obj;
		}

		private static readonly string[] s_TypeNames =
		{
			"null", "bool", "byte", "short", "int", "long", "float", "double", "utf", "bytes",
			"short[]", "int[]", "long[]", "float[]", "obj", "arr"
		};

		private static string isTyped(JsonElement json, out JsonElement inner)
		{
			inner = default(JsonElement);
			if (json.ValueKind != JsonValueKind.Object)
			{
				return null;
			}
			string type = null;
			int count = 0;
			foreach (JsonProperty property in json.EnumerateObject())
			{
				count++;
				type = property.Name;
				inner = property.Value;
			}
			if (count != 1 || Array.IndexOf(s_TypeNames, type) < 0)
			{
				return null;
			}
			return type;
		}

		private static string typeOf(JsonElement json, out JsonElement inner, string where)
		{
			string type = isTyped(json, out inner);
			if (type != null)
			{
				return type;
			}
			inner = json;
			switch (json.ValueKind)
			{
				case JsonValueKind.String:
					return "utf";
				case JsonValueKind.True:
				case JsonValueKind.False:
					return "bool";
				case JsonValueKind.Null:
					return "null";
				case JsonValueKind.Array:
					return "arr";
				case JsonValueKind.Object:
					return "obj";
				case JsonValueKind.Number:
				{
					string raw = json.GetRawText();
					return raw.IndexOfAny(new char[] { '.', 'e', 'E' }) >= 0 ? "double" : "int";
				}
			}
			throw new FormatException(where + ": unreadable value " + json.GetRawText());
		}

		private static T number<T>(JsonElement json, string where, string type)
		{
			try
			{
				if (json.ValueKind != JsonValueKind.Number)
				{
					throw new FormatException();
				}
				string raw = json.GetRawText();
				object value;
				switch (type)
				{
					case "byte":
						value = byte.Parse(raw, CultureInfo.InvariantCulture);
						break;
					case "short":
						value = short.Parse(raw, CultureInfo.InvariantCulture);
						break;
					case "int":
						value = int.Parse(raw, CultureInfo.InvariantCulture);
						break;
					case "long":
						value = long.Parse(raw, CultureInfo.InvariantCulture);
						break;
					case "float":
						value = float.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
						break;
					default:
						value = double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
						break;
				}
				return (T)value;
			}
			catch (Exception)
			{
				throw new FormatException(where + ": " + json.GetRawText() + " is not a " + type);
			}
		}

		private static T[] numbers<T>(JsonElement json, string where, string type)
		{
			if (json.ValueKind != JsonValueKind.Array)
			{
				throw new FormatException(where + ": a " + type + "[] needs a list");
			}
			T[] items = new T[json.GetArrayLength()];
			int i = 0;
			foreach (JsonElement item in json.EnumerateArray())
			{
				items[i] = number<T>(item, where + "[" + i + "]", type);
				i++;
			}
			return items;
		}

		private static SFSArray toArray(JsonElement json, string where)
		{
			if (json.ValueKind != JsonValueKind.Array)
			{
				throw new FormatException(where + ": an arr needs a list");
			}
			SFSArray array = SFSArray.NewInstance();
			int i = 0;
			foreach (JsonElement item in json.EnumerateArray())
			{
				add(array, item, where + "[" + i + "]");
				i++;
			}
			return array;
		}

		private static void put(SFSObject obj, string key, JsonElement json, string where)
		{
			JsonElement v;
			string type = typeOf(json, out v, where);
			switch (type)
			{
				case "null":
					obj.PutNull(key);
					break;
				case "bool":
					obj.PutBool(key, boolOf(v, where));
					break;
				case "byte":
					obj.PutByte(key, number<byte>(v, where, type));
					break;
				case "short":
					obj.PutShort(key, number<short>(v, where, type));
					break;
				case "int":
					obj.PutInt(key, number<int>(v, where, type));
					break;
				case "long":
					obj.PutLong(key, number<long>(v, where, type));
					break;
				case "float":
					obj.PutFloat(key, number<float>(v, where, type));
					break;
				case "double":
					obj.PutDouble(key, number<double>(v, where, type));
					break;
				case "utf":
					obj.PutUtfString(key, stringOf(v, where));
					break;
				case "bytes":
					obj.PutByteArray(key, bytesOf(v, where));
					break;
				case "short[]":
					obj.PutShortArray(key, numbers<short>(v, where, "short"));
					break;
				case "int[]":
					obj.PutIntArray(key, numbers<int>(v, where, "int"));
					break;
				case "long[]":
					obj.PutLongArray(key, numbers<long>(v, where, "long"));
					break;
				case "float[]":
					obj.PutFloatArray(key, numbers<float>(v, where, "float"));
					break;
				case "arr":
					obj.PutSFSArray(key, toArray(v, where));
					break;
				default:
					obj.PutSFSObject(key, objectOf(v, where));
					break;
			}
		}

		private static void add(SFSArray array, JsonElement json, string where)
		{
			JsonElement v;
			string type = typeOf(json, out v, where);
			switch (type)
			{
				case "null":
					array.AddNull();
					break;
				case "bool":
					array.AddBool(boolOf(v, where));
					break;
				case "byte":
					array.AddByte(number<byte>(v, where, type));
					break;
				case "short":
					array.AddShort(number<short>(v, where, type));
					break;
				case "int":
					array.AddInt(number<int>(v, where, type));
					break;
				case "long":
					array.AddLong(number<long>(v, where, type));
					break;
				case "float":
					array.AddFloat(number<float>(v, where, type));
					break;
				case "double":
					array.AddDouble(number<double>(v, where, type));
					break;
				case "utf":
					array.AddUtfString(stringOf(v, where));
					break;
				case "bytes":
					array.AddByteArray(bytesOf(v, where));
					break;
				case "short[]":
					array.AddShortArray(numbers<short>(v, where, "short"));
					break;
				case "int[]":
					array.AddIntArray(numbers<int>(v, where, "int"));
					break;
				case "long[]":
					array.AddLongArray(numbers<long>(v, where, "long"));
					break;
				case "float[]":
					array.AddFloatArray(numbers<float>(v, where, "float"));
					break;
				case "arr":
					array.AddSFSArray(toArray(v, where));
					break;
				default:
					array.AddSFSObject(objectOf(v, where));
					break;
			}
		}

		private static bool boolOf(JsonElement json, string where)
		{
			if (json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False)
			{
				return json.GetBoolean();
			}
			throw new FormatException(where + ": " + json.GetRawText() + " is not a bool");
		}

		private static string stringOf(JsonElement json, string where)
		{
			if (json.ValueKind == JsonValueKind.String)
			{
				return json.GetString();
			}
			throw new FormatException(where + ": " + json.GetRawText() + " is not a string");
		}

		private static ByteArray bytesOf(JsonElement json, string where)
		{
			try
			{
				return new ByteArray(Convert.FromBase64String(stringOf(json, where)));
			}
			catch (FormatException)
			{
				throw new FormatException(where + ": bytes need a base64 string");
			}
		}

		private void acceptLoop()
		{
			while (m_Running)
			{
				TcpClient client;
				try
				{
					client = m_Listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				lock (m_Lock)
				{
					if (!m_Running)
					{
						client.Close();
						return;
					}
					m_Clients.Add(client);
				}
				Thread thread = new Thread(delegate()
				{
					serve(client);
				});
				thread.IsBackground = true;
				thread.Name = "GameServer client";
				thread.Start();
			}
		}

		private void serve(TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				SFSObject handshake = SFSWire.NewMessage(SFSWire.HANDSHAKE);
				handshake.PutUtfString(SFSWire.TOKEN, m_SessionToken != null ? m_SessionToken : Guid.NewGuid().ToString("N"));
				SFSWire.WriteFrame(stream, handshake);
				string zone = string.Empty;
				while (m_Running)
				{
					SFSObject message = SFSWire.ReadFrame(stream);
					if (message == null)
					{
						break;
					}
					byte kind = message.GetByte(SFSWire.KIND);
					if (kind == SFSWire.LOGIN)
					{
						zone = message.GetUtfString(SFSWire.ZONE);
						record("login", zone, message.GetSFSObject(SFSWire.PARAMS) as SFSObject);
						login(stream, zone, message.GetUtfString(SFSWire.USER), message.GetSFSObject(SFSWire.PARAMS) as SFSObject);
					}
					else if (kind == SFSWire.LOGOUT)
					{
						record("logout", zone, null);
						SFSWire.WriteFrame(stream, SFSWire.NewMessage(SFSWire.LOGOUT));
					}
					else if (kind == SFSWire.EXTENSION)
					{
						string cmd = message.GetUtfString(SFSWire.COMMAND);
						SFSObject request = message.GetSFSObject(SFSWire.PARAMS) as SFSObject;
						record("extension", cmd, request);
						extension(stream, cmd, message.GetInt(SFSWire.ROOM), request);
					}
					else if (kind == SFSWire.UDP_INIT)
					{
						record("udp", zone, null);
						SFSWire.WriteFrame(stream, SFSWire.NewMessage(SFSWire.UDP_INIT));
					}
				}
			}
			catch (Exception)
			{
				// The client went away or sent something unreadable: drop the connection.
			}
			finally
			{
				lock (m_Lock)
				{
					m_Clients.Remove(client);
				}
				client.Close();
			}
		}

		private void record(string kind, string name, SFSObject parameters)
		{
			lock (m_Lock)
			{
				m_Received.Add(new ServerRequest(kind, name, parameters));
			}
		}

		/// <summary>
		/// The entry whose "when" the request matches, else the next entry of the list for name without
		/// one (the last one repeats); false when there is no list.
		/// </summary>
		private bool next(Dictionary<string, List<JsonElement?>> lists, string prefix, string name, out JsonElement? entry, SFSObject request = null)
		{
			entry = null;
			List<JsonElement?> list;
			if (!lists.TryGetValue(name, out list))
			{
				if (prefix != "zone" || !lists.TryGetValue("*", out list))
				{
					return false;
				}
				name = "*";
			}
			List<JsonElement?> plain = new List<JsonElement?>();
			foreach (JsonElement? item in list)
			{
				JsonElement when = default(JsonElement), after = default(JsonElement);
				bool hasWhen = item != null && item.Value.TryGetProperty("when", out when);
				bool hasAfter = item != null && item.Value.TryGetProperty("after", out after);
				if (!hasWhen && !hasAfter)
				{
					plain.Add(item);
				}
				else if ((!hasWhen || matches(when, request))
					&& (!hasAfter || Array.Exists(Received, r => r.Kind == "extension" && (after.ValueKind == JsonValueKind.String
						? r.Name == after.GetString() : r.Name == after.GetProperty("cmd").GetString() && matches(after.GetProperty("when"), r.Params)))))
				{
					entry = item;
					return true;
				}
			}
			if (plain.Count == 0)
			{
				return true;
			}
			lock (m_Lock)
			{
				int used;
				m_Used.TryGetValue(prefix + ":" + name, out used);
				entry = plain[Math.Min(used, plain.Count - 1)];
				m_Used[prefix + ":" + name] = used + 1;
			}
			return true;
		}

		private static bool matches(JsonElement when, SFSObject request)
		{
			foreach (JsonProperty property in when.EnumerateObject())
			{
				SFSValue value = request == null ? null : request.GetValue(property.Name);
				string expected = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
				if (value == null || value.Data == null || Convert.ToString(value.Data, CultureInfo.InvariantCulture) != expected)
				{
					return false;
				}
			}
			return true;
		}

		private void login(Stream stream, string zone, string userName, SFSObject request)
		{
			JsonElement? entry;
			bool named = next(m_Zones, "zone", zone, out entry, request);
			if (named && entry == null)
			{
				return;
			}
			SFSObject reply = SFSWire.NewMessage(SFSWire.LOGIN);
			reply.PutUtfString(SFSWire.ZONE, zone);
			JsonElement part;
			if (entry != null && entry.Value.TryGetProperty("error", out part))
			{
				short code;
				string text;
				errorOf(part, "zones." + zone + ".error", out code, out text);
				reply.PutShort(SFSWire.ERROR_CODE, code);
				reply.PutUtfString(SFSWire.ERROR_MESSAGE, text);
			}
			else
			{
				reply.PutUtfString(SFSWire.USER, userName);
				SFSObject data = SFSObject.NewInstance();
				if (entry != null && entry.Value.TryGetProperty("data", out part))
				{
					data = toObject(part, "zones." + zone + ".data");
				}
				reply.PutSFSObject(SFSWire.PARAMS, data);
			}
			SFSWire.WriteFrame(stream, reply);
			if (entry != null)
			{
				push(stream, entry.Value, -1);
			}
		}

		private void extension(Stream stream, string cmd, int room, SFSObject request)
		{
			JsonElement? entry;
			if (!next(m_Commands, "cmd", cmd, out entry, request) || entry == null)
			{
				return;
			}
			send(stream, cmd, entry.Value, room, "commands." + cmd);
			push(stream, entry.Value, room);
		}

		private static void send(Stream stream, string cmd, JsonElement entry, int room, string where)
		{
			SFSObject reply = SFSWire.NewMessage(SFSWire.EXTENSION);
			reply.PutUtfString(SFSWire.COMMAND, cmd);
			JsonElement part;
			reply.PutSFSObject(SFSWire.PARAMS, entry.TryGetProperty("params", out part) ? toObject(part, where + ".params") : SFSObject.NewInstance());
			reply.PutInt(SFSWire.ROOM, room);
			SFSWire.WriteFrame(stream, reply);
		}

		private static void push(Stream stream, JsonElement entry, int room)
		{
			JsonElement list;
			if (!entry.TryGetProperty("push", out list))
			{
				return;
			}
			foreach (JsonElement message in list.EnumerateArray())
			{
				string cmd = message.GetProperty("cmd").GetString();
				send(stream, cmd, message, room, "push " + cmd);
			}
		}
	}
}
