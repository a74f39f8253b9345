// Stand-in for the Facebook Unity SDK (Facebook.Unity.AccessToken): the token of the account that
// FB.LogInWithReadPermissions signed in; CurrentAccessToken is null while nobody is signed in.
using System;

namespace Facebook.Unity
{
	public class AccessToken
	{
		public AccessToken(string tokenString, string userId, DateTime expirationTime)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }

		public string UserId { get; private set; }

		public DateTime ExpirationTime { get; private set; }
	}
}
