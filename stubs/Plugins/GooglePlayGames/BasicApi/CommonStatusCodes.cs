// Stand-in for the Google Play Games plug-in (GooglePlayGames.BasicApi.CommonStatusCodes): the status
// codes that src's IClientImpl and TokenClient callbacks carry, with Google's values.
namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
		Success = 0,
		SignInRequired = 4,
		Error = 13,
	}
}
