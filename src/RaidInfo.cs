using UnityEngine;

/// <summary>
/// The local player's world raid boss standing (the my_rank row of the raid info reply).
/// </summary>
public class RaidInfo
{
	long season_dmg;		// damage dealt this season
	int dmg_rank;			// today's damage rank, 0 = out of ranking
	int dmg_daily;			// damage dealt today
	int last_hit;			// hits of the last attack
	int season_hit;			// best hits of the season
	int season_rank;		// season rank in percent, negative = out of ranking
	uint combo_time;		// unix time of the last attack
	int try_count;			// attacks made today

	public void Init(long season_dmg, int dmg_rank, int dmg_daily, int last_hit, int season_hit, int season_rank, uint combo_time, int try_count)
	{
		this.season_dmg = season_dmg;
		this.dmg_rank = dmg_rank;
		this.dmg_daily = dmg_daily;
		this.last_hit = last_hit;
		this.season_hit = season_hit;
		this.season_rank = season_rank;
		this.combo_time = combo_time;
		this.try_count = try_count;
	}

	public long Get_season_dmg() { return season_dmg; }
	public int Get_dmg_rank() { return dmg_rank; }
	public int Get_dmg_daily() { return dmg_daily; }
	public int Get_last_hit() { return last_hit; }
	public int Get_season_hit() { return season_hit; }
	public int Get_season_rank() { return season_rank; }
	public uint Get_combo_time() { return combo_time; }
	public int Get_try_count() { return try_count; }
}
