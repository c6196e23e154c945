/*
 * Shows the fixed tutorial card drawn from the gacha. Start registers BoxActive as a tutorial
 * callback, builds the card, shows it on the front card and calls IsTutorialSet(false). RankEffect
 * creates the highlight, RarityEffect and PowerEffect only move it, and BoxActive destroys it and
 * widens the collider. OnClick acts once: it plays dial_out, destroys the panel when that ends and
 * reports ResultGachaClick.
 */
using UnityEngine;

public class GuiTutoGachaAni : MonoBehaviour
{
	private GameObject eff;
	private bool click;

	void Awake()
	{
	}

	void Start()
	{
		App.sm.PeekComp<GoRequestFuncMgr>().TutorialCallBack(gameObject, "BoxActive");
		Card card = new Card(
			1	,	//card_master_id
			207, //card ungyou tairyou
			0, //plusatack
			1600, //plusdef
			0, //plushp
			3400,	//card_charge_mp
			new int[3]{2, 49, 3}, //rare_up
			new int[4], //level_limit
			Def.CARD_STATE.NORMAL,
			Def.POWER.D,
			null,
			null,
			0,
			0
			);
		GameObject card_front = this.GetGobj("pnl_mid/grp_card/dlg_card_front");
		GoCard goCard = card_front.FGetComp<GoCard>();
		goCard.SetCard(card, Def.SPRITE_SUBSET._card);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}

	void OnClick()
	{
		if(click) return;
		click = true;
		UIPanelAlpha up = this.gameObject.FGetComp<UIPanelAlpha>();
		Animan an = this.gameObject.FGetComp<Animan>();
		an.PlayAnimation("dial_out");
		an.AddCallBack(GoDestroy);
		App.sm.PeekComp<GoRequestFuncMgr>().ResultGachaClick();
	}

	void GoDestroy()
	{
		Destroy(this.gameObject);
	}

	void BoxActive()
	{
		Destroy(eff);
		BoxCollider bc = this.FGetComp<BoxCollider>();
		bc.center = new Vector3(0f,0f,-70f);
		// A 2000 by 2000 box at z -70 spans far beyond the card.
		bc.size = new Vector3(2000f,2000f,1f);
	}

	public void RankEffect()
	{
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		Extensions.AddChild(this.GetGobj("pnl_mid/grp_card/dlg_card_front"), eff);
		eff.transform.localPosition = new Vector3(-176f, -420f, -10f);
	}

	public void RarityEffect()
	{
		// Precondition: RankEffect has already created eff; PowerEffect relies on the same.
		eff.transform.localPosition = new Vector3(-100f, 510f, -10f);
	}

	public void PowerEffect()
	{
		eff.transform.localPosition = new Vector3(272f, -451f, -10f);
	}
}
