// The start: does the Unity player's part. Registers the scenes (Scenes.cs), loads the boot scene (NHLauncher)
// and runs the frame loop, about 60 frames a second, until the limit given or the game quits. With --input the
// player's taps and typing come from FILE ("-": standard input; Player.cs), and the run ends at its end or "quit"
// (exit code 1 if a command failed).
//   dotnet run --project run -- [frames | <seconds>s] [--input FILE] [--content DIR] [--data DIR] [--server IP] [--port N] [--cds URL]
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = -1;
		double seconds = double.MaxValue;
		StartSettings settings = new StartSettings();
		Player player = null;
		for (int i = 0; i < args.Length; i++)
		{
			string a = args[i];
			if (a == "--content" && i + 1 < args.Length)
				settings.ContentPath = args[++i];
			else if (a == "--data" && i + 1 < args.Length)
				settings.DataPath = args[++i];
			else if (a == "--server" && i + 1 < args.Length)
				settings.ServerIP = args[++i];
			else if (a == "--port" && i + 1 < args.Length)
				settings.ServerPort = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else if (a == "--input" && i + 1 < args.Length)
			{
				string file = args[++i];
				player = new Player(file == "-" ? Console.In : new StreamReader(file));
			}
			else if (a == "--cds" && i + 1 < args.Length)
				settings.CDSUrl = args[++i];
			else if (a.EndsWith("s", StringComparison.Ordinal) && a.Length > 1)
			{
				seconds = double.Parse(a.Substring(0, a.Length - 1), CultureInfo.InvariantCulture);
				frames = int.MaxValue;
			}
			else
				frames = int.Parse(a, CultureInfo.InvariantCulture);
		}

		if (frames < 0)
			frames = player != null ? int.MaxValue : 3600;
		Stopwatch clock = Stopwatch.StartNew();
		int frame = 0;
		Scenes.OnLoad = name => Console.WriteLine("[frame {0}, {1:0.00}s] scene \"{2}\"", frame, clock.Elapsed.TotalSeconds, name);
		Scenes.Register(settings);
		Console.WriteLine("content {0}, data {1}, server {2}:{3}", Engine.ContentPath, Engine.PersistentDataPath, settings.ServerIP, settings.ServerPort);

		Application.LoadLevel(Scenes.Boot);
		for (frame = 1; frame <= frames && clock.Elapsed.TotalSeconds < seconds && !Engine.QuitRequested; frame++)
		{
			if (player != null && !player.Step())
				break;
			Engine.Frame();
			Thread.Sleep(16);
		}
		Console.WriteLine("stopped after {0} frames, {1:0.00}s{2}; scenes: {3}", frame - 1, clock.Elapsed.TotalSeconds,
			Engine.QuitRequested ? " (quit)" : "", string.Join(", ", Scenes.Loaded));
		return player != null ? player.ExitCode : 0;
	}
}
