using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of LemansProtocol: posts each request body to the game server and hands the decoded reply
/// (a list of packets) to dispatch_fn. The requests run as coroutines on the GoHttpUpdater that sits
/// beside the platform container on the Manager object.
/// </summary>
public class HttpCaller
{
	public delegate void DispatchFn(int packet_type, object json);

	public DispatchFn dispatch_fn;

	public string server_url;
	public string s_server_url;
	public int log_flag;
	public string log_url;
	public bool dispatched;

	/// <summary>Session key from the login reply; secure requests carry their signature made with it.</summary>
	public byte[] S_KEY;

	public int send_seq;
	public int send_queue_seq = 1;
	public int processed_seq;
	public string last_jstr;
	public bool last_send_secure;
	public bool is_sended_login;
	public int send_login_count;

	string session_cookie;

	class Request
	{
		public int packet_type;
		public string address;
		public string jstr;
		public Dictionary<string, string> headers;
	}

	Queue<Request> send_queue = new Queue<Request>();

	protected static Object Instantiate(Object original)
	{
		return Object.Instantiate(original);
	}

	protected void Send(int packet_type, string url, string jstr)
	{
		Post(packet_type, server_url, url, jstr, false);
	}

	protected void SecureSend(int packet_type, string url, string jstr)
	{
		Post(packet_type, s_server_url, url, jstr, true);
	}

	void Post(int packet_type, string base_url, string url, string jstr, bool secure)
	{
		// Before the dispatch reply names the servers, requests go to the address from the settings.
		if (string.IsNullOrEmpty(base_url))
			base_url = App.conf.dispatch_url;

		// LOGIN and ACTION bodies were stamped with send_queue_seq; the next one takes the next number.
		if (packet_type == (int)GS.PACKET_TYPE.LOGIN || packet_type == (int)GS.PACKET_TYPE.ACTION)
		{
			send_seq = send_queue_seq;
			send_queue_seq++;
		}

		var headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		if (secure && S_KEY != null)
			headers.Add("X-Sign", Sign(jstr));

		Enqueue(new Request { packet_type = packet_type, address = base_url + url, jstr = jstr, headers = headers });
	}

	/// <summary>
	/// One request is in flight at a time, so replies arrive in the order the requests were made.
	/// </summary>
	void Enqueue(Request req)
	{
		send_queue.Enqueue(req);
		if (send_queue.Count == 1)
			Updater().StartCoroutine(CoSendQueue());
	}

	IEnumerator CoSendQueue()
	{
		while (send_queue.Count > 0)
		{
			yield return Updater().StartCoroutine(CoPost(send_queue.Peek()));
			if (send_queue.Count > 0)
				send_queue.Dequeue();
		}
	}

	string Sign(string jstr)
	{
		using (var hmac = new System.Security.Cryptography.HMACSHA256(S_KEY))
			return System.Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(jstr)));
	}

	GoHttpUpdater Updater()
	{
		return App.pc.FGetComp<GoHttpUpdater>();
	}

	IEnumerator CoPost(Request req)
	{
		if (session_cookie != null)
			req.headers["Cookie"] = session_cookie;

		WWW www = new WWW(req.address, Encoding.UTF8.GetBytes(req.jstr), req.headers);
		yield return www;

		App.loading.Off();

		string cookie;
		if (www.responseHeaders.TryGetValue("SET-COOKIE", out cookie))
			session_cookie = cookie.Split(';')[0];

		if (www.error == null)
		{
			// A body that is no packet list is shown as a server error, not taken for a lost session.
			dispatch_fn(req.packet_type, MiniJSON.Json.Deserialize(www.text) as List<object> ?? new List<object>());
			yield break;
		}

		int code;
		int.TryParse(www.error.Split(' ')[0], out code);
		switch (code)
		{
		case GS.HTTPERROR_SESSION_EXPIRED:
		case GS.HTTPERROR_NO_SESSIONID_IN_COOKIE:
		case GS.HTTPERROR_SESSION_IS_NOT_MATCH:
			// A lost session is handed on as an empty body: the protocol logs in again.
			session_cookie = null;
			dispatch_fn(req.packet_type, null);
			break;
		case 0:
			// No answer at all: once the player has read the notice, an action asks the server which
			// packet it saw last; anything else is sent again.
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.UNSTABLE_NETWORK)).AddOutEndEvent(() => {
				if (req.packet_type == (int)GS.PACKET_TYPE.ACTION)
				{
					App.lp.ReqLastPacketSeq();
					return;
				}
				App.loading.On();
				Enqueue(req);
			});
			break;
		default:
			App.mdm.Confirm("Error : " + code).AddOutEndEvent(() => {
				CloseNet();
				GotoTitle();
			});
			break;
		}
	}

	/// <summary>
	/// Drops the requests in flight and the session.
	/// </summary>
	public void CloseNet()
	{
		Updater().StopAllCoroutines();
		send_queue.Clear();
		App.loading.Cleanup();
		session_cookie = null;
		S_KEY = null;
		is_sended_login = false;
	}

	/// <summary>
	/// Signs the player out, closes every dialog and screen and opens the title again.
	/// </summary>
	public void GotoTitle()
	{
		App.my.ResetUserID();
		GoRollingNoticeManager.Inst.Set_Start(false);
		send_login_count = 0;
		App.mdm.PopAll();
		App.sm.ReplaceAll("pnl_title");
	}
}
