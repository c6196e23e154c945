/*
 * Runs the tutorial step on the owned card list: it fills a few card slots with fixed demo cards,
 * lets only the main demo card be tapped, and on that tap plays "dial_out", opens the
 * pnl_devil_work panel and destroys itself. The caller picks the path by calling ButtonActive,
 * ButtonActiveFromMerge or ButtonActiveRight on the new instance. Those calls set ch, which Start
 * later reads to choose the cards and count shown. Each one also registers its own tap handler,
 * which decides whether GuiTutoRecontract or GuiTutoDevilMerge is set up next. Other buttons only
 * show a tutorial prompt.
 */
using UnityEngine;

public class GuiTutoOwnCardList : MonoBehaviour
{
	/// <summary>
	/// Highlight effect spawned when the card tap is enabled; each tap handler destroys it before
	/// the panel changes.
	/// </summary>
	private GameObject eff;
	/// <summary>
	/// Layout selector read in Start: 0 by default, 1 after ButtonActiveFromMerge on a fresh
	/// instance, 2 after ButtonActiveRight. It only counts if that call comes before Start, as in
	/// GuiTutoRecontract.CallBack, which calls ButtonActive right after instantiating.
	/// </summary>
	private int ch;
	
	//	遷移直後
	void	Awake()
	{
		// Awake runs at instantiation, before any ButtonActive call, so the sort label is set on
		// every path.
		UILabel lbl_center_card = this.FGetComp<UILabel>("pnl_mid/btn_card_sort/lbl_card_sort");
		lbl_center_card.SetText(App.fn.GetSortOptLocale(Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE));
	}
	
	void	Start()
	{
		// Hides the real list and the extra sub views so only the grp_tuto demo cards and the
		// first sub slot stay visible.
		this.GetGobj("pnl_mid/pnl_list").SetActiveR(false);
		this.GetGobj("grp_card_sub/grp_own_card_list_sub_2").SetActiveR(false);
		this.GetGobj("grp_card_sub/grp_own_card_list_sub_3").SetActiveR(false);
		this.GetGobj("grp_card_select/spr_select_mark").SetActiveR(false);
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(this.gameObject, "ButtonActive");
		
		// Three fixed demo cards that differ only in constructor arguments; tmp_pre and tmp2 are
		// power D, tmp is power B.
		Card tmp_pre = new Card(1, 72, 0, 1015, 0, 1690, new int[]{1, 2, 38}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0);
		Card tmp = new Card(0, 24, 0, 400, 0, 1400, new int[]{1, 15, 51}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.B, null, null, 0, 0);
		Card tmp2 = new Card(1, 72, 150, 1125, 0, 1870, new int[]{1, 2, 38}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0);
		
		// Worked cases: ch 0 shows tmp2 alone with count 1; ch 1 shows tmp_pre in the main slots
		// plus tmp in the second slot with count 2; ch 2 shows tmp alone with count 1. Any other
		// value leaves the slots as the prefab has them.
		switch(ch){
		case 0:
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front").FGetComp<GoCard>().SetCard(tmp2, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_select/grp_card_front").FGetComp<GoCard>().SetCard(tmp2, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_sub/grp_own_card_list_sub_1").FGetComp<GoCard>().SetCard(tmp2, Def.SPRITE_SUBSET._card);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_2").FGetComp<GoCard>().SetActiveR(false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_3").FGetComp<GoCard>().SetActiveR(false);
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("1");
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
			break;
		case 1:
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front").FGetComp<GoCard>().SetCard(tmp_pre, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_select/grp_card_front").FGetComp<GoCard>().SetCard(tmp_pre, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_sub/grp_own_card_list_sub_1").FGetComp<GoCard>().SetCard(tmp_pre, Def.SPRITE_SUBSET._card);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_2").FGetComp<GoCard>().SetCard(tmp, Def.SPRITE_SUBSET._card);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_3").FGetComp<GoCard>().SetActiveR(false);
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("2");
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
			break;
		case 2:
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front").FGetComp<GoCard>().SetCard(tmp, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_select/grp_card_front").FGetComp<GoCard>().SetCard(tmp, Def.SPRITE_SUBSET._card);
			this.GetGobj("grp_card_sub/grp_own_card_list_sub_1").FGetComp<GoCard>().SetCard(tmp, Def.SPRITE_SUBSET._card);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_2").FGetComp<GoCard>().SetActiveR(false);
			this.GetGobj("pnl_mid/grp_tuto/grp_card_front_3").FGetComp<GoCard>().SetActiveR(false);
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("1");
			this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
			break;
		}
	}
	
	public	void	ButtonActive()
	{
		BtnEnable();
		// Only this card leads on; BtnOn moves to the recontract step.
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/grp_card_front").AddEvent(this.gameObject, "BtnOn");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(-219, -264, -20);
    }
	
	public void ButtonActiveFromMerge()
	{
		// On a fresh instance this takes ch from 0 to 1, so Start shows two cards and count 2.
		ch ++;
		BtnEnable();
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/grp_card_front").AddEvent(this.gameObject, "BtnOnFromMrege");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(-219, -264, -20);
	}
	
	void	BtnOn()
	{
		// The highlight goes first; the panel change happens in CallBack, registered with the
		// Animan after dial_out starts.
		GameObject.Destroy(eff);
		this.gameObject.FGetComp<UIPanelAlpha>();
		var myaniman = this.gameObject.FGetComp<Animan>();
		myaniman.PlayAnimation("dial_out", false, false);
		myaniman.AddCallBack(CallBack);
		return;
		
	}
	
	void	BtnOnFromMrege()
	{
		GameObject.Destroy(eff);
		this.gameObject.FGetComp<UIPanelAlpha>();
		var myaniman = this.gameObject.FGetComp<Animan>();
		myaniman.PlayAnimation("dial_out", false, false);
		myaniman.AddCallBack(CallBackFromMerge);
		return;
	}
	
	
	void	CallBack()
	{
		// CardSet runs before the new panel's Start, so its card_set flag keeps the demo card
		// visible there; only then is this panel destroyed.
		GameObject pnl_centent = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(pnl_centent);
		GuiTutoRecontract comp = pnl_centent.FGetComp<GuiTutoRecontract>();
		comp.CardSet();
		UnityEngine.GameObject.Destroy(this.gameObject);
	}
	
	void	CallBackFromMerge()
	{
		GameObject pnl_centent = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(pnl_centent);
		// Unlike CallBack, this adds a spr_modal overlay under the new panel at z -45 before
		// GuiTutoDevilMerge.CardSet.
		var sprmodal = App.prefab.InstantiatePrefab("Etc/spr_modal");
		sprmodal.transform.parent = pnl_centent.transform;
		sprmodal.transform.position = new Vector3(0f, 0f, -45);
		GuiTutoDevilMerge comp = pnl_centent.FGetComp<GuiTutoDevilMerge>();
		comp.CardSet();
		UnityEngine.GameObject.Destroy(this.gameObject);
	}
	
	public void ButtonActiveRight()
	{
		// Overrides any earlier value, so Start shows the single B card.
		ch = 2;
		BtnEnable();
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_tuto/grp_card_front").AddEvent(this.gameObject, "BtnOnFromMregeRight");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		this.gameObject.AddChild(eff);
		eff.transform.position = new Vector3(-219, -264, -20);
	}
	
	void	BtnOnFromMregeRight()
	{
		GameObject.Destroy(eff);
		this.gameObject.FGetComp<UIPanelAlpha>();
		var myaniman = this.gameObject.FGetComp<Animan>();
		myaniman.PlayAnimation("dial_out", false, false);
		myaniman.AddCallBack(CallBackFromMergeRight);
		return;
	}
	
	void	CallBackFromMergeRight()
	{
		GameObject pnl_centent = App.prefab.InstantiatePrefab("Panels/pnl_devil_work");
		App.tr.t_res.Add(pnl_centent);
		GuiTutoDevilMerge comp = pnl_centent.FGetComp<GuiTutoDevilMerge>();
		// Uses CardSetRight instead of CardSet and adds no overlay, unlike CallBackFromMerge.
		comp.CardSetRight();
		UnityEngine.GameObject.Destroy(this.gameObject);
	}
	
	
	void	BtnEnable()
	{
		EUIImageButton	btn_card_sort				=	null;
		EUIImageButton	btn_decision				=	null;
		EUIImageButton	btn_back					=	null;
		// Sort, decision and back only show the tutorial prompt, so the step cannot be left
		// through them.
		btn_card_sort.AddEvent(this, "pnl_mid/btn_card_sort", "TutorialConfirm");
		btn_decision.AddEvent(this, "pnl_bottom/grp_button/btn_decision", "TutorialConfirm");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
	}
	
	void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40);
	}
}
