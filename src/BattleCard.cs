/*
 * Turns a Card into a battle copy. Its current AP, DP and HP live in SafeSingle wrappers, while
 * the inherited ap, dp and hp serve as the reference values for caps and heals. The constructor
 * copies stats and opened skills, then ApplyPassive4Client collects the card's options, item
 * options, couple effects and set effect into all_options and applies only their rate effects.
 * Flat and percentage stat passives come from ApplyPassive, which reads base.options alone. Party
 * bonuses accumulate in a private PartyBonus and reach the stats only through ApplyPartyBonus,
 * until RevertPartyBonus clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DATA_DB;

public class BattleCard : Card
{
	/// <summary>
	/// Running totals of party effects for one card; has_party_bonus marks that at least one update
	/// has arrived since the last revert.
	/// </summary>
	private class PartyBonus
	{
		public bool has_party_bonus;

		public float ap;

		public float dp;

		public float hp;

		public float skill_rate;

		public float critical_rate;

		public float backuped_hp;

		public PartyBonus()
		{
		}

		/// <summary>
		/// Only the first update after a revert records backuped_hp; later ones just add. For raid
		/// boss targets the HP bonus is taken off the dungeon's total_damage while a dungeon is
		/// set.
		/// </summary>
		public void UpdatePartyBonus(float backuped_hp, float ap, float dp, float hp, float skill_rate, float critical_rate, bool is_raid_boss_target)
		{
			if (!this.has_party_bonus)
			{
				this.has_party_bonus = true;
				this.backuped_hp = backuped_hp;
			}
			this.ap += ap;
			this.dp += dp;
			this.hp += hp;
			this.skill_rate += skill_rate;
			this.critical_rate += critical_rate;
			if (App.my.dungeon != null && is_raid_boss_target)
			{
				App.my.dungeon.battle_logic.total_damage -= hp;
			}
		}

		/// <summary>
		/// Adds the totals to the caller's values and floors AP, DP and HP at zero; the two rates
		/// are not floored.
		/// </summary>
		public void ApplyPartyBonus(ref float AP, ref float DP, ref float HP, ref float skill_rate, ref float critical_rate)
		{
			AP += this.ap;
			DP += this.dp;
			HP += this.hp;
			skill_rate += this.skill_rate;
			critical_rate += this.critical_rate;
			if (AP < 0f)
			{
				AP = 0f;
			}
			if (DP < 0f)
			{
				DP = 0f;
			}
			if (HP < 0f)
			{
				HP = 0f;
			}
		}

		/// <summary>
		/// Subtracts the accumulated rates from the passed rates, then zeroes every total and
		/// clears the flag.
		/// </summary>
		public void RevertPartyBonus(ref float want_revert_HP, ref float skl_rate, ref float cri_rate)
		{
			this.ap = 0f;
			this.dp = 0f;
			this.hp = 0f;
			skl_rate -= this.skill_rate;
			cri_rate -= this.critical_rate;
			this.skill_rate = 0f;
			this.critical_rate = 0f;
			this.has_party_bonus = false;
		}
	}

	/// <summary>
	/// Current stats behind the AP, DP and HP properties; battle code in this class leaves the
	/// inherited ap, dp and hp untouched.
	/// </summary>
	private SafeSingle s_ap = new SafeSingle();

	private SafeSingle s_dp = new SafeSingle();

	private SafeSingle s_hp = new SafeSingle();

	public int[] Skills;

	public Def.ACTION_TYPE action_type;

	public int action_id;

	public float ap_damage;

	public float dp_damage;

	public float hp_damage;

	public float ignore_dp;

	public bool ignore_roption;

	public bool dead_reaction;

	public int revive_count;

	public float revive_hp;

	public float skill_operating_rate;

	/// <summary>
	/// Start at 0.05 and 1.5. PassiveRevert copies the ori_ values back, so afterwards
	/// critical_amount_damage is 2 unless the ori_ fields were changed.
	/// </summary>
	public float critical_rate = 0.05f;

	public float critical_amount_damage = 1.5f;

	public float ori_skill_operating_rate;

	public float ori_critical_rate = 0.05f;

	public float ori_critical_amount_damage = 2f;

	/// <summary>
	/// Every option id gathered by ApplyPassive4Client. remove_options lists ids that
	/// ClearPartyOptions takes out of it again.
	/// </summary>
	public List<int> all_options;

	public List<int> remove_options;

	private BattleCard.PartyBonus party_bonus = new BattleCard.PartyBonus();

	public float AP
	{
		get
		{
			return this.s_ap.Get();
		}
		set
		{
			this.s_ap.Set(value);
		}
	}

	public float DP
	{
		get
		{
			return this.s_dp.Get();
		}
		set
		{
			this.s_dp.Set(value);
		}
	}

	public float HP
	{
		get
		{
			return this.s_hp.Get();
		}
		set
		{
			this.s_hp.Set(value);
		}
	}

	/// <summary>
	/// True only at exactly zero. ApplyPartyBonus floors HP at zero, so a negative bonus can bring
	/// it there.
	/// </summary>
	public bool isDeath
	{
		get
		{
			return this.HP == 0f;
		}
	}

	public BattleCard(Card c)
	{
		base.init(c);
		this.AP = c.ap;
		this.DP = c.dp;
		this.HP = c.hp;
		this.Skills = c.GetOpenedSkills();
		this.ApplyPassive4Client();
	}

	/// <summary>
	/// Does nothing until remove_options is assigned. List.Remove takes out one occurrence for each
	/// listed id.
	/// </summary>
	public void ClearPartyOptions()
	{
		if (this.remove_options == null)
		{
			return;
		}
		foreach (int option in this.remove_options)
		{
			this.all_options.Remove(option);
		}
		this.remove_options.Clear();
	}

	public void ClearStatus()
	{
		this.revive_count = 0;
	}

	public void PassiveRevert()
	{
		this.critical_rate = this.ori_critical_rate;
		this.critical_amount_damage = this.ori_critical_amount_damage;
		this.skill_operating_rate = this.ori_skill_operating_rate;
	}

	/// <summary>
	/// Heals a percentage of the maximum hp, capped at that maximum. Example: max 1000 and perc 30
	/// give 300; at 800 HP the sum 1100 is capped to 1000, and at 500 HP the result is 800. Dead
	/// cards are healed only when isRevive is set.
	/// </summary>
	public void hp_heal_perc(int perc, bool isRevive)
	{
		if (!isRevive && this.isDeath)
		{
			return;
		}
		float heal_amount = (float)this.hp * perc * 0.01f;
		if (heal_amount + this.HP > this.hp)
		{
			this.HP = this.hp;
			return;
		}
		this.HP += heal_amount;
	}

	public bool IsNormalAttack()
	{
		return this.action_type == Def.ACTION_TYPE.NORMAL_ATTACK;
	}

	public bool IsSkillAttack()
	{
		return this.action_type == Def.ACTION_TYPE.SKILL_1 || this.action_type == Def.ACTION_TYPE.SKILL_2 || this.action_type == Def.ACTION_TYPE.SKILL_3;
	}

	/// <summary>
	/// The amount column is an offset from amount_1: upgrade 1 reads amount_1, and upgrade 3 reads
	/// the column two after it. Slots with id 0 are empty and skipped.
	/// </summary>
	public void SetItemAmount()
	{
		foreach (Card.CardItem card_item in base.equiped_item)
		{
			if (card_item.id != 0)
			{
				int item_opt_id = App.db.Get<int>(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.itm_opt_id, card_item.id);
				List<float> value_list = App.db.Get<List<object>>(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.amount_1 + (card_item.upgrade - 1), card_item.id).ConvertAll<float>((object o) => Convert.ToSingle(o));
				this.itmamounts.Add(new Card.ItemAmount(item_opt_id, value_list));
			}
		}
	}

	/// <summary>
	/// Returns the amount list of the first entry with that option id.
	/// </summary>
	public List<float> GetItemAmount(int option_id)
	{
		return this.itmamounts.Find((Card.ItemAmount ia) => ia.opt_id == option_id).amount_list;
	}

	/// <summary>
	/// Ids from 30000 to 39999 count as item options, whose values come from itmamounts instead of
	/// the CARD_OPTION opt_work column.
	/// </summary>
	public bool IsItem(int opt_id)
	{
		return 30000 <= opt_id && opt_id < 40000;
	}

	/// <summary>
	/// all_options is rebuilt from scratch in this order: card options, item options, non-zero
	/// couple effects, then a non-zero set effect. Only passive options are applied, and only their
	/// rate parts, because the per-option overload ignores stat types.
	/// </summary>
	public void ApplyPassive4Client()
	{
		this.all_options = new List<int>();
		this.SetItemAmount();
		foreach (int option in base.options)
		{
			this.all_options.Add(option);
		}
		foreach (Card.CardItem card_item in base.equiped_item)
		{
			if (card_item.id != 0)
			{
				int item_option = App.db.Get<int>(DT.CARD_ITEM_LIST, CARD_ITEM_LIST.itm_opt_id, card_item.id);
				this.all_options.Add(item_option);
			}
		}
		foreach (int couple_option in base.couple_effect)
		{
			if (couple_option != 0)
			{
				this.all_options.Add(couple_option);
			}
		}
		if (base.set_item_effect != 0)
		{
			this.all_options.Add(base.set_item_effect);
		}
		foreach (int option in this.all_options)
		{
			if (this.IsPassiveOption(option))
			{
				this.ApplyPassive4Client(option);
			}
		}
	}

	/// <summary>
	/// Pairs benefit_types[i] with value_list[i]; types without a matching value are ignored.
	/// Values add, so a 0.1 critical rate option on the starting 0.05 gives 0.15.
	/// </summary>
	private void ApplyPassive4Client(int opt_id)
	{
		List<Def._BENEFIT_TYPE> benefit_types = App.db.Get<List<object>>(DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_status, opt_id).ConvertAll<Def._BENEFIT_TYPE>((object o) => (Def._BENEFIT_TYPE)((int)o));
		if (benefit_types != null)
		{
			List<float> value_list = new List<float>();
			if (this.IsItem(opt_id))
			{
				value_list = this.GetItemAmount(opt_id);
			}
			else
			{
				value_list = App.db.Get<List<object>>(DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_work, opt_id).ConvertAll<float>((object o) => Convert.ToSingle(o));
			}
			for (int i = 0; i < benefit_types.Count; i++)
			{
				if (value_list.Count > i)
				{
					float value = value_list[i];
					Def._BENEFIT_TYPE benefit_type = benefit_types[i];
					if (benefit_type != Def._BENEFIT_TYPE.CRITICAL_RATE)
					{
						if (benefit_type != Def._BENEFIT_TYPE.CRITICAL_DMG)
						{
							if (benefit_type == Def._BENEFIT_TYPE.SKILL_OPERATING_RATE)
							{
								this.skill_operating_rate += value;
							}
						}
						else
						{
							this.critical_amount_damage += value;
						}
					}
					else
					{
						this.critical_rate += value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Flat types add and _PER types multiply, and App.math.Floor runs on all three stats after
	/// every pair, so order matters. Before flooring, AP 100 with AP +10 then AP_PER 1.5 gives 165,
	/// while the reverse order gives 160.
	/// </summary>
	private void ApplyPassive(int opt_id)
	{
		List<Def._BENEFIT_TYPE> benefit_types = App.db.Get<List<object>>(DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_status, opt_id).ConvertAll<Def._BENEFIT_TYPE>((object o) => (Def._BENEFIT_TYPE)((int)o));
		if (benefit_types != null)
		{
			List<float> value_list = App.db.Get<List<object>>(DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_work, opt_id).ConvertAll<float>((object o) => Convert.ToSingle(o));
			for (int i = 0; i < benefit_types.Count; i++)
			{
				if (value_list.Count > i)
				{
					float value = value_list[i];
					Def._BENEFIT_TYPE benefit_type = benefit_types[i];
					switch (benefit_type)
					{
					case Def._BENEFIT_TYPE.AP:
						this.AP += value;
						break;
					case Def._BENEFIT_TYPE.DP:
						this.DP += value;
						break;
					case Def._BENEFIT_TYPE.HP:
						this.HP += value;
						break;
					case Def._BENEFIT_TYPE.AP_PER:
						this.AP *= value;
						break;
					case Def._BENEFIT_TYPE.DP_PER:
						this.DP *= value;
						break;
					case Def._BENEFIT_TYPE.HP_PER:
						this.HP *= value;
						break;
					default:
						if (benefit_type != Def._BENEFIT_TYPE.CRITICAL_RATE)
						{
							if (benefit_type != Def._BENEFIT_TYPE.CRITICAL_DMG)
							{
								if (benefit_type == Def._BENEFIT_TYPE.SKILL_OPERATING_RATE)
								{
									this.skill_operating_rate += value;
								}
							}
							else
							{
								this.critical_amount_damage += value;
							}
						}
						else
						{
							this.critical_rate += value;
						}
						break;
					}
					this.AP = App.math.Floor(this.AP);
					this.DP = App.math.Floor(this.DP);
					this.HP = App.math.Floor(this.HP);
				}
			}
		}
	}

	private bool IsPassiveOption(int op_num)
	{
		Def.OPT_TRIGGER_TYPE trigger_type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int>(DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, op_num);
		return trigger_type == Def.OPT_TRIGGER_TYPE.PASSIVE || trigger_type == Def.OPT_TRIGGER_TYPE.ITM_PASSIVE || trigger_type == Def.OPT_TRIGGER_TYPE.COP_PASSIVE || trigger_type == Def.OPT_TRIGGER_TYPE.SET_PASSIVE;
	}

	public void ApplyPassive()
	{
		foreach (int option in base.options)
		{
			if (this.IsPassiveOption(option))
			{
				this.ApplyPassive(option);
			}
		}
	}

	/// <summary>
	/// Covers card options only. GetPassiveItmOptions filters all_options instead, which also holds
	/// item, couple and set options.
	/// </summary>
	public List<int> GetPassiveOptions()
	{
		return (from op_num in base.options
		where this.IsPassiveOption(op_num)
		select op_num).ToList<int>();
	}

	public List<int> GetPassiveItmOptions()
	{
		return this.all_options.FindAll((int op_num) => this.IsPassiveOption(op_num));
	}

	/// <summary>
	/// A boxed int is a flat bonus, and a boxed float is a fraction of the current stat: AP 200
	/// with 0.1f gives 20. Values of any other type add nothing. The two rates must be boxed
	/// floats, or the unboxing cast throws. The current HP is passed along as the backup value.
	/// </summary>
	public void UpdatePartyBonus(object ap, object dp, object hp, object skill_rate, object cricital_rate, bool is_raid_boss_target)
	{
		float ap_bonus = 0f;
		float dp_bonus = 0f;
		float hp_bonus = 0f;
		float skill_rate_bonus = 0f;
		float critical_rate_bonus = 0f;
		if (ap != null)
		{
			if (ap is int)
			{
				ap_bonus = (int)ap;
			}
			else if (ap is float)
			{
				ap_bonus = this.AP * (float)ap;
			}
		}
		if (dp != null)
		{
			if (dp is int)
			{
				dp_bonus = (int)dp;
			}
			else if (dp is float)
			{
				dp_bonus = this.DP * (float)dp;
			}
		}
		if (hp != null)
		{
			if (hp is int)
			{
				hp_bonus = (int)hp;
			}
			else if (hp is float)
			{
				hp_bonus = this.HP * (float)hp;
			}
		}
		if (skill_rate != null)
		{
			skill_rate_bonus = (float)skill_rate;
		}
		if (cricital_rate != null)
		{
			critical_rate_bonus = (float)cricital_rate;
		}
		this.party_bonus.UpdatePartyBonus(this.HP, ap_bonus, dp_bonus, hp_bonus, skill_rate_bonus, critical_rate_bonus, is_raid_boss_target);
	}

	/// <summary>
	/// Same conversion as UpdatePartyBonus, then every bonus is multiplied by death_cnt when it is
	/// zero or more. A flat AP bonus of 10 with death_cnt 3 adds 30, and death_cnt 0 adds nothing.
	/// A negative count leaves the bonuses unscaled.
	/// </summary>
	public void UpdatePartyBonusWithDeathCnt(object ap, object dp, object hp, object skill_rate, object cricital_rate, int death_cnt, bool is_raid_boss_target)
	{
		float ap_bonus = 0f;
		float dp_bonus = 0f;
		float hp_bonus = 0f;
		float skill_rate_bonus = 0f;
		float critical_rate_bonus = 0f;
		if (ap != null)
		{
			if (ap is int)
			{
				ap_bonus = (int)ap;
			}
			else if (ap is float)
			{
				ap_bonus = this.AP * (float)ap;
			}
		}
		if (dp != null)
		{
			if (dp is int)
			{
				dp_bonus = (int)dp;
			}
			else if (dp is float)
			{
				dp_bonus = this.DP * (float)dp;
			}
		}
		if (hp != null)
		{
			if (hp is int)
			{
				hp_bonus = (int)hp;
			}
			else if (hp is float)
			{
				hp_bonus = this.HP * (float)hp;
			}
		}
		if (skill_rate != null)
		{
			skill_rate_bonus = (float)skill_rate;
		}
		if (cricital_rate != null)
		{
			critical_rate_bonus = (float)cricital_rate;
		}
		if (death_cnt >= 0)
		{
			ap_bonus *= death_cnt;
			dp_bonus *= death_cnt;
			hp_bonus *= death_cnt;
			skill_rate_bonus *= death_cnt;
			critical_rate_bonus *= death_cnt;
		}
		this.party_bonus.UpdatePartyBonus(this.HP, ap_bonus, dp_bonus, hp_bonus, skill_rate_bonus, critical_rate_bonus, is_raid_boss_target);
	}

	/// <summary>
	/// Adds the stored totals, then clamps AP to 0.7 to 2 times the card's ap, DP to 0 to 2 times
	/// its dp, and HP to at most its hp. Example: with current AP and card ap both 100, a +150
	/// bonus gives 200 and a -50 bonus gives 70. The rates change in place through the ref fields.
	/// The totals stay stored until RevertPartyBonus.
	/// </summary>
	public void ApplyPartyBonus()
	{
		if (!this.party_bonus.has_party_bonus)
		{
			return;
		}
		float ap = this.AP;
		float dp = this.DP;
		float hp = this.HP;
		this.party_bonus.ApplyPartyBonus(ref ap, ref dp, ref hp, ref this.skill_operating_rate, ref this.critical_rate);
		this.AP = Math.Min(ap, base.ap * 2f);
		this.AP = Math.Max(this.AP, base.ap * 0.7f);
		this.DP = Math.Min(dp, base.dp * 2f);
		this.DP = Math.Max(this.DP, base.dp * 0f);
		this.HP = ((hp >= base.hp) ? base.hp : hp);
	}

	/// <summary>
	/// Takes only the skill and critical rates back from the card. AP, DP and HP keep their current
	/// values while the stored totals are zeroed.
	/// </summary>
	public void RevertPartyBonus()
	{
		if (!this.party_bonus.has_party_bonus)
		{
			return;
		}
		float hp = this.HP;
		this.party_bonus.RevertPartyBonus(ref hp, ref this.skill_operating_rate, ref this.critical_rate);
		this.HP = hp;
	}
}
