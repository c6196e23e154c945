using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Detail panel of the multi-select layouts (merge, sell, upgrade points): the focused card with
/// what it is worth in the current layout, and the running totals of the selected cards.
/// </summary>
public class GoOwnCardListSub2 : MonoBehaviour
{
	private const int MAX_SELECT_CNT = 30;

	private UILabel lbl_card_value;
	private UILabel lbl_card_cost;
	private UILabel lbl_sel_card_now;
	private UILabel lbl_sel_card_total;
	private UILabel lbl_total_value;
	private UILabel lbl_total_cost;

	void Awake()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		lbl_card_value = this.FGetComp<UILabel>("grp_card_info/lbl_card_value");
		lbl_card_cost = this.FGetComp<UILabel>("grp_card_info/lbl_card_cost");
		lbl_sel_card_now = this.FGetComp<UILabel>("grp_total/lbl_sel_card_now");
		lbl_sel_card_total = this.FGetComp<UILabel>("grp_total/lbl_sel_card_total");
		lbl_total_value = this.FGetComp<UILabel>("grp_total/lbl_total_value");
		lbl_total_cost = this.FGetComp<UILabel>("grp_total/lbl_total_cost");

		lbl_sel_card_total.SetText("/" + MAX_SELECT_CNT);
	}

	public void SetCard(Card card, ScPnlOwnCardList.LAYOUT layout)
	{
		if (card == null) return;

		if (lbl_card_value == null) InitComponent();

		this.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._card, 0);

		lbl_card_value.SetText(GetValue(card, layout));
		lbl_card_cost.SetText(GetCost(card, layout));
	}

	/// <summary>
	/// Totals over the selected cards; an empty list shows zeros.
	/// </summary>
	public void UpdateCost(List<Card> selected, ScPnlOwnCardList.LAYOUT layout)
	{
		if (lbl_sel_card_now == null) InitComponent();

		long total_value = 0;
		long total_cost = 0;

		foreach (Card card in selected) {
			total_value += GetValue(card, layout);
			total_cost += GetCost(card, layout);
		}

		lbl_sel_card_now.SetText(selected.Count);
		lbl_total_value.SetText(total_value);
		lbl_total_cost.SetText(total_cost);
	}

	/// <summary>
	/// What the card brings: exp to the base card when merging, coins when sold, upgrade points
	/// when exchanged.
	/// </summary>
	private int GetValue(Card card, ScPnlOwnCardList.LAYOUT layout)
	{
		switch (layout) {
		case ScPnlOwnCardList.LAYOUT.MERGE:
			return App.fm.GetCardMergeResultExp(card);
		case ScPnlOwnCardList.LAYOUT.SELL:
			return App.fm.GetCardSellPrice(card);
		case ScPnlOwnCardList.LAYOUT.UPPOINT:
			return App.fm.GetCardUpgradeExchangePoint(card);
		default:
			return 0;
		}
	}

	/// <summary>
	/// What using the card costs in coins; selling costs nothing.
	/// </summary>
	private int GetCost(Card card, ScPnlOwnCardList.LAYOUT layout)
	{
		switch (layout) {
		case ScPnlOwnCardList.LAYOUT.MERGE:
			return App.fm.GetCardMergePrice(card);
		case ScPnlOwnCardList.LAYOUT.UPPOINT:
			return App.fm.GetCardUpgradeExchangeCost(card);
		default:
			return 0;
		}
	}
}
