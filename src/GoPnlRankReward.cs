using UnityEngine;

/// <summary>
/// Arena rank reward tab: one row per ARENA_RANK_REWARD entry with the rank range and what it
/// pays. GoPnlArenaReward does the work.
/// </summary>
public class GoPnlRankReward : GoPnlArenaReward
{
	private void Awake()
	{
		Init("ScrollList/itm_arena_rank_reward", () => App.fn.GetArenaRankRewardTable(), "lbl_range");
	}
}
