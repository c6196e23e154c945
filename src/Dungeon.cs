using System.Collections.Generic;
using UnityEngine;

namespace DUNGEON
{
/// <summary>
/// The dungeon run in progress (App.my.dungeon). A new one is made on every dungeon entry, so
/// nothing carries over from the previous run. The battle logic lives as long as the run, so the
/// party's battle cards and the raid damage total stay with it from battle to battle.
/// </summary>
public class Dungeon
{
	public int dungeon_id;
	public Mission mission;
	public Explorer explorer = new Explorer();

	public int max_p;			// cells of the dungeon
	public int cur_p;			// current cell
	public int cur_meter;		// metres walked (darkness dungeon)

	public StepReward step_reward = new StepReward();

	public bool is_clear;
	public bool is_levelup;
	public bool is_jump;
	public bool is_stepable;
	public bool is_ent_raid;

	public Dictionary<string, object> clear_point;
	public List<object> clear_reward;
	public List<object> raid_reward_cards;

	public BattleLogic battle_logic = new BattleLogic();

	/// <summary>
	/// The watch point gauge, kept on the explorer so the gauge and the full-gauge check read the
	/// same value.
	/// </summary>
	public int watch_point {
		get { return (explorer != null) ? explorer.watchpoint : 0; }
		set {
			if (explorer == null) explorer = new Explorer();
			explorer.watchpoint = value;
		}
	}
}
}
