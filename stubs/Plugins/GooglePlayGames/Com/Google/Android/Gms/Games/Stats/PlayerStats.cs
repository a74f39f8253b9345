// Stand-in for the Google Play Games plug-in's Java binding Com.Google.Android.Gms.Games.Stats.PlayerStats,
// which src's Stats_LoadPlayerStatsResult.getPlayerStats returns. src calls none of its members.
namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
	}
}
