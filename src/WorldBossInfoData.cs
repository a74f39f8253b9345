/// <summary>
/// The player's world boss state from WORLDBOSS_INFO: the running boss, the player's own record of
/// it and the check result. StartWorldBoss asks the server to start a run (WORLDBOSS_START); its
/// reply goes to the handlers registered for that protocol.
/// </summary>
public class WorldBossInfoData
{
	public DWorldBoss WorldBoss { get; private set; }

	public DWorldBoss UserWorldBoss { get; private set; }

	public WorldBossErrorType ErrorType { get; private set; }

	public WorldBossInfoData()
	{
		ErrorType = WorldBossErrorType.DOES_NOT_EXSITED_WORLDBOSS_INFO;
	}

	public void SetData(DWorldBoss worldBoss, DWorldBoss userWorldBoss, WorldBossErrorType errorType)
	{
		WorldBoss = worldBoss;
		UserWorldBoss = userWorldBoss;
		ErrorType = errorType;
	}

	/// <summary>
	/// Sends the start request with the companion friend's uid and cid (0 without one). False,
	/// with the reason, when no boss is running.
	/// </summary>
	public bool StartWorldBoss(out DWorldBoss worldBoss, out DWorldBoss userWorldBoss, out WorldBossErrorType errorType, int fuid, int fcid)
	{
		worldBoss = WorldBoss;
		userWorldBoss = UserWorldBoss;
		errorType = (WorldBoss == null) ? WorldBossErrorType.DOES_NOT_EXSITED_WORLDBOSS_INFO : ErrorType;
		if (errorType != WorldBossErrorType.SUCCESS)
		{
			return false;
		}

		Sfs2X.Entities.Data.SFSObject data = Sfs2X.Entities.Data.SFSObject.NewInstance();
		data.PutInt("1", WorldBoss.boss_seq);
		data.PutInt("2", fuid);
		data.PutInt("3", fcid);
		Protocol.WORLDBOSS_START.Send(null, data);
		return true;
	}
}
