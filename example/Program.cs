using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game as the start scene would and reads the player's typed commands.
/// Usage: dotnet run --project example [--leaks] [--member NAME] [persistent-data-folder [server-address]]
/// (the server address defaults to the one in the game's settings; --leaks puts the debug overlay
/// DetectLeaks on Manager; --member signs the device in with the member NAME of Resources/nortator.txt's
/// "members" instead of its own).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		bool leaks = Array.IndexOf(args, "--leaks") >= 0;
		args = Array.FindAll(args, a => a != "--leaks");
		int member = Array.IndexOf(args, "--member");
		if (member >= 0 && member + 1 < args.Length)
		{
			NortatorContainer.member = args[member + 1];
			args = args.Take(member).Concat(args.Skip(member + 2)).ToArray();
		}
		if (args.Length > 0)
			Application.persistentDataPath = args[0];
		if (args.Length > 1)
			App.conf.dispatch_url = args[1];
		Host.BuildStartScene(leaks);
		Engine.Step();
		Host.Pause(false);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Host.Command(line);
			if (output == null) break;
			Console.Write(output);
		}
		Host.SendToAll("OnApplicationQuit", null);
	}
}
