using System;
using UnityEngine;

/// <summary>
/// After the particle on "card1" ends, it opens the fixed merge result panel and removes itself.
/// </summary>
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
		GameObject gameObject = App.prefab.InstantiatePrefab("Panels/pnl_merge_devil_result");
		App.tr.t_res.Add(gameObject);
		GuiTutoDevilMergeRe guiTutoDevilMergeRe = gameObject.FGetComp<GuiTutoDevilMergeRe>();
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
