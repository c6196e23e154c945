using UnityEngine;

/// <summary>
/// One row of the raid season-rank reward table (RAID_SEASONRANK_REWARD): the season rank range
/// and what it pays. ItmRaidReward does the work.
/// </summary>
public class ItmRaidSeasonReward : ItmRaidReward
{
}
