// Stand-in for the Google Play Games plug-in's Java binding Com.Google.Android.Gms.Common.Api.PendingResult<R>,
// the result that src's Stats.loadPlayerStats returns before it arrives. src calls none of its members.
namespace Com.Google.Android.Gms.Common.Api
{
	public interface PendingResult<R>
		where R : Result
	{
	}
}
