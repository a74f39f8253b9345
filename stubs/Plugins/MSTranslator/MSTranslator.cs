// Stand-in for a Microsoft Translator client (the web service is not reached from here): Init keeps
// the credentials, and every translation ends in failure, as an unreachable service does.
using System;

public static class MSTranslator
{
	static string s_ClientId;

	public static bool isInit
	{
		get { return !string.IsNullOrEmpty(s_ClientId); }
	}

	public static void Init(string clientId, string clientSecret)
	{
		s_ClientId = clientId;
	}

	public static void Translate(string text, string to, Action<bool, string> onResult)
	{
		onResult(false, "translation service not reachable");
	}
}
