using UnityEngine;

/// <summary>
/// Recontract result screen of the tutorial. It always shows the same sample card, before (power
/// D) and after (power S) the recontract, not a real result. A tap ends the step.
/// </summary>
public class GuiTutoRecontractRe : MonoBehaviour
{
	private bool is_clicked;

	private void Start()
	{
		// The same card as GuiTutoRecontract shows before (CardSet) and after (RecontractEnd).
		Card before = new Card(1, 72, 150, 1125, 0, 1870, new int[]{1, 2, 38}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0);
		Card after = new Card(1, 72, 150, 1195, 0, 2000, new int[]{1, 2, 38}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.S, null, null, 0, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front_before").SetCard(before, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(after, Def.SPRITE_SUBSET._card, 0);

		string path = "pnl_mid/grp_result/";
		this.FGetComp<UILabel>(path + "lbl_ap_total").SetText(after.ap);
		this.FGetComp<UILabel>(path + "lbl_dp_total").SetText(after.dp);
		this.FGetComp<UILabel>(path + "lbl_hp_total").SetText(after.hp);
		this.FGetComp<UILabel>(path + "lbl_ap_after").SetText(after.ap - before.ap);
		this.FGetComp<UILabel>(path + "lbl_dp_after").SetText(after.dp - before.dp);
		this.FGetComp<UILabel>(path + "lbl_hp_after").SetText(after.hp - before.hp);

		// A tap anywhere on the screen reaches OnClick.
		BoxCollider component = base.gameObject.FGetComp<BoxCollider>();
		component.center = new Vector3(0f, 0f, -50f);
		component.size = new Vector3(2000f, 2000f, 1f);
		App.sound.Play(Def.SOUND.se_card_get);
	}

	/// <summary>
	/// Only answers during the tutorial, once.
	/// </summary>
	private void OnClick()
	{
		if (this.is_clicked || !App.sm.PeekComp<GoRequestFuncMgr>().IsTutorial())
		{
			return;
		}
		this.is_clicked = true;
		base.gameObject.FGetComp<UIPanelAlpha>();
		Animan animan = base.gameObject.FGetComp<Animan>();
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(new Animan.VoidFn(this.CallBack));
	}

	/// <summary>
	/// The panel is destroyed before the request manager moves on to the next step.
	/// </summary>
	private void CallBack()
	{
		Object.Destroy(base.gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
}
