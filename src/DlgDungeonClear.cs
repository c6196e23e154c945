using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Content of the first-clear dialog of a dungeon: the dungeon's name and the first-clear rewards
/// of the last result (App.my.dungeon.clear_reward, one item key and count or "card" entry each).
/// It sits beside the dialog's DlgComp; a tap closes the dialog, which then sends its end event.
/// </summary>
public class DlgDungeonClear : MonoBehaviour {
	void Awake() {
		DUNGEON.Dungeon dungeon = App.my.dungeon;
		if (dungeon == null) return;

		int name_id = App.db.Get<int> (DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.dungeon_name, dungeon.dungeon_id);
		this.FGetComp<UILabel> ("lbl_dungeon_name").SetText (App.db.GetLocale (LOCALE_DB.LT.DUNGEON_NAME_LOCALE, name_id));

		List<object> rewards = dungeon.clear_reward;
		if (rewards == null) return;

		int slot = 0;
		foreach (object reward in rewards) {
			Dictionary<string, object> info = reward as Dictionary<string, object>;
			if (info == null || info.Count == 0) continue;

			slot++;
			string path = "grp_reward_" + slot + "/";
			App.fn.UpdateItemInfo (info,
				this.FGetComp<UISprite> (path + "dspr_item"),
				this.FGetComp<UILabel> (path + "lbl_item_name"),
				this.FGetComp<UILabel> (path + "lbl_item_cnt"));
		}
	}

	private void OnClick() {
		DlgComp top = App.mdm.Peek ();

		// Only the top dialog closes, so a second tap while it closes leaves the others alone.
		if (top != null && top.gameObject == gameObject) {
			App.mdm.Pop ();
		}
	}
}
