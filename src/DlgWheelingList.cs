using UnityEngine;
using System;

/// <summary>
/// Sort wheel of the own-card list: one row per sort option under "grp_wheel", turned so that the
/// chosen option sits in the middle. Up/down or a tap on a row turns it; OK sorts the list with the
/// chosen option and closes the dialog.
/// </summary>
public class DlgWheelingList : DlgComp {
	/// <summary>
	/// Distance between two rows of the wheel.
	/// </summary>
	private const float ITEM_HEIGHT = 60f;

	private GameObject		grp_wheel;
	private UILabel			lbl_selected;
	private EUIImageButton	btn_up;
	private EUIImageButton	btn_down;
	private EUIImageButton	btn_ok;
	private EUIImageButton	btn_cancel;

	private int				cur_option;

	void Awake() {
		this.InitComponent ();
	}

	private void InitComponent() {
		this.grp_wheel = this.GetGobj ("grp_wheel");
		this.lbl_selected = this.FGetComp<UILabel> ("lbl_selected");

		this.btn_up = this.btn_up.AddEvent (this, "btn_up", "OnBtnUp");
		this.btn_down = this.btn_down.AddEvent (this, "btn_down", "OnBtnDown");
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");

		for (int i = 0; i < this.GetOptionCount (); i++) {
			string path = "grp_wheel/itm_" + i;
			this.FGetComp<UILabel> (path + "/lbl_name").SetText (this.GetOptionName (i));
			this.FGetComp<UIButtonMessage> (path).AddEvent (this.gameObject, "OnItm");
		}

		this.Move (0);
	}

	/// <summary>
	/// Turns the wheel to option; values outside the options wrap around.
	/// </summary>
	public void Move(int option) {
		int cnt = this.GetOptionCount ();
		this.cur_option = ((option % cnt) + cnt) % cnt;

		// Row i sits at -i * ITEM_HEIGHT, so raising the wheel by that much centres it.
		Vector3 pos = this.grp_wheel.transform.localPosition;
		pos.y = this.cur_option * ITEM_HEIGHT;
		this.grp_wheel.transform.localPosition = pos;

		for (int i = 0; i < cnt; i++) {
			Transform itm = this.grp_wheel.transform.FindChild ("itm_" + i);
			if (itm == null) continue;

			Vector3 itm_pos = itm.localPosition;
			itm_pos.y = -i * ITEM_HEIGHT;
			itm.localPosition = itm_pos;
		}

		this.lbl_selected.SetText (this.GetOptionName (this.cur_option));
	}

	#region options
	protected virtual int GetOptionCount() {
		return Enum.GetValues (typeof(Def.OWN_CARD_LIST_SORT_OPT)).Length;
	}

	protected virtual string GetOptionName(int option) {
		return App.fn.GetSortOptLocale ((Def.OWN_CARD_LIST_SORT_OPT)option);
	}

	/// <summary>
	/// Sorts the list under the dialog; the list saves the option for the next time.
	/// </summary>
	protected virtual void ApplyOption(int option) {
		ScPnlOwnCardList sc = App.sm.PeekComp<ScPnlOwnCardList> ();
		if (sc != null) {
			sc.SortOwnCardList ((Def.OWN_CARD_LIST_SORT_OPT)option, true);
		}
	}
	#endregion

	#region buttons
	private void OnItm(GameObject obj) {
		// Rows are named "itm_" and their option, e.g. "itm_3".
		int option;
		if (int.TryParse (obj.name.Replace ("itm_", string.Empty), out option)) {
			this.Move (option);
		}
	}

	private void OnBtnUp() {
		this.Move (this.cur_option - 1);
	}

	private void OnBtnDown() {
		this.Move (this.cur_option + 1);
	}

	private void OnBtnOk() {
		int option = this.cur_option;

		this.PopIfTop ();
		this.ApplyOption (option);
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
	#endregion
}
