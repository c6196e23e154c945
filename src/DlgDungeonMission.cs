using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Content of the dungeon mission dialog: the mission of the current dungeon, its rewards and
/// whether it is cleared. It sits beside the dialog's DlgComp; a tap closes the dialog.
/// </summary>
public class DlgDungeonMission : MonoBehaviour {
	public void UpdateDungeonMission(DUNGEON.Dungeon dungeon) {
		if (dungeon == null) return;

		DATA_DB.DT table = GetMissionTable (dungeon.mission.colum);
		int mission_id = dungeon.mission.id;

		// The description is a format string over the mission's three arguments.
		int desc_id = App.db.Get<int> (table, DATA_DB.DUNGEON_MISSION.mission_desc, mission_id);
		string desc = App.db.GetLocale (LOCALE_DB.LT.MISSION_LOCALE, desc_id);
		List<object> row = App.db.GetRow (table, mission_id);
		object[] args = new object[3];
		if (row != null) {
			args[0] = row.Get<object> (DATA_DB.DUNGEON_MISSION.args0);
			args[1] = row.Get<object> (DATA_DB.DUNGEON_MISSION.args1);
			args[2] = row.Get<object> (DATA_DB.DUNGEON_MISSION.args2);
		}

		this.FGetComp<UILabel> ("lbl_mission").SetText (string.Format (desc, args));

		int coin = App.db.Get<int> (table, DATA_DB.DUNGEON_MISSION.reward_coin, mission_id);
		int eventcoin = App.db.Get<int> (table, DATA_DB.DUNGEON_MISSION.reward_eventcoin, mission_id);
		int card_id = App.db.Get<int> (table, DATA_DB.DUNGEON_MISSION.reward_getcard, mission_id);

		this.FGetComp<UILabel> ("grp_reward/lbl_coin").SetText (coin);
		this.FGetComp<UILabel> ("grp_reward/lbl_eventcoin").SetText (eventcoin);

		UISprite dspr_card = this.FGetComp<UISprite> ("grp_reward/dspr_card");
		if (card_id != 0) {
			dspr_card.ChangeCardSpriteAtlas (card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			this.FGetComp<UILabel> ("grp_reward/lbl_card_name").SetText (App.fn.GetCardName (card_id));
		} else {
			dspr_card.SetActiveR (false);
		}

		Dictionary<string, object> item = App.db.Get<Dictionary<string, object>> (table, DATA_DB.DUNGEON_MISSION.reward_item, mission_id);
		if (item != null && item.Count > 0) {
			App.fn.UpdateItemInfo (item,
				this.FGetComp<UISprite> ("grp_reward/dspr_item"),
				this.FGetComp<UILabel> ("grp_reward/lbl_item_name"),
				this.FGetComp<UILabel> ("grp_reward/lbl_item_cnt"));
		} else {
			this.FGetComp<UISprite> ("grp_reward/dspr_item").SetActiveR (false);
		}

		this.FGetComp<UISprite> ("dspr_icon_clear").SetActiveR (dungeon.mission.is_clear);
	}

	/// <summary>
	/// The mission group is the digit that ends the dungeon's group string.
	/// </summary>
	private static DATA_DB.DT GetMissionTable(int colum) {
		int group = Mathf.Clamp (colum, 1, 6);

		return (DATA_DB.DT)((int)DATA_DB.DT.DUNGEON_MISSION_1 + group - 1);
	}

	private void OnClick() {
		DlgComp top = App.mdm.Peek ();

		// Only the top dialog closes, so a second tap while it closes leaves the others alone.
		if (top != null && top.gameObject == gameObject) {
			App.mdm.Pop ();
		}
	}
}
