/*
 * Drives a scripted tutorial version of the party-edit screen: Awake fills six card slots with
 * fixed Card values and binds every button to a prompt, so the player can only follow the intended
 * steps. The steps run as a chain: ButtonActive makes card_2 tappable, OnFocusCard opens the card
 * action panel, and OnSelectCard plays the exit animation and loads the tutorial card list.
 * PartyChange then writes the swapped card into slot index 1 and enables the decision button,
 * leading to OnSelectDecition, ConfirmEnd, BackBtnActive and OnBtnBack. The eff highlight object
 * and the three one-shot flags are the state shared across these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiTutoEditParty : MonoBehaviour {

	public GuiTutoEditParty() {}

	/// <summary>
	/// Tutorial highlight effect. ButtonActive and PartyChange each create it, OnFocusCard and
	/// BackBtnActive move it, and OnSelectCard destroys it.
	/// </summary>
	private GameObject eff;
	private GameObject modal;
	/// <summary>
	/// One-shot guards for OnFocusCard, OnSelectCard and OnSelectDecition, so repeated taps do not
	/// rerun a step.
	/// </summary>
	private bool card_select;
	private bool focus;
	private bool on_decition;

	private void Awake() {
		InitComponent();
	}
	/// <summary>
	/// The six GoCard slots. Index i-1 holds the card found under card_i.
	/// </summary>
	private List<GoCard> edit_party_infos;

	private EUIImageButton btn_auto_edit;
	private EUIImageButton btn_merge_devil;
	private EUIImageButton btn_decision;
	private EUIImageButton btn_back;
	private EUIImageButton btn_deck_1;
	private EUIImageButton btn_deck_2;
	private EUIImageButton btn_deck_3;
	private EUIImageButton btn_deck_4;
	private EUIImageButton btn_deck_5;
	private EUIImageButton btn_help;

	private void InitComponent(){
		// Swaps the party rank sprite to a fixed image from the named atlas, so the rank shown
		// does not depend on real party data.
		UISprite rank_d = this.FGetComp<UISprite>("pnl_mid/pnl_party_info/grp_party_info/dspr_rank");			
		AppTools.ChangeUISpriteAtlas(rank_d, "Gstar/text_image/text_dspr_image_text","text_image_rank_d");

		// Hides every deck lock and the selected markers for decks 2 to 5. The marker for deck 1
		// is not changed here.
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_1/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_2/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_3/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_4/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/btn_deck_5/spr_lock").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_2").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_3").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_4").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_deck_save/spr_deck_selected_5").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_top/grp_lock").SetActiveR(false);
		
		// Every deck, help and bottom button starts out bound to TutorialConfirm, so tapping it
		// only shows the prompt. PartyChange and BackBtnActive later rebind the decision and back
		// buttons by the same paths. Handlers are named by string, so renaming a method breaks its
		// binding.
		btn_deck_1.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_1", "TutorialConfirm");
		btn_deck_2.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_2", "TutorialConfirm");
		btn_deck_3.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_3", "TutorialConfirm");
		btn_deck_4.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_4", "TutorialConfirm");
		btn_deck_5.AddEvent(this, "pnl_mid/grp_top/grp_deck_save/btn_deck_5", "TutorialConfirm");
		btn_help.AddEvent(this, "pnl_mid/pnl_party_info/btn_help", "TutorialConfirm");

		
		this.btn_auto_edit.AddEvent(this, "pnl_bottom/grp_button/btn_auto_edit", "TutorialConfirm");
		this.btn_merge_devil.AddEvent(this, "pnl_bottom/grp_button/btn_merge_devil", "TutorialConfirm");
		this.btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
		this.btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
		
		this.FGetComp<UILabel>("pnl_mid/pnl_card_select_action/btn_change_btn_1/lbl_change_option_1").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.REPLACE_LEADER));			
		
		this.edit_party_infos = new List<GoCard>();
		// Collects card_1 to card_6 in order and hides each one. For example, card_3 is stored at
		// index 2. SettingCard_first then shows the slots it fills.
		for(var i = 1; i <= 6; ++i) {
			this.edit_party_infos.Add(this.FGetComp<GoCard>("pnl_mid/grp_top/grp_card/card_" + i +"/grp_card"));
			this.edit_party_infos[i-1].gameObject.SetActiveR(false);
		}
		
		// Keeps the card action panel hidden until OnFocusCard opens it.
		this.GetComp<UIPanel>("pnl_mid/pnl_card_select_action").SetActiveR<UIPanel>(false);
		this.SettingCard_first();

	}
	
	/// <summary>
	/// Shows a confirm dialog with a localized message and the fixed -40f argument. It is the
	/// shared response to any control the current step does not allow.
	/// </summary>
	private void TutorialConfirm(){
		App.mdm.Confirm(
				App.db.GetLocale (LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON),-40f
				);
	}

	void Start () {}
	/// <summary>
	/// Entry point for the first interactive step. It binds a tap on card_2 to OnFocusCard and
	/// spawns the highlight effect as a child at a fixed local position.
	/// </summary>
	public void ButtonActive() {
		
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_top/grp_card/card_2").AddEvent(this.gameObject,"OnFocusCard");
		
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		this.eff.transform.localPosition = new Vector3(-162f,199f,-30f);
	}
	/// <summary>
	/// Fills slots 0 to 4 with hard-coded cards and hides slot 5. Slots 2 to 4 get different values
	/// when the country code is Japan or Taiwan.
	/// </summary>
	private void SettingCard_first() {
		
				
		this.edit_party_infos[0].SetCard(
			new Card(
				0, 198, 21750, 2255, 0, 6295L,
				new int[]{15,73,38},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._battle_image,0
		);
		this.edit_party_infos[1].SetCard(
			new Card(
				0, 3, 1125, 805, 0, 1635L,
				new int[]{8,19,10},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._battle_image,0
		);
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
			this.edit_party_infos[2].SetCard(
				new Card(
					0, 39, 1125, 955, 0, 1785L,
					new int[]{4,12,14},
					new int[]{0,0,0},
					Def.CARD_STATE.NORMAL,
					Def.POWER.S,
					(Card.CardItem[])null,
					(Card.CardItem)null,
					0,
					0
				),Def.SPRITE_SUBSET._battle_image,0
			);	
			this.edit_party_infos[3].SetCard(
				new Card(
					0, 57, 1125, 980, 15, 1635L,
					new int[]{8,37,20},
					new int[]{0,0,0},
					Def.CARD_STATE.NORMAL,
					Def.POWER.S,
					(Card.CardItem[])null,
					(Card.CardItem)null,
					0,
					0
				),Def.SPRITE_SUBSET._battle_image,0
			);
			this.edit_party_infos[4].SetCard(
				new Card(
					0, 96, 2250, 1640, 0, 2510L,
					new int[]{4,25,27},
					new int[]{0,0,0},
					Def.CARD_STATE.NORMAL,
					Def.POWER.S,
					(Card.CardItem[])null,
					(Card.CardItem)null,
					0,
					0
				),Def.SPRITE_SUBSET._battle_image,0
			);
			
		}else {
				
			this.edit_party_infos[2].SetCard(
				new Card(
					0, 6, 1125, 905, 0, 1435L,
					new int[]{4,12,14},
					new int[]{0,0,0},
					Def.CARD_STATE.NORMAL,
					Def.POWER.S,
					(Card.CardItem[])null,
					(Card.CardItem)null,
					0,
					0
				),Def.SPRITE_SUBSET._battle_image,0
			);	
				
			this.edit_party_infos[3].SetCard(
				new Card(
					0, 9, 1125, 780, 35, 1435L,
					new int[]{8,37,20},
					new int[]{0,0,0},
					Def.CARD_STATE.NORMAL,
					Def.POWER.S,
					(Card.CardItem[])null,
					(Card.CardItem)null,
					0,
					0
				),Def.SPRITE_SUBSET._battle_image,0
			);
			this.edit_party_infos[4].SetCard(
				new Card(
					0, 18, 1125, 930, 35, 1385L,
					new int[]{4,25,27},
					new int[]{0,0,0},
					Def.CARD_STATE.NORMAL,
					Def.POWER.S,
					(Card.CardItem[])null,
					(Card.CardItem)null,
					0,
					0
				),Def.SPRITE_SUBSET._battle_image,0
			);
		}		
		
		// Slot 5 stays hidden in this first layout, while SettingCard_second shows all six.
		this.edit_party_infos[0].gameObject.SetActiveR(true);
		this.edit_party_infos[1].gameObject.SetActiveR(true);
		this.edit_party_infos[2].gameObject.SetActiveR(true);
		this.edit_party_infos[3].gameObject.SetActiveR(true);
		this.edit_party_infos[4].gameObject.SetActiveR(true);
		this.edit_party_infos[5].gameObject.SetActiveR(false);
			
		// Clears the card_selected marker on all six slots, so no card looks selected before
		// OnFocusCard marks card_2.
		for(var i = 1; i <= 6; ++i) {
			this.GetGobj("pnl_mid/grp_top/grp_card/card_" + i +"/grp_card/card_selected").SetActiveR(false);
		}
			
		// The total label carries its own leading slash, and the current value is set separately
		// on the next line.
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_total").SetText("/70");
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_now").SetText("60");
			
		// The AP, DP and HP values are fixed strings and are not computed from the cards above.
		// PartyChange later overwrites AP and HP.
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_ap").SetText("5675");
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_dp").SetText("35");
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_hp").SetText("12185");
	
		
	}
	/// <summary>
	/// Loads a second fixed six-card party and shows every slot. Unlike SettingCard_first, it
	/// updates the pp labels but leaves the rank labels as they are.
	/// </summary>
	public void SettingCard_second() {
		
	
		this.edit_party_infos[0].SetCard(
			new Card(
				0, 332, 200, 5325, 0, 14264L,
				new int[]{33,98,83},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._battle_image,0
		);
		this.edit_party_infos[0].gameObject.SetActiveR(true);
	
		this.edit_party_infos[1].SetCard(
			new Card(
				0, 356, 100, 5590, 290, 12464L,
				new int[]{24,116,87},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._battle_image,0
		);
		this.edit_party_infos[1].gameObject.SetActiveR(true);
		
		this.edit_party_infos[2].SetCard(
			new Card(
				0, 367, 100, 5940, 435, 9727L,
				new int[]{11,47,94},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._battle_image,0
		);
		this.edit_party_infos[2].gameObject.SetActiveR(true);
		
		this.edit_party_infos[3].SetCard(
			new Card(
				0, 406, 100, 4330, 705, 7375L,
				new int[]{79,66,50},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._battle_image,0
		);
		this.edit_party_infos[3].gameObject.SetActiveR(true);
		
		
		this.edit_party_infos[4].SetCard(
			new Card(
				0, 233, 100, 4545, 385, 8504L,
				new int[]{30,40,105},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._battle_image,0
		);
		this.edit_party_infos[4].gameObject.SetActiveR(true);
		

		this.edit_party_infos[5].SetCard(
			new Card(
				0, 424, 100, 4925, 1135, 9865L,
				new int[]{65,49,110},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._battle_image,0
		);
		this.edit_party_infos[5].gameObject.SetActiveR(true);
		
		for(var i = 1; i <= 6; ++i) {
			this.GetGobj("pnl_mid/grp_top/grp_card/card_" + i +"/grp_card/card_selected").SetActiveR(false);
		}
			
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_total").SetText("/30");
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_now").SetText("28");
		
	}
	
	/// <summary>
	/// Runs once, on the tap that ButtonActive bound to card_2. It swaps the party info panel for
	/// the card action panel and moves the highlight effect onto the action buttons.
	/// </summary>
	private void OnFocusCard() {
		if(this.focus)
			return;
		this.focus = true;
		
		this.eff.transform.localPosition = new Vector3(50f,-340f,-60f);
		
		this.GetComp<UIPanel>("pnl_mid/pnl_party_info").SetActiveR<UIPanel>(false);
		this.GetComp<UIPanel>("pnl_mid/pnl_card_select_action").SetActiveR<UIPanel>(true);
		
		this.GetGobj("pnl_mid/grp_top/grp_card/card_2/grp_card/card_selected").SetActiveR(true);
		
		// Shows in the action dialog the same card values that SettingCard_first put in slot index
		// 1 (card_2), but with the _card sprite subset instead of _battle_image.
		this.FGetComp<GoCard>("pnl_mid/pnl_card_select_action/dlg_card_front").SetCard(
			new Card(
				0, 3, 1125, 805, 0, 1635L,
				new int[]{8,19,10},
				new int[]{0,0,0},
				Def.CARD_STATE.NORMAL,
				Def.POWER.S,
				(Card.CardItem[])null,
				(Card.CardItem)null,
				0,
				0
			),Def.SPRITE_SUBSET._card,0
		);
		
		EUIImageButton btn_change_btn = null;
		
		// Only btn_change_btn_2 moves the tutorial forward. The other three action buttons just
		// repeat the prompt.
		btn_change_btn.AddEvent(this,"pnl_mid/pnl_card_select_action/btn_change_btn_2","OnSelectCard");
		btn_change_btn.AddEvent(this,"pnl_mid/pnl_card_select_action/btn_change_btn_1","TutorialConfirm");
		btn_change_btn.AddEvent(this,"pnl_mid/pnl_card_select_action/btn_change_btn_3","TutorialConfirm");
		btn_change_btn.AddEvent(this,"pnl_mid/pnl_card_select_action/btn_change_btn_4","TutorialConfirm");
		
	}
	
	
	/// <summary>
	/// Runs once. It destroys the highlight effect, clears the card_2 marker, plays the "dial_out"
	/// animation without waiting for it, and starts CoDelay. PartyChange must create a new effect
	/// before any later step uses eff.
	/// </summary>
	private void OnSelectCard() {
		if(this.card_select)
			return;
		this.card_select = true;
		
		GameObject.Destroy(this.eff);
		
		this.GetGobj("pnl_mid/grp_top/grp_card/card_2/grp_card/card_selected").SetActiveR(false);
		
		this.gameObject.FGetComp<UIPanelAlpha>();
		
		var animator = this.gameObject.FGetComp<Animan>();
		animator.PlayAnimation("dial_out",false,false);
		this.StartCoroutine(this.CoDelay());
	}
	
	/// <summary>
	/// Waits for TutorialPreLoading to finish with the panel name and the three listed atlas names.
	/// Only then does it read GoScreenManager.Inst.req_pnl, so the panel is read after loading
	/// ends. The panel is added to App.tr.t_res and its GuiTutoCardList4Swap is told to set images
	/// and enable selection.
	/// </summary>
	private IEnumerator CoDelay() {
		
		List<string> lst = new List<string>(); 
		lst.Add("207_card");
		lst.Add("15_card");
		lst.Add("33_card");
		List<string> atlas_lst = lst ;
		yield return StartCoroutine(GoScreenManager.Inst.TutorialPreLoading("pnl_own_card_list",atlas_lst));
		var go = GoScreenManager.Inst.req_pnl;
		App.tr.t_res.Add(go);
		var gtr = go.FGetComp<GuiTutoCardList4Swap>();
		gtr.SetEditPartyCardImage();
		gtr.SelectButtonActive();
	}
	
	/// <summary>
	/// Runs once. It asks for confirmation with ConfirmEnd as the named callback and hides the
	/// effect. It relies on PartyChange having created eff again, because OnSelectCard destroyed
	/// the earlier one.
	/// </summary>
	private void OnSelectDecition() {
		if(this.on_decition)
			return;
		this.on_decition = true;
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SAVE_PARTY),this.gameObject,"ConfirmEnd");
		this.eff.SetActiveR(false);
	}
	/// <summary>
	/// Calls IsTutorialSet(false) on the GoRequestFuncMgr, then places a modal sprite under this
	/// screen at world z -20. BackBtnActive destroys that modal.
	/// </summary>
	private void ConfirmEnd() {
		
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
		
		modal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = this.transform;
		modal.transform.position = new Vector3(0f,0f,-20f);
	}
	
	/// <summary>
	/// Removes the modal left by ConfirmEnd and brings back the effect over the back button. It
	/// binds back to OnBtnBack, and it sets decision back to TutorialConfirm so the save step
	/// cannot be triggered again.
	/// </summary>
	public void BackBtnActive() {
		GameObject.Destroy(this.modal);
		this.eff.SetActiveR(true);
		this.eff.transform.localPosition = new Vector3(273f,-552f,-30f);
		EUIImageButton btn_back = null;
		btn_back.AddEvent(this,"pnl_bottom/grp_button/btn_back","OnBtnBack");
		EUIImageButton btn_decition = null;
		
		btn_decition.AddEvent(this,"pnl_bottom/grp_button/btn_decision","TutorialConfirm");
		
		
		
	}
	/// <summary>
	/// Final step. It hands control to GoRequestFuncMgr.EditPartyBack.
	/// </summary>
	private void OnBtnBack() {
		 App.sm.PeekComp<GoRequestFuncMgr>().EditPartyBack();
	}
	
	
	/// <summary>
	/// Applies the swap chosen on the card list: it replaces slot index 1, sets the current pp
	/// label to 70 and the AP and HP labels to 6470 and 13950. It restores the party info panel in
	/// place of the action panel.
	/// </summary>
	public void PartyChange() {
		DebugEmptyLogger.Log("asd");
		this.FGetComp<UILabel>("pnl_mid/grp_top/btn_pp_point/lbl_pp_now").SetText("70");
		this.edit_party_infos[1].SetCard(
				new Card(
					1, 207, 0, 1600, 0, 3400L,
					new int[]{2,49,3},
					new int[]{0,0,0,0},
					Def.CARD_STATE.NORMAL,
					Def.POWER.D,
					(Card.CardItem[])null,
					(Card.CardItem)null,
					0,
					0
				),Def.SPRITE_SUBSET._battle_image,0
			);
					
			this.GetComp<UIPanel>("pnl_mid/pnl_party_info").SetActiveR<UIPanel>(true);
			this.GetComp<UIPanel>("pnl_mid/pnl_card_select_action").SetActiveR<UIPanel>(false);
			
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_ap").SetText("6470");
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_dp").SetText("35");
		this.FGetComp<UILabel>("pnl_mid/pnl_party_info/grp_rank/lbl_hp").SetText("13950");
		
		// Creates a new highlight effect, because OnSelectCard destroyed the old one. The effect
		// marks the decision button, which is now bound to OnSelectDecition.
		this.eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		this.eff.transform.localPosition = new Vector3(-268f,-552f,-30f);
		EUIImageButton btn_decition = null;
		btn_decition.AddEvent(this,"pnl_bottom/grp_button/btn_decision","OnSelectDecition");
		
	}
	
}
