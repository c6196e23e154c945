// Stand-in for the game's server, written for this project: what it does besides the commands: the
// client's crash reports, and the commands typed to the running server (stop and start answering, lose
// one answer, move the clock on) that let a player see the client's retry path and a day change.
using System;
using System.Linq;
using System.Net;
using System.Text;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>Set by "drop": the next action is handled, but its answer never leaves.</summary>
		volatile bool drop_answer;

		/// <summary>
		/// A command typed to the running server (its standard input, or a test): "stop" stops answering
		/// (connections are refused; what the server holds stays in memory), "start" answers again,
		/// "drop" handles the next action and closes its connection without the answer, "clock SECONDS"
		/// moves the server's time on. Gives what it did.
		/// </summary>
		public string Control(string line)
		{
			string[] parts = line.Trim().Split(' ');
			switch (parts[0])
			{
			case "stop":
				Stop();
				return "GameServer: stopped answering";
			case "start":
				if (listener == null)
					Listen();
				return "GameServer: answering on " + url + "/";
			case "drop":
				drop_answer = true;
				return "GameServer: the next action's answer will be lost";
			case "clock":
				clock_offset += parts.Length > 1 ? long.Parse(parts[1]) : 0;
				return "GameServer: the time is now " + DateTimeOffset.FromUnixTimeSeconds(Now() + settings.timezone).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss") + " (server local)";
			}
			return "GameServer: commands: stop, start, drop, clock SECONDS";
		}

		/// <summary>
		/// After "drop": the answer breaks off after its first byte and the connection is closed (the
		/// action was handled).
		/// </summary>
		bool DropAnswer(HttpListenerContext ctx, string json)
		{
			if (!drop_answer)
				return false;
			drop_answer = false;
			byte[] bytes = Encoding.UTF8.GetBytes(json);
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, 1);
			ctx.Response.OutputStream.Flush();
			ctx.Response.Abort();
			Console.WriteLine("GameServer: the answer to seq " + last_seq + " was lost");
			return true;
		}

		/// <summary>POST /log: the client's crash report (a form), printed a field a line.</summary>
		void CrashReport(HttpListenerContext ctx, byte[] body)
		{
			var lines = Encoding.UTF8.GetString(body).Split('&').Select(field => field.Split('=', 2))
				.Select(kv => "  " + Uri.UnescapeDataString(kv[0]) + ": " + (kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : ""));
			Console.WriteLine("GameServer: crash report" + Environment.NewLine + string.Join(Environment.NewLine, lines));
			Reply(ctx, 200, "text/plain", new byte[0]);
		}
	}
}
