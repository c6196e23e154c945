// Stand-in for the game's server, written for this project. It listens on 127.0.0.1 only, answers the
// client's `Q…` commands (JSON body with a "cmd") with a JSON array of `R…` packets, and serves the patch
// files under <data>/patch with their encrypted list. Requests are handled one at a time on one thread,
// so the handlers can share the player's state without locks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
	/// <summary>settings.json beside the program: {"port":18080,"crypto_key":"…","patch_dir":"v1"}.</summary>
	public class Settings
	{
		public int port = 18080;
		public string crypto_key = "devil-local-key";
		public string patch_dir = "v1";

		public static string DefaultPath
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "settings.json"); }
		}

		/// <summary>Reads the file; a missing file or key keeps the default.</summary>
		public static Settings Load(string path)
		{
			var settings = new Settings();
			if (!File.Exists(path))
				return settings;
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (var doc = JsonDocument.Parse(File.ReadAllText(path), options))
			{
				JsonElement value;
				if (doc.RootElement.TryGetProperty("port", out value)) settings.port = value.GetInt32();
				if (doc.RootElement.TryGetProperty("crypto_key", out value)) settings.crypto_key = value.GetString();
				if (doc.RootElement.TryGetProperty("patch_dir", out value)) settings.patch_dir = value.GetString();
			}
			return settings;
		}
	}

	public class Server
	{
		/// <summary>A command handler: reads the request packet and adds its reply packets.</summary>
		public delegate void Handler(JsonElement req, List<Dictionary<string, object>> reply);

		public int port { get; private set; }
		public string url { get { return "http://127.0.0.1:" + port; } }
		public string data_dir { get; private set; }
		public Settings settings { get; private set; }

		HttpListener listener;
		Thread thread;
		Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();

		/// <summary>fname (relative to <data>/patch, '/' separators) → full path; null when there is no patch folder.</summary>
		Dictionary<string, string> patch_files;
		byte[] patch_list;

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
			server.listener = new HttpListener();
			server.listener.Prefixes.Add(server.url + "/");
			server.listener.Start();
			server.thread = new Thread(server.Run) { IsBackground = true, Name = "GameServer" };
			server.thread.Start();
			return server;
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
				string body;
				using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				Reply(ctx, 200, "application/json", Encoding.UTF8.GetBytes(Command(body)));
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

		#region Commands
		void InitHandlers()
		{
			handlers["Qdispatch"] = Qdispatch;
		}

		/// <summary>Runs the handler of the body's "cmd" and gives the reply array (empty for an unknown cmd).</summary>
		string Command(string body)
		{
			var reply = new List<Dictionary<string, object>>();
			using (var doc = JsonDocument.Parse(body))
			{
				JsonElement cmd;
				Handler handler = null;
				if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("cmd", out cmd)
					&& cmd.ValueKind == JsonValueKind.String && handlers.TryGetValue(cmd.GetString(), out handler))
					handler(doc.RootElement, reply);
				else
					Console.Error.WriteLine("GameServer: no handler for " + body);
			}
			return JsonSerializer.Serialize(reply);
		}

		void Qdispatch(JsonElement req, List<Dictionary<string, object>> reply)
		{
			reply.Add(new Dictionary<string, object> {
				{ "cmd", "Rdispatch" },
				{ "res", 0 },
				{ "patch", url + "/patch" },
				{ "http", url },
				{ "https", url },
				{ "log_flag", 0 },
				{ "log", "" },
			});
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
