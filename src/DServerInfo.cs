/// <summary>
/// The game server the client logs into: from the auth server's LOGIN_SERVER_INFO (address, ports,
/// zone, the toss flag and the account key), or from a channel, dungeon or room change (address,
/// ports and the session key that the new server expects at login).
/// </summary>
public class DServerInfo
{
	public string ip;
	public int port;
	public int udpPort;
	public int zoneIndex;
	public string serverName;
	public bool isTossServer;
	public int updateKey;
	public int userSessionKey;
	public string accountKey;

	public DServerInfo()
	{
		Reset();
	}

	public void SetData(string ip, int port, int udpPort, int zoneIndex, string serverName, bool isTossServer, int updateKey, string accountKey)
	{
		this.ip = ip;
		this.port = port;
		this.udpPort = udpPort;
		this.zoneIndex = zoneIndex;
		this.serverName = serverName;
		this.isTossServer = isTossServer;
		this.updateKey = updateKey;
		this.accountKey = accountKey;
		userSessionKey = 0;
	}

	/// <summary>Moves to another server of the same zone; the account stays.</summary>
	public void SetData(string ip, int port, int udpPort, int userSessionKey)
	{
		this.ip = ip;
		this.port = port;
		this.udpPort = udpPort;
		this.userSessionKey = userSessionKey;
	}

	public void Reset()
	{
		ip = string.Empty;
		port = 0;
		udpPort = 0;
		zoneIndex = 0;
		serverName = string.Empty;
		isTossServer = false;
		updateKey = 0;
		userSessionKey = 0;
		accountKey = string.Empty;
	}
}
