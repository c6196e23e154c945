using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An arena reward tab: one row per table entry with the range it needs and what it pays (coins,
/// card, item, friend points, event coins). The tab gives its row prefab, its table and its range
/// label to Init from its Awake.
/// </summary>
public class GoPnlArenaReward : MonoBehaviour
{
	// [fn] () -> the table rows by id
	public delegate List<Pair<int, List<object>>> TableFn();

	private NScrollList scroll_lst;
	private TableFn get_table;
	private string lbl_range_path;

	protected void Init(string itm_prefab, TableFn get_table, string lbl_range_path)
	{
		this.get_table = get_table;
		this.lbl_range_path = lbl_range_path;

		scroll_lst = this.FGetComp<NScrollList>("pnl_scroll_list");
		scroll_lst.Init(App.prefab.LoadPrefab(itm_prefab), 1, false);
	}

	private void Start()
	{
		UpdateScrollList();
	}

	private void UpdateScrollList()
	{
		scroll_lst.Clear();

		// ARENA_RANK_REWARD and ARENA_CLASS_REWARD list the same columns in the same order.
		foreach (Pair<int, List<object>> pair in get_table()) {
			List<object> row = pair.v;
			GameObject itm = scroll_lst.Add();

			SetText(itm, lbl_range_path, ItmRaidReward.FormatRange(row.Get<object>(DATA_DB.ARENA_RANK_REWARD.arena_rank_range)));
			SetAmount(itm, "grp_coin", row.Get<int>(DATA_DB.ARENA_RANK_REWARD.arena_rank_reward_coin));
			SetAmount(itm, "grp_fp", row.Get<int>(DATA_DB.ARENA_RANK_REWARD.arena_rank_reward_fp));
			SetAmount(itm, "grp_eventcoin", row.Get<int>(DATA_DB.ARENA_RANK_REWARD.arena_rank_reward_eventcoin));
			SetCard(itm, row.Get<int>(DATA_DB.ARENA_RANK_REWARD.arena_rank_reward_card));
			SetItem(itm, row.Get<object>(DATA_DB.ARENA_RANK_REWARD.arena_rank_reward_item) as Dictionary<string, object>);
		}

		scroll_lst.MoveFront();
	}

	private void SetText(GameObject itm, string path, string text)
	{
		UILabel lbl = itm.FGetComp<UILabel>(path);
		if (lbl != null) lbl.SetText(text);
	}

	/// <summary>
	/// A reward group is shown only when it pays something.
	/// </summary>
	private void SetAmount(GameObject itm, string grp_path, int amount)
	{
		GameObject grp = itm.GetGobj(grp_path);
		if (grp == null) return;

		grp.SetActiveR(amount != 0);
		SetText(itm, grp_path + "/lbl_amount", "x" + amount);
	}

	private void SetCard(GameObject itm, int card_id)
	{
		GameObject grp = itm.GetGobj("grp_card");
		if (grp == null) return;

		grp.SetActiveR(card_id != 0);
		if (card_id == 0) return;

		SetText(itm, "grp_card/lbl_card_name", App.fn.GetCardName(card_id));
		UISprite dspr = itm.FGetComp<UISprite>("grp_card/dspr_card_thumbnail");
		if (dspr != null) AppTools.ChangeCardSpriteAtlas(dspr, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
	}

	private void SetItem(GameObject itm, Dictionary<string, object> reward_item)
	{
		GameObject grp = itm.GetGobj("grp_item");
		if (grp == null) return;

		bool has_item = reward_item != null && reward_item.Count > 0;
		grp.SetActiveR(has_item);
		if (!has_item) return;

		App.fn.UpdateItemInfo(reward_item,
			itm.FGetComp<UISprite>("grp_item/dspr_item_thumbnail"),
			itm.FGetComp<UILabel>("grp_item/lbl_item_name"),
			itm.FGetComp<UILabel>("grp_item/lbl_item_cnt"));
	}
}
