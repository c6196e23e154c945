using UnityEngine;

/// <summary>
/// Arena class reward tab: one row per ARENA_CLASS_REWARD entry with the class count it needs and
/// what it pays. GoPnlArenaReward does the work.
/// </summary>
public class GoPnlClassReward : GoPnlArenaReward
{
	private void Awake()
	{
		Init("ScrollList/itm_arena_class_reward", () => App.fn.GetArenaClassRewardTable(), "lbl_class");
	}
}
