/*
 * Waits for the "card1" particle to finish, then opens the tutorial merge result panel and
 * destroys this animation object.
 */
using System;
using UnityEngine;

public class GuiTutoDevilMergeAni : MonoBehaviour
{
	private NParticle particle;

	private void Awake()
	{
		this.particle = this.FGetComp<NParticle>("card1");
		this.particle.SetCallBack(new NParticle.VoidFn(this.OnParticleEnd));
	}

	private void OnParticleEnd()
	{
		GameObject result_pnl = App.prefab.InstantiatePrefab("Panels/pnl_merge_devil_result");
		App.tr.t_res.Add(result_pnl);
		result_pnl.FGetComp<GuiTutoDevilMergeRe>();
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
