using UnityEngine;

/// <summary>
/// Skill swap result screen of the tutorial. It shows the sample base card before and after one of
/// its skills is replaced by the sample offer card's skill. A tap ends the step.
/// </summary>
public class GuiTutoSkillSwapResult : GuiTutoResult
{
	private void Start()
	{
		// The base card chosen in the tutorial card list takes skill 54 of the offer card.
		Card before = new Card(0, 261, 0, 2530, 0, 4860, new int[]{10, 43, 90}, new int[]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.A);
		Card after = new Card(0, 261, 0, 2530, 0, 4860, new int[]{10, 54, 90}, new int[]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.A);
		ShowCards(before, after);
		this.FGetComp<UILabel>("pnl_mid/grp_result/lbl_skill_name").SetText(App.db.GetLocale(LOCALE_DB.LT.SKILL_NAME_LOCALE, 54));

		App.sound.Play(Def.SOUND.se_skill_success);
	}
}
