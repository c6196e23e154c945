using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One screen on the App.sm stack: the panel name, the component the screen was pushed with, its
/// context and the panel object. The panel is built off screen at z -500000 and moved to the
/// origin by Show; a panel unloaded while the screen waits under others is built again when the
/// screen comes back, so its components read the context anew.
/// </summary>
public class ScreenItem
{
	public delegate void VoidFn();

	#region field variable
	/// <summary>
	/// The shared info bar and notice bar shown over the screens after login. The first main screen
	/// creates them; a movie destroys them, and the next screen shown creates them again. The title
	/// (signed out) destroys them until the next login.
	/// </summary>
	public static GameObject pnl_info = null;
	public static GameObject pnl_noti = null;
	static bool is_logged_in = false;

	static readonly Vector3 OUTER_POS = new Vector3(0f, 0f, -500000f);

	/// <summary>
	/// z of the bars while a hover panel (the cash shop) is open, in front of the hover panel.
	/// </summary>
	const float NOTI_INFO_UP_Z = -160f;

	public string pnl_name = string.Empty;

	/// <summary>
	/// Type name of the component added when the panel is built; empty when the prefab carries its
	/// own.
	/// </summary>
	public string comp_name = string.Empty;

	public GameObject pnl_main = null;

	public Dictionary<string, object> ctx = null;

	/// <summary>
	/// A hover panel opens over the current screen without hiding it.
	/// </summary>
	public bool is_hover = false;

	/// <summary>
	/// Runs once, the next time the screen is shown.
	/// </summary>
	public VoidFn on_load_fn = null;

	/// <summary>
	/// Set when the screen has left the stack: its panel is destroyed when it is removed, whether
	/// or not the swap asks for an unload.
	/// </summary>
	public bool is_dropped = false;
	#endregion

	public ScreenItem(string pnl_name, Dictionary<string, object> ctx)
	{
		this.pnl_name = pnl_name;
		this.ctx = ctx;
	}

	#region public method
	/// <summary>
	/// Builds the panel off screen if it is not there (first push, or unloaded while under other
	/// screens) and adds the screen's component.
	/// </summary>
	public void Load()
	{
		if (pnl_main != null) return;

		string prefab_path = "Prefabs/Panels/" + (GoScreenManager.IsMainPnl(pnl_name) ? "pnl_main_slide" : pnl_name);
		pnl_main = Object.Instantiate(Resources.Load(prefab_path, typeof(GameObject)), OUTER_POS, Quaternion.identity) as GameObject;

		if (comp_name != string.Empty)
		{
			pnl_main.FGetComp(comp_name);
		}
	}

	/// <summary>
	/// Brings the panel from its off-screen spawn to the origin and shows it, then runs on_load_fn
	/// once.
	/// </summary>
	public void Show()
	{
		// A swap that ends after a later change (two pushes in a row) does not show a screen that
		// has left the stack or is covered by a newer one.
		if (is_dropped)
		{
			RemoveWithEffect(true);
			return;
		}
		if (!is_hover && App.sm.Peek() != this) return;

		Load();

		pnl_main.SetActive(true);
		pnl_main.transform.localPosition = Vector3.zero;

		if (pnl_name == "pnl_title")
		{
			// Signed out: the title stands without the bars, as at a first start, until the next login.
			is_logged_in = false;
			if (pnl_info != null) Object.Destroy(pnl_info);
			if (pnl_noti != null) Object.Destroy(pnl_noti);
		}
		else if (is_logged_in || GoScreenManager.IsMainPnl(pnl_name))
		{
			CreateNotiNInfo();
		}

		if (on_load_fn != null)
		{
			VoidFn fn = on_load_fn;
			on_load_fn = null;
			fn();
		}
	}

	/// <summary>
	/// unload destroys the panel (it is built again if the screen comes back); otherwise the panel
	/// is only hidden. A screen that has left the stack is always destroyed.
	/// </summary>
	public void RemoveWithEffect(bool unload)
	{
		if (pnl_main == null) return;

		if (unload || is_dropped)
		{
			Object.Destroy(pnl_main);
			pnl_main = null;
		}
		else
		{
			pnl_main.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the panel by moving it back off screen (a movie plays over it), or shows it at the
	/// origin again; its scripts keep running either way.
	/// </summary>
	public void SetVisible(bool is_visible)
	{
		if (pnl_main == null) return;

		pnl_main.transform.localPosition = is_visible ? Vector3.zero : OUTER_POS;
	}

	/// <summary>
	/// Brings the info and notice bars in front of a hover panel.
	/// </summary>
	public static void UpNotiNInfo()
	{
		SetNotiNInfoZ(NOTI_INFO_UP_Z);
	}

	/// <summary>
	/// Puts the bars back at their own depth once the hover panel has gone.
	/// </summary>
	public static void DownNotiNInfo()
	{
		SetNotiNInfoZ(0f);
	}
	#endregion

	#region private method
	static void CreateNotiNInfo()
	{
		is_logged_in = true;
		if (pnl_info == null)
		{
			pnl_info = App.prefab.InstantiatePrefab("Panels/pnl_info");
			pnl_info.FGetComp<ScPnlInfo>();
		}

		if (pnl_noti == null)
		{
			pnl_noti = App.prefab.InstantiatePrefab("Panels/pnl_noti");
			pnl_noti.FGetComp<GoPnlNoti>();
		}
	}

	static void SetNotiNInfoZ(float z)
	{
		foreach (GameObject go in new GameObject[] { pnl_info, pnl_noti })
		{
			if (go == null) continue;

			Vector3 pos = go.transform.localPosition;
			pos.z = z;
			go.transform.localPosition = pos;
		}
	}
	#endregion
}
