using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Skill swap tab of the devil work screen: one skill of the offer card replaces a skill of the
/// base card, and the offer card is used up. The replaced base skill is drawn by the server, unless
/// a luck potion fixes it (UseLuckPotion). The swap is asked for with ReqPreSkillSwap; its reply
/// (SwapPre) opens pnl_skill_swap_result, which commits it.
/// </summary>
public class GuiSkillSwap : MonoBehaviour {

	private const int SKILL_CNT = 3;

	GoCard		base_card_front;
	GoCard		offer_card_front;
	UILabel		lbl_need_amount;

	Card		base_card;
	Card		offer_card;

	/// <summary>
	/// Index (0..2) of the chosen offer skill, -1 for none.
	/// </summary>
	int			offer_skill_idx = -1;
	/// <summary>
	/// Base skill index fixed by a luck potion, -1 when the server draws it.
	/// </summary>
	int			luck_skill_idx = -1;

	void Awake() {
		InitComponent();
	}

	void Start() {
		UpdateCards();
	}

	void InitComponent() {
		base_card_front = this.FGetComp<GoCard>("grp_base_card/dlg_card_front");
		offer_card_front = this.FGetComp<GoCard>("grp_offer_card/dlg_card_front");
		this.FGetComp<UIButtonMessage>("grp_base_card/card_select_outline").AddEvent(gameObject, "OnBtnBaseSelect");
		this.FGetComp<UIButtonMessage>("grp_offer_card/card_select_outline").AddEvent(gameObject, "OnBtnOfferSelect");

		for (int i = 1; i <= SKILL_CNT; i++) {
			this.FGetComp<UIButtonMessage>("grp_offer_card/grp_skill/btn_skill_" + i).AddEvent(gameObject, "OnBtnOfferSkill");
		}

		EUIImageButton btn_luck_potion = null;
		btn_luck_potion.AddEvent(this, "btn_luck_potion", "OnBtnLuckPotion");

		lbl_need_amount = this.FGetComp<UILabel>("grp_cost/lbl_need_amount");
	}

	/// <summary>
	/// Takes the cards and the luck potion's skill back from the devil work context after the card
	/// list: "card" goes into the slot the list was opened for.
	/// </summary>
	public void StartTab(Dictionary<string, object> ctx) {
		if (ctx == null) return;

		base_card = ctx.ContainsKey("base_card") ? ctx["base_card"] as Card : null;
		offer_card = ctx.ContainsKey("offer_card") ? ctx["offer_card"] as Card : null;
		luck_skill_idx = ctx.ContainsKey("luck_skill") ? (int)ctx["luck_skill"] : -1;

		if (ctx.ContainsKey("card") && ctx["card"] != null) {
			Card card = (Card)ctx["card"];
			string target = ctx.ContainsKey("skill_swap_target") ? (string)ctx["skill_swap_target"] : "base";
			if (target == "offer") {
				offer_card = card;
				offer_skill_idx = -1;
			} else {
				base_card = card;
				luck_skill_idx = -1;
			}
			ctx.Remove("card");
		}

		// A card that is no longer owned (used up or sold) is dropped.
		if (base_card != null && !App.my.cardlist.Any(c => c.carduid == base_card.carduid)) base_card = null;
		if (offer_card != null && !App.my.cardlist.Any(c => c.carduid == offer_card.carduid)) offer_card = null;
	}

	/// <summary>
	/// Clears the chosen skills, e.g. before the luck potion picks its slot.
	/// </summary>
	public void InitInfo() {
		offer_skill_idx = -1;
		luck_skill_idx = -1;
		UpdateCards();
	}

	/// <summary>
	/// The luck potion fixes which base skill (slot 1..3) is replaced.
	/// </summary>
	public void UseLuckPotion(int slot) {
		luck_skill_idx = Mathf.Clamp(slot, 1, SKILL_CNT) - 1;
		UpdateCards();
	}

	/// <summary>
	/// Redraws both cards, the skill marks and the coin cost.
	/// </summary>
	public void UpdateCards() {
		base_card_front.SetActiveR(base_card != null);
		if (base_card != null) base_card_front.SetCard(base_card, Def.SPRITE_SUBSET._card);

		offer_card_front.SetActiveR(offer_card != null);
		if (offer_card != null) offer_card_front.SetCard(offer_card, Def.SPRITE_SUBSET._card);

		for (int i = 0; i < SKILL_CNT; i++) {
			GameObject luck = this.GetGobj("grp_base_card/grp_skill/spr_luck_" + (i + 1));
			if (luck != null) luck.SetActiveR(i == luck_skill_idx);
			GameObject sel = this.GetGobj("grp_offer_card/grp_skill/btn_skill_" + (i + 1) + "/spr_selected");
			if (sel != null) sel.SetActiveR(i == offer_skill_idx);
		}

		lbl_need_amount.SetText(App.ci.GetCoinCost(Def.COIN_COST_TYPE.SKILL_SWAP));
	}

	#region select
	void OnBtnBaseSelect() {
		OpenCardList("base");
	}

	void OnBtnOfferSelect() {
		OpenCardList("offer");
	}

	/// <summary>
	/// Opens the card list for one of the two cards; the other card is left out of it.
	/// </summary>
	void OpenCardList(string target) {
		List<int> except_uids = App.fn.GetExceptUid(target == "offer", false, target == "offer", false, false);
		Card other = (target == "offer") ? base_card : offer_card;
		if (other != null && !except_uids.Contains(other.carduid)) except_uids.Add(other.carduid);

		if (except_uids.Count >= App.my.GetCardCountWithoutTrade()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
			return;
		}

		var ctx = new Dictionary<string, object>() {
			{ "devil_work_state", Def.DEVIL_WORK_STATE.SKILL_SWAP },
			{ "layout", ScPnlOwnCardList.LAYOUT.SINGLE },
			{ "except_uids", except_uids },
			{ "base_card", base_card },
			{ "offer_card", offer_card },
			{ "skill_swap_target", target },
			{ "luck_skill", luck_skill_idx },
		};
		App.sm.SetCTX(ctx);
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);
	}

	void OnBtnOfferSkill(GameObject go) {
		if (offer_card == null) return;

		int idx = System.Convert.ToInt32(go.name.Replace("btn_skill_", string.Empty)) - 1;
		// Only skills the offer card has opened can be passed on.
		int[] opened = offer_card.GetOpenedSkills();
		if (opened == null || idx >= opened.Length || opened[idx] == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LOCK_SKILL), -40f);
			return;
		}

		offer_skill_idx = idx;
		UpdateCards();
	}

	void OnBtnLuckPotion() {
		if (base_card == null) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT), -40f);
			return;
		}
		App.mdm.PushComp<DlgLuckPotion>("dlg_skill_swap_potion", new Dictionary<string, object>() { { "card", base_card } });
	}
	#endregion

	#region swap
	/// <summary>
	/// Checks the choice and the coins, then asks the server to prepare the swap.
	/// </summary>
	public void OnBtnSwap() {
		if (base_card == null || offer_card == null || offer_skill_idx < 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT), -40f);
			return;
		}

		int cost = App.ci.GetCoinCost(Def.COIN_COST_TYPE.SKILL_SWAP);
		if (App.my.wallet_info.Get_coin() < cost) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40f);
			return;
		}

		// baseskill -1 (sent as 0) leaves the replaced skill to the server; the offer skill is
		// sent as its skill id.
		App.lp.ReqPreSkillSwap(base_card.carduid, luck_skill_idx, offer_card.carduid, offer_card.skills[offer_skill_idx], cost);
	}

	/// <summary>
	/// Reply to ReqPreSkillSwap: the swap is prepared, so the result screen opens and commits it.
	/// The offer card is taken off this tab, as it is used up.
	/// </summary>
	public void SwapPre(Dictionary<string, object> dic) {
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		if (wallet != null) {
			App.my.SetWallet(wallet);
			App.my.InvalidateInfoPanel();
		}

		var ctx = new Dictionary<string, object>() {
			{ "base_card", base_card },
			{ "before_card", new Card(base_card) },
			{ "offer_card", offer_card },
			{ "offer_skill", offer_card.skills[offer_skill_idx] },
		};

		offer_card = null;
		InitInfo();

		App.sm.PushCom<ScSkillSwapResult>("pnl_skill_swap_result", ctx);
	}
	#endregion
}
