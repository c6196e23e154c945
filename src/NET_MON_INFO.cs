using UnityEngine;

/// <summary>
/// Ranker counts asked for with a raid info request (ReqGlobalRaidInfo).
/// </summary>
public enum NET_MON_INFO
{
	/// <summary>The temple (world) boss: the top 20, as the battle results ask too.</summary>
	temple_boss = 20,
}
