using UnityEngine;

/// <summary>
/// Result screen of a tutorial step: a sample card before and after, over the whole screen. The
/// first tap that CanClose allows fades it out, removes it and ends the step.
/// </summary>
public class GuiTutoResult : MonoBehaviour
{
	private bool is_clicked;

	/// <summary>
	/// Shows both cards and stretches the collider so that a tap anywhere on the screen reaches
	/// OnClick.
	/// </summary>
	protected void ShowCards(Card before, Card after)
	{
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front_before").SetCard(before, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(after, Def.SPRITE_SUBSET._card, 0);

		BoxCollider tap_collider = base.gameObject.FGetComp<BoxCollider>();
		tap_collider.center = new Vector3(0f, 0f, -50f);
		tap_collider.size = new Vector3(2000f, 2000f, 1f);
	}

	protected virtual bool CanClose()
	{
		return true;
	}

	private void OnClick()
	{
		if (this.is_clicked || !this.CanClose())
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
