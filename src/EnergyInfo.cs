using UnityEngine;

/// <summary>
/// Energy (App.my.energy_info). The server gives the energy counted at a unix time; one point
/// (Def.ENERGY_REFILL_VAL) comes back every Def.ENERGY_REFILL_SEC seconds after that, up to the
/// cap of the player's level. Energy over the cap (from potions) does not refill.
/// </summary>
public class EnergyInfo
{
	int max_energy = Def.DEFAULT_ENERGY_VAL;
	int energy;
	uint charge_timer;		// unix time energy was counted at

	public void Init(int lvl, int energy, uint charge_timer)
	{
		SetMaxEnergy(lvl);
		SetEnergy(energy, charge_timer);
	}

	public void SetEnergy(int energy, uint charge_timer)
	{
		this.energy = energy;
		this.charge_timer = charge_timer;
	}

	/// <summary>
	/// Energy now, the refill since the count included.
	/// </summary>
	public int GetCurrEnerge()
	{
		if (energy >= max_energy) return energy;

		uint now = App.clock.GetSyncUtcUnixTime();
		if (now <= charge_timer) return energy;

		int refill = (int)((now - charge_timer) / Def.ENERGY_REFILL_SEC) * Def.ENERGY_REFILL_VAL;
		return Mathf.Min(energy + refill, max_energy);
	}

	/// <summary>
	/// Energy as the server counts it now (wallet "en"). A refill already under way keeps its
	/// progress; at or over the cap the count starts now.
	/// </summary>
	public void UpdateEnergy(int energy)
	{
		uint now = App.clock.GetSyncUtcUnixTime();
		uint timer = now;
		if (GetCurrEnerge() < max_energy && now > charge_timer) {
			timer = now - (now - charge_timer) % (uint)Def.ENERGY_REFILL_SEC;
		}
		SetEnergy(energy, timer);
	}

	/// <summary>
	/// A level up raises the cap (Def.LVL_UP_ENERGY_CNT a level) and fills the energy to it.
	/// </summary>
	public void LevelUp(int lvl)
	{
		SetMaxEnergy(lvl);
		if (GetCurrEnerge() < max_energy) {
			SetEnergy(max_energy, App.clock.GetSyncUtcUnixTime());
		}
	}

	void SetMaxEnergy(int lvl)
	{
		max_energy = Def.DEFAULT_ENERGY_VAL + (Mathf.Max(lvl, 1) - 1) * Def.LVL_UP_ENERGY_CNT;
	}
}
