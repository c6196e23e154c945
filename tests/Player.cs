using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

/// <summary>
/// Plays the game as a player would: the server stand-in on a free loopback port, and the host
/// example in its own process, fed typed commands; returns what it printed.
/// </summary>
public sealed class Player : IDisposable
{
	public readonly string data_path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly GameServer.Server server;

	public Player(string server_data = null, GameServer.Settings settings = null)
	{
		// Port 0: the server takes a free loopback port.
		server = GameServer.Server.Start(0, server_data ?? RepoData(), settings ?? GameServer.Settings.Load(GameServer.Settings.DefaultPath));
	}

	public static string RepoData()
	{
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (Directory.Exists(Path.Combine(dir.FullName, "data", "patch"))) return Path.Combine(dir.FullName, "data");
		throw new DirectoryNotFoundException("data");
	}

	/// <summary>The host example's switches (such as --leaks).</summary>
	public string switches = "";

	/// <summary>
	/// Runs the game once with these commands (one a line) and returns its output. A line "server X" is
	/// typed to the server stand-in instead (Server.Control), once the game has carried out the lines before.
	/// </summary>
	public string Play(params string[] commands)
	{
		return Play(commands, null);
	}

	/// <summary>Runs the game once: the commands, then (when given) `between` once the game has carried them out, then the rest.</summary>
	public string Play(string[] commands, Action between, params string[] rest)
	{
		var psi = new ProcessStartInfo("dotnet", string.Join(" ", new[] {
			Path.Combine(AppContext.BaseDirectory, "Example.dll"), switches, data_path, server.url }))
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		var lines = new List<string>();
		using (var p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			p.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
			p.BeginOutputReadLine();
			foreach (string line in commands.Concat(between == null ? rest : new string[] { null }.Concat(rest)))
			{
				if (line != null && !line.StartsWith("server "))
				{
					p.StandardInput.WriteLine(line);
					continue;
				}
				// A command the game doesn't know: it lists its commands once it has done the lines before.
				int listed = Listed(lines);
				p.StandardInput.WriteLine("?");
				while (Listed(lines) == listed && !p.HasExited) Thread.Sleep(20);
				if (line == null) between(); else server.Control(line.Substring(7));
			}
			p.StandardInput.WriteLine("quit");
			p.StandardInput.Close();
			p.WaitForExit();
			return string.Join("\n", lines.Where(l => !l.StartsWith("commands:"))) + "\n" + err.Result;
		}
	}

	static int Listed(List<string> lines)
	{
		lock (lines) return lines.Count(l => l.StartsWith("commands:"));
	}

	public void Dispose()
	{
		server.Stop();
		if (Directory.Exists(data_path)) Directory.Delete(data_path, true);
	}
}
