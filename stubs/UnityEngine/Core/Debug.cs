// Stand-in for the Unity engine (UnityEngine): Debug. Each log call writes one line to standard output
// (line breaks in the message are shown as "\n").
using System;
using System.Text;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		// The exception's type, message and stack, less the engine's own reflection frames.
		public static void LogException(Exception exception)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string line in exception.ToString().Split('\n'))
			{
				if (line.Contains("System.Reflection.") || line.Contains("InvokeStub_") || line.Contains("UnityEngine.Engine."))
				{
					continue;
				}
				if (sb.Length > 0)
				{
					sb.Append('\n');
				}
				sb.Append(line.TrimEnd('\r'));
			}
			Write("Exception: ", sb.ToString());
		}

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			text = text.Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
			Console.Out.WriteLine(prefix + text);
			Console.Out.Flush();
		}
	}
}
