using UnityEngine;

/// <summary>
/// Recontract result screen of the tutorial. It always shows the same sample card, before (power
/// D) and after (power S) the recontract, not a real result. A tap ends the step.
/// </summary>
public class GuiTutoRecontractRe : GuiTutoResult
{
	private void Start()
	{
		// The same card as GuiTutoRecontract shows before (CardSet) and after (RecontractEnd).
		Card before = new Card(1, 72, 150, 1125, 0, 1870, new int[]{1, 2, 38}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.D, null, null, 0, 0);
		Card after = new Card(1, 72, 150, 1195, 0, 2000, new int[]{1, 2, 38}, new int[4]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.S, null, null, 0, 0);
		ShowCards(before, after);

		string path = "pnl_mid/grp_result/";
		this.FGetComp<UILabel>(path + "lbl_ap_total").SetText(after.ap);
		this.FGetComp<UILabel>(path + "lbl_dp_total").SetText(after.dp);
		this.FGetComp<UILabel>(path + "lbl_hp_total").SetText(after.hp);
		this.FGetComp<UILabel>(path + "lbl_ap_after").SetText(after.ap - before.ap);
		this.FGetComp<UILabel>(path + "lbl_dp_after").SetText(after.dp - before.dp);
		this.FGetComp<UILabel>(path + "lbl_hp_after").SetText(after.hp - before.hp);

		App.sound.Play(Def.SOUND.se_card_get);
	}

	/// <summary>
	/// Only answers during the tutorial.
	/// </summary>
	protected override bool CanClose()
	{
		return App.sm.PeekComp<GoRequestFuncMgr>().IsTutorial();
	}
}
