using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A raid boss found by a friend, one row of the raid boss list (RraidBosslist).
/// </summary>
public class Finder
{
	public int uid;					// finder's user uid
	public string name;				// finder's nickname
	public int leader_id;			// finder's party leader card id
	public uint utime;				// unix time the boss leaves
	public int raid_boss_uid;
	public int raid_boss_id;		// CARD_BIRTH id of the boss
	public int raid_boss_lvl;
	public int raid_boss_hp_max;
	public int raid_boss_hp_cur;
	public int join_cnt;			// players who joined the fight
	public int lvl;					// finder's level
	public int status;
	public List<object> reward_cards;
}
