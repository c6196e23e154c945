using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An equipped item of the card detail (context: "card" and its slot "itm_idx", 1 to 3): the item,
/// and what can be done with it. Enchant and change open the card list (ITEM layout) on the unique
/// cards that carry the same item or another one; delete throws the item away for cash.
/// </summary>
public class DlgItemEquip : DlgComp {
	private Card	card;
	private int		itm_idx;

	void Awake() {
		// Read here, while this dialog is the top of the stack.
		Dictionary<string, object> ctx = App.mdm.PeekCTX ();
		this.card = (Card)ctx["card"];
		this.itm_idx = (int)ctx["itm_idx"];

		this.FGetComp<GoCardItemInfo> ("grp_item").SetItemInfo (this.card.equiped_item[this.itm_idx - 1], this.card.set_item_effect);
		this.FGetComp<UILabel> ("btn_delete/lbl_cost").SetText (this.GetDeleteCost ());

		EUIImageButton btn = null;
		btn.AddEvent (this, "btn_enchant", "OnBtnEnchant");
		btn.AddEvent (this, "btn_change", "OnBtnChange");
		btn.AddEvent (this, "btn_delete", "OnBtnDelete");
		btn.AddEvent (this, "btn_close", "OnBtnClose");
	}

	private int GetDeleteCost() {
		return App.ci.GetCashCost (Def.CASH_COST_TYPE.PULL_OUT);
	}

	/// <summary>
	/// The card list of the unique cards outside the party, other than this card, that carry this
	/// slot's item (enchant) or an item the card doesn't wear (change).
	/// </summary>
	private void OpenItemList(string state) {
		int item_id = this.card.equiped_item[this.itm_idx - 1].id;
		bool is_enchant = (state == "enchant");

		List<int> except_uids = App.my.cardlist.FindAll (c =>
			c.status == Def.CARD_STATE.IN_PARTY
			|| c.rarity != Def.RARITY.unique
			|| c.carduid == this.card.carduid
			|| (is_enchant ? c.own_item.id != item_id : System.Array.Exists (this.card.equiped_item, i => i.id == c.own_item.id))
		).ConvertAll (c => c.carduid);

		if (except_uids.Count == App.my.GetCardCountWithoutTrade ()) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40);
			return;
		}

		var ctx = new Dictionary<string, object> {
			{ "layout", ScPnlOwnCardList.LAYOUT.ITEM },
			{ "except_uids", except_uids },
			{ "base_card", this.card },
			{ "itm_idx", this.itm_idx },
			{ "itm_btn", state },
			{ "enable_equip_item", false }
		};

		App.mdm.PopAll ();
		App.sm.PushCom<ScPnlOwnCardList> ("pnl_own_card_list", ctx);
	}

	#region buttons
	private void OnBtnEnchant() {
		this.OpenItemList ("enchant");
	}

	private void OnBtnChange() {
		this.OpenItemList ("change");
	}

	/// <summary>
	/// Without the cash it offers the cash shop; else it closes, so that the reply finds the card
	/// detail on top (DlgCardDetail.ItemDelete).
	/// </summary>
	private void OnBtnDelete() {
		int cost = this.GetDeleteCost ();
		if (App.my.wallet_info.Get_cash () < cost) {
			App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), App.fn.CashCharge);
			return;
		}

		this.PopIfTop ();
		App.lp.ReqItemCancel (this.card.carduid, this.itm_idx, cost);
	}

	private void OnBtnClose() {
		this.PopIfTop ();
	}
	#endregion
}
