using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// After a lost battle: the players who may be challenged to a revenge battle, one GoItmRevenge
/// row each. Picking one whose cooldown is over asks for confirmation and then sends the revenge
/// request for its friend point cost.
/// </summary>
public class DlgBattleRevenge : DlgComp {
	private GameObject		grid;
	private EUIImageButton	btn_cancel;
	private GoItmRevenge	selected_itm;

	void Awake() {
		this.grid = this.GetGobj ("grp_grid/drag_pnl/grid");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");
	}

	/// <summary>
	/// One row per entry of the reply's revenge list, named by its place (itm_revenge_0, ...) as a
	/// scroll list names its rows.
	/// </summary>
	public void AddItem(List<object> revengelist) {
		if (revengelist == null) return;

		foreach (object entry in revengelist) {
			List<object> item = entry as List<object>;
			if (item == null) continue;

			GameObject row = App.prefab.InstantiatePrefab ("ScrollList/itm_revenge");
			row.name = "itm_revenge_" + this.grid.transform.childCount;
			this.grid.AddChild (row);

			row.FGetComp<GoItmRevenge> ().UpdateItem (item);
			row.FGetComp<UIButtonMessage> ().AddEvent (this.gameObject, "OnSelectItem");
		}

		this.grid.FGetComp<UIGrid> ().Reposition ();
	}

	private void OnSelectItem(GameObject row) {
		GoItmRevenge itm = row.GetComponent<GoItmRevenge> ();

		// A player challenged within the last 30 minutes cannot be chosen yet.
		if (itm == null || itm.IsCoolDown ()) return;

		this.selected_itm = itm;
		App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CONFIRM_BUY), this.OnRevenge);
	}

	private void OnRevenge() {
		// Closes the question first.
		App.mdm.Pop ();

		if (App.my.asset_info.Get_fp () < this.selected_itm.m_cost) {
			App.fn.SetDlg_NotEnoughFP ();
			return;
		}

		// The revenge cell comes back in the reply and its battle replaces this dialog.
		this.PopIfTop ();
		App.lp.ReqSelectRevenge (this.selected_itm.m_user_id, this.selected_itm.m_cost);
	}

	/// <summary>
	/// Nobody asked: the server is told the lost battle's result stands.
	/// </summary>
	private void OnBtnCancel() {
		this.PopIfTop ();
		App.lp.ReqRevengeCancel ();
	}
}
