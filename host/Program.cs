// Console entry of the host: reads one command a line from standard input and plays it.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	private const string Usage = "commands: tap X Y | tap \"Label\" | drag X1 Y1 X2 Y2 [X3 Y3 ...] | key NAME | wait SECONDS | screen | quit";

	public static int Main(string[] args)
	{
		var host = new GameHost();
		host.Boot();
		bool quit = false;
		string line;
		// The loop stops on the quit command, when the game has quit by itself
		// (Application.HasQuit), or when standard input ends.
		while (!quit && !Application.HasQuit && (line = Console.In.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without being echoed, so a script
			// of commands can carry its own notes.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.Out.WriteLine("> " + line);
			try
			{
				// Only FormatException is reported and the loop goes on; any other exception
				// leaves Main.
				quit = Run(host, line);
			}
			catch (FormatException e)
			{
				Console.Out.WriteLine("bad command: " + e.Message + " (" + Usage + ")");
			}
		}
		// When input ends without a quit command, the host still shuts down: if the game already
		// quit, only EngineLoop.Quit runs; otherwise the device-style pause and quit.
		if (!quit)
		{
			if (Application.HasQuit) EngineLoop.Quit();
			else host.Quit();
		}
		Console.Out.Flush();
		return 0;
	}

	/// <summary>Runs one command; true when it was quit.</summary>
	private static bool Run(GameHost host, string line)
	{
		int space = line.IndexOf(' ');
		// Only the verb is lowercased, so "TAP" works while a quoted label keeps its case.
		string verb = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		string[] parts = rest.Length == 0 ? new string[0] : rest.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		switch (verb)
		{
			case "tap":
				// Trim removes the quotes at both ends and keeps inner spaces, so tap "Play Now"
				// looks for the label Play Now.
				if (rest.StartsWith("\""))
				{
					string label = rest.Trim('"');
					if (!host.TapLabel(label)) Console.Out.WriteLine("no button labelled \"" + label + "\"");
				}
				else
				{
					Need(parts, 2);
					host.Tap(Number(parts[0]), Number(parts[1]));
				}
				return false;
			case "drag":
				// At least two points, in pairs: "drag 0 0 10" or "drag 0 0" is rejected.
				if (parts.Length < 4 || parts.Length % 2 != 0) throw new FormatException("drag takes pairs of numbers");
				host.Drag(Array.ConvertAll(parts, Number));
				return false;
			case "key":
				Need(parts, 1);
				KeyCode key;
				// The match ignores case, so "key escape" gives KeyCode.Escape.
				if (!Enum.TryParse(parts[0], true, out key)) throw new FormatException("unknown key " + parts[0]);
				host.Key(key);
				return false;
			case "wait":
				// For wait 0.5, 0.5 divided by 1/60 is 30; subtracting 0.001 before Ceiling keeps
				// a quotient a hair above 30 from float rounding at 30 frames. Unlike
				// GameHost.Wait, wait 0 runs no frame.
				Need(parts, 1);
				// Frames take real time, as on a device, so work on other threads (the cloud) moves on meanwhile.
				for (int frames = (int)Math.Ceiling(Number(parts[0]) / GameHost.FrameStep - 0.001f); frames > 0; frames--)
				{
					host.Frame(1);
					System.Threading.Thread.Sleep(TimeSpan.FromSeconds(GameHost.FrameStep));
				}
				return false;
			case "screen":
				Console.Out.Write(host.Screen());
				return false;
			case "quit":
				host.Quit();
				return true;
			default:
				throw new FormatException("unknown command " + verb);
		}
	}

	private static void Need(string[] parts, int count)
	{
		if (parts.Length < count) throw new FormatException("expected " + count + " values");
	}

	private static float Number(string text)
	{
		// The invariant culture makes "0.5" parse the same on any machine locale; text that is not
		// a number throws FormatException, which Main reports.
		return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
