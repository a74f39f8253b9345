// Stand-in for the Google Play Games plug-in's Java binding Com.Google.Android.Gms.Games.Stats.Stats_LoadPlayerStatsResultObject,
// the object form of src's Stats_LoadPlayerStatsResult: it keeps the status and stats it is given.
using Com.Google.Android.Gms.Common.Api;

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
	{
		private readonly Status m_Status;
		private readonly PlayerStats m_PlayerStats;

		public Stats_LoadPlayerStatsResultObject(Status status, PlayerStats playerStats)
		{
			m_Status = status;
			m_PlayerStats = playerStats;
		}

		public Status getStatus()
		{
			return m_Status;
		}

		public PlayerStats getPlayerStats()
		{
			return m_PlayerStats;
		}
	}
}
