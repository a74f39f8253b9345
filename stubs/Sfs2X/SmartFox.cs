// Stand-in for the SmartFoxServer 2X client API (Sfs2X): SmartFox, the client connection. Connect
// opens a TCP connection on a thread of its own; that thread reads the server's messages (this
// replacement's own protocol, see SFSWire.cs) and queues them as events, and ProcessEvents hands
// the queued events to the listeners on the caller's thread. A dropped connection raises
// CONNECTION_LOST.
//
// HostMap redirects host names: Connect looks up the host it is given (then the entry "*", which
// stands for every host not named), and connects to the mapped "host:port" (or "host", keeping the
// port asked for) instead. Runs and tests map the code's server names to the local stand-in, e.g.
// SmartFox.HostMap["*"] = "127.0.0.1:" + server.Port. With no entry only a loopback host is used as
// given; any other host is refused, as an unreachable one is, so no run reaches a real server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
	public class SmartFox
	{
		public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private const int DEFAULT_PORT = 9933;

		private readonly object m_Lock = new object();
		private readonly Queue<BaseEvent> m_Events = new Queue<BaseEvent>();
		private readonly Dictionary<string, List<EventListenerDelegate>> m_Listeners = new Dictionary<string, List<EventListenerDelegate>>();

		private TcpClient m_Client;
		private NetworkStream m_Stream;
		private volatile bool m_IsConnected;
		private string m_SessionToken;
		private string m_CurrentIp;
		private int m_CurrentPort;

		public bool IsConnected
		{
			get { return m_IsConnected; }
		}

		/// <summary>The host that Connect was given (before HostMap).</summary>
		public string CurrentIp
		{
			get { return m_CurrentIp; }
		}

		public int CurrentPort
		{
			get { return m_CurrentPort; }
		}

		/// <summary>The token the server gave this connection; set before CONNECTION is raised.</summary>
		public string SessionToken
		{
			get { return m_SessionToken; }
		}

		/// <summary>No room join request is written, so no room is ever joined.</summary>
		public Room LastJoinedRoom
		{
			get { return null; }
		}

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			lock (m_Lock)
			{
				List<EventListenerDelegate> list;
				if (!m_Listeners.TryGetValue(eventType, out list))
				{
					list = new List<EventListenerDelegate>();
					m_Listeners.Add(eventType, list);
				}
				list.Add(listener);
			}
		}

		public void RemoveAllEventListeners()
		{
			lock (m_Lock)
			{
				m_Listeners.Clear();
			}
		}

		public void Connect(string host)
		{
			Connect(host, DEFAULT_PORT);
		}

		public void Connect(string host, int port)
		{
			TcpClient client;
			lock (m_Lock)
			{
				if (m_Client != null)
				{
					return;
				}
				m_CurrentIp = host;
				m_CurrentPort = port;
				m_SessionToken = null;
				m_Client = new TcpClient();
				client = m_Client;
			}
			string targetHost = host;
			int targetPort = port;
			resolve(ref targetHost, ref targetPort);
			Thread thread = new Thread(delegate()
			{
				run(client, targetHost, targetPort);
			});
			thread.IsBackground = true;
			thread.Name = "SmartFox " + host + ":" + port;
			thread.Start();
		}

		private static void resolve(ref string host, ref int port)
		{
			string target;
			lock (HostMap)
			{
				if (host == null || !HostMap.TryGetValue(host, out target))
				{
					if (!HostMap.TryGetValue("*", out target))
					{
						if (host != "localhost" && host != "::1" && (host == null || !host.StartsWith("127.")))
						{
							host = null;
						}
						return;
					}
				}
			}
			int colon = target.LastIndexOf(':');
			int mappedPort;
			if (colon > 0 && int.TryParse(target.Substring(colon + 1), out mappedPort))
			{
				host = target.Substring(0, colon);
				port = mappedPort;
			}
			else
			{
				host = target;
			}
		}

		private bool isCurrent(TcpClient client)
		{
			return m_Client == client;
		}

		private void enqueue(TcpClient client, string type, Hashtable parameters)
		{
			lock (m_Lock)
			{
				if (client == null || isCurrent(client))
				{
					m_Events.Enqueue(new SFSEvent(type, parameters));
				}
			}
		}

		private void run(TcpClient client, string host, int port)
		{
			bool handshaken = false;
			try
			{
				if (host == null)
				{
					throw new ArgumentNullException("host");
				}
				client.Connect(host, port);
				NetworkStream stream = client.GetStream();
				lock (m_Lock)
				{
					if (!isCurrent(client))
					{
						client.Close();
						return;
					}
					m_Stream = stream;
				}
				while (true)
				{
					SFSObject message = SFSWire.ReadFrame(stream);
					if (message == null)
					{
						break;
					}
					if (!handshaken)
					{
						if (message.GetByte(SFSWire.KIND) != SFSWire.HANDSHAKE)
						{
							throw new IOException("the server sent no handshake");
						}
						handshaken = true;
						lock (m_Lock)
						{
							if (!isCurrent(client))
							{
								return;
							}
							m_SessionToken = message.GetUtfString(SFSWire.TOKEN);
							m_IsConnected = true;
						}
						Hashtable connected = new Hashtable();
						connected["success"] = true;
						enqueue(client, SFSEvent.CONNECTION, connected);
						continue;
					}
					receive(client, message);
				}
				if (!handshaken)
				{
					throw new IOException("the server closed the connection");
				}
			}
			catch (Exception e)
			{
				if (!handshaken)
				{
					Hashtable failed = new Hashtable();
					failed["success"] = false;
					failed["error"] = e.Message;
					if (closeCurrent(client))
					{
						enqueue(null, SFSEvent.CONNECTION, failed);
					}
					return;
				}
			}
			lost(client, "unknown");
		}

		private void receive(TcpClient client, SFSObject message)
		{
			Hashtable parameters = new Hashtable();
			byte kind = message.GetByte(SFSWire.KIND);
			if (kind == SFSWire.LOGIN)
			{
				if (message.ContainsKey(SFSWire.ERROR_CODE))
				{
					short code = message.GetShort(SFSWire.ERROR_CODE);
					parameters["errorCode"] = code;
					parameters["errorMessage"] = SFSErrorCodes.GetErrorMessage(code, message.GetUtfString(SFSWire.ERROR_MESSAGE));
					enqueue(client, SFSEvent.LOGIN_ERROR, parameters);
				}
				else
				{
					parameters["zone"] = message.GetUtfString(SFSWire.ZONE);
					parameters["userName"] = message.GetUtfString(SFSWire.USER);
					parameters["data"] = message.GetSFSObject(SFSWire.PARAMS);
					enqueue(client, SFSEvent.LOGIN, parameters);
				}
			}
			else if (kind == SFSWire.LOGOUT)
			{
				enqueue(client, SFSEvent.LOGOUT, parameters);
			}
			else if (kind == SFSWire.EXTENSION)
			{
				parameters["cmd"] = message.GetUtfString(SFSWire.COMMAND);
				ISFSObject data = message.GetSFSObject(SFSWire.PARAMS);
				parameters["params"] = data == null ? SFSObject.NewInstance() : data;
				parameters["sourceRoom"] = message.ContainsKey(SFSWire.ROOM) ? message.GetInt(SFSWire.ROOM) : -1;
				enqueue(client, SFSEvent.EXTENSION_RESPONSE, parameters);
			}
			else if (kind == SFSWire.UDP_INIT)
			{
				parameters["success"] = true;
				enqueue(client, SFSEvent.UDP_INIT, parameters);
			}
		}

		private bool closeCurrent(TcpClient client)
		{
			lock (m_Lock)
			{
				if (!isCurrent(client))
				{
					return false;
				}
				m_IsConnected = false;
				m_Client = null;
				m_Stream = null;
			}
			client.Close();
			return true;
		}

		private void lost(TcpClient client, string reason)
		{
			if (closeCurrent(client))
			{
				Hashtable parameters = new Hashtable();
				parameters["reason"] = reason;
				enqueue(null, SFSEvent.CONNECTION_LOST, parameters);
			}
		}

		public void Disconnect()
		{
			TcpClient client;
			lock (m_Lock)
			{
				client = m_Client;
			}
			if (client != null)
			{
				lost(client, "manual");
			}
		}

		public void Send(IRequest request)
		{
			BaseRequest baseRequest = request as BaseRequest;
			if (baseRequest == null)
			{
				throw new ArgumentException("SmartFox.Send: unknown request " + request);
			}
			write(baseRequest.ToMessage());
		}

		/// <summary>UDP is not opened: the server answers over the TCP connection, and UDP_INIT reports success.</summary>
		public void InitUDP(string udpHost, int udpPort)
		{
			if (!write(SFSWire.NewMessage(SFSWire.UDP_INIT)))
			{
				Hashtable parameters = new Hashtable();
				parameters["success"] = false;
				enqueue(null, SFSEvent.UDP_INIT, parameters);
			}
		}

		private bool write(SFSObject message)
		{
			TcpClient client;
			NetworkStream stream;
			lock (m_Lock)
			{
				if (!m_IsConnected)
				{
					return false;
				}
				client = m_Client;
				stream = m_Stream;
			}
			try
			{
				lock (stream)
				{
					SFSWire.WriteFrame(stream, message);
				}
				return true;
			}
			catch (Exception)
			{
				lost(client, "unknown");
				return false;
			}
		}

		/// <summary>Hands the queued events, oldest first, to their listeners on this thread.</summary>
		public void ProcessEvents()
		{
			while (true)
			{
				BaseEvent evt;
				EventListenerDelegate[] listeners = null;
				lock (m_Lock)
				{
					if (m_Events.Count == 0)
					{
						return;
					}
					evt = m_Events.Dequeue();
					List<EventListenerDelegate> list;
					if (m_Listeners.TryGetValue(evt.Type, out list))
					{
						listeners = list.ToArray();
					}
				}
				if (listeners != null)
				{
					for (int i = 0; i < listeners.Length; i++)
					{
						listeners[i](evt);
					}
				}
			}
		}
	}
}
