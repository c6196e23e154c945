/*
 * Shows the fixed outcome of the tutorial merge: a "Lv.3" result card, stat totals and gains, and
 * a card-get sound. A tap on the enlarged collider plays "dial_out" and then reports
 * MergeComplete.
 */
using System;
using UnityEngine;

public class GuiTutoDevilMergeRe : MonoBehaviour
{
	private void Start()
	{
		Card result_card = new Card(1, 72, 150, 1125, 0, 1870L, new int[]
		{
			1,
			2,
			38
		}, new int[4], Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0u);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(result_card, Def.SPRITE_SUBSET._card, 0);
		// Enlarges the panel's collider to 2000 by 2000 and moves it to z −50, so that taps over
		// the panel land on it and reach OnClick.
		BoxCollider tap_collider = base.gameObject.FGetComp<BoxCollider>();
		tap_collider.center = new Vector3(0f, 0f, -50f);
		tap_collider.size = new Vector3(2000f, 2000f, 1f);
		this.HardCoding();
		App.sound.Play(Def.SOUND.se_card_get);
	}

	/// <summary>
	/// The "after" gains equal the result card minus the pre-merge card from
	/// GuiTutoDevilMerge.CardSet: 1125 − 1015 = 110 and 1870 − 1690 = 180. The up/down/no-change
	/// markers are hidden so that only these fixed values show.
	/// </summary>
	private void HardCoding()
	{
		string result_path = "pnl_mid/grp_result/";
		this.FGetComp<UILabel>(result_path + "lbl_ap_total").SetText("1125");
		this.FGetComp<UILabel>(result_path + "lbl_dp_total").SetText("0");
		this.FGetComp<UILabel>(result_path + "lbl_hp_total").SetText("1870");
		this.FGetComp<UILabel>(result_path + "lbl_ap_after").SetText("110");
		this.FGetComp<UILabel>(result_path + "lbl_dp_after").SetText("0");
		this.FGetComp<UILabel>(result_path + "lbl_hp_after").SetText("180");
		this.FGetComp<UILabel>(result_path + "lbl_level_after").SetText("Lv.3");
		this.FGetComp<UILabel>(result_path + "lbl_exp").SetText("0%");
		this.FGetComp<UISlider>(result_path + "pgb_exp").sliderValue = 0f;
		this.FGetComp<UISprite>(result_path + "dspr_ap_after").spriteName = "text_image_ap_b";
		this.FGetComp<UISprite>(result_path + "dspr_dp_after").spriteName = "text_image_dp_b";
		this.FGetComp<UISprite>(result_path + "dspr_hp_after").spriteName = "text_image_hp_b";
		this.FGetComp<UISprite>(result_path + "spr_ap_down").gameObject.SetActiveR(false);
		this.FGetComp<UISprite>(result_path + "spr_dp_down").gameObject.SetActiveR(false);
		this.FGetComp<UISprite>(result_path + "spr_hp_down").gameObject.SetActiveR(false);
		this.FGetComp<UISprite>(result_path + "spr_ap_no_change").gameObject.SetActiveR(false);
		this.FGetComp<UISprite>(result_path + "spr_dp_up").gameObject.SetActiveR(false);
		this.FGetComp<UISprite>(result_path + "spr_hp_no_change").gameObject.SetActiveR(false);
	}

	/// <summary>
	/// Ignores taps unless GoRequestFuncMgr reports that a tutorial is running.
	/// </summary>
	private void OnClick()
	{
		if (!App.sm.PeekComp<GoRequestFuncMgr>().IsTutorial())
		{
			return;
		}
		base.gameObject.FGetComp<UIPanelAlpha>();
		Animan animan = base.gameObject.FGetComp<Animan>();
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(new Animan.VoidFn(this.CallBack));
	}

	/// <summary>
	/// Destroys the panel first, then reports MergeComplete so the tutorial flow can continue.
	/// </summary>
	private void CallBack()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().MergeComplete();
	}
}
