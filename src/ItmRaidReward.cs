using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of a raid reward table: the range, the reward card with its count, an extra item and
/// event coins. card stays null when the row gives no card. The three raid reward tables
/// (RAID_RANK_REWARD, RAID_SEASONRANK_REWARD, RAID_DAMAGE_REWARD) list the same columns in the
/// same order, so one row reads them all.
/// </summary>
public class ItmRaidReward : NScrollItem
{
	[System.NonSerialized]
	public Card card;

	private UILabel lbl_range;
	private UILabel lbl_card_name;
	private UILabel lbl_card_cnt;
	private UISprite dspr_card_thumbnail;
	private UILabel lbl_item_name;
	private UILabel lbl_item_cnt;
	private UISprite dspr_item_thumbnail;
	private UILabel lbl_eventcoin;
	private UISprite spr_selected;

	void Awake()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		lbl_range = this.FGetComp<UILabel>("lbl_range");
		lbl_card_name = this.FGetComp<UILabel>("grp_card/lbl_card_name");
		lbl_card_cnt = this.FGetComp<UILabel>("grp_card/lbl_card_cnt");
		dspr_card_thumbnail = this.FGetComp<UISprite>("grp_card/dspr_card_thumbnail");
		lbl_item_name = this.FGetComp<UILabel>("grp_item/lbl_item_name");
		lbl_item_cnt = this.FGetComp<UILabel>("grp_item/lbl_item_cnt");
		dspr_item_thumbnail = this.FGetComp<UISprite>("grp_item/dspr_item_thumbnail");
		lbl_eventcoin = this.FGetComp<UILabel>("grp_eventcoin/lbl_eventcoin");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void UpdateData(List<object> row)
	{
		lbl_range.SetText(FormatRange(row.Get<object>(DATA_DB.RAID_RANK_REWARD.range)));

		// A card id of 0 means the row rewards no card; its detail dialog then stays closed.
		int card_id = row.Get<int>(DATA_DB.RAID_RANK_REWARD.reward_card);
		int card_cnt = row.Get<int>(DATA_DB.RAID_RANK_REWARD.card_cnt);
		card = (card_id != 0) ? new Card(card_id) : null;

		SetGroupActive("grp_card", card != null);
		if (card != null) {
			lbl_card_name.SetText(card.Name);
			lbl_card_cnt.SetText("x" + card_cnt);
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		}

		Dictionary<string, object> reward_item = row.Get<object>(DATA_DB.RAID_RANK_REWARD.reward_item) as Dictionary<string, object>;
		bool has_item = reward_item != null && reward_item.Count > 0;
		SetGroupActive("grp_item", has_item);
		if (has_item) {
			App.fn.UpdateItemInfo(reward_item, dspr_item_thumbnail, lbl_item_name, lbl_item_cnt);
		}

		int eventcoin = row.Get<int>(DATA_DB.RAID_RANK_REWARD.eventcoin);
		SetGroupActive("grp_eventcoin", eventcoin != 0);
		lbl_eventcoin.SetText("x" + eventcoin);
	}

	/// <summary>
	/// A range cell of a reward table is either a [from, to] pair or a ready-made text; a pair with
	/// equal ends shows one number, e.g. [4, 10] reads "4~10" and [1, 1] reads "1".
	/// </summary>
	public static string FormatRange(object range)
	{
		List<object> pair = range as List<object>;
		if (pair != null) {
			if (pair.Count == 0) return string.Empty;
			string from = System.Convert.ToString(pair[0]);
			string to = System.Convert.ToString(pair[pair.Count - 1]);
			return (from == to) ? from : from + "~" + to;
		}
		return (range == null) ? string.Empty : range.ToString();
	}

	private void SetGroupActive(string path, bool is_active)
	{
		GameObject grp = this.GetGobj(path);
		if (grp != null) grp.SetActiveR(is_active);
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
}
