/*
 * Polls the 3d_card particle system each frame until it stops. Then it opens and registers
 * pnl_recontract_result and destroys itself, with called ensuring this happens once.
 */
using UnityEngine;

public class GuiTutoRecontractAni : MonoBehaviour
{
	private ParticleSystem card_particle;
	private bool called;
	
	
	void	Awake()
	{
		InitElement();
	}
	
	void	InitElement()
	{
		card_particle	=	this.FGetComp<ParticleSystem>("3d_card");
	}
	
	void	Update()
	{
		if(card_particle.IsAlive() == false && called == false){
			called = true;
			
			GameObject pnl_centent = App.prefab.InstantiatePrefab("Panels/pnl_recontract_result");
			App.tr.t_res.Add(pnl_centent);
			GuiTutoRecontractRe comp = pnl_centent.FGetComp<GuiTutoRecontractRe>();
			UnityEngine.GameObject.Destroy(this.gameObject);
		}
	}
}
