using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Dungeon entry dialog: the dungeon's name, level, length and clear count, and its rewards for
/// the 1st, 5th and 10th clear (CLEAR_CNT_REWARD), those already earned marked. The enter button
/// closes it and hands the dungeon row to the entry callback.
/// </summary>
public class DlgDungeonRewardInfo : DlgComp {
	public delegate void Fn_factor(object obj);

	/// <summary>
	/// The clear counts that carry a reward, in CLEAR_CNT_REWARD column order.
	/// </summary>
	private static readonly int[] REWARD_CLEAR_CNTS = { 1, 5, 10 };

	private EUIImageButton	btn_ok;
	private EUIImageButton	btn_cancel;

	private Fn_factor		enter_fn;
	private object			enter_obj;

	void Awake() {
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");
	}

	/// <summary>
	/// fn(obj) runs when the player chooses to enter.
	/// </summary>
	public void AddEvent(Fn_factor fn, object obj) {
		this.enter_fn = fn;
		this.enter_obj = obj;
	}

	public void UpdateData(ItmDungeon itm) {
		int name_id = App.db.Get<int> (DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.dungeon_name, itm.id);

		this.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_name").SetText (App.db.GetLocale (LOCALE_DB.LT.DUNGEON_NAME_LOCALE, name_id));
		this.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_level").SetText ("Lv." + itm.lvl);
		// As on the list, lengths of 100 or more are not told.
		this.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_cell").SetText (itm.length < 100 ? itm.length.ToString () : "???");
		this.FGetComp<UILabel> ("grp_dungeon_info/lbl_clear_cnt").SetText (itm.clear_count);

		List<object> row = this.FindRewardRow (itm.id);

		for (int i = 0; i < REWARD_CLEAR_CNTS.Length; i++) {
			this.UpdateReward (i, row, itm.clear_count);
		}
	}

	private List<object> FindRewardRow(int dungeon_id) {
		Dictionary<string, object> table = App.db.GetTable (DATA_DB.DT.CLEAR_CNT_REWARD);
		if (table == null) return null;

		foreach (KeyValuePair<string, object> pair in table) {
			List<object> data = pair.Value as List<object>;

			if (data != null && data.Get<int> (DATA_DB.CLEAR_CNT_REWARD.dungeon_id) == dungeon_id) {
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// Slot idx shows the reward of the idx-th clear count: its coin, card and item, each hidden
	/// when the table gives none.
	/// </summary>
	private void UpdateReward(int idx, List<object> row, int clear_count) {
		int clear_cnt = REWARD_CLEAR_CNTS[idx];
		string path = "grp_reward_" + clear_cnt + "/";

		GameObject grp_reward = this.GetGobj ("grp_reward_" + clear_cnt);
		if (row == null) {
			if (grp_reward != null) grp_reward.SetActiveR (false);
			return;
		}

		// Each clear count has a coin, card, item triple of columns.
		int col = (int)DATA_DB.CLEAR_CNT_REWARD.reward_coin_1 + idx * 3;

		// Cells are read as they come; a missing or non-numeric one counts as none.
		object coin = row.Get<object> (col);
		this.FGetComp<UILabel> (path + "lbl_coin").SetText ((coin is int) ? (int)coin : 0);

		object card = row.Get<object> (col + 1);
		int card_id = (card is int) ? (int)card : 0;
		UISprite dspr_card = this.FGetComp<UISprite> (path + "dspr_card");
		if (card_id != 0) {
			dspr_card.ChangeCardSpriteAtlas (card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			this.FGetComp<UILabel> (path + "lbl_card_name").SetText (App.fn.GetCardName (card_id));
		} else {
			dspr_card.SetActiveR (false);
		}

		Dictionary<string, object> item = row.Get<object> (col + 2) as Dictionary<string, object>;
		if (item != null && item.Count > 0) {
			App.fn.UpdateItemInfo (item,
				this.FGetComp<UISprite> (path + "dspr_item"),
				this.FGetComp<UILabel> (path + "lbl_item_name"),
				this.FGetComp<UILabel> (path + "lbl_item_cnt"));
		} else {
			this.FGetComp<UISprite> (path + "dspr_item").SetActiveR (false);
		}

		// Rewards already earned carry the clear mark.
		this.FGetComp<UISprite> (path + "dspr_icon_clear").SetActiveR (clear_count >= clear_cnt);
	}

	private void OnBtnOk() {
		Fn_factor fn = this.enter_fn;
		object obj = this.enter_obj;

		// Closed first, so whatever the entry shows (a notice, the energy dialog) is not under it.
		this.PopIfTop ();

		if (fn != null) {
			fn (obj);
		}
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
}
