// Stand-in for the Google Play Games plug-in (GooglePlayGames.BasicApi.Multiplayer.Invitation): the
// invitation that src's InvitationReceivedDelegate carries. src reads none of its members.
namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}
}
