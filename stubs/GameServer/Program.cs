// Stand-in for the game's server, written for this project: the program that runs it.
// Usage: dotnet run --project stubs/GameServer [--data DIR] [--port N]
// Serves until Ctrl-C or until its standard input is closed; the lines typed to it are Server.Control's
// commands (stop, start, drop, clock SECONDS).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var settings = Settings.Load(Settings.DefaultPath);
			string data_dir = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--data") data_dir = args[i + 1];
				else if (args[i] == "--port") settings.port = int.Parse(args[i + 1]);
				else { Console.Error.WriteLine("usage: GameServer [--data DIR] [--port N]"); return 2; }
			}
			if (args.Length % 2 != 0) { Console.Error.WriteLine("usage: GameServer [--data DIR] [--port N]"); return 2; }
			if (data_dir == null)
				data_dir = FindDataDir();

			var server = Server.Start(settings.port, data_dir, settings);
			Console.WriteLine("GameServer listening on " + server.url + "/ (data: " + server.data_dir + ")");
			if (!Directory.Exists(Path.Combine(server.data_dir, "patch")))
				Console.WriteLine("GameServer: no patch folder, the patch list answers 404");

			var done = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
			new Thread(() => {
				string line;
				while ((line = Console.In.ReadLine()) != null)
					if (line.Trim().Length > 0)
						Console.WriteLine(server.Control(line));
				done.Set();
			}) { IsBackground = true }.Start();
			done.WaitOne();
			server.Stop();
			return 0;
		}

		/// <summary>The first `data` folder found walking up from the program's folder (the repo's data/).</summary>
		static string FindDataDir()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				if (Directory.Exists(Path.Combine(dir.FullName, "data")))
					return Path.Combine(dir.FullName, "data");
			return Path.GetFullPath("data");
		}
	}
}
