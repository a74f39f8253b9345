// Stand-in for the Google Play Games plug-in's Java binding Com.Google.Android.Gms.Common.Api.Status,
// the status that src's Result.getStatus returns: it keeps its status code.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status : Result
	{
		private readonly int m_StatusCode;

		public Status(int statusCode)
		{
			m_StatusCode = statusCode;
		}

		public Status getStatus()
		{
			return this;
		}
	}
}
