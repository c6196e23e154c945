/*
 * Holds a battle card's attack, defense and HP values and draws HP on a slider. Boss cards also
 * show HP on a percentage label. Awake finds the sliders. SetEnemyCard then keeps either the
 * normal or the rare slider and destroys the other. Clicking the card opens its detail dialog
 * during battle.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoBattleCard : MonoBehaviour
{
	private BattleCard	bc;
	public GameObject	m_death;
	private UISlider	pgb_hp_normal;
	private UISlider	pgb_hp_rare;
	private UISlider	pgb_hp;
	private UILabel		lbl_boss_hp;

	private float		max_ap;
	private float		max_dp;
	private float		max_hp;
	private float		cur_ap;
	private float		cur_dp;
	private float		cur_hp;
	public Card			card;

	public float MaxAP {
		get { return max_ap; }
		set { max_ap = value; }
	}

	public float MaxDP {
		get { return max_dp; }
		set { max_dp = value; }
	}

	public float MaxHP {
		get { return max_hp;	}
		set { max_hp = value; }
	}

	public float CurAP {
		get { return cur_ap; }
		set { cur_ap = value; }
	}
	
	public float CurDP {
		get { return cur_dp; }
		set { cur_dp = value; }
	}
	
	public float CurHP {
		get { return cur_hp; }
		// Only HP is drawn on screen. For example, cur 45 and max 60 set the slider to 0.75 and
		// the label to "75%".
		set {
			cur_hp = value;
			
			if (lbl_boss_hp != null) {
				Extensions.SetText(lbl_boss_hp, Mathf.RoundToInt(cur_hp / max_hp * 100) + "%");
			}
			
			pgb_hp.sliderValue = (cur_hp / max_hp);
		}
	}

	public void DeltaAP(float delta_ap)
	{
		CurAP += delta_ap;
	}

	public void DeltaDP(float delta_dp)
	{
		CurDP += delta_dp;
	}

	public void DeltaHP(float delta_hp)
	{
		CurHP += delta_hp;
	}

	private void Awake()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		// When "pgb_hp" exists it is the normal slider and "pgb_hp_rare" is optional. Otherwise
		// only the rare slider is found and used.
		if (transform.FindChild("pgb_hp")) {
			pgb_hp_normal	= Extensions.FGetComp<UISlider>(this, "pgb_hp");
			pgb_hp			= pgb_hp_normal;
			if (transform.FindChild("pgb_hp_rare")) {
				pgb_hp_rare = Extensions.FGetComp<UISlider>(this, "pgb_hp_rare");
			}
		} else {
			pgb_hp_rare		= Extensions.FGetComp<UISlider>(this, "pgb_hp_rare");
			pgb_hp			= pgb_hp_rare;
		}
		
		lbl_boss_hp			= Extensions.GetComp<UILabel>(this, "lbl_boss_hp");
	}
	
	public void SetEnemyCard(bool is_rare_battle)
	{
		pgb_hp = is_rare_battle ? pgb_hp_rare : pgb_hp_normal;
		// The slider that is not chosen is destroyed, so this is meant to be called once.
		var slider = !is_rare_battle ? pgb_hp_rare : pgb_hp_normal;
		Destroy (slider.gameObject);
	}
	
	private void OnClick()
	{
		if (this.card == null) {
			return;
		}
		
		var ctx = App.sm.PeekCTX ();
		
		// Without "battle_mode" in the current scene context, the click does nothing.
		if (!ctx.ContainsKey ("battle_mode")) {
			return;
		}
		
		var cDict = new Dictionary<string, object> {
			{ "card", this.card }
		};
		App.mdm.Push ("dlg_card_detail", cDict, 	-40f);
	}
}
