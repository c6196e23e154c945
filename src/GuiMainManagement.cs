using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Management page of the main slide. It shows the card count, the party points and the six party
/// thumbnails, and opens party edit, devil work (merge), card selling and the shop. The card count
/// button sells card-slot expansions.
/// </summary>
public class GuiMainManagement : MonoBehaviour {

	EUIImageButton	btn_edit_party;
	EUIImageButton	btn_merge_devil;
	EUIImageButton	btn_sale_devil;
	EUIImageButton	btn_devil_contest;
	EUIImageButton	btn_card_total;
	EUIImageButton	btn_pp_point;

	UILabel lbl_card_now;
	UILabel lbl_card_total;
	UILabel lbl_pp_now;
	UILabel lbl_pp_total;
	UILabel lbl_message;
	int		msg_id;

	List<GoGrpCardParty> party_view;

	/// <summary>
	/// The card-slot item of the request in flight, so the reply knows which item was bought.
	/// </summary>
	int buying_item_id;

	bool voice_delay = false;

	void Awake() {
		InitComponent();
	}

	void Start() {
		ChangeMsg();
	}

	/// <summary>
	/// The counts and the party change on other screens: they are drawn again each time the main
	/// screen comes back.
	/// </summary>
	void OnEnable() {
		UpdateCardCnt();
		UpdatePPCnt();
		UpdatePartyStatus();
	}

	void InitComponent() {
		btn_edit_party = btn_edit_party.AddEvent(this, "pnl_bottom/grp_button/btn_edit_party", "OnBtnEditParty");
		btn_merge_devil = btn_merge_devil.AddEvent(this, "pnl_bottom/grp_button/btn_merge_devil", "OnBtnMergeDevil");
		btn_sale_devil = btn_sale_devil.AddEvent(this, "pnl_bottom/grp_button/btn_sale_devil", "OnBtnSaleDevil");
		btn_devil_contest = btn_devil_contest.AddEvent(this, "pnl_bottom/grp_button/btn_devil_contest", "OnBtnShop");

		btn_card_total = btn_card_total.AddEvent(this, "pnl_mid/btn_card_total", "OnBtnCardTotal");
		lbl_card_now = this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now");
		lbl_card_total = this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total");

		btn_pp_point = btn_pp_point.AddEvent(this, "pnl_mid/btn_pp_point", "OnBtnPPPoint");
		lbl_pp_now = this.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now");
		lbl_pp_total = this.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total");

		UIButtonMessage voice = this.FGetComp<UIButtonMessage>("pnl_mid/dlg_secratary/btn_voice");
		voice.AddEvent(this.gameObject, "OnBtnVoice");
		voice.FGetComp<UIDragPanelContents>();

		lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_secratary/lbl_message");

		// A tap on the page root shows the next host line.
		UIButtonMessage btn_message = this.gameObject.AddComponent<UIButtonMessage>();
		btn_message.trigger = UIButtonMessage.Trigger.OnClick;
		btn_message.AddEvent(this.gameObject, "ChangeMsg");

		// Party slots are numbered 1 to 6 on the prefab, in party order.
		party_view = new List<GoGrpCardParty>();
		for (int i = 1; i <= 6; i++) {
			party_view.Add(this.FGetComp<GoGrpCardParty>(string.Format("pnl_mid/pnl_party_view/grp_card_party_image_{0}", i)));
		}
	}

	#region update
	public void UpdateCardCnt() {
		lbl_card_now.SetText(App.my.GetCardCountWithoutTrade());
		lbl_card_total.SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
	}

	public void UpdatePPCnt() {
		lbl_pp_now.SetText(App.my.asset_info.Get_pp());
		lbl_pp_total.SetText("/" + App.my.user_info.GetMaxPP());
	}

	/// <summary>
	/// Fills the thumbnails in party order and hides the slots past the last card.
	/// </summary>
	public void UpdatePartyStatus() {
		List<BattleCard> battle_cards = App.my.GetPartyBattleCards();
		for (int i = 0; i < party_view.Count; i++) {
			if (battle_cards != null && i < battle_cards.Count && battle_cards[i] != null) {
				party_view[i].UpdateCard(battle_cards[i]);
			} else {
				party_view[i].gameObject.SetActiveR(false);
			}
		}
	}
	#endregion

	#region button
	void OnBtnEditParty() {
		var ctx = new Dictionary<string, object>() { { "edit_cards", App.my.GetPartyCards() } };
		App.sm.PushCom<ScEditParty>("pnl_edit_party", ctx);
	}

	void OnBtnMergeDevil() {
		// Merging is locked below level 5, except in Japan and Taiwan, as on the gacha result.
		if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan
			&& App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan
			&& App.my.user_info.Get_lvl() < 5)
		{
			App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_TITLE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_CONTENTS));
			return;
		}

		App.fn.PlaySoundSituation(Def.SOUND_SITUATION.MANAGEMENT_TO_ENTER_DEVEL_MERGE, true);
		App.um.InitData();
		App.sv.control_flag.PushDevilWork();
	}

	void OnBtnSaleDevil() {
		App.sm.PushCom<ScCardSell>("pnl_card_sell");
	}

	void OnBtnShop() {
		if (App.sv.control_flag.shop == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
			return;
		}
		App.sm.Push("pnl_shop");
	}

	void OnBtnPPPoint() {
		App.mdm.Help(Def.HELP_DLG.nana, App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_BONUS), App.db.GetLocale(LOCALE_DB.UI_LOCALE.INFO_WHAT_PARTY_BONUS));
	}

	/// <summary>
	/// Offers the next card-slot expansion the server lists in item_cardnum, priced in cash.
	/// </summary>
	void OnBtnCardTotal() {
		if (App.my.item_cardnum == null || App.my.item_cardnum.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NUM_MAX));
			return;
		}

		int item_id = App.my.item_cardnum[0];
		int cost = App.fn.GetCardNumPlusCost(item_id);

		if (App.my.wallet_info.Get_cash() < cost) {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), App.fn.CashCharge);
			return;
		}

		App.mdm.SelectCardNumDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), cost, () => {
			App.mdm.Pop();
			buying_item_id = item_id;
			App.lp.ReqBuyShopItemCardNum(item_id, cost);
		});
	}
	#endregion

	#region packet
	/// <summary>
	/// Reply to ReqBuyShopItemCardNum: the wallet, the new card cap (maxcardnum, as in the login
	/// reply) and the items still on sale (item_cardnum); without that list the bought item is
	/// taken off locally.
	/// </summary>
	public void RBuyCardNumItem(Dictionary<string, object> dic) {
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		if (wallet != null) {
			App.my.SetWallet(wallet);
		}

		List<object> maxcardnum = dic.Get<List<object>>("maxcardnum");
		if (maxcardnum != null) {
			App.my.user_info.Set_DEFAULT_CARD_MAX(maxcardnum.Get<int>(0) + maxcardnum.Get<int>(2));
			App.my.user_info.Set_CARD_MAX_PER_LVL(maxcardnum.Get<int>(1));
		}

		List<object> item_cardnum = dic.Get<List<object>>("item_cardnum");
		if (item_cardnum != null) {
			App.my.item_cardnum = item_cardnum.ConvertAll(item => (int)item);
		} else {
			App.my.item_cardnum.Remove(buying_item_id);
		}

		App.my.InvalidateInfoPanel();
		UpdateCardCnt();
	}
	#endregion

	#region host
	/// <summary>
	/// Cycles the host lines of this page (dynamic text sequence 4) like the other two pages.
	/// </summary>
	void ChangeMsg() {
		List<object> ids = App.db.Get<List<object>>(DATA_DB.DT.DYNAMIC_TEXT, DATA_DB.DYNAMIC_TEXT.seqs, 4);
		if (ids == null || ids.Count == 0) return;
		if (msg_id >= ids.Count)
			msg_id = 0;

		lbl_message.SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, (int)ids[msg_id++]));
	}

	void OnBtnVoice() {
		if (voice_delay == false) {
			voice_delay = true;
			App.fn.PlaySoundSituation(Def.SOUND_SITUATION.TOUCH_MANAGEMENT_CHARACTER, false);
			StartCoroutine(Delay(1f));
		}
	}

	IEnumerator Delay(float time) {
		yield return new WaitForSeconds(time);
		voice_delay = false;
	}
	#endregion
}
