using UnityEngine;

/// <summary>
/// Detail panel of the item layout: the item the focused unique card would hand over, and the coin
/// cost of equipping it (shown in red when the player cannot pay it).
/// </summary>
public class GoOwnCardListSub3 : MonoBehaviour
{
	private GoCardItemInfo itm_info;
	private UILabel lbl_cost;

	void Awake()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		itm_info = this.FGetComp<GoCardItemInfo>("grp_card_itm");
		lbl_cost = this.FGetComp<UILabel>("grp_cost/lbl_cost");
	}

	public void SetItemInfo(Card.CardItem item, int set_item_effect)
	{
		if (itm_info == null) InitComponent();

		itm_info.SetItemInfo(item, set_item_effect);
	}

	public void SetCostInfo(int cost)
	{
		if (lbl_cost == null) InitComponent();

		lbl_cost.SetText(cost);
		lbl_cost.color = (cost > App.my.wallet_info.Get_coin()) ? Color.red : Color.white;
	}
}
