/*
 * Runs a tutorial copy of the owned-card list used for card swapping, where fixed sample cards
 * stand in for the player's real cards. A caller first runs one of the three Set…Image methods,
 * which fills the card slots and records which tutorial step this is in type. SelectButtonActive
 * then makes the front card the only working control and shows a pointer effect. Tapping that card
 * plays an exit animation, and its callback uses type to hand the tutorial on through
 * GoRequestFuncMgr before destroying this screen. The normal list buttons only show a message.
 */
using UnityEngine;

public class GuiTutoCardList4Swap : MonoBehaviour
{
	/// <summary>
	/// Chosen by whichever Set…Image method ran last and read by CallBack_Destroy to pick the next
	/// tutorial step.
	/// </summary>
	public enum SHOW_TYPE
	{
		_none,
		_base_card,
		_sub_card,
		_edit_party,
	}
	
	/// <summary>
	/// Pointer effect created by SelectButtonActive and destroyed as soon as the front card is
	/// tapped.
	/// </summary>
	private GameObject eff;
	
	EUIImageButton btn_decision;
	EUIImageButton btn_back;
	EUIImageButton btn_card_sort;
	
	/// <summary>
	/// Stays _none if no Set…Image method runs first; CallBack_Destroy then takes no branch and
	/// only calls IsTutorialSet(false).
	/// </summary>
	SHOW_TYPE type;

	/// <summary>
	/// The three buttons are wired to TutorialConfirm by method name, so pressing them shows a
	/// message instead of running their normal list actions.
	/// </summary>
	void Awake () {
		// イベント登録
		btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
		btn_card_sort.AddEvent(this, "pnl_mid/btn_card_sort", "TutorialConfirm");
	}
	
	private void TutorialConfirm(){
		// チュートリアル中なのでボタンは押せません。
		App.mdm.Confirm(
			App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), 
			-40.0f);
	}

	/// <summary>
	/// Hides the real list and extra slots so that only the sample cards set later are visible.
	/// </summary>
	void Start () {
		// リストを非表示にする
		this.GetGobj("pnl_mid/pnl_list").SetActiveR(false);
		// 副カードを消す
		this.GetGobj("grp_card_sub/grp_own_card_list_sub_2").SetActiveR(false);
		this.GetGobj("grp_card_sub/grp_own_card_list_sub_3").SetActiveR(false);
		// ビームを消す
		this.GetGobj("grp_card_select/spr_select_mark").SetActiveR(false);
		// ソート種類表示
		UILabel lblSortType = this.FGetComp<UILabel>("pnl_mid/btn_card_sort/lbl_card_sort");
		// The sort label shows the owned-date option so the screen matches a real sorted list.
		lblSortType.SetText(App.fn.GetSortOptLocale(Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE));
	}

	void Update () {
	
	}
	
	/// <summary>
	/// Puts the first sample card in the main, selected and first sub slots, with a second card in
	/// the next slot and the third slot hidden. The count of "2" matches the two cards shown.
	/// </summary>
	public void SetBaseCardImage(){
		Card resistCard = new Card(0, 261, 0, 2530, 0, 4860, new int[]{10, 43, 90}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.A);
		Card tutoCard = new Card(0, 142, 114500, 2040, 0, 4150, new int[]{2, 54, 3}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.S);
		
		this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front").SetCard(resistCard, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<GoCard>("grp_card_select/grp_card_front").SetCard(resistCard, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<GoCard>("grp_card_sub/grp_own_card_list_sub_1").SetCard(resistCard, Def.SPRITE_SUBSET._card, 0);
		
		this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front_2").SetCard(tutoCard, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front_3").SetActiveR(false);
		
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("2");
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
		
		type = SHOW_TYPE._base_card;
	}
	
	/// <summary>
	/// Shows a single card in the main, selected and first sub slots and hides the other two, so
	/// the count reads "1".
	/// </summary>
	public void SetSubCardImage(){
		Card tutoCard = new Card(0, 142, 114500, 2040, 0, 4150, new int[]{2, 54, 3}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.S);
		this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front").SetCard(tutoCard, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<GoCard>("grp_card_select/grp_card_front").SetCard(tutoCard, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<GoCard>("grp_card_sub/grp_own_card_list_sub_1").SetCard(tutoCard, Def.SPRITE_SUBSET._card, 0);
		
		this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front_2").SetActiveR(false);
		this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front_3").SetActiveR(false);
		
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("1");
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
		
		type = SHOW_TYPE._sub_card;
	}
	
	/// <summary>
	/// Fills all five slots, three of them with the same card values, each as its own Card
	/// instance.
	/// </summary>
	public void SetEditPartyCardImage()
	{
		GoCard gc0 = this.FGetComp<GoCard>("grp_card_sub/grp_own_card_list_sub_1");
		gc0.SetCard(new Card(1, 207, 0, 1600, 0, 3400, new int[]{2,49,3}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card, 0);
		GoCard gc1 = this.FGetComp<GoCard>("grp_card_select/grp_card_front");
		gc1.SetCard(new Card(1, 207, 0, 1600, 0, 3400, new int[]{2,49,3}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card, 0);
		GoCard gc2 = this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front");
		gc2.SetCard(new Card(1, 207, 0, 1600, 0, 3400, new int[]{2,49,3}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card, 0);
		GoCard gc3 = this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front_2");
		gc3.SetCard(new Card(0, 15, 0, 520, 0, 1220, new int[]{4,19,49}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card, 0);
		GoCard gc4 = this.FGetComp<GoCard>("pnl_mid/grp_tuto/grp_card_front_3");
		gc4.SetCard(new Card(0, 33, 0, 570, 0, 1120, new int[]{1,15,41}, new int[]{0,0,0,0}, Def.CARD_STATE.NORMAL, Def.POWER.D), Def.SPRITE_SUBSET._card, 0);
		
		// Unlike the other steps, both counts here are fixed values and are not read from the
		// user's data.
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(8);
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
		
		type = SHOW_TYPE._edit_party;
	}
	
	/// <summary>
	/// Should follow a Set…Image call so that type is set. Only a tap on the main front card moves
	/// the tutorial forward.
	/// </summary>
	public void SelectButtonActive(){
		BtnEnable();
		
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/grp_card_front").AddEvent(this.gameObject, "OnBtnBaseSelect");
		
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(-220.0f, -265.0f, -20.0f);
	}
	
	/// <summary>
	/// Removes the pointer first; the screen itself is only torn down after the dial_out animation
	/// calls back.
	/// </summary>
	private void OnBtnBaseSelect(){
		Destroy(eff);
		this.FGetComp<UIPanelAlpha>();
		Animan anim = this.FGetComp<Animan>();
	 	anim.PlayAnimation("dial_out");
		anim.AddCallBack(CallBack_Destroy);
	}
	
	/// <summary>
	/// isLastTutorial stays false unless the edit-party step runs, and md is only created in the
	/// base-card step.
	/// </summary>
	private void CallBack_Destroy(){
		bool isLastTutorial = false;
		GameObject md = null;
		// 主カード設定
		if(type == SHOW_TYPE._sub_card){
			App.sm.PeekComp<GoRequestFuncMgr>().IconActive();
		}
		// 副カード設定
		else if(type == SHOW_TYPE._base_card){
			// The base-card step opens the skill-swap tutorial panel and places a modal under it
			// at a fixed depth. The modal is handed to GoRequestFuncMgr after the branches.
			GameObject askBox = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
			App.tr.t_res.Add(askBox);
			
			GuiTutoSkillSwap tutoSkill = askBox.FGetComp<GuiTutoSkillSwap>();
			tutoSkill.UpdateBaseCard();
			
			// モーダルの生成
			md = App.prefab.InstantiatePrefab("Etc/spr_modal");
			md.transform.parent = askBox.transform;
			md.transform.position = new Vector3(0.0f, 0.0f, -45.0f);
			
			isLastTutorial = false;
		}
		else if(type == SHOW_TYPE._edit_party){
			// クエストのパーティ編成からカードの編成へ
			App.sm.PeekComp<GoRequestFuncMgr>().EditPartyCardSelect();
			
			isLastTutorial = true;
		}
		
		// Every path reports the last-tutorial flag, and ModalSet is skipped when there is no
		// modal.
		GoRequestFuncMgr goReq = App.sm.PeekComp<GoRequestFuncMgr>();
		goReq.IsTutorialSet(isLastTutorial);
		if(md != null){
			goReq.ModalSet(md);
		}
		
		// Runs last, so every hand-off above has finished before this screen is removed.
		Destroy(this.gameObject);
	}
	
	private void BtnEnable(){
		EUIImageButton btn_card_sort = null;
		EUIImageButton btn_decision = null;
		EUIImageButton btn_back = null;
		
		btn_card_sort.AddEvent(this, "pnl_mid/btn_card_sort", "TutorialConfirm");
		btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
	}
}
