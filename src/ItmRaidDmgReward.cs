using UnityEngine;

/// <summary>
/// One row of the raid damage-rank reward table (RAID_RANK_REWARD): the rank range and what it
/// pays. ItmRaidReward does the work.
/// </summary>
public class ItmRaidDmgReward : ItmRaidReward
{
}
