using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen stack (App.sm). Each change puts the new screen on the stack, so the new panel's Awake
/// and Start already find it with Peek, PeekCTX and PeekComp; GoScreenManager then runs the swap
/// (atlas preloading, removing the old panel, showing the new one), and the panel is built once the
/// swap has begun (it has cleared App.hom, so what the panel's Awake hides stays recorded).
/// </summary>
public class ScreenManager
{
	#region field variable
	/// <summary>
	/// Where a hover panel (the cash shop) opens: in front of the screen and its dialogs.
	/// </summary>
	static readonly Vector3 HOVER_POS = new Vector3(0f, 0f, -150f);

	List<ScreenItem> m_screen_stack = new List<ScreenItem>();
	#endregion

	public ScreenManager()
	{
	}

	#region push / replace
	public void Push(string pnl_name, Dictionary<string, object> ctx = null)
	{
		ScreenItem cur_si = Peek();
		ScreenItem new_si = PushItem(pnl_name, ctx);

		GoScreenManager.Inst.StartCoSwap(cur_si, new_si);
		new_si.Load();
	}

	public void PushCom<T>(string pnl_name, Dictionary<string, object> ctx = null) where T : Component
	{
		ScreenItem cur_si = Peek();
		ScreenItem new_si = PushItem(pnl_name, ctx);

		new_si.comp_name = typeof(T).Name;
		GoScreenManager.Inst.StartCoSwap(cur_si, new_si);
		new_si.Load();
	}

	/// <summary>
	/// The top screen leaves the stack for the new one; its panel is destroyed after the swap.
	/// </summary>
	public void Replace(string pnl_name, Dictionary<string, object> ctx = null)
	{
		ScreenItem cur_si = PopItem();
		ScreenItem new_si = PushItem(pnl_name, ctx);

		GoScreenManager.Inst.StartCoSwap(cur_si, new_si);
		new_si.Load();
	}

	public void ReplaceCom<T>(string pnl_name, Dictionary<string, object> ctx = null) where T : Component
	{
		ScreenItem cur_si = PopItem();
		ScreenItem new_si = PushItem(pnl_name, ctx);

		new_si.comp_name = typeof(T).Name;
		GoScreenManager.Inst.StartCoSwap(cur_si, new_si);
		new_si.Load();
	}

	/// <summary>
	/// Opens pnl_name over the current screen, which stays shown under it.
	/// </summary>
	public void Hover(string pnl_name)
	{
		ScreenItem new_si = PushItem(pnl_name, null);
		new_si.is_hover = true;

		new_si.Load();

		GoScreenManager.Inst.StartShow(new_si, HOVER_POS);
	}
	#endregion

	#region pop
	/// <summary>
	/// Every screen leaves the stack and pnl_name is opened alone.
	/// </summary>
	public void ReplaceAll(string pnl_name)
	{
		ScreenItem cur_si = PopItem();
		while (m_screen_stack.Count > 0)
		{
			PopItem().RemoveWithEffect(true);
		}
		ScreenItem new_si = PushItem(pnl_name, null);

		GoScreenManager.Inst.StartCoSwap(cur_si, new_si);
		new_si.Load();
	}

	/// <summary>
	/// Goes back to the screen under the top one. A ctx given here becomes that screen's context
	/// (a list screen returning its choice). The bottom screen is never popped.
	/// </summary>
	public void Pop(Dictionary<string, object> ctx = null)
	{
		if (m_screen_stack.Count < 2) return;

		ScreenItem old_si = PopItem();
		ScreenItem new_si = Peek();

		if (ctx != null)
		{
			new_si.ctx = ctx;
		}

		if (old_si.is_hover)
		{
			// The screen under a hover panel was never hidden; only the hover panel goes.
			old_si.RemoveWithEffect(true);
			return;
		}

		GoScreenManager.Inst.StartCoSwap(old_si, new_si);
		new_si.Load();
	}

	/// <summary>
	/// Pops down to the nearest screen named pnl_name and returns it. Every pnl_main_* name stands
	/// for the one main screen (they share the pnl_main_slide prefab). With no such screen on the
	/// stack the top screen is replaced by it.
	/// </summary>
	public ScreenItem PopUntil(string pnl_name, Dictionary<string, object> ctx = null)
	{
		int idx = m_screen_stack.FindLastIndex(si => IsSameScreen(si.pnl_name, pnl_name));

		if (idx < 0)
		{
			Replace(pnl_name, ctx);
			return Peek();
		}

		ScreenItem target_si = m_screen_stack[idx];
		if (ctx != null)
		{
			target_si.ctx = ctx;
		}

		if (idx == m_screen_stack.Count - 1)
		{
			return target_si;
		}

		ScreenItem old_si = PopItem();
		// The screens between the top and the target leave without being shown.
		while (m_screen_stack.Count > idx + 1)
		{
			ScreenItem mid_si = PopItem();
			mid_si.RemoveWithEffect(true);
		}

		GoScreenManager.Inst.StartCoSwap(old_si, target_si);
		target_si.Load();

		return target_si;
	}
	#endregion

	#region peek
	/// <summary>
	/// The top screen, or null when the stack is empty.
	/// </summary>
	public ScreenItem Peek()
	{
		if (m_screen_stack.Count == 0) return null;

		return m_screen_stack[m_screen_stack.Count - 1];
	}

	public GameObject PeekGobj()
	{
		ScreenItem si = Peek();

		return (si == null) ? null : si.pnl_main;
	}

	public Dictionary<string, object> PeekCTX()
	{
		ScreenItem si = Peek();

		return (si == null) ? null : si.ctx;
	}

	/// <summary>
	/// Sets the top screen's context, before a push whose screen will hand it back with Pop.
	/// </summary>
	public void SetCTX(Dictionary<string, object> ctx)
	{
		ScreenItem si = Peek();
		if (si == null) return;

		si.ctx = ctx;
	}

	/// <summary>
	/// The T on the top screen's panel root, or null when the panel has none (nothing is added).
	/// </summary>
	public T PeekComp<T>() where T : Component
	{
		GameObject pnl = PeekGobj();
		if (pnl == null) return null;

		foreach (T comp in pnl.GetComponentsInChildren<T>(true))
		{
			if (comp.gameObject == pnl) return comp;
		}

		return null;
	}
	#endregion

	#region private method
	ScreenItem PushItem(string pnl_name, Dictionary<string, object> ctx)
	{
		ScreenItem si = new ScreenItem(pnl_name, ctx);
		m_screen_stack.Add(si);

		return si;
	}

	/// <summary>
	/// Takes the top screen off the stack and marks it for destruction; null when empty.
	/// </summary>
	ScreenItem PopItem()
	{
		ScreenItem si = Peek();
		if (si == null) return null;

		m_screen_stack.RemoveAt(m_screen_stack.Count - 1);
		si.is_dropped = true;

		if (si.is_hover)
		{
			ScreenItem.DownNotiNInfo();
		}

		return si;
	}

	static bool IsSameScreen(string a, string b)
	{
		if (a == b) return true;

		return GoScreenManager.IsMainPnl(a) && GoScreenManager.IsMainPnl(b);
	}
	#endregion
}
