using UnityEngine;

/// <summary>
/// Explore state of the dungeon run in progress. The watch point gauge (0 to 100) lives here;
/// Dungeon.watch_point reads and writes this same value.
/// </summary>
public class Explorer
{
	public int watchpoint = 0;
}
