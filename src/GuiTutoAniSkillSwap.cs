/*
 * Shows a fixed sample card for the skill swap tutorial. When the card particle effect reports its
 * end, it opens the result panel and removes itself.
 */
using System;
using UnityEngine;

public class GuiTutoAniSkillSwap : MonoBehaviour
{
	private NParticle particle;

	private GoCard gc;

	private void Awake()
	{
		particle = this.FGetComp<NParticle>(new string[]
		{
			"card1_3d"
		});
		particle.SetCallBack(new NParticle.VoidFn(OnParticleEnd));
		gc = this.FGetComp<GoCard>(new string[]
		{
			"pnl_card/dlg_card_front"
		});
		// The card is built from constant values, so the tutorial display does not depend on the
		// player's own cards.
		Card data = new Card(0, 424, 250, 4925, 1135, 9865L, new int[]
		{
			1,
			49,
			110
		}, new int[3], Def.CARD_STATE.NORMAL, Def.POWER.B, null, null);
		gc.SetCard(data, Def.SPRITE_SUBSET._card, 0);
	}

	private void OnParticleEnd()
	{
		GameObject result_pnl = App.prefab.InstantiatePrefab("Panels/pnl_skill_swap_result");
		App.tr.t_res.Add(result_pnl);
		result_pnl.FGetComp<GuiTutoSkillSwapResult>();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void Update()
	{
	}
}
