// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB): a plain sign-in. Nothing is asked of
// Facebook: a login signs in as the account that the run names (SignInAccount, set by the host)
// and is refused with an error where none is named. Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	public static class FB
	{
		/// <summary>
		/// The Facebook user id this run signs in as; null or empty refuses every login.
		/// </summary>
		public static string SignInAccount { get; set; }

		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			LoginResult result;
			if (!IsInitialized)
			{
				result = new LoginResult("FB.Init has not been called", null);
			}
			else if (string.IsNullOrEmpty(SignInAccount))
			{
				result = new LoginResult("No Facebook account is named for this run", null);
			}
			else
			{
				AccessToken token = new AccessToken(Guid.NewGuid().ToString("N"), SignInAccount, DateTime.UtcNow.AddDays(60));
				AccessToken.CurrentAccessToken = token;
				result = new LoginResult(null, token);
			}

			if (callback != null)
			{
				callback(result);
			}
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		private class LoginResult : ILoginResult
		{
			public LoginResult(string error, AccessToken accessToken)
			{
				Error = error;
				AccessToken = accessToken;
				ResultDictionary = new Dictionary<string, object>();
				if (accessToken != null)
				{
					ResultDictionary["user_id"] = accessToken.UserId;
					ResultDictionary["access_token"] = accessToken.TokenString;
				}
				else
				{
					ResultDictionary["error"] = error;
				}
				RawResult = JsonSerializer.Serialize(ResultDictionary);
			}

			public string Error { get; private set; }

			public IDictionary<string, object> ResultDictionary { get; private set; }

			public string RawResult { get; private set; }

			public bool Cancelled
			{
				get { return false; }
			}

			public AccessToken AccessToken { get; private set; }
		}
	}
}
