// Stand-in for the Google Play Games plug-in's Java binding Com.Google.Android.Gms.Common.Api.GoogleApiClient,
// which src's Stats.loadPlayerStats takes. src reads none of its members.
namespace Com.Google.Android.Gms.Common.Api
{
	public class GoogleApiClient
	{
	}
}
