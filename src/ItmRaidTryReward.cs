using UnityEngine;

/// <summary>
/// One row of the raid try reward table (RAID_DAMAGE_REWARD, which Fn.GetRaidTryRewardTable
/// reads): the try range and what it pays. ItmRaidReward does the work.
/// </summary>
public class ItmRaidTryReward : ItmRaidReward
{
}
