using UnityEngine;

/// <summary>
/// "Raid battle start" presentation. It plays by itself once it is on screen; the end is
/// GoBattleStart's.
/// </summary>
public class GoBattleStartRaid : GoBattleStart
{
	void Start()
	{
		Play("battle_start_raid");
	}
}
