// Stand-in for the game's server, written for this project. It listens on 127.0.0.1 only, answers the
// client's `Q…` commands (JSON body with a "cmd") with a JSON array of `R…` packets, and serves the patch
// files under <data>/patch with their encrypted list. Requests are handled one at a time on one thread,
// so the handlers can share the player's state without locks.
//
// Paths: POST /dispatch (Qdispatch), POST /loginPalmple and /login (the login: no "cmd", the path says
// it), POST /user/{useruid}/action (the commands), /rolling (Qrollingnotice), /retry (Qlast_packet_seq),
// /lastpacket (Qlast_packet), POST /log (the client's crash reports, printed). The /user/ requests need
// the session of the last login: its cookie (HTTP 995 without one, 994 for another one) and, signed with
// the session's enckey, the header X-Sign = base64(HMAC-SHA256(ASCII enckey, body)) (HTTP 994 when it is
// missing or wrong).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>A command handler: reads the request packet and adds its reply packets.</summary>
		public delegate void Handler(JsonElement req, List<Dictionary<string, object>> reply);

		// HTTP status codes the client knows (GS.HTTPERROR_*).
		const int HTTPERROR_LAST_PACKET_IS_NONE = 996;
		const int HTTPERROR_NO_SESSIONID_IN_COOKIE = 995;
		const int HTTPERROR_SESSION_IS_NOT_MATCH = 994;

		const string SESSION_COOKIE = "sid";

		public int port { get; private set; }
		public string url { get { return "http://127.0.0.1:" + port; } }
		public string data_dir { get; private set; }
		public Settings settings { get; private set; }
		/// <summary>The signed-in player's state: at start the one of data/server/player.json.</summary>
		public PlayerState player { get; private set; }
		/// <summary>The members who may sign in, by member number: that player and the new member of data/server/new_player.json.</summary>
		public Dictionary<long, PlayerState> members { get; private set; }
		/// <summary>The other players (friends, rivals, senders), one file each under data/server/others/.</summary>
		public List<PlayerState> others { get; private set; }
		/// <summary>Seconds added to the real clock (lets a test move the server's time on; see FollowClientClock).</summary>
		public long clock_offset;
		/// <summary>The client's last X-Clock-Ahead.</summary>
		long client_ahead = long.MaxValue;

		HttpListener listener;
		Thread thread;
		Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();

		/// <summary>fname (relative to <data>/patch, '/' separators) → full path; null when there is no patch folder.</summary>
		Dictionary<string, string> patch_files;
		byte[] patch_list;

		#region session
		string session_id;
		string enckey;
		/// <summary>The seq of the last login or action handled, and its reply (replayed by Qlast_packet).</summary>
		int last_seq;
		string last_reply;
		#endregion

		/// <summary>Starts serving on http://127.0.0.1:port/ (port 0: a free one) with settings.json beside the program.</summary>
		public static Server Start(int port, string data_dir)
		{
			return Start(port, data_dir, Settings.Load(Settings.DefaultPath));
		}

		public static Server Start(int port, string data_dir, Settings settings)
		{
			var server = new Server();
			server.port = port != 0 ? port : FreePort();
			server.data_dir = Path.GetFullPath(data_dir);
			server.settings = settings;
			server.InitHandlers();
			server.LoadPatch();
			server.LoadGameData();
			server.player = PlayerState.Load(Path.Combine(server.data_dir, "server", "player.json"), server.Now());
			server.player.member_num = settings.member_num;
			server.members = new Dictionary<long, PlayerState> {
				{ settings.member_num, server.player },
				{ settings.new_member_num, PlayerState.Load(Path.Combine(server.data_dir, "server", "new_player.json"), server.Now()) },
			};
			server.members[settings.new_member_num].member_num = settings.new_member_num;
			string others_dir = Path.Combine(server.data_dir, "server", "others");
			server.others = new List<PlayerState>();
			if (Directory.Exists(others_dir))
				foreach (string file in Directory.GetFiles(others_dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
					server.others.Add(PlayerState.Load(file, server.Now()));
			server.Listen();
			return server;
		}

		/// <summary>Answers on the port (again, after Stop: the state in memory is kept).</summary>
		public void Listen()
		{
			listener = new HttpListener();
			listener.Prefixes.Add(url + "/");
			listener.Start();
			thread = new Thread(Run) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		public void Stop()
		{
			if (listener == null)
				return;
			listener.Close();
			listener = null;
			if (thread != Thread.CurrentThread)
				thread.Join();
		}

		static int FreePort()
		{
			var tcp = new TcpListener(IPAddress.Loopback, 0);
			tcp.Start();
			int free_port = ((IPEndPoint)tcp.LocalEndpoint).Port;
			tcp.Stop();
			return free_port;
		}

		/// <summary>Unix time now, in seconds.</summary>
		public long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + clock_offset;
		}

		/// <summary>
		/// The client's frames run on virtual time; its requests say how many seconds they are ahead
		/// of the wall clock (X-Clock-Ahead). What that lead grew since the last request is added to
		/// clock_offset, so between two requests the clock moves on by the wall clock or by the
		/// client's frames, whichever ran more. The client's Clock, the wall clock set to the server's
		/// time, takes the new time when a reply sets it (login, the main screen). A new client
		/// (its /dispatch) starts its count anew.
		/// </summary>
		void FollowClientClock(string path, string header)
		{
			long ahead;
			if (!long.TryParse(header, out ahead))
				return;
			if (path != "/dispatch" && ahead > client_ahead)
				clock_offset += ahead - client_ahead;
			client_ahead = ahead;
		}

		void Run()
		{
			var current = listener;
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = current.GetContext(); }
				catch (Exception) { return; } // closed by Stop
				try { Serve(ctx); }
				catch (Exception e)
				{
					Console.Error.WriteLine("GameServer: " + ctx.Request.Url.AbsolutePath + ": " + e);
					try { Reply(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
				}
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath); // the query (?p=…) is ignored
			if (ctx.Request.HttpMethod == "POST")
			{
				byte[] body;
				using (var stream = new MemoryStream())
				{
					ctx.Request.InputStream.CopyTo(stream);
					body = stream.ToArray();
				}
				Post(ctx, path, body);
				return;
			}
			if (path == "/patch/info.txt")
			{
				Reply(ctx, 200, "text/plain", Encoding.UTF8.GetBytes(settings.patch_dir));
				return;
			}
			byte[] bytes = PatchFile(path);
			if (bytes == null)
				Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + path));
			else
				Reply(ctx, 200, "application/octet-stream", bytes);
		}

		static void Reply(HttpListenerContext ctx, int status, string content_type, byte[] bytes)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = content_type;
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.Close();
		}

		static void ReplyJson(HttpListenerContext ctx, string json)
		{
			Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(json));
		}

		static void ReplyError(HttpListenerContext ctx, int status, string description)
		{
			ctx.Response.StatusDescription = description;
			Reply(ctx, status, "text/plain", Encoding.UTF8.GetBytes(description));
		}

		#region routing
		/// <summary>Routes a POST by its path (see the top of the file).</summary>
		void Post(HttpListenerContext ctx, string path, byte[] body)
		{
			string[] parts = path.Trim('/').Split('/');
			FollowClientClock(path, ctx.Request.Headers["X-Clock-Ahead"]);
			if (path == "/dispatch")
			{
				ReplyJson(ctx, Command(body, Qdispatch));
				return;
			}
			if (path == "/log")
			{
				CrashReport(ctx, body);
				return;
			}
			if (path == "/loginPalmple" || path == "/login")
			{
				using (var doc = JsonDocument.Parse(body))
					ReplyJson(ctx, Login(ctx, doc.RootElement, path == "/login" ? "loginid" : "memberNo"));
				return;
			}
			if (parts.Length != 3 || parts[0] != "user")
			{
				Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + path));
				return;
			}

			int status = CheckSession(ctx, parts[1], body);
			if (status != 200)
			{
				ReplyError(ctx, status, status == HTTPERROR_NO_SESSIONID_IN_COOKIE ? "No Session" : "Session Mismatch");
				return;
			}

			switch (parts[2])
			{
			case "action":
				string json = Action(body);
				if (!DropAnswer(ctx, json))
					ReplyJson(ctx, json);
				break;
			case "rolling":
				ReplyJson(ctx, Command(body, Qrollingnotice));
				break;
			case "retry":
				ReplyJson(ctx, Command(body, Qlast_packet_seq));
				break;
			case "lastpacket":
				// Qlast_packet: the kept reply once more (whatever seq it names; 996 when none is kept).
				if (last_reply == null)
					ReplyError(ctx, HTTPERROR_LAST_PACKET_IS_NONE, "Last Packet Is None");
				else
					ReplyJson(ctx, last_reply);
				break;
			default:
				Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + path));
				break;
			}
		}

		/// <summary>
		/// 200 when the request carries the session of the last login, for its user, signed with its
		/// key; else the HTTP error the client takes for a lost session.
		/// </summary>
		int CheckSession(HttpListenerContext ctx, string useruid, byte[] body)
		{
			Cookie cookie = ctx.Request.Cookies[SESSION_COOKIE];
			if (cookie == null || string.IsNullOrEmpty(cookie.Value))
				return HTTPERROR_NO_SESSIONID_IN_COOKIE;
			if (session_id == null || cookie.Value != session_id || useruid != player.useruid)
				return HTTPERROR_SESSION_IS_NOT_MATCH;
			if (ctx.Request.Headers["X-Sign"] != Sign(enckey, body))
				return HTTPERROR_SESSION_IS_NOT_MATCH;
			return 200;
		}

		static string Sign(string key, byte[] body)
		{
			using (var hmac = new HMACSHA256(Encoding.ASCII.GetBytes(key)))
				return Convert.ToBase64String(hmac.ComputeHash(body));
		}

		/// <summary>Runs one handler on the body and gives the reply array.</summary>
		static string Command(byte[] body, Handler handler)
		{
			var reply = new List<Dictionary<string, object>>();
			using (var doc = JsonDocument.Parse(body))
				handler(doc.RootElement, reply);
			return JsonSerializer.Serialize(reply);
		}

		/// <summary>
		/// Runs the handler of the body's "cmd" (an empty reply for an unknown one) and keeps the reply
		/// with the request's seq. The same seq again (the client sending its last request once more)
		/// gets the kept reply instead of being handled twice.
		/// </summary>
		string Action(byte[] body)
		{
			var reply = new List<Dictionary<string, object>>();
			using (var doc = JsonDocument.Parse(body))
			{
				JsonElement root = doc.RootElement;
				int seq = Int(root, "seq", 0);
				if (seq != 0 && seq == last_seq && last_reply != null)
					return last_reply;

				JsonElement cmd;
				Handler handler = null;
				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("cmd", out cmd)
					&& cmd.ValueKind == JsonValueKind.String && handlers.TryGetValue(cmd.GetString(), out handler))
					handler(root, reply);
				else
					Console.Error.WriteLine("GameServer: no handler for " + Encoding.UTF8.GetString(body));

				string json = JsonSerializer.Serialize(reply);
				if (seq != 0)
				{
					last_seq = seq;
					last_reply = json;
				}
				return json;
			}
		}

		static int Int(JsonElement obj, string key, int def)
		{
			JsonElement value;
			int i;
			if (obj.ValueKind == JsonValueKind.Object && obj.TryGetProperty(key, out value)
				&& value.ValueKind == JsonValueKind.Number && value.TryGetInt32(out i))
				return i;
			return def;
		}
		#endregion

		#region Patch
		/// <summary>Lists every file under <data>/patch and encrypts the list once.</summary>
		void LoadPatch()
		{
			string root = Path.Combine(data_dir, "patch");
			if (!Directory.Exists(root))
				return;
			patch_files = new Dictionary<string, string>();
			var lines = new List<string>();
			var files = Directory.GetFiles(root, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				string fname = Path.GetRelativePath(root, file).Replace(Path.DirectorySeparatorChar, '/');
				byte[] bytes = File.ReadAllBytes(file);
				patch_files[fname] = file;
				lines.Add(fname + "|" + bytes.Length + "|" + Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant());
			}
			patch_list = Encrypt(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
		}

		/// <summary>/patch/<dir>/<fname>: the list for the two list names, else the file; null when missing.</summary>
		byte[] PatchFile(string path)
		{
			string prefix = "/patch/" + settings.patch_dir + "/";
			if (patch_files == null || !path.StartsWith(prefix))
				return null;
			string fname = path.Substring(prefix.Length);
			if (fname == "patch_and_tuto.bytes" || fname == "patch_and.bytes")
				return patch_list;
			string file;
			if (!patch_files.TryGetValue(fname, out file) || !File.Exists(file))
				return null;
			return File.ReadAllBytes(file);
		}

		/// <summary>AES-CBC, PKCS7, key = SHA-256 of the UTF-8 crypto_key; output = 16-byte random IV + ciphertext.</summary>
		byte[] Encrypt(byte[] plain)
		{
			using (var aes = Aes.Create())
			{
				aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(settings.crypto_key));
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
				byte[] output = new byte[aes.IV.Length + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, output, 0, aes.IV.Length);
				Buffer.BlockCopy(cipher, 0, output, aes.IV.Length, cipher.Length);
				return output;
			}
		}
		#endregion
	}
}
