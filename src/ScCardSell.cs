using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Card selling screen (pnl_card_sell): the cards that may be sold, with several chosen at once,
/// their total price in coins, and the sale through ReqSellCard. Party, locked, wished and traded
/// cards are not offered.
/// </summary>
public class ScCardSell : MonoBehaviour {
	// Engine messages and list events are protected, so they also reach ScUpgradePointGet.

	private const int MULTI_SELECT_CNT = 30;

	EUIImageButton	btn_back;
	EUIImageButton	btn_decision;

	UILabel		lbl_card_now;
	UILabel		lbl_card_total;
	UILabel		lbl_sel_card_now;
	UILabel		lbl_price;
	GoCard		card_front;

	NScrollList	scroll_lst;

	/// <summary>
	/// Uids of the cards in the sale request in flight.
	/// </summary>
	List<int>	selling_uids = new List<int>();

	protected void Awake() {
		btn_back = btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		btn_decision = btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnBtnDecision");

		lbl_card_now = this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now");
		lbl_card_total = this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total");
		lbl_sel_card_now = this.FGetComp<UILabel>("pnl_mid/grp_sell_info/lbl_sel_card_now");
		lbl_price = this.FGetComp<UILabel>("pnl_mid/grp_sell_info/lbl_price");
		card_front = this.FGetComp<GoCard>("grp_card_select/grp_card_front");
		App.hom.Hide(card_front.gameObject);

		scroll_lst = this.FGetComp<NScrollList>("pnl_mid/pnl_list");
		scroll_lst.start_p = new Vector2(180f, 0f);
		scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_own_card_list"), MULTI_SELECT_CNT, true);
	}

	protected void Start() {
		UpdateList();
	}

	/// <summary>
	/// Cards that can be sold: not in the party, wish list or a trade, and not locked.
	/// </summary>
	protected virtual List<Card> GetSellableCards() {
		List<int> except_uids = App.fn.GetExceptUid(true, true, true, false, false);
		return App.my.cardlist.FindAll(c => !except_uids.Contains(c.carduid)
			&& c.status != Def.CARD_STATE.IN_TARDE
			&& c.status != Def.CARD_STATE.IN_PARTY);
	}

	void UpdateList() {
		scroll_lst.AddSelectEvt(null, string.Empty);
		scroll_lst.AddFocusEvt(null, string.Empty);
		scroll_lst.Clear();

		List<Card> cards = GetSellableCards();
		cards.Sort((x, y) => App.fm.CmpTimeSort(y, x));
		foreach (Card card in cards) {
			scroll_lst.Add().FGetComp<ItmOwnCardList>().UpdateItmOwnCard(card, false);
		}

		scroll_lst.AddSelectEvt(gameObject, "MultiSelect");
		scroll_lst.AddFocusEvt(gameObject, "OnFocusEvt");
		scroll_lst.PreOnLoad(0, MULTI_SELECT_CNT);
		scroll_lst.MoveFront();

		lbl_card_now.SetText(App.my.GetCardCountWithoutTrade());
		lbl_card_total.SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
		MultiSelect();
	}

	List<Card> GetSelectedCards() {
		List<ItmOwnCardList> items = scroll_lst.GetSelectedItems<ItmOwnCardList>();
		return (items == null) ? new List<Card>() : items.Select(i => i.card).ToList();
	}

	/// <summary>
	/// The price the player gets for these cards.
	/// </summary>
	protected virtual int GetPrice(List<Card> cards) {
		return cards.Sum(c => App.fm.GetCardSellPrice(c));
	}

	protected void MultiSelect() {
		List<Card> selected = GetSelectedCards();
		lbl_sel_card_now.SetText(selected.Count);
		lbl_price.SetText(GetPrice(selected));
	}

	protected void OnFocusEvt(ItmOwnCardList itm) {
		if (itm == null || itm.card == null) return;
		App.hom.Show(card_front.gameObject);
		card_front.SetCard(itm.card, Def.SPRITE_SUBSET._cardmax_image, 390);
	}

	protected void OnBtnDecision() {
		List<Card> selected = GetSelectedCards();
		if (selected.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}

		// Rank 3 and higher cards are confirmed once more, as for merging.
		string msg = selected.Any(c => c.rank >= 3)
			? App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_RANK3_IN_CARD_LIST)
			: App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY);

		App.mdm.SelectDlg(msg, () => {
			App.mdm.Pop();
			selling_uids = selected.Select(c => c.carduid).ToList();
			SendSell(selected);
		});
	}

	protected virtual void SendSell(List<Card> cards) {
		App.lp.ReqSellCard(App.my.Get_useruid(), selling_uids);
	}

	protected virtual void OnBtnBack() {
		App.sm.Pop();
	}

	/// <summary>
	/// Reply to the sale: the sold cards leave the card list, the wallet is updated and the list
	/// is rebuilt.
	/// </summary>
	public void Sell(Dictionary<string, object> dic) {
		foreach (int uid in selling_uids) {
			App.my.cardlist.Remove(App.my.cardlist.Find(c => c.carduid == uid));
		}
		selling_uids.Clear();

		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		if (wallet != null) App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		App.hom.Hide(card_front.gameObject);
		UpdateList();
		App.sound.Play(Def.SOUND.se_coinbag);
	}
}
