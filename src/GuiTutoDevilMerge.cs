/*
 * Runs the guided walkthrough of the devil-merge screen, moving the player through the left card
 * slot, the right card slot, the merge decision button, and the recontract, upgrade and skill-swap
 * tabs. Callers start a step with a public method: ButtonActive, CardSet, CardSetRight,
 * MoveRecontract, MoveUpgrade or MoveSkillSwap. Each step blocks the screen's normal buttons
 * through BtnEnable, places a pointer effect, and wires one target button to a one-shot handler.
 * Some steps register a callback name with GoRequestFuncMgr so that it can trigger the next step.
 * Most handlers end by playing the "dial_out" animation and then either destroying this panel or
 * handing off to the own-card-list panel, the merge movie, or GoRequestFuncMgr.
 */
using System;
using UnityEngine;

public class GuiTutoDevilMerge : MonoBehaviour
{
	/// <summary>
	/// The pointer effect for the current step. Each step creates it, and the handler that ends the
	/// step destroys it before moving on.
	/// </summary>
	private GameObject eff;

	/// <summary>
	/// Cached in Awake while hidden, so that CardSetRight can show it and set its level label
	/// later.
	/// </summary>
	private GameObject next_lvl;

	/// <summary>
	/// Modal sprite created by CardSetRight and MoveUp at z −45. DecisionActive destroys it.
	/// </summary>
	private GameObject modal;

	/// <summary>
	/// Used by DecisionActive to wire the decision button to OnBtnMerge.
	/// </summary>
	private EUIImageButton merge;

	private bool tab_skill_click;

	/// <summary>
	/// Shared by MoveUp and RecontractTab, so whichever of those two handlers runs first blocks the
	/// other.
	/// </summary>
	private bool tab_recon_click;

	/// <summary>
	/// The left, right and merge_click flags each let their handler run only once, so a double tap
	/// cannot start a second "dial_out" animation or queue a second callback.
	/// </summary>
	private bool left;

	private bool right;

	private bool merge_click;

	/// <summary>
	/// Hides the recontract, skill-swap and upgrade groups and their bottom buttons, plus the base
	/// card face and the tutorial victim group, so the screen opens on an empty merge view with a
	/// victim count of "0".
	/// </summary>
	private void Awake()
	{
		this.GetGobj("pnl_mid/grp_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_skill_swap").SetActiveR(false);
		App.hom.Hide(this.GetGobj("pnl_mid/grp_tap_btn/btn_merge_devil"));
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_recontract_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_skill_swap_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_upgrade_btn").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_merge_devil/grp_tuto").SetActiveR(false);
		string merge_devil_path = "pnl_mid/grp_merge_devil/";
		this.FGetComp<UILabel>(merge_devil_path + "grp_victim_card/grp_victim_card_on/lbl_sel_card_now").SetText("0");
		this.next_lvl = this.GetGobj(merge_devil_path + "grp_base_card/grp_base_card_on/grp_next_level");
		this.next_lvl.SetActiveR(false);
		// Runs after the general hiding, so that for Japan and Taiwan the recontract tab and its
		// selection marker also start hidden.
		this.CheckFlag2JpnVersion();
	}

	/// <summary>
	/// Only Japan and Taiwan are affected. For any other country code, nothing changes.
	/// </summary>
	private void CheckFlag2JpnVersion()
	{
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_tap_btn/grp_recontract_select").SetActiveR(false);
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// First step: every normal button shows the tutorial prompt, and only the left button of the
	/// base card proceeds.
	/// </summary>
	public void ButtonActive()
	{
		this.BtnEnable();
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_merge_devil/grp_base_card/grp_btn_left").AddEvent(base.gameObject, "OnLeftBtn");
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		base.gameObject.AddChild(this.eff);
		// Places the pointer over the left button of the base card.
		this.eff.transform.position = new Vector3(-180f, 130f, -20f);
	}

	/// <summary>
	/// Plays "dial_out" and defers the hand-off to CallBack until the animation reports completion.
	/// </summary>
	private void OnLeftBtn()
	{
		if (this.left)
		{
			return;
		}
		this.left = true;
		UnityEngine.Object.Destroy(this.eff);
		base.gameObject.FGetComp<UIPanelAlpha>();
		Animan animan = base.gameObject.FGetComp<Animan>();
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(new Animan.VoidFn(this.CallBack));
	}

	/// <summary>
	/// Opens the own-card list so the player can choose a base card, then removes this panel.
	/// </summary>
	private void CallBack()
	{
		GameObject card_list_pnl = App.prefab.InstantiatePrefab("Panels/pnl_own_card_list");
		App.tr.t_res.Add(card_list_pnl);
		card_list_pnl.FGetComp<GuiTutoOwnCardList>().ButtonActiveFromMerge();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Runs after the base card is chosen. It shows a fixed tutorial card at "Lv.1" and 0%, then
	/// registers RightButtonActive by name as the next tutorial callback.
	/// </summary>
	public void CardSet()
	{
		this.BtnEnable();
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(true);
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_exp").SetText("0%");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").SetText("Lv.1");
		Card base_card = new Card(1, 72, 0, 1015, 0, 1690L, new int[]
		{
			1,
			2,
			38
		}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0u);
		this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetCard(base_card, Def.SPRITE_SUBSET._card, 0);
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(base.gameObject, "RightButtonActive");
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}

	/// <summary>
	/// Called through GoRequestFuncMgr. It removes the modal clone by its instantiated name, then
	/// points at the right button of the base card.
	/// </summary>
	private void RightButtonActive()
	{
		UnityEngine.Object.Destroy(this.GetGobj("spr_modal(Clone)"));
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_merge_devil/grp_base_card/grp_btn_right").AddEvent(base.gameObject, "OnRightBtn");
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		base.gameObject.AddChild(this.eff);
		this.eff.transform.position = new Vector3(180f, 82f, -20f);
	}

	private void OnRightBtn()
	{
		if (this.right)
		{
			return;
		}
		this.right = true;
		UnityEngine.Object.Destroy(this.eff);
		base.gameObject.FGetComp<UIPanelAlpha>();
		Animan animan = base.gameObject.FGetComp<Animan>();
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(new Animan.VoidFn(this.CallBackRight));
	}

	/// <summary>
	/// Same hand-off as CallBack, but it opens the card list in its right-button mode.
	/// </summary>
	private void CallBackRight()
	{
		GameObject card_list_pnl = App.prefab.InstantiatePrefab("Panels/pnl_own_card_list");
		App.tr.t_res.Add(card_list_pnl);
		card_list_pnl.FGetComp<GuiTutoOwnCardList>().ButtonActiveRight();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Runs after the material card is chosen. It shows the same base card, shows the tutorial
	/// victim card with a count of "1", shows "300" as the needed amount and "Lv.3" as the next
	/// level, and registers DecisionActive as the next step.
	/// </summary>
	public void CardSetRight()
	{
		this.BtnEnable();
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(true);
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_exp").SetText("0%");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").SetText("Lv.1");
		this.GetGobj("pnl_mid/grp_merge_devil/grp_tuto").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_merge_devil/grp_victim_card/@lbl_victim_card_back").SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_victim_card/grp_victim_card_on/lbl_sel_card_now").SetText("1");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_bot_info_text/lbl_need_amount_info").SetText("300");
		this.next_lvl.SetActiveR(true);
		this.next_lvl.FGetComp<UILabel>("lbl_next_level").SetText("Lv.3");
		Card base_card = new Card(1, 72, 0, 1015, 0, 1690L, new int[]
		{
			1,
			2,
			38
		}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0u);
		this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetCard(base_card, Def.SPRITE_SUBSET._card, 0);
		Card victim_card = new Card(0, 24, 0, 400, 0, 1400L, new int[]
		{
			1,
			15,
			51
		}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, 0, 0u);
		this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_tuto/itm_victim_card").SetCard(victim_card, Def.SPRITE_SUBSET._card, 0);
		UISprite victim_thumbnail = this.FGetComp<UISprite>("pnl_mid/grp_merge_devil/grp_tuto/itm_victim_card/grp_z/dspr_card_thumbnail");
		// The thumbnail is switched separately, using the same 24 that was passed as the second
		// argument of victim_card.
		AppTools.ChangeCardSpriteAtlas(victim_thumbnail, 24, Def.SPRITE_SUBSET._thumbnail_image, true);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(base.gameObject, "DecisionActive");
		// This modal stays up until DecisionActive destroys it.
		this.modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		this.modal.transform.parent = base.transform;
		this.modal.transform.position = new Vector3(0f, 0f, -45f);
	}

	/// <summary>
	/// Removes the modal, points at the decision button at the bottom, and makes that button the
	/// way forward through OnBtnMerge.
	/// </summary>
	private void DecisionActive()
	{
		UnityEngine.Object.Destroy(this.modal);
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		base.gameObject.AddChild(this.eff);
		this.eff.transform.position = new Vector3(-271f, -550f, -40f);
		this.merge.AddEvent(this, "pnl_bottom/grp_merge_devil_btn/grp_button/btn_decision", "OnBtnMerge");
	}

	/// <summary>
	/// Same one-shot guard as the left and right handlers, using its own flag.
	/// </summary>
	private void OnBtnMerge()
	{
		if (this.merge_click)
		{
			return;
		}
		this.merge_click = true;
		UnityEngine.Object.Destroy(this.eff);
		base.gameObject.FGetComp<UIPanelAlpha>();
		Animan animan = base.gameObject.FGetComp<Animan>();
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(new Animan.VoidFn(this.EndTuto));
	}

	/// <summary>
	/// Plays the merge movie. Only when the movie's completion delegate runs does it destroy this
	/// panel, open the merge result panel and call IsTutorialSet(false).
	/// </summary>
	private void EndTuto()
	{
		App.movie.PlayExternal(Def.MOVIE.merge_devil, delegate()
		{
			UnityEngine.Object.Destroy(base.gameObject);
			GameObject result_pnl = App.prefab.InstantiatePrefab("Panels/pnl_merge_devil_result");
			App.tr.t_res.Add(result_pnl);
			result_pnl.FGetComp<GuiTutoDevilMergeRe>();
			App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		}, false);
	}

	/// <summary>
	/// Shows the base card at "Lv.3" with the same values that GuiTutoDevilMergeRe uses for its
	/// result card, then points at the recontract tab.
	/// </summary>
	public void MoveRecontract()
	{
		this.BtnEnable();
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		base.gameObject.AddChild(this.eff);
		this.eff.transform.position = new Vector3(94f, 415f, -40f);
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(true);
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_exp").SetText("0%");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").SetText("Lv.3");
		Card base_card = new Card(1, 72, 150, 1125, 0, 1870L, new int[]
		{
			1,
			2,
			38
		}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0u);
		this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetCard(base_card, Def.SPRITE_SUBSET._card, 0);
		EUIImageButton button = null;
		button.AddEvent(this, "pnl_mid/grp_tap_btn/btn_recontract", "RecontractTab");
	}

	/// <summary>
	/// Builds the same "Lv.3" card as MoveRecontract, but points at the upgrade tab and routes that
	/// tab to MoveUp.
	/// </summary>
	public void MoveUpgrade()
	{
		this.BtnEnable();
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		base.gameObject.AddChild(this.eff);
		this.eff.transform.position = new Vector3(270f, 415f, -40f);
		this.GetGobj("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetActiveR(true);
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_exp").SetText("0%");
		this.FGetComp<UILabel>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/lbl_level").SetText("Lv.3");
		Card base_card = new Card(1, 72, 150, 1125, 0, 1870L, new int[]
		{
			1,
			2,
			38
		}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0u);
		this.FGetComp<GoCard>("pnl_mid/grp_merge_devil/grp_base_card/grp_base_card_on/dlg_card_front").SetCard(base_card, Def.SPRITE_SUBSET._card, 0);
		EUIImageButton button = null;
		button.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "MoveUp");
	}

	/// <summary>
	/// Unlike the other tab handlers, it keeps this panel. It switches the screen to the upgrade
	/// group, clears that group's labels and thumbnail, and places a modal over it before calling
	/// MoveUpgradeEnd.
	/// </summary>
	private void MoveUp()
	{
		if (this.tab_recon_click)
		{
			return;
		}
		this.tab_recon_click = true;
		UnityEngine.Object.Destroy(this.eff);
		this.modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		this.modal.transform.parent = base.gameObject.transform;
		this.modal.transform.position = new Vector3(0f, 0f, -45f);
		this.GetGobj("pnl_mid/grp_merge_devil").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_recontract_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_upgrade_btn").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_tap_btn/btn_upgrade").SetActiveR(false);
		// This makes the recontract tab visible again, and the CheckFlag2JpnVersion call below
		// hides it once more for Japan and Taiwan.
		this.GetGobj("pnl_mid/grp_tap_btn/btn_recontract").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_upgrade/grp_card/dlg_card_front_1").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade/grp_down_info/grp_card_info_1/dspr_card_thumbnail").SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_down_info/grp_card_info_1/lbl_sum_1").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_down_info/grp_card_info_1/lbl_sum_2").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_down_info/grp_card_info_1/lbl_devil_name").SetText(" ");
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_item/lbl_amount_now").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_info/grp_need_point/lbl_point").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/grp_upgrade_info/grp_own_point/lbl_point").SetText(0);
		this.FGetComp<UILabel>("pnl_mid/grp_upgrade/lbl_upgrade_text").SetText(string.Empty);
		App.hom.Show(this.GetGobj("pnl_mid/grp_tap_btn/btn_merge_devil"));
		this.CheckFlag2JpnVersion();
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		App.sm.PeekComp<GoRequestFuncMgr>().MoveUpgradeEnd();
	}

	/// <summary>
	/// Hands the flow to GoRequestFuncMgr.MoveRecontract and destroys this panel, so nothing after
	/// that call can rely on this object.
	/// </summary>
	private void RecontractTab()
	{
		if (this.tab_recon_click)
		{
			return;
		}
		this.tab_recon_click = true;
		UnityEngine.Object.Destroy(this.eff);
		App.sm.PeekComp<GoRequestFuncMgr>().MoveRecontract();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Points at the skill-swap tab and routes it to SkillSwapTab. It does not touch the base card
	/// display.
	/// </summary>
	public void MoveSkillSwap()
	{
		this.BtnEnable();
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		base.gameObject.AddChild(this.eff);
		this.eff.transform.position = new Vector3(-90f, 415f, -40f);
		EUIImageButton button = null;
		button.AddEvent(this, "pnl_mid/grp_tap_btn/btn_skill_swap", "SkillSwapTab");
	}

	/// <summary>
	/// Same hand-off pattern as RecontractTab, using its own flag and
	/// GoRequestFuncMgr.MoveSkillSwap.
	/// </summary>
	private void SkillSwapTab()
	{
		if (this.tab_skill_click)
		{
			return;
		}
		this.tab_skill_click = true;
		UnityEngine.Object.Destroy(this.eff);
		App.sm.PeekComp<GoRequestFuncMgr>().MoveSkillSwap();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Wires the tabs, both card selectors, the decision button and the back button to
	/// TutorialConfirm. Each step calls this first and then wires its own target button.
	/// </summary>
	private void BtnEnable()
	{
		EUIImageButton skillSwapButton = null;
		EUIImageButton recontractButton = null;
		EUIImageButton upgradeButton = null;
		EUIImageButton baseSelectButton = null;
		EUIImageButton victimSelectButton = null;
		EUIImageButton decisionButton = null;
		EUIImageButton backButton = null;
		skillSwapButton.AddEvent(this, "pnl_mid/grp_tap_btn/btn_skill_swap", "TutorialConfirm");
		recontractButton.AddEvent(this, "pnl_mid/grp_tap_btn/btn_recontract", "TutorialConfirm");
		upgradeButton.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "TutorialConfirm");
		baseSelectButton.AddEvent(this, "pnl_mid/grp_merge_devil/grp_base_card/btn_base_select", "TutorialConfirm");
		victimSelectButton.AddEvent(this, "pnl_mid/grp_merge_devil/grp_victim_card/btn_victim_select", "TutorialConfirm");
		decisionButton.AddEvent(this, "pnl_bottom/grp_merge_devil_btn/grp_button/btn_decision", "TutorialConfirm");
		backButton.AddEvent(this, "pnl_bottom/btn_back", "TutorialConfirm");
	}

	/// <summary>
	/// Shows a localized confirm dialog telling the player to use the indicated button.
	/// </summary>
	private void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40f);
	}
}
