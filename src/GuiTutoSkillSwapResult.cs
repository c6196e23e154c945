using UnityEngine;

/// <summary>
/// Skill swap result screen of the tutorial. It shows the sample base card before and after one of
/// its skills is replaced by the sample offer card's skill. A tap ends the step.
/// </summary>
public class GuiTutoSkillSwapResult : MonoBehaviour
{
	private bool is_clicked;

	private void Start()
	{
		// The base card chosen in the tutorial card list takes skill 54 of the offer card.
		Card before = new Card(0, 261, 0, 2530, 0, 4860, new int[]{10, 43, 90}, new int[]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.A);
		Card after = new Card(0, 261, 0, 2530, 0, 4860, new int[]{10, 54, 90}, new int[]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.A);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front_before").SetCard(before, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(after, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<UILabel>("pnl_mid/grp_result/lbl_skill_name").SetText(App.db.GetLocale(LOCALE_DB.LT.SKILL_NAME_LOCALE, 54));

		BoxCollider component = base.gameObject.FGetComp<BoxCollider>();
		component.center = new Vector3(0f, 0f, -50f);
		component.size = new Vector3(2000f, 2000f, 1f);
		App.sound.Play(Def.SOUND.se_skill_success);
	}

	private void OnClick()
	{
		if (this.is_clicked)
		{
			return;
		}
		this.is_clicked = true;
		base.gameObject.FGetComp<UIPanelAlpha>();
		Animan animan = base.gameObject.FGetComp<Animan>();
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(new Animan.VoidFn(this.CallBack));
	}

	private void CallBack()
	{
		Object.Destroy(base.gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
}
