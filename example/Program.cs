using System;
using UnityEngine;

/// <summary>
/// Starts the game as the start scene would and reads the player's typed commands.
/// Usage: dotnet run --project example [persistent-data-folder [server-address]]
/// (the server address defaults to the one in the game's settings).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		if (args.Length > 0)
			Application.persistentDataPath = args[0];
		if (args.Length > 1)
			App.conf.dispatch_url = args[1];
		Host.BuildStartScene();
		Engine.Step();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string output = Host.Command(line);
			if (output == null) break;
			Console.Write(output);
		}
		GameObject.Find("Manager").SendMessage("OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
	}
}
