using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rolling notices shown in the notice bar (GoPnlNoti). Once started, it asks the server for new
/// notices every cool time seconds; the replies queue up here and the bar takes them one by one.
/// It lives on the Manager object (beside GoScreenManager) and is added there on first use.
/// </summary>
public class GoRollingNoticeManager : MonoBehaviour
{
	#region field variable
	static GoRollingNoticeManager s_inst;

	Queue<string> m_msg_queue = new Queue<string>();

	int cool_time = 0;
	bool is_start = false;
	float next_req_time = 0f;
	#endregion

	#region property
	public static GoRollingNoticeManager Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject go = (GoScreenManager.Inst != null) ? GoScreenManager.Inst.gameObject : new GameObject("GoRollingNoticeManager");
				s_inst = go.FGetComp<GoRollingNoticeManager>();
			}
			return s_inst;
		}
	}
	#endregion

	#region mono behaviour
	void Awake()
	{
		s_inst = this;
	}

	void Update()
	{
		if (!is_start || cool_time <= 0) return;
		if (Time.time < next_req_time) return;

		next_req_time = Time.time + cool_time;
		App.lp.ReqRollingNotice();
	}
	#endregion

	#region public method
	/// <summary>
	/// Seconds between two requests; 0 or less asks nothing.
	/// </summary>
	public void Set_CoolTime(int cool_time)
	{
		this.cool_time = cool_time;
	}

	/// <summary>
	/// Starting asks after one cool time; stopping also drops the queued notices.
	/// </summary>
	public void Set_Start(bool is_start)
	{
		this.is_start = is_start;
		next_req_time = Time.time + cool_time;

		if (!is_start)
		{
			m_msg_queue.Clear();
		}
	}

	/// <summary>
	/// Queues the notices of a Rrollingnotice reply: "msg" is a list of texts (or one text).
	/// </summary>
	public void Insert_Msg(Dictionary<string, object> dic)
	{
		object msg;
		if (!dic.TryGetValue("msg", out msg) || msg == null) return;

		List<object> msg_lst = msg as List<object>;
		if (msg_lst == null)
		{
			msg_lst = new List<object>() { msg };
		}

		foreach (object m in msg_lst)
		{
			string text = (m == null) ? string.Empty : m.ToString();
			if (text != string.Empty)
			{
				m_msg_queue.Enqueue(text);
			}
		}
	}

	public bool Has_Msg()
	{
		return m_msg_queue.Count > 0;
	}

	/// <summary>
	/// The oldest queued notice; empty when there is none.
	/// </summary>
	public string PopMsg()
	{
		if (m_msg_queue.Count == 0) return string.Empty;

		return m_msg_queue.Dequeue();
	}
	#endregion
}
