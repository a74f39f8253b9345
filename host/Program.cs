// The start: `dotnet run --project host -- [--replies FILE] [--account NAME] [--data DIR]`. Builds the
// boot scene and runs the frame loop; standard input stands in for the touch screen, one command a
// line: click PATH, press PATH, type PATH TEXT, drag PATH TARGET (a PATH with spaces in quotes; TARGET an object to
// drop on, or DX DY [SECONDS]: screen pixels, the touch held down that long), key NAME, wait SECONDS, tree [PATH], quit.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string replies = Path.Combine(Engine.ResourcesRoot, "..", "stubs", "GameServer", "guest.json");
		string account = null;
		string data = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--replies") replies = args[i + 1];
			else if (args[i] == "--account") account = args[i + 1];
			else if (args[i] == "--data") data = args[i + 1];
		}
		Boot.Start(data, replies, account);

		BlockingCollection<string> input = new BlockingCollection<string>();
		Thread reader = new Thread(delegate()
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				input.Add(line);
			}
			input.Add("quit");
		});
		reader.IsBackground = true;
		reader.Start();

		while (!Engine.IsQuitting)
		{
			string line;
			if (input.TryTake(out line, (int)(Engine.FrameStep * 1000)))
			{
				if (!Command(line.Trim()))
				{
					break;
				}
			}
			Engine.Frame();
		}
		Boot.Server.Stop();
		return 0;
	}

	/// <summary>Runs one typed command; false for quit.</summary>
	public static bool Command(string line)
	{
		// PATH is the rest of the line; for type and drag, a PATH with spaces is given in quotes.
		string[] parts = line.Split(new char[] { ' ' }, 2);
		string arg = parts.Length > 1 ? parts[1].Trim() : null;
		string text = "";
		if ((parts[0] == "type" || parts[0] == "drag") && arg != null)
		{
			int end = arg.StartsWith("\"") ? arg.IndexOf('"', 1) : arg.IndexOf(' ');
			text = end < 0 ? "" : arg.Substring(end + 1).Trim();
			arg = end < 0 ? arg.Trim('"') : arg.Substring(0, end).Trim('"');
		}
		GameObject go = null;
		switch (parts[0])
		{
			case "quit":
				return false;
			case "wait":
				float seconds;
				if (number(arg, out seconds))
				{
					wait(seconds);
				}
				return true;
			case "tree":
				Console.Write(Boot.Tree(arg));
				return true;
			case "key":
				KeyCode key;
				if (Enum.TryParse(arg, out key))
				{
					Engine.KeyDown(key);
					// Return goes to the selected input as NGUI hands it on: a return character submits it.
					if (key == KeyCode.Return && UICamera.selectedObject != null)
					{
						UICamera.Type(UICamera.selectedObject, "\n");
					}
				}
				else
				{
					Console.WriteLine("no key " + arg);
				}
				return true;
			case "click":
			case "press":
			case "type":
			case "drag":
				go = arg == null ? null : Boot.Find(arg);
				if (go == null)
				{
					Console.WriteLine("no active object at " + arg);
					return true;
				}
				bool done = parts[0] == "click" ? UICamera.Click(go)
					: parts[0] == "press" ? UICamera.Press(go, true) && UICamera.Press(go, false)
					: parts[0] == "drag" ? drag(go, text)
					: UICamera.Type(go, text);
				if (!done)
				{
					Console.WriteLine("the touch cannot reach " + arg);
				}
				return true;
			default:
				if (parts[0].Length > 0)
				{
					Console.WriteLine("commands: click PATH, press PATH, type PATH TEXT, drag PATH TARGET|DX DY [SECONDS], key NAME, wait SECONDS, tree [PATH], quit");
				}
				return true;
		}
	}

	/// <summary>A drag dropped on the object at target, or by "DX DY" screen pixels held down "SECONDS" before the release.</summary>
	static bool drag(GameObject go, string target)
	{
		string[] n = target.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float dx, dy, seconds = 0f;
		if (n.Length < 2 || n.Length > 3 || !number(n[0], out dx) || !number(n[1], out dy) || (n.Length == 3 && !number(n[2], out seconds)))
		{
			return UICamera.Drag(go, new Vector2(10f, 10f), Boot.Find(target));
		}
		if (!UICamera.Drag(go, new Vector2(dx, dy), null, false))
		{
			return false;
		}
		wait(seconds);
		return UICamera.Press(go, false);
	}

	static bool number(string text, out float value)
	{
		return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
	}

	static void wait(float seconds)
	{
		for (float t = 0f; t < seconds; t += Engine.FrameStep)
		{
			Engine.Frame();
			Thread.Sleep(1);
		}
	}
}
