using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Party edit screen: six slots (slot 0 is the leader), the party points they use, the party rank
/// and bonuses, five deck slots, and the action panel of a tapped slot (replace leader, change,
/// remove, detail). Cards are chosen on pnl_own_card_list (PARTY layout), which returns the chosen
/// card in this screen's context.
/// </summary>
public class ScEditParty : MonoBehaviour {

	private const int PARTY_SIZE = 6;
	private const int DECK_SLOT_CNT = 5;

	EUIImageButton	btn_auto_edit;
	EUIImageButton	btn_merge_devil;
	EUIImageButton	btn_decision;
	EUIImageButton	btn_back;
	EUIImageButton	btn_help;

	UILabel			lbl_pp_now;
	UILabel			lbl_pp_total;

	List<GoEditPartyInfo>	edit_party_infos;
	GoPartyInfo				party_info;
	GoCardSelectAction		card_select_action;

	/// <summary>
	/// The party being edited, one entry per slot (null for an empty slot).
	/// </summary>
	List<Card>	edit_cards;
	/// <summary>
	/// Card uids of the saved party, to tell whether the edit has unsaved changes.
	/// </summary>
	List<int>	org_uids;
	int			selected_idx = -1;

	int			cur_slot = 0;
	int			open_slot_cnt = 1;

	/// <summary>
	/// Set while leaving through the top button or back: the save reply then leaves as well.
	/// </summary>
	bool		is_leaving = false;
	bool		leave_to_top = false;

	void Awake() {
		InitComponent();
	}

	void Start() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		List<Card> party = App.my.GetPartyCards();
		org_uids = ToUids(party);

		edit_cards = (ctx != null && ctx.ContainsKey("edit_cards") && ctx["edit_cards"] != null)
			? new List<Card>((List<Card>)ctx["edit_cards"])
			: new List<Card>(party);
		while (edit_cards.Count < PARTY_SIZE) edit_cards.Add(null);

		cur_slot = App.my.deck_info.sel_slot;
		if (ctx != null) {
			if (ctx.ContainsKey("party_slot")) cur_slot = (int)ctx["party_slot"];

			// Back from the card list: the chosen card goes into the slot the list was opened for.
			if (ctx.ContainsKey("card") && ctx.ContainsKey("party_idx")) {
				Card card = ctx["card"] as Card;
				int idx = (int)ctx["party_idx"];
				ctx.Remove("card");
				if (card != null) PutCard(card, idx);
			}
		}

		open_slot_cnt = Mathf.Max(App.my.deck_info.slots.Count, cur_slot + 1);

		ShowSelectAction(false);
		UpdateDeckSlots();
		UpdateParty();
	}

	void InitComponent() {
		btn_auto_edit = btn_auto_edit.AddEvent(this, "pnl_bottom/grp_button/btn_auto_edit", "OnBtnAutoEdit");
		btn_merge_devil = btn_merge_devil.AddEvent(this, "pnl_bottom/grp_button/btn_merge_devil", "OnBtnMergeDevil");
		btn_decision = btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "OnBtnDecision");
		btn_back = btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");

		lbl_pp_now = this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_now");
		lbl_pp_total = this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_total");

		// Deck buttons are numbered 1 to 5; the deck slot index is the number less one.
		EUIImageButton btn_deck = null;
		for (int i = 1; i <= DECK_SLOT_CNT; i++) {
			btn_deck.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_" + i, "OnBtnDeck");
		}

		edit_party_infos = new List<GoEditPartyInfo>();
		for (int i = 1; i <= PARTY_SIZE; i++) {
			edit_party_infos.Add(this.FGetComp<GoEditPartyInfo>("pnl_mid/grp_top/grp_card/card_" + i));
		}

		party_info = this.FGetComp<GoPartyInfo>("pnl_mid/pnl_party_info");
		card_select_action = this.FGetComp<GoCardSelectAction>("pnl_mid/pnl_card_select_action");
	}

	#region display
	/// <summary>
	/// Redraws the slots, the party point total and the party info from edit_cards.
	/// </summary>
	void UpdateParty() {
		for (int i = 0; i < PARTY_SIZE; i++) {
			edit_party_infos[i].UpdateEditPartyInfo(edit_cards[i], i);
			edit_party_infos[i].card_selected.enabled = (i == selected_idx);
		}

		lbl_pp_now.SetText(GetTotalCost());
		lbl_pp_total.SetText("/" + App.my.user_info.GetMaxPP());

		List<Card> cards = GetCards();
		List<string> valid_bonus = new List<string>();
		if (cards.Count > 0) {
			BattleLogic.BATTLE_USER_INFO user_info;
			user_info.cards = cards.ConvertAll<BattleCard>(c => new BattleCard(c));
			user_info.title_id = App.my.user_info.Get_Title();
			valid_bonus = App.fm.party_bonus_cond.GetValidBattleBonus(user_info, true, false);
		}
		party_info.UpdatePartyInfoUi(valid_bonus, edit_cards.ToArray(), GetPartyRank());

		int total_ap = cards.Sum(c => c.ap);
		int total_dp = cards.Sum(c => c.dp);
		long total_hp = cards.Sum(c => c.hp);
		party_info.InvalidateScrPartyStat(total_ap, total_dp, total_hp);
	}

	/// <summary>
	/// Shows which deck slot is used and which slots are still locked.
	/// </summary>
	void UpdateDeckSlots() {
		string path = "pnl_mid/grp_top/grp_deck_save/";
		for (int i = 0; i < DECK_SLOT_CNT; i++) {
			GameObject selected = this.GetGobj(path + "spr_deck_selected_" + (i + 1));
			if (selected != null) selected.SetActiveR(i == cur_slot);
			GameObject spr_lock = this.GetGobj(path + "btn_deck_" + (i + 1) + "/spr_lock");
			if (spr_lock != null) spr_lock.SetActiveR(i >= open_slot_cnt);
		}
	}

	public void ShowSelectAction(bool is_show) {
		this.GetGobj("pnl_mid/pnl_card_select_action").SetActiveR(is_show);
		this.GetGobj("pnl_mid/pnl_party_info").SetActiveR(!is_show);

		if (!is_show && selected_idx >= 0) {
			edit_party_infos[selected_idx].card_selected.enabled = false;
			selected_idx = -1;
		}
	}

	public void ShowCardDetail(Card card) {
		if (card == null) return;
		App.mdm.Push("dlg_card_detail", new Dictionary<string, object>() { { "card", card } }, -40f);
	}
	#endregion

	#region slot actions
	/// <summary>
	/// A filled slot was tapped: it is marked and its action panel opens.
	/// </summary>
	public void OnSelected(GoEditPartyInfo info) {
		if (selected_idx >= 0) edit_party_infos[selected_idx].card_selected.enabled = false;
		selected_idx = info.party_idx;
		info.card_selected.enabled = true;

		card_select_action.UpdateCardFront(info.card, info.party_idx);
		ShowSelectAction(true);
	}

	/// <summary>
	/// Opens the card list to pick a card for slot party_idx (card is the one it replaces, or null
	/// for an empty slot). Cards already in the party and cards that cannot join are left out.
	/// </summary>
	public void ChangeCard(Card card, int party_idx) {
		List<int> except_uids = App.fn.GetExceptUid(false, false, false, false, true);
		foreach (Card c in GetCards()) {
			if (!except_uids.Contains(c.carduid)) except_uids.Add(c.carduid);
		}

		if (except_uids.Count >= App.my.GetCardCountWithoutTrade()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
			return;
		}

		var ctx = new Dictionary<string, object>() {
			{ "layout", ScPnlOwnCardList.LAYOUT.PARTY },
			{ "edit_cards", new List<Card>(edit_cards) },
			{ "party_idx", party_idx },
			{ "party_slot", cur_slot },
			{ "except_uids", except_uids },
		};

		// The context stays with this screen, so the edit survives the trip to the card list.
		App.sm.SetCTX(ctx);
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);
	}

	/// <summary>
	/// The card in slot party_idx becomes the leader; the old leader takes its place.
	/// </summary>
	public void ReplaceLeader(int party_idx) {
		if (party_idx <= 0 || party_idx >= PARTY_SIZE) return;

		Card leader = edit_cards[0];
		edit_cards[0] = edit_cards[party_idx];
		edit_cards[party_idx] = leader;

		ShowSelectAction(false);
		UpdateParty();
	}

	/// <summary>
	/// Takes the card out of its slot. The leader slot can't be emptied.
	/// </summary>
	public void RemoveCard(Card card, int party_idx) {
		if (party_idx <= 0 || party_idx >= PARTY_SIZE) return;

		edit_cards[party_idx] = null;

		ShowSelectAction(false);
		UpdateParty();
	}

	/// <summary>
	/// True while the edited party differs from the saved one.
	/// </summary>
	public bool CheckChangePartyInfo() {
		if (edit_cards == null || org_uids == null) return false;
		return !ToUids(edit_cards).SequenceEqual(org_uids);
	}

	/// <summary>
	/// Puts a card into a slot. A card already in another slot moves, so a card is never in the
	/// party twice.
	/// </summary>
	void PutCard(Card card, int party_idx) {
		if (party_idx < 0 || party_idx >= PARTY_SIZE) return;

		int old_idx = edit_cards.FindIndex(c => c != null && c.carduid == card.carduid);
		if (old_idx >= 0) edit_cards[old_idx] = edit_cards[party_idx];
		edit_cards[party_idx] = card;
	}
	#endregion

	#region buttons
	/// <summary>
	/// Fills the party with the strongest cards that fit the party points.
	/// </summary>
	void OnBtnAutoEdit() {
		List<int> except_uids = App.fn.GetExceptUid(false, false, false, false, true);
		List<Card> candidates = App.my.cardlist.FindAll(c => !except_uids.Contains(c.carduid));
		List<Card> picked = App.fm.GetAutoSelectCards(candidates, App.my.user_info.GetMaxPP());

		if (picked.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
			return;
		}

		for (int i = 0; i < PARTY_SIZE; i++) {
			edit_cards[i] = (i < picked.Count) ? picked[i] : null;
		}

		ShowSelectAction(false);
		UpdateParty();
	}

	void OnBtnMergeDevil() {
		if (CheckChangePartyInfo()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_SAVE_PARTY), -40f);
			return;
		}

		if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan
			&& App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan
			&& App.my.user_info.Get_lvl() < 5)
		{
			App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_TITLE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_CONTENTS));
			return;
		}

		App.um.InitData();
		App.sv.control_flag.PushDevilWork();
	}

	void OnBtnDecision() {
		SaveParty();
	}

	void OnBtnBack() {
		MoveBack(false);
	}

	/// <summary>
	/// Deck slot button: a locked slot offers to buy it; an open slot becomes the slot the party is
	/// saved to.
	/// </summary>
	void OnBtnDeck(GameObject go) {
		int slot = System.Convert.ToInt32(go.name.Replace("btn_deck_", string.Empty)) - 1;

		if (slot >= open_slot_cnt) {
			int cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.DECK_COST);
			if (App.my.wallet_info.Get_cash() < cost) {
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), App.fn.CashCharge);
				return;
			}
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), () => {
				App.mdm.Pop();
				App.lp.ReqBuyShopItemPartySlot(slot, cost);
			});
			return;
		}

		if (slot == cur_slot) return;

		if (CheckChangePartyInfo()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_SAVE_PARTY), -40f);
			return;
		}

		App.lp.ReqSelectParty(slot, false);
	}

	/// <summary>
	/// Leaves the screen (DlgSelect factor callback; obj is true for the top button). Unsaved
	/// changes are saved first; otherwise the deck slot in use is sent and its reply leaves.
	/// </summary>
	public void MoveBack(object obj) {
		bool is_top = (obj is bool) && (bool)obj;
		// The top button asks through a select dialog, which its OK callback closes.
		if (is_top) App.mdm.Pop();

		is_leaving = true;
		leave_to_top = is_top;

		if (CheckChangePartyInfo()) {
			if (!SaveParty()) is_leaving = false;
			return;
		}

		App.lp.ReqSelectParty(cur_slot, is_top);
	}

	/// <summary>
	/// Checks the party and sends it. A party needs a leader and may not use more party points
	/// than the player has.
	/// </summary>
	bool SaveParty() {
		if (edit_cards[0] == null) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT), -40f);
			return false;
		}

		int total_cost = GetTotalCost();
		if (total_cost > App.my.user_info.GetMaxPP()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTYPOINT_OVER), -40f);
			return false;
		}

		int[] members = ToUids(edit_cards).ToArray();
		Card leader = edit_cards[0];

		App.lp.ReqSetParty(members, leader.id, (int)leader.power, GetPartyRank(), total_cost,
			App.fm.GetArenaMatchPoint(GetCards()), cur_slot);
		return true;
	}
	#endregion

	#region packet
	/// <summary>
	/// Reply to ReqSetParty: the card states follow the new party, the player's party rank and
	/// points are updated, and the deck info is refreshed when the reply carries it (same keys as
	/// the login reply).
	/// </summary>
	public void SetPartyReq(Dictionary<string, object> dic) {
		List<int> uids = ToUids(edit_cards);
		MarkPartyCards(uids);

		string partyrank = dic.Get<string>("partyrank");
		App.my.user_info.Set_party_rank(string.IsNullOrEmpty(partyrank) ? GetPartyRank().ToString().ToLower() : partyrank);
		App.my.asset_info.Set_pp(dic.ContainsKey("partypoint") ? dic.Get<int>("partypoint") : GetTotalCost());

		List<object> members = dic.Get<List<object>>("members");
		List<object> slots = dic.Get<List<object>>("partyslotlist");
		if (members != null && slots != null) {
			App.my.deck_info.Init(dic.ContainsKey("selectpartyslot") ? dic.Get<int>("selectpartyslot") : cur_slot, slots, members);
		}

		Wallet(dic);

		org_uids = uids;
		App.my.InvalidateInfoPanel();
		UpdateParty();

		if (is_leaving) {
			App.lp.ReqSelectParty(cur_slot, leave_to_top);
		} else {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SAVE_PARTY), -40f);
		}
	}

	/// <summary>
	/// Reply to ReqSelectParty: the deck slot in use; when leaving, the screen is left (to the
	/// main screen for the top button).
	/// </summary>
	public void SaveSlotIndex(int slot, bool is_top) {
		cur_slot = slot;
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx != null) ctx["party_slot"] = slot;
		UpdateDeckSlots();

		if (!is_leaving) {
			// The slot's deck is now the party in use, and the edit starts from it.
			DeckInfo deck = App.my.deck_info;
			deck.sel_slot = slot;
			deck.members = (int[])deck.slots[slot].Clone();
			edit_cards = new List<Card>(deck.members.Select(uid => App.my.cardlist.Find(c => c.carduid == uid)));
			org_uids = ToUids(edit_cards);
			MarkPartyCards(org_uids);
			App.my.user_info.Set_party_rank(GetPartyRank().ToString().ToLower());
			App.my.asset_info.Set_pp(GetTotalCost());
			App.my.InvalidateInfoPanel();
			ShowSelectAction(false);
			UpdateParty();
			return;
		}
		is_leaving = false;

		if (is_top) {
			App.lp.ReqMainExplore();
		} else {
			App.sm.Pop();
		}
	}

	/// <summary>
	/// Reply to ReqBuyShopItemPartySlot: the deck slots up to the bought one are unlocked, empty.
	/// </summary>
	public void OpenSlot(int itemid) {
		List<int[]> slots = App.my.deck_info.slots;
		while (slots.Count <= itemid && slots.Count < DECK_SLOT_CNT) slots.Add(new int[PARTY_SIZE]);
		open_slot_cnt = Mathf.Max(open_slot_cnt, slots.Count);
		UpdateDeckSlots();
	}

	void Wallet(Dictionary<string, object> dic) {
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		if (wallet != null) App.my.SetWallet(wallet);
	}
	#endregion

	#region helpers
	List<Card> GetCards() {
		return edit_cards.FindAll(c => c != null);
	}

	int GetTotalCost() {
		return GetCards().Sum(c => c.cost);
	}

	Def.PARTY_RANK GetPartyRank() {
		int total_strength = GetCards().Sum(c => App.fm.GetPartyStrength(c));
		return App.fn.GetPartyRank(total_strength);
	}

	/// <summary>
	/// Cards of the party (uids) are IN_PARTY; those that left it are NORMAL again.
	/// </summary>
	static void MarkPartyCards(List<int> uids) {
		foreach (Card c in App.my.cardlist) {
			if (uids.Contains(c.carduid)) {
				c.status = Def.CARD_STATE.IN_PARTY;
			} else if (c.status == Def.CARD_STATE.IN_PARTY) {
				c.status = Def.CARD_STATE.NORMAL;
			}
		}
	}

	static List<int> ToUids(List<Card> cards) {
		List<int> uids = new List<int>();
		for (int i = 0; i < PARTY_SIZE; i++) {
			uids.Add((cards != null && i < cards.Count && cards[i] != null) ? cards[i].carduid : 0);
		}
		return uids;
	}
	#endregion
}
