// Stands in for the game's servers (not rebuilt): a console program that plays the CDS and CDN (HTTP)
// and the game server (TCP) on 127.0.0.1, so that the program's code can run past its login.
//   dotnet run --project stubs/GameServer -- [--port 8000] [--http-port 8080] [--content DIR] [--starter FILE]
//                                            [--tutorials-done FLAGS] [--clock HH:mm | yyyy-MM-ddTHH:mm]
// --content is the folder that stands for Assets/ (default ./Assets); --starter is the starter
// account file (default: starter.json beside the server); --tutorials-done gives every new account
// these tutorial flags (1: past the tutorial a new account plays on entering the town); --clock sets the
// server's time of day, or its day and time (its clock runs on from there).
using System;
using System.Globalization;
using System.IO;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		int port = 8000, httpPort = 8080;
		string content = Path.GetFullPath("Assets");
		string starter = Path.Combine(AppContext.BaseDirectory, "starter.json");
		long tutorialsDone = 0;
		TimeSpan clock = TimeSpan.Zero;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--port")
				port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else if (args[i] == "--http-port")
				httpPort = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else if (args[i] == "--content")
				content = Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--starter")
				starter = Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--tutorials-done")
				tutorialsDone = long.Parse(args[i + 1], CultureInfo.InvariantCulture);
			else if (args[i] == "--clock")
				clock = DateTime.Parse(args[i + 1], CultureInfo.InvariantCulture) - DateTime.Now;	// a time alone: today's
		}

		GameServer server = new GameServer(port, httpPort, content, starter);
		server.accounts.tutorialsDone = tutorialsDone;
		server.clockOffset = clock;
		ZenriMex.ServerTime.Init(server.Now.Ticks);	// the game's tables (the day's quests, the week's) read the server's clock
		server.Start();
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}
}
