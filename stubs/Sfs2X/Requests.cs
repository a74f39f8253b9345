// Stand-in for the SmartFoxServer 2X client API (Sfs2X): the requests that SmartFox.Send takes.
// Each one becomes a message of this replacement's own protocol (see SFSWire.cs).
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
	/// <summary>
	/// IRequest has no members in this stub, unlike Sfs2X, where requests carry their own validate
	/// and execute members. Here SmartFox.Send relies on ToMessage instead.
	/// </summary>
	public interface IRequest
	{
	}

	public abstract class BaseRequest : IRequest
	{
		internal abstract SFSObject ToMessage();
	}

	public class LoginRequest : BaseRequest
	{
		private readonly string m_UserName;
		private readonly string m_Password;
		private readonly string m_ZoneName;
		private readonly ISFSObject m_Params;

		public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
		{
			m_UserName = userName;
			m_Password = password;
			m_ZoneName = zoneName;
			m_Params = parameters;
		}

		internal override SFSObject ToMessage()
		{
			SFSObject message = SFSWire.NewMessage(SFSWire.LOGIN);
			message.PutUtfString(SFSWire.ZONE, m_ZoneName == null ? string.Empty : m_ZoneName);
			message.PutUtfString(SFSWire.USER, m_UserName == null ? string.Empty : m_UserName);
			message.PutUtfString(SFSWire.PASSWORD, m_Password == null ? string.Empty : m_Password);
			message.PutSFSObject(SFSWire.PARAMS, m_Params == null ? SFSObject.NewInstance() : m_Params);
			return message;
		}
	}

	public class LogoutRequest : BaseRequest
	{
		internal override SFSObject ToMessage()
		{
			return SFSWire.NewMessage(SFSWire.LOGOUT);
		}
	}

	public class ExtensionRequest : BaseRequest
	{
		private readonly string m_Command;
		private readonly ISFSObject m_Params;
		private readonly Room m_Room;
		private readonly bool m_UseUDP;

		/// <summary>
		/// This stub offers only this four-argument constructor, while Sfs2X also lets the room and
		/// UDP flag be left out.
		/// </summary>
		public ExtensionRequest(string extCmd, ISFSObject parameters, Room room, bool useUDP)
		{
			m_Command = extCmd;
			m_Params = parameters;
			m_Room = room;
			m_UseUDP = useUDP;
		}

		internal override SFSObject ToMessage()
		{
			SFSObject message = SFSWire.NewMessage(SFSWire.EXTENSION);
			message.PutUtfString(SFSWire.COMMAND, m_Command == null ? string.Empty : m_Command);
			message.PutSFSObject(SFSWire.PARAMS, m_Params == null ? SFSObject.NewInstance() : m_Params);
			message.PutInt(SFSWire.ROOM, m_Room == null ? -1 : m_Room.Id);
			message.PutBool(SFSWire.UDP, m_UseUDP);
			return message;
		}
	}
}
