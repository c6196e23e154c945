using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Devil work screen with four tabs: merge (GoMergeDevil), skill swap (GuiSkillSwap), recontract
/// (power and option re-roll, handled here) and upgrade (GoUpgradeDevil). The tab and the cards
/// chosen on pnl_own_card_list come back in this screen's context, because the screen is rebuilt
/// after the card list.
/// </summary>
public class ScDevilWork : MonoBehaviour {

	public GoMergeDevil		grp_merge_devil;
	public GuiSkillSwap		grp_skill_swap;
	public GoUpgradeDevil	grp_upgrade;

	Def.DEVIL_WORK_STATE	state = Def.DEVIL_WORK_STATE.MERGE_DEVIL;

	/// <summary>
	/// The card picked on the recontract tab.
	/// </summary>
	Card		recontract_card;
	GoCard		recontract_card_front;
	GoCard		option_card_front;

	void Awake() {
		InitComponent();
		// The tabs take their cards in Awake, before their own Start builds their lists.
		ReadContext();
	}

	void Start() {
		SetTab(state);
	}

	void ReadContext() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();

		if (ctx != null && ctx.ContainsKey("devil_work_state")) {
			// Callers store the state either as the enum or as its int value.
			state = (Def.DEVIL_WORK_STATE)System.Convert.ToInt32(ctx["devil_work_state"]);
		} else if (App.um.GetDevilWorkState() == Def.DEVIL_WORK_STATE.UPGRADE) {
			state = Def.DEVIL_WORK_STATE.UPGRADE;
		}
		if (state == Def.DEVIL_WORK_STATE.NONE) state = Def.DEVIL_WORK_STATE.MERGE_DEVIL;

		switch (state) {
			case Def.DEVIL_WORK_STATE.MERGE_DEVIL:
				grp_merge_devil.StartTab(ctx);
				break;
			case Def.DEVIL_WORK_STATE.SKILL_SWAP:
				grp_skill_swap.StartTab(ctx);
				break;
			case Def.DEVIL_WORK_STATE.RECONTRACT:
				if (ctx != null && ctx.ContainsKey("card")) recontract_card = ctx["card"] as Card;
				break;
		}
	}

	void InitComponent() {
		grp_merge_devil = this.FGetComp<GoMergeDevil>("pnl_mid/grp_merge_devil");
		grp_skill_swap = this.FGetComp<GuiSkillSwap>("pnl_mid/grp_skill_swap");
		grp_upgrade = this.FGetComp<GoUpgradeDevil>("pnl_mid/grp_upgrade");

		EUIImageButton btn = null;
		btn.AddEvent(this, "pnl_mid/grp_tap_btn/btn_merge_devil", "OnBtnMergeTab");
		btn.AddEvent(this, "pnl_mid/grp_tap_btn/btn_skill_swap", "OnBtnSkillSwapTab");
		btn.AddEvent(this, "pnl_mid/grp_tap_btn/btn_recontract", "OnBtnRecontractTab");
		btn.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "OnBtnUpgradeTab");
		btn.AddEvent(this, "pnl_bottom/btn_back", "OnBtnBack");

		btn.AddEvent(this, "pnl_bottom/grp_merge_devil_btn/grp_button/btn_decision", "OnBtnMerge");
		btn.AddEvent(this, "pnl_bottom/grp_skill_swap_btn/grp_button/btn_decision", "OnBtnSkillSwap");
		btn.AddEvent(this, "pnl_bottom/grp_recontract_btn/grp_button/btn_recontract", "OnBtnRecontract");
		btn.AddEvent(this, "pnl_bottom/grp_upgrade_btn/grp_button/btn_decision", "OnBtnUpgrade");

		string path = "pnl_mid/grp_recontract/";
		recontract_card_front = this.FGetComp<GoCard>(path + "grp_power_recontract/dlg_card_front");
		option_card_front = this.FGetComp<GoCard>(path + "grp_option_recontract/dlg_card_front");
		this.FGetComp<UIButtonMessage>(path + "grp_power_recontract/card_select_outline").AddEvent(gameObject, "OnBtnRecontractSelect");
		this.FGetComp<UIButtonMessage>(path + "grp_option_recontract/card_select_outline").AddEvent(gameObject, "OnBtnRecontractSelect");
		btn.AddEvent(this, path + "grp_tab_btn/btn_power_recontract", "OnBtnPowerRecontractTab");
		btn.AddEvent(this, path + "grp_tab_btn/btn_option_recontract", "OnBtnOptionRecontractTab");
		btn.AddEvent(this, path + "grp_option_recontract/grp_option_point_asset/btn_option_recontract", "OnBtnOptionRecontractPoint");
		btn.AddEvent(this, path + "grp_option_recontract/grp_option_gold_asset/btn_option_recontract", "OnBtnOptionRecontractCash");

		// Japan and Taiwan have no power recontract.
		if (IsJpnVersion()) {
			this.GetGobj(path + "grp_tab_btn/btn_power_recontract").SetActiveR(false);
		}
	}

	bool IsJpnVersion() {
		return App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan;
	}

	#region tab
	/// <summary>
	/// Shows the group and the bottom buttons of one tab and hides the others. The tab button of
	/// the shown tab is hidden, as the selected mark takes its place.
	/// </summary>
	void SetTab(Def.DEVIL_WORK_STATE tab) {
		state = tab;
		App.um.SetDevilWorkState(tab);

		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx != null) ctx["devil_work_state"] = tab;

		SetTabVisible("merge_devil", tab == Def.DEVIL_WORK_STATE.MERGE_DEVIL);
		SetTabVisible("skill_swap", tab == Def.DEVIL_WORK_STATE.SKILL_SWAP);
		SetTabVisible("recontract", tab == Def.DEVIL_WORK_STATE.RECONTRACT);
		SetTabVisible("upgrade", tab == Def.DEVIL_WORK_STATE.UPGRADE);

		if (IsJpnVersion()) {
			this.GetGobj("pnl_mid/grp_tap_btn/grp_recontract_select").SetActiveR(false);
		}

		switch (tab) {
			case Def.DEVIL_WORK_STATE.SKILL_SWAP:
				grp_skill_swap.UpdateCards();
				break;
			case Def.DEVIL_WORK_STATE.RECONTRACT:
				// Japan and Taiwan open on the option recontract.
				SetRecontractTab(!IsJpnVersion());
				break;
			case Def.DEVIL_WORK_STATE.UPGRADE:
				grp_upgrade.InvalidateSlot();
				break;
		}
	}

	void SetTabVisible(string name, bool is_visible) {
		GameObject grp = this.GetGobj("pnl_mid/grp_" + name);
		if (grp != null) grp.SetActiveR(is_visible);
		GameObject grp_btn = this.GetGobj("pnl_bottom/grp_" + name + "_btn");
		if (grp_btn != null) grp_btn.SetActiveR(is_visible);
		GameObject select = this.GetGobj("pnl_mid/grp_tap_btn/grp_" + name + "_select");
		if (select != null) select.SetActiveR(is_visible);
		GameObject tab_btn = this.GetGobj("pnl_mid/grp_tap_btn/btn_" + name);
		// Japan and Taiwan have no recontract tab.
		if (tab_btn != null) tab_btn.SetActiveR(!is_visible && !(name == "recontract" && IsJpnVersion()));
	}

	void OnBtnMergeTab() {
		if (App.sv.control_flag.combine == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
			return;
		}
		SetTab(Def.DEVIL_WORK_STATE.MERGE_DEVIL);
	}

	void OnBtnSkillSwapTab() {
		SetTab(Def.DEVIL_WORK_STATE.SKILL_SWAP);
	}

	void OnBtnRecontractTab() {
		SetTab(Def.DEVIL_WORK_STATE.RECONTRACT);
	}

	void OnBtnUpgradeTab() {
		SetTab(Def.DEVIL_WORK_STATE.UPGRADE);
	}
	#endregion

	#region bottom buttons
	void OnBtnMerge() {
		grp_merge_devil.OnCardCombine();
	}

	void OnBtnSkillSwap() {
		grp_skill_swap.OnBtnSwap();
	}

	void OnBtnUpgrade() {
		grp_upgrade.OnBtnUpgrade();
	}

	/// <summary>
	/// Leaves devil work; the choices made here are dropped.
	/// </summary>
	void OnBtnBack() {
		grp_merge_devil.DeleteCardInfo();
		App.um.InitData();
		App.sm.Pop();
	}
	#endregion

	#region recontract
	bool is_power_recontract = true;

	void OnBtnPowerRecontractTab() {
		SetRecontractTab(true);
	}

	void OnBtnOptionRecontractTab() {
		SetRecontractTab(false);
	}

	void SetRecontractTab(bool is_power) {
		is_power_recontract = is_power;
		string path = "pnl_mid/grp_recontract/";
		this.GetGobj(path + "grp_power_recontract").SetActiveR(is_power);
		this.GetGobj(path + "grp_option_recontract").SetActiveR(!is_power);
		this.GetGobj(path + "grp_tab_btn/btn_power_recontract").SetActiveR(!is_power && !IsJpnVersion());
		this.GetGobj(path + "grp_tab_btn/btn_option_recontract").SetActiveR(is_power);
		InvalidateRecontract();
	}

	/// <summary>
	/// Shows the picked card and what a recontract costs: a ticket when the player has one,
	/// otherwise cash; an option recontract costs option points or cash.
	/// </summary>
	void InvalidateRecontract() {
		string path = "pnl_mid/grp_recontract/";
		recontract_card_front.SetActiveR(recontract_card != null);
		option_card_front.SetActiveR(recontract_card != null);
		if (recontract_card != null) {
			recontract_card_front.SetCard(recontract_card, Def.SPRITE_SUBSET._card);
			option_card_front.SetCard(recontract_card, Def.SPRITE_SUBSET._card);
		}

		int tickets = App.my.item_info.Get_item_count(Def.ITEM_ID._RECONTRACT_TICKET);
		this.FGetComp<UILabel>(path + "grp_power_recontract/grp_item/lbl_need_amount_now")
			.SetText(tickets > 0 ? 1 : App.ci.GetCashCost(Def.CASH_COST_TYPE.RECONTRACT));

		string opt_path = path + "grp_option_recontract/";
		this.FGetComp<UILabel>(opt_path + "grp_option_point_asset/lbl_option_point_now").SetText(App.my.wallet_info.Get_op());
		this.FGetComp<UILabel>(opt_path + "grp_option_point_asset/lbl_use_option_point").SetText(GetOptionPointCost());
		this.FGetComp<UILabel>(opt_path + "grp_option_gold_asset/lbl_use_option_gold").SetText(App.ci.GetCashCost(Def.CASH_COST_TYPE.OPTION_RECONTRACT));
		// Today's option recontracts with points and with cash (Def.RECONTRACT_OPT_TYPE).
		int[] counts = App.my.GetOptRecontractCnt();
		this.FGetComp<UILabel>(opt_path + "grp_option_point_asset/lbl_use_option_cnt").SetText(counts[0]);
		this.FGetComp<UILabel>(opt_path + "grp_option_gold_asset/lbl_use_option_cnt").SetText(counts[1]);
	}

	int GetOptionPointCost() {
		return App.db.Get<int>(DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.cost, 1);
	}

	/// <summary>
	/// Opens the card list to pick the card to recontract; the pick comes back as "card".
	/// </summary>
	void OnBtnRecontractSelect() {
		List<int> except_uids = App.fn.GetExceptUid(false, false, false, false, false);
		except_uids.AddRange(App.my.cardlist.FindAll(c => c.rarity == Def.RARITY.unique && !except_uids.Contains(c.carduid)).Select(c => c.carduid));

		if (except_uids.Count >= App.my.GetCardCountWithoutTrade()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
			return;
		}

		var ctx = new Dictionary<string, object>() {
			{ "devil_work_state", Def.DEVIL_WORK_STATE.RECONTRACT },
			{ "layout", ScPnlOwnCardList.LAYOUT.SINGLE },
			{ "except_uids", except_uids },
		};
		App.sm.SetCTX(ctx);
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);
	}

	void OnBtnRecontract() {
		if (!CheckRecontractCard()) return;

		if (!is_power_recontract) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}

		if (App.my.item_info.Get_item_count(Def.ITEM_ID._RECONTRACT_TICKET) > 0) {
			App.lp.ReqRecontract(recontract_card.carduid, "rti", 1);
			return;
		}

		int cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.RECONTRACT);
		if (App.my.wallet_info.Get_cash() < cost) {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), App.fn.CashCharge);
			return;
		}
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), () => {
			App.mdm.Pop();
			App.lp.ReqRecontract(recontract_card.carduid, "cash", cost);
		});
	}

	void OnBtnOptionRecontractPoint() {
		if (!CheckRecontractCard()) return;

		int cost = GetOptionPointCost();
		if (App.my.wallet_info.Get_op() < cost) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT), -40f);
			return;
		}
		App.lp.ReqOptionRecontract(recontract_card.carduid, 0, "orp", cost);
	}

	void OnBtnOptionRecontractCash() {
		if (!CheckRecontractCard()) return;

		int cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.OPTION_RECONTRACT);
		if (App.my.wallet_info.Get_cash() < cost) {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), App.fn.CashCharge);
			return;
		}
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), () => {
			App.mdm.Pop();
			App.lp.ReqOptionRecontract(recontract_card.carduid, 1, "cash", cost);
		});
	}

	bool CheckRecontractCard() {
		if (recontract_card == null || !App.my.cardlist.Contains(recontract_card)) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT), -40f);
			return false;
		}
		return true;
	}
	#endregion
}

/// <summary>
/// Upgrade tab of the devil work screen: the base card kept by App.um, the material card and how
/// many of it are owned and needed, the coin cost and the upgrade points needed and owned.
/// </summary>
public class GoUpgradeDevil : MonoBehaviour {

	GoCard		card_front;
	UISprite	dspr_card_thumbnail;
	UILabel		lbl_devil_name;
	UILabel		lbl_sum_1;
	UILabel		lbl_sum_2;
	UILabel		lbl_amount_now;
	UILabel		lbl_need_point;
	UILabel		lbl_own_point;
	UILabel		lbl_upgrade_text;

	void Awake() {
		InitComponent();
	}

	void InitComponent() {
		card_front = this.FGetComp<GoCard>("grp_card/dlg_card_front_1");
		this.FGetComp<UIButtonMessage>("grp_card/card_select_outline").AddEvent(gameObject, "OnBtnBaseSelect");
		EUIImageButton btn_get_point = null;
		btn_get_point.AddEvent(this, "grp_upgrade_info/grp_own_point/btn_get_point", "OnBtnGetPoint");

		string path = "grp_down_info/grp_card_info_1/";
		dspr_card_thumbnail = this.FGetComp<UISprite>(path + "dspr_card_thumbnail");
		lbl_devil_name = this.FGetComp<UILabel>(path + "lbl_devil_name");
		lbl_sum_1 = this.FGetComp<UILabel>(path + "lbl_sum_1");
		lbl_sum_2 = this.FGetComp<UILabel>(path + "lbl_sum_2");

		lbl_amount_now = this.FGetComp<UILabel>("grp_item/lbl_amount_now");
		lbl_need_point = this.FGetComp<UILabel>("grp_upgrade_info/grp_need_point/lbl_point");
		lbl_own_point = this.FGetComp<UILabel>("grp_upgrade_info/grp_own_point/lbl_point");
		lbl_upgrade_text = this.FGetComp<UILabel>("lbl_upgrade_text");
	}

	/// <summary>
	/// Redraws the tab from the upgrade manager's base card; with no card everything reads zero.
	/// </summary>
	public void InvalidateSlot() {
		Card base_card = App.um.GetCard();
		lbl_own_point.SetText(App.my.wallet_info.Get_upgradepoint());

		if (base_card == null) {
			card_front.SetActiveR(false);
			dspr_card_thumbnail.SetActiveR(false);
			lbl_devil_name.SetText(string.Empty);
			lbl_sum_1.SetText(0);
			lbl_sum_2.SetText(0);
			lbl_amount_now.SetText(0);
			lbl_need_point.SetText(0);
			lbl_upgrade_text.SetText(string.Empty);
			return;
		}

		card_front.SetActiveR(true);
		card_front.SetCard(base_card, Def.SPRITE_SUBSET._card);

		CardUpgradeManager.UPGRADE_INFO info = App.um.GetUpgradeInfo();
		bool has_material = info.meterial_id != 0;
		dspr_card_thumbnail.SetActiveR(has_material);
		if (has_material) {
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, info.meterial_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		}
		lbl_devil_name.SetText(has_material ? App.fn.GetCardName(info.meterial_id) : string.Empty);
		lbl_sum_1.SetText(App.um.CheckOwnMeterialCnt());
		lbl_sum_2.SetText(info.meterial_cnt);
		lbl_amount_now.SetText(info.cost);
		lbl_need_point.SetText(info.upgrade_point);
		lbl_upgrade_text.SetText(info.upgrade_text ?? string.Empty);
	}

	/// <summary>
	/// Opens the card list in the upgrade state; the list hands the pick to App.um.
	/// </summary>
	void OnBtnBaseSelect() {
		App.um.SetDevilWorkState(Def.DEVIL_WORK_STATE.UPGRADE);
		App.um.SetListLayout(true);

		if (App.um.GetShowedCardList().Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40f);
			return;
		}

		var ctx = new Dictionary<string, object>() {
			{ "devil_work_state", Def.DEVIL_WORK_STATE.UPGRADE },
			{ "layout", ScPnlOwnCardList.LAYOUT.SINGLE },
		};
		App.sm.SetCTX(ctx);
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", ctx);
	}

	/// <summary>
	/// Upgrade points are made from spare cards on their own screen.
	/// </summary>
	void OnBtnGetPoint() {
		App.sm.PushCom<ScUpgradePointGet>("pnl_upgrade_point_get");
	}

	/// <summary>
	/// Checks the base card, materials, points and coins, then asks with the upgrade dialog, which
	/// sends the request.
	/// </summary>
	public void OnBtnUpgrade() {
		if (!App.um.CheckEnableUpgade()) return;
		App.mdm.PushComp<DlgUpgrade>("dlg_upgrade");
	}
}
