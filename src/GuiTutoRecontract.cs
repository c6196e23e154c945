/*
 * Runs the recontract tutorial on the devil work panel, advanced one step at a time by outside
 * calls. Start hides every tab but recontract; for Japan and Taiwan it goes straight to the option
 * view. CardSet shows a fixed card and registers DecisionActive by name with GoRequestFuncMgr;
 * DecisionActive wires the recontract button, and BtnDecision then plays a movie and opens the
 * result panel. RecontractEnd, MoveOptionRecontract, MoveOption, MoveUpgrade and MoveUp lead
 * through the option and upgrade views. Each step removes the previous highlight or overlay, and
 * most end with IsTutorialSet(false). Buttons outside the current step only show a prompt.
 */
using UnityEngine;
using System;

public class GuiTutoRecontract : MonoBehaviour
{
	/// <summary>
	/// Highlight of the current step; the handler that consumes the highlighted target destroys it.
	/// </summary>
	private GameObject eff;
	/// <summary>
	/// Set by CardSet and RecontractEnd; when either runs before Start, Start leaves dlg_card_front
	/// visible so the demo card stays shown.
	/// </summary>
	private bool card_set;
	/// <summary>
	/// Overlay of the current step, created by CardSet, RecontractEnd, MoveOption and MoveUp and
	/// destroyed by the next step before it adds a highlight.
	/// </summary>
	private GameObject modal;
	/// <summary>
	/// Lets OnBtn act only on the first tap, so CallBack is not registered twice.
	/// </summary>
	private bool btn;
	/// <summary>
	/// Same one-shot guard for MoveUp, which switches views and reports MoveUpgradeEnd.
	/// </summary>
	private bool tab_up;
	/// <summary>
	/// Guards BtnDecision the same way, so EndTuto runs once.
	/// </summary>
	private bool decision;
	
	private EUIImageButton recontract;
	
	void	Start()
	{
		// Real recontract cash cost; RecontractEnd later overwrites this label with "30".
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_power_recontract/grp_item/lbl_need_amount_now").SetText(App.ci.GetCashCost(Def.CASH_COST_TYPE.RECONTRACT));
		this.GetGobj("pnl_mid/grp_merge_devil").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_skill_swap").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_merge_devil_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_skill_swap_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_upgrade_btn").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/btn_power_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract").SetActiveR(false);
		// Without an earlier CardSet or RecontractEnd, the power recontract slot starts empty.
		if(card_set == false){
			this.GetGobj("pnl_mid/grp_recontract/grp_power_recontract/dlg_card_front").SetActiveR(false);
		}
		
		// MoveOption turns btn_power_recontract back on, so it and grp_power_recontract_select are
		// hidden again right after it.
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan){
			MoveOption();
			this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/btn_power_recontract").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/grp_power_recontract_select").SetActiveR(false);
			// BtnEnable also runs from ButtonActive, CardSet and RecontractEnd; this call covers
			// the Japan and Taiwan path too.
			BtnEnable();
		}
	}
	
	
	public	void	ButtonActive()
	{
		BtnEnable();
		// Tapping the card outline goes back to the owned card list through OnBtn and CallBack.
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_recontract/grp_power_recontract/card_select_outline").AddEvent(this.gameObject, "OnBtn");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(0f, 0f, -20);
    }
	
	void	OnBtn()
	{
		if(btn){return;}
		btn = true;
		GameObject.Destroy(eff);
        this.gameObject.FGetComp<UIPanelAlpha>();
        var myaniman = this.gameObject.FGetComp<Animan>();
        myaniman.PlayAnimation("dial_out", false, false);
        myaniman.AddCallBack(CallBack);
		
		return;
	}
	
	void	CallBack()
	{
		// ButtonActive runs before the list's Start, so its ch stays 0 and it shows the single
		// card with count 1; then this panel is destroyed.
		GameObject pnl_centent = App.prefab.InstantiatePrefab("Panels/pnl_own_card_list");
		App.tr.t_res.Add(pnl_centent);
		GuiTutoOwnCardList comp = pnl_centent.FGetComp<GuiTutoOwnCardList>();
		
		comp.ButtonActive();
		UnityEngine.GameObject.Destroy(this.gameObject);
	}
	
	
	
	public void CardSet()
	{
		BtnEnable();
		this.card_set = true;
		// The recontract button is wired only once DecisionActive runs.
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(this.gameObject, "DecisionActive");
		// Same arguments as tmp2 in GuiTutoOwnCardList, so the card tapped there is the one shown
		// here.
		Card card = new Card(1, 72, 150, 1125, 0, 1870, new int[]{1, 2, 38}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_recontract/grp_power_recontract/dlg_card_front").SetCard(card, Def.SPRITE_SUBSET._card);
		// Overlay at z -45 stays until DecisionActive destroys it.
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = this.gameObject.transform;
		modal.transform.position = new Vector3(0, 0, -45);
		
		// The same call ends RecontractEnd, MoveOption and MoveUp.
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	void	DecisionActive()
	{
		GameObject.Destroy(modal);
		// Wires the bottom recontract button to BtnDecision and places the highlight for it.
		recontract.AddEvent(this, "pnl_bottom/grp_recontract_btn/grp_button/btn_recontract", "BtnDecision");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(-271, -550, -40);
	}
	
	void	BtnDecision()
	{
		if(decision){return;}
		decision = true;
		GameObject.Destroy(eff);
		this.gameObject.FGetComp<UIPanelAlpha>();
		var myaniman = this.gameObject.FGetComp<Animan>();
		myaniman.PlayAnimation("dial_out", false, false);
		myaniman.AddCallBack(EndTuto);
	}
	
	
	void	EndTuto()
	{
		// The result panel opens only in the movie callback, and this panel is destroyed inside
		// it, so it stays alive during playback.
		App.movie.PlayExternal(Def.MOVIE.recontract, ()=>{
			GameObject pnl_centent = App.prefab.InstantiatePrefab("Panels/pnl_recontract_result");
			App.tr.t_res.Add(pnl_centent);
			GuiTutoRecontractRe comp = pnl_centent.FGetComp<GuiTutoRecontractRe>();
			UnityEngine.GameObject.Destroy(this.gameObject);
		}, false);
	}
	
	public void RecontractEnd()
	{
		BtnEnable();
		this.card_set = true;
		// Same arguments as the CardSet card except 1125 and 1870 become 1195 and 2000 and power D
		// becomes S.
		Card card = new Card(1, 72, 150, 1195, 0, 2000, new int[]{1, 2, 38}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.S, null, null, 0, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_recontract/grp_power_recontract/dlg_card_front").SetCard(card, Def.SPRITE_SUBSET._card);
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_power_recontract/grp_item/lbl_need_amount_now").SetText("30");
		// For Japan and Taiwan, Start already opened the option view through MoveOption; only
		// other countries get this overlay, which MoveOptionRecontract removes.
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan){
			modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
			modal.transform.parent = this.gameObject.transform;
			modal.transform.position = new Vector3(0, 0, -40);
		}
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
	
	
	
	public void MoveOptionRecontract()
	{
		// Swaps RecontractEnd's overlay for a highlight on the option tab, whose button now calls
		// MoveOption.
		GameObject.Destroy(modal);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(176, -330, -40);
		
		EUIImageButton	btn_option_recontract				=	null;
		btn_option_recontract.AddEvent(this, "pnl_mid/grp_recontract/grp_tab_btn/btn_option_recontract", "MoveOption");
		
	}
	
	void	MoveOption()
	{
		// Also called directly from Start for Japan and Taiwan, before any highlight has been
		// shown.
		DebugEmptyLogger.Log("option");
		GameObject.Destroy(eff);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract/spr_selected_mark_2").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/btn_power_recontract").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_recontract/grp_tab_btn/btn_option_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract/grp_power_recontract").SetActiveR(false);
		// Option point display: the wallet value over a fixed maximum of 30000, and the cost read
		// from OPTION_POINT_COST with key 1.
		int current = App.my.wallet_info.Get_op();
		int max_op = 30000;
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset/lbl_option_point_now").SetText(current);
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset/lbl_option_point_total").SetText("/" + max_op);
		int cost = App.db.Get<int>(DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.cost, 1);
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset/lbl_use_option_point").SetText(cost);
		this.GetGobj("pnl_mid/grp_recontract/grp_option_recontract/dlg_card_front").SetActiveR(false);
		// GetOptRecontractCnt returns an array read at index 0 and 1, filling the point and gold
		// counters in that order.
		var	optcnt	=	App.my.GetOptRecontractCnt();
		int use_op = optcnt[0];
		int use_og = optcnt[1];
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_point_asset/lbl_use_option_cnt").SetText(use_op);
		this.FGetComp<UILabel>("pnl_mid/grp_recontract/grp_option_recontract/grp_option_gold_asset/lbl_use_option_cnt").SetText(use_og);
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = this.gameObject.transform;
		modal.transform.position = new Vector3(0, 0, -45);
		
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		
	}
	
	
	public void MoveUpgrade()
	{
		// Swaps the option view's overlay for a highlight on the upgrade tab, whose button now
		// calls MoveUp.
		GameObject.Destroy(modal);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(270, 415, -40);
		
		EUIImageButton	btn_upgrade				=	null;
		btn_upgrade.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "MoveUp");
	}
	
	void	MoveUp()
	{
		if(tab_up){return;}
		tab_up = true;
		GameObject.Destroy(eff);
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = this.gameObject.transform;
		modal.transform.position = new Vector3(0, 0, -45);
		// Switches the bottom buttons and middle group from recontract to upgrade and swaps which
		// tab button shows. It then blanks the upgrade card slot, thumbnail and labels so the view
		// starts empty.
		this.GetGobj("pnl_bottom/grp_recontract_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_upgrade_btn").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_tap_btn/btn_upgrade").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_upgrade/grp_card/dlg_card_front_1").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade/grp_down_info/grp_card_info_1/dspr_card_thumbnail").SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_down_info/grp_card_info_1/lbl_sum_1").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_down_info/grp_card_info_1/lbl_sum_2").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_down_info/grp_card_info_1/lbl_devil_name").SetText(String.Empty);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_item/lbl_amount_now").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_info/grp_need_point/lbl_point").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_info/grp_own_point/lbl_point").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/lbl_upgrade_text").SetText(String.Empty);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		// Reports the step as set up, then tells GoRequestFuncMgr the upgrade move is done.
		App.sm.PeekComp<GoRequestFuncMgr>().MoveUpgradeEnd();
	}
	
	
	
	
	
	
	
	void	BtnEnable()
	{
		EUIImageButton	btn_merge_devil				=	null;
		EUIImageButton	btn_skill_swap				=	null;
		EUIImageButton	btn_select_card				=	null;
		EUIImageButton	btn_select_card_opt			=	null;
		EUIImageButton	btn_option_recontract_point	=	null;
		EUIImageButton	btn_option_recontract_gold	=	null;
		EUIImageButton	btn_recontract				=	null;
		EUIImageButton	btn_back					=	null;
		EUIImageButton	btn_upgrade					=	null;
		EUIImageButton	btn_power_recontract		=	null;
		EUIImageButton	btn_option_recontract		=	null;
		
		// Every tab, card select, option, recontract, back and power button here only shows the
		// prompt; steps that need one of them wire it separately afterwards.
		btn_merge_devil.AddEvent(this, "pnl_mid/grp_tap_btn/btn_merge_devil", "TutorialConfirm");
		btn_skill_swap.AddEvent(this, "pnl_mid/grp_tap_btn/btn_skill_swap", "TutorialConfirm");
		btn_upgrade.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "TutorialConfirm");
		btn_select_card.AddEvent(this, "pnl_mid/grp_recontract/grp_power_recontract/btn_select_card", "TutorialConfirm");
		btn_select_card_opt.AddEvent(this, "pnl_mid/grp_recontract/grp_option_recontract/btn_select_card", "TutorialConfirm");
		btn_option_recontract_point.AddEvent(this, "pnl_mid/grp_recontract/grp_option_recontract/btn_option_recontract_point", "TutorialConfirm");
		btn_option_recontract_gold.AddEvent(this, "pnl_mid/grp_recontract/grp_option_recontract/btn_option_recontract_gold", "TutorialConfirm");
		btn_recontract.AddEvent(this, "pnl_bottom/grp_recontract_btn/grp_button/btn_recontract", "TutorialConfirm");
		btn_back.AddEvent(this, "pnl_bottom/btn_back", "TutorialConfirm");
		btn_power_recontract.AddEvent(this, "pnl_mid/grp_recontract/grp_tab_btn/btn_power_recontract", "TutorialConfirm");
		btn_option_recontract.AddEvent(this, "pnl_mid/grp_recontract/grp_tab_btn/btn_option_recontract", "TutorialConfirm");
	}
	
	void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}
}
