using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Before a dungeon boss battle: fight alone, with the friends' support cards, or with the hired
/// mercenaries (both for friend points). The choice is sent as the support request; the buttons
/// stay locked until its reply, which starts the battle or unlocks them again on failure.
/// </summary>
public class DlgPnlBossBattleEvt : DlgComp {
	private EUIImageButton	btn_non;
	private EUIImageButton	btn_support;
	private EUIImageButton	btn_mercenary;

	private int				support_cost;
	private int				mercenary_cost;

	void Awake() {
		this.btn_non = this.btn_non.AddEvent (this, "btn_non", "OnBtnNon");
		this.btn_support = this.btn_support.AddEvent (this, "btn_support", "OnBtnSupport");
		this.btn_mercenary = this.btn_mercenary.AddEvent (this, "btn_mercenary", "OnBtnMercenary");

		this.support_cost = App.db.Get<int> (DATA_DB.DT.FP_COST, DATA_DB.FP_COST.cost, (int)Def.FP_COST_TYPE.RAID_BOSS_COST);
		this.mercenary_cost = App.db.Get<int> (DATA_DB.DT.FP_COST, DATA_DB.FP_COST.cost, (int)Def.FP_COST_TYPE.MERCANARY_REQ);

		this.FGetComp<UILabel> ("btn_support/lbl_price").SetText (this.support_cost);
		this.FGetComp<UILabel> ("btn_mercenary/lbl_price").SetText (this.mercenary_cost);
		this.FGetComp<UILabel> ("lbl_fp").SetText (App.my.asset_info.Get_fp ());

		ScDungeon sc_dungeon = App.sm.PeekComp<ScDungeon> ();
		if (sc_dungeon != null) {
			// Without candidates there is nothing to call.
			this.btn_support.isEnabled = sc_dungeon.supporter_list.Count > 0;
			this.btn_mercenary.isEnabled = sc_dungeon.mercenary_list.Count > 0;
		}
	}

	/// <summary>
	/// Locks the buttons while a request is out; the failed reply unlocks them.
	/// </summary>
	public void SetButtonLocked(bool is_locked) {
		this.btn_non.isEnabled = !is_locked;

		ScDungeon sc_dungeon = App.sm.PeekComp<ScDungeon> ();
		this.btn_support.isEnabled = !is_locked && (sc_dungeon == null || sc_dungeon.supporter_list.Count > 0);
		this.btn_mercenary.isEnabled = !is_locked && (sc_dungeon == null || sc_dungeon.mercenary_list.Count > 0);
	}

	private void OnBtnNon() {
		this.SetButtonLocked (true);
		App.lp.ReqSelectSupport ("non", new List<int> (), 0);
	}

	private void OnBtnSupport() {
		this.Select ("support", App.sm.PeekComp<ScDungeon> ().supporter_list, this.support_cost);
	}

	private void OnBtnMercenary() {
		this.Select ("mercenary", App.sm.PeekComp<ScDungeon> ().mercenary_list, this.mercenary_cost);
	}

	private void Select(string type, List<Mercenary> candidates, int cost) {
		if (App.my.asset_info.Get_fp () < cost) {
			App.fn.SetDlg_NotEnoughFP ();
			return;
		}

		List<int> ids = candidates.ConvertAll<int> (m => m.id);

		this.SetButtonLocked (true);
		App.lp.ReqSelectSupport (type, ids, cost);
	}
}
