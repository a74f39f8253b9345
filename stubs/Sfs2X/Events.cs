// Stand-in for the SmartFoxServer 2X client API (Sfs2X): BaseEvent and SFSEvent (an event's type
// and its parameters) and the listener delegate that SmartFox.AddEventListener takes.
using System.Collections;

namespace Sfs2X.Core
{
	public delegate void EventListenerDelegate(BaseEvent evt);

	public class BaseEvent
	{
		private readonly string m_Type;
		private readonly IDictionary m_Params;

		public BaseEvent(string type, IDictionary parameters)
		{
			m_Type = type;
			m_Params = parameters == null ? new Hashtable() : parameters;
		}

		public string Type
		{
			get { return m_Type; }
		}

		public IDictionary Params
		{
			get { return m_Params; }
		}

		public override string ToString()
		{
			return "[" + m_Type + ", " + m_Params.Count + " params]";
		}
	}

	public class SFSEvent : BaseEvent
	{
		/// <summary>Params: "success" (bool), and "error" (string) when it failed.</summary>
		public static readonly string CONNECTION = "connection";
		/// <summary>Params: "reason" (string: "manual" after Disconnect, else "unknown").</summary>
		public static readonly string CONNECTION_LOST = "connectionLost";
		/// <summary>Params: "zone" (string), "userName" (string), "data" (SFSObject).</summary>
		public static readonly string LOGIN = "login";
		/// <summary>Params: "errorCode" (short), "errorMessage" (string).</summary>
		public static readonly string LOGIN_ERROR = "loginError";
		/// <summary>No params.</summary>
		public static readonly string LOGOUT = "logout";
		/// <summary>Params: "success" (bool).</summary>
		public static readonly string UDP_INIT = "udpInit";
		/// <summary>Params: "cmd" (string), "params" (SFSObject), "sourceRoom" (int, -1 for none).</summary>
		public static readonly string EXTENSION_RESPONSE = "extensionResponse";

		public SFSEvent(string type, IDictionary parameters)
			: base(type, parameters)
		{
		}
	}
}
