using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One party card in the dungeon: its thumbnail, HP bar and death overlay. It holds the party's own
/// BattleCard, so heals and damage applied here are the ones the next battle and the cell result
/// read. The slot stays hidden until UpdateCard gives it a card; taps open the card detail only
/// while the dungeon allows it (m_enable_click).
/// </summary>
public class GoGrpBattleCardParty : MonoBehaviour
{
	[System.NonSerialized]
	public bool m_enable_click = false;

	private BattleCard bc;
	private int shown_card_id = 0;
	private StepReward applied_step = null;

	private UISprite dspr_card_battle;
	private UISlider pgb_hp;
	private GameObject m_death;

	void Awake()
	{
		InitComponent();
		// An empty party slot shows nothing.
		gameObject.SetActive(false);
	}

	private void InitComponent()
	{
		dspr_card_battle = this.FGetComp<UISprite>("dspr_card_battle");
		pgb_hp = this.FGetComp<UISlider>("pgb_hp");
	}

	public BattleCard GetBC()
	{
		return bc;
	}

	public void UpdateCard(BattleCard bc)
	{
		this.bc = bc;

		// The art is reloaded only when another card comes into the slot.
		if (shown_card_id != bc.id) {
			shown_card_id = bc.id;
			AppTools.ChangeCardSpriteAtlas(dspr_card_battle, bc.id, Def.SPRITE_SUBSET._thumbnail_image, true);
		}

		gameObject.SetActive(true);
		InvalidateHp();
	}

	/// <summary>
	/// Heals the card by the percentage the current step carries (a heal discovery or a heal of the
	/// card's kind), capped at the card's base HP; a dead card is revived only when without_death is
	/// false. Items used later in the step add nothing here: their HP has come from the server.
	/// </summary>
	public void ApplyPotion(bool without_death)
	{
		if (bc == null) return;

		StepReward step = TakeStep();
		if (step != null) {
			int perc = GetStepAmount(step, without_death);
			if (perc > 0) {
				bc.hp_heal_perc(perc, !without_death);
			}
		}

		InvalidateHp();
	}

	/// <summary>
	/// Takes the percentage of base HP that a harmful step of the card's kind carries; HP does not
	/// go below zero, so a card can die here.
	/// </summary>
	public void ApplyDamage()
	{
		if (bc == null) return;

		StepReward step = TakeStep();
		if (step != null) {
			int perc = Mathf.Abs(GetKindAmount(step));
			float damage = (float)bc.hp * (float)perc * 0.01f;

			bc.HP = Mathf.Max(0f, bc.HP - damage);
		}

		InvalidateHp();
	}

	/// <summary>
	/// True when the card is at or above its base HP.
	/// </summary>
	public bool Check_Hp_Full()
	{
		return bc != null && bc.HP >= (float)bc.hp;
	}

	/// <summary>
	/// The current step, or null when its effect was already applied to this card: a step heals or
	/// hurts once, and a potion used later in the same step brings its HP from the server instead.
	/// </summary>
	private StepReward TakeStep()
	{
		StepReward step = (App.my.dungeon != null) ? App.my.dungeon.step_reward : null;
		if (step == null || step == applied_step) return null;

		applied_step = step;
		return step;
	}

	private int GetStepAmount(StepReward step, bool without_death)
	{
		if (step.drt == Def.DISCOVERY_TYPE.hp_by_kind_outer
			|| step.drt == Def.DISCOVERY_TYPE.hp_by_kind_heaven
			|| step.drt == Def.DISCOVERY_TYPE.hp_by_kind_devildom) {
			return GetKindAmount(step);
		}

		return without_death ? step.hp_heal_without_death : step.hp_heal;
	}

	/// <summary>
	/// The step's per-kind amount for this card's kind; positive heals, negative hurts.
	/// </summary>
	private int GetKindAmount(StepReward step)
	{
		if (step.kind_amount == null) return 0;

		int kind = (int)bc.kind;
		if (kind < 0 || kind >= step.kind_amount.Count) return 0;

		return step.kind_amount[kind];
	}

	private void InvalidateHp()
	{
		// Party bonuses can lift HP above the base, so the bar is capped at full.
		float max_hp = (float)bc.hp;
		pgb_hp.sliderValue = (max_hp > 0f) ? bc.HP / max_hp : 0f;

		// A dead card keeps a still death overlay until it is healed back, as in battle.
		if (bc.isDeath && m_death == null) {
			m_death = App.prefab.InstantiatePrefab("Motion/ani_card_death");

			Animation an = m_death.GetComponent<Animation>();
			if (an != null) {
				an.Stop();
				Destroy(an);
			}

			gameObject.AddChild(m_death);
		} else if (!bc.isDeath && m_death != null) {
			Destroy(m_death);
			m_death = null;
		}
	}

	private void OnClick()
	{
		if (!m_enable_click || bc == null) {
			return;
		}

		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("battle_card", bc);
		App.mdm.Push("dlg_card_detail", dic, -40f);
	}
}
