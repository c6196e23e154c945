using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The boss raid season reward, shown when all pieces are collected: the reward card and the
/// coin, cash, event coin and item of the season's WR_BOSS_SEASON_REWARD row. A tap closes it.
/// </summary>
public class DlgReward : DlgComp {
	public void Init(int raid_season_id) {
		// The card cell is {"card": [..., card id]}, the same form the piece collection reads.
		Dictionary<string, object> card_info = App.db.Get<Dictionary<string, object>> (DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.wr_reward_card, raid_season_id);
		GameObject dlg_card_front = this.GetGobj ("dlg_card_front");

		if (card_info != null && card_info.ContainsKey ("card")) {
			List<object> card = card_info["card"] as List<object>;
			Card reward_card = new Card (card.Get<int> (1));

			this.FGetComp<GoCard> ("dlg_card_front").SetCard (reward_card, Def.SPRITE_SUBSET._card, 0);
			this.FGetComp<UILabel> ("lbl_card_name").SetText (reward_card.Name);
		} else if (dlg_card_front != null) {
			dlg_card_front.SetActiveR (false);
		}

		this.FGetComp<UILabel> ("grp_reward/lbl_coin").SetText (App.db.Get<int> (DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.wr_reward_coin, raid_season_id));
		this.FGetComp<UILabel> ("grp_reward/lbl_cash").SetText (App.db.Get<int> (DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.wr_reward_cash, raid_season_id));
		this.FGetComp<UILabel> ("grp_reward/lbl_eventcoin").SetText (App.db.Get<int> (DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.wr_reward_eventcoin, raid_season_id));

		// The item cell is an item key with its count, like the other reward tables.
		Dictionary<string, object> reward_item = App.db.Get<Dictionary<string, object>> (DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.wr_reward_item, raid_season_id);
		GameObject grp_item = this.GetGobj ("grp_reward/grp_item");

		if (reward_item != null && reward_item.Count > 0) {
			App.fn.UpdateItemInfo (reward_item,
				this.FGetComp<UISprite> ("grp_reward/grp_item/dspr_item"),
				this.FGetComp<UILabel> ("grp_reward/grp_item/lbl_item_name"),
				this.FGetComp<UILabel> ("grp_reward/grp_item/lbl_item_cnt"));
		} else if (grp_item != null) {
			grp_item.SetActiveR (false);
		}
	}

	private void OnClick() {
		this.PopIfTop ();
	}
}
