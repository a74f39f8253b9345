// Stand-in for the Google Play Games plug-in (GooglePlayGames.BasicApi.ResponseStatus): the status
// that src's IEventsClient callbacks carry.
namespace GooglePlayGames.BasicApi
{
	public enum ResponseStatus
	{
		Success = 1,
		InternalError = -2,
		NotAuthorized = -3,
	}
}
