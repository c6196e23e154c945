using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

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

	/// <summary>Runs the game once with these commands (one a line) and returns its output.</summary>
	public string Play(params string[] commands)
	{
		var psi = new ProcessStartInfo("dotnet", string.Join(" ", new[] {
			Path.Combine(AppContext.BaseDirectory, "Example.dll"), data_path, server.url }))
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		using (var p = Process.Start(psi))
		{
			var err = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(string.Join("\n", commands.Concat(new[] { "quit" })) + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + err.Result;
		}
	}

	public void Dispose()
	{
		server.Stop();
		if (Directory.Exists(data_path)) Directory.Delete(data_path, true);
	}
}
