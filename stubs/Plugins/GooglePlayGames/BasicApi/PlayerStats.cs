// Stand-in for the Google Play Games plug-in (GooglePlayGames.BasicApi.PlayerStats): the player
// statistics that src's IClientImpl.GetPlayerStats hands to its callback. src reads none of them.
namespace GooglePlayGames.BasicApi
{
	public class PlayerStats
	{
	}
}
