// Stand-in for the SmartFoxServer 2X client API (Sfs2X): SFSErrorCodes, the message formats by
// which a LOGIN_ERROR's code and the server's text become its "errorMessage".
using System.Collections.Generic;

namespace Sfs2X.Util
{
	public static class SFSErrorCodes
	{
		private static readonly Dictionary<int, string> s_Formats = new Dictionary<int, string>();

		/// <summary>Sets the format for a code; "{0}" stands for the server's text.</summary>
		public static void SetErrorMessage(int code, string message)
		{
			lock (s_Formats)
			{
				s_Formats[code] = message;
			}
		}

		/// <summary>The formatted message; with no format set for the code, the server's text itself.</summary>
		internal static string GetErrorMessage(int code, string text)
		{
			string format;
			lock (s_Formats)
			{
				if (!s_Formats.TryGetValue(code, out format))
				{
					format = "{0}";
				}
			}
			return string.Format(format, text == null ? string.Empty : text);
		}
	}
}
