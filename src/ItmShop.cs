using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One premium shop item. The server row follows the SHOP_ITEM layout: item seq, description seq,
/// item type key ("hpo", "depo", ...), amount in the pack and price in cash.
/// </summary>
public class ItmShop : NScrollItem
{
	[System.NonSerialized]
	public int m_item_id;
	[System.NonSerialized]
	public string m_type = string.Empty;
	[System.NonSerialized]
	public int m_amount;
	[System.NonSerialized]
	public int m_cash;

	private int m_desc_id;

	private UILabel lbl_name;
	private UILabel lbl_desc;
	private UILabel lbl_cash;
	private UILabel lbl_count;
	private UISprite dspr_item_thumbnail;
	private UISprite spr_selected;

	void Awake()
	{
		lbl_name = this.FGetComp<UILabel>("lbl_name");
		lbl_desc = this.FGetComp<UILabel>("lbl_desc");
		lbl_cash = this.FGetComp<UILabel>("lbl_cash");
		lbl_count = this.FGetComp<UILabel>("lbl_count");
		dspr_item_thumbnail = this.FGetComp<UISprite>("dspr_item_thumbnail");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void UpdateData(List<object> data)
	{
		m_item_id = data.Get<int>(DATA_DB.SHOP_ITEM.item_seq);
		m_desc_id = data.Get<int>(DATA_DB.SHOP_ITEM.item_desc_seq);
		m_type = data.Get<string>(DATA_DB.SHOP_ITEM.type) ?? string.Empty;
		m_amount = data.Get<int>(DATA_DB.SHOP_ITEM.amount_item);
		m_cash = data.Get<int>(DATA_DB.SHOP_ITEM.amount_cash);

		lbl_name.SetText(App.fn.GetItemLocale(m_type) + " x" + m_amount);
		lbl_desc.SetText(App.db.GetLocale(LOCALE_DB.LT.ITEM_DESC_LOCALE, m_desc_id));
		lbl_cash.SetText(m_cash);
		AppTools.ChangeUIThumnail(dspr_item_thumbnail, m_type, false);

		UpdateCount();
	}

	/// <summary>
	/// Shows how many of this item the player holds; items that are not kept in the inventory
	/// (the daily energy potion) show no count.
	/// </summary>
	public void UpdateCount()
	{
		Def.ITEM_ID item_id = App.fn.ConvertStringToItemID(m_type);

		if (item_id == Def.ITEM_ID._ITEM_NONE) {
			lbl_count.SetActiveR(false);
			return;
		}

		lbl_count.SetActiveR(true);
		lbl_count.SetText(string.Format("X{0}", App.my.item_info.Get_item_count(item_id)));
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
}
