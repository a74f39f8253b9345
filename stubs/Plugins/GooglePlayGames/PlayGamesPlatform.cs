// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): a plain sign-in and
// achievements service. Nothing is asked of Google: Authenticate signs in as the account that the run
// names (SignInAccount, set by the host) and fails where none is named; achievement progress is kept
// here for the signed-in account. Callbacks are answered at once.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform s_Instance;

		private string m_UserId;
		private string m_IdToken;
		private readonly Dictionary<string, double> m_Progress = new Dictionary<string, double>();
		private readonly Dictionary<string, int> m_Steps = new Dictionary<string, int>();

		private PlayGamesPlatform()
		{
		}

		/// <summary>
		/// The Google Play player id this run signs in as; null or empty fails every sign-in.
		/// </summary>
		public static string SignInAccount { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new PlayGamesPlatform();
				}
				return s_Instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public void Authenticate(Action<bool> callback)
		{
			Authenticate(callback, false);
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			if (string.IsNullOrEmpty(SignInAccount))
			{
				SignOut();
			}
			else if (m_UserId != SignInAccount)
			{
				m_UserId = SignInAccount;
				m_IdToken = Guid.NewGuid().ToString("N");
				m_Progress.Clear();
				m_Steps.Clear();
			}

			if (callback != null)
			{
				callback(IsAuthenticated());
			}
		}

		public bool IsAuthenticated()
		{
			return m_UserId != null;
		}

		public void SignOut()
		{
			m_UserId = null;
			m_IdToken = null;
			m_Progress.Clear();
			m_Steps.Clear();
		}

		/// <summary>
		/// The signed-in player's id, or "0" while nobody is signed in.
		/// </summary>
		public string GetUserId()
		{
			return IsAuthenticated() ? m_UserId : "0";
		}

		/// <summary>
		/// A token made at sign-in, or null while nobody is signed in.
		/// </summary>
		public string GetIdToken()
		{
			return m_IdToken;
		}

		/// <summary>
		/// Progress is a percentage (100 unlocks); a lower value than the kept one keeps the higher.
		/// </summary>
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = IsAuthenticated() && !string.IsNullOrEmpty(achievementID);
			if (ok)
			{
				double kept;
				if (!m_Progress.TryGetValue(achievementID, out kept) || progress > kept)
				{
					m_Progress[achievementID] = progress;
				}
			}

			if (callback != null)
			{
				callback(ok);
			}
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			bool ok = IsAuthenticated() && !string.IsNullOrEmpty(achievementID) && steps > 0;
			if (ok)
			{
				int kept;
				m_Steps.TryGetValue(achievementID, out kept);
				m_Steps[achievementID] = kept + steps;
			}

			if (callback != null)
			{
				callback(ok);
			}
		}
	}
}
