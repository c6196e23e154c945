// Stand-in for the Unity engine, written for this project: WWW and WWWForm. It does real work:
// HTTP through HttpClient, file:// from disk. The frame loop waits for requests in flight before
// each frame, so a reply lands within a frame and runs repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }

		public byte[] data
		{
			get
			{
				return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f =>
					Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""))));
			}
		}
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = TimeSpan.FromSeconds(20) };
		static readonly List<Task> pending = new List<Task>();
		static readonly System.Diagnostics.Stopwatch wall_clock = System.Diagnostics.Stopwatch.StartNew();

		Task task;
		byte[] data;
		string err;
		Dictionary<string, string> response_headers = new Dictionary<string, string>();

		public string url { get; private set; }

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] post_data) : this(url, post_data, null) { }
		public WWW(string url, byte[] post_data, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("file://")) { ReadFile(url.Substring(7)); return; }
			task = Fetch(url, post_data, headers);
			lock (pending) pending.Add(task);
		}

		void ReadFile(string path)
		{
			path = Uri.UnescapeDataString(path.Split('?')[0]);
			if (File.Exists(path)) data = File.ReadAllBytes(path);
			else err = "Couldn't open file " + path;
		}

		async Task Fetch(string address, byte[] post_data, Dictionary<string, string> headers)
		{
			try
			{
				var req = new HttpRequestMessage(post_data == null ? HttpMethod.Get : HttpMethod.Post, address);
				if (post_data != null)
				{
					req.Content = new ByteArrayContent(post_data);
					req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				// The frames run on virtual time, ahead of the wall clock the game's Clock reads: each
				// request says by how many seconds, so the server stand-in can keep its clock with them.
				req.Headers.TryAddWithoutValidation("X-Clock-Ahead", ((long)(Time.time - wall_clock.Elapsed.TotalSeconds)).ToString());
				if (headers != null)
					foreach (var h in headers)
					{
						if (req.Content != null && h.Key.StartsWith("Content-")) { req.Content.Headers.Remove(h.Key); req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
						else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				using (var res = await http.SendAsync(req).ConfigureAwait(false))
				{
					var body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
					data = body;
					foreach (var h in res.Headers.Concat(res.Content.Headers))
						response_headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
				}
			}
			catch (Exception e) { err = e is TaskCanceledException ? "timed out" : e.Message; }
		}

		/// <summary>Called by the frame loop: lets the requests in flight finish (or fail) first.</summary>
		internal static void WaitPending()
		{
			Task[] tasks;
			lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
			if (tasks.Length > 0) Task.WaitAll(tasks);
		}

		public bool isDone { get { return task == null || task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? response_headers : new Dictionary<string, string>(); } }
		public Texture2D texture { get { return new Texture2D(); } }
		public AssetBundle assetBundle { get { return new AssetBundle(); } }
		public void Dispose() { }
	}
}
