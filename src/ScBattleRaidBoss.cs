/*
 * Reads the battle arguments from the context returned by App.sm.PeekCTX on wake, starts the boss
 * music, and copies mode, dungeon id, battle sequence and reward type onto the
 * GoPlayBattleSequence component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScBattleRaidBoss : MonoBehaviour {

	private void Awake() {
		Dispatch(App.sm.PeekCTX());
	}

	private void Dispatch( Dictionary<string, object> ctx ) {
		if( ctx == null )
			return;
		if( !ctx.ContainsKey( "battle_mode" ) )
			return;

		App.sound.Play("bg_boss");
		var mode = (Def.BATTLE_MODE)(int)ctx["battle_mode"];
		var dungeon_id = (int)ctx["dungeon_id"];
		var continue_in_failure = 0;

		// continue_in_failure is read only in REQUEST mode; other modes keep 0, so the context
		// needs that key only for REQUEST.
		if( mode == Def.BATTLE_MODE.REQUEST ) {
			continue_in_failure = (int)ctx["continue_in_failure"];
		}

		var obj = this.FGetComp<GoPlayBattleSequence>();

		obj.m_battle_seq = App.my.dungeon.battle_logic.battle_seq;
		obj.m_battle_mode = mode;
		obj.m_battle_type = App.my.dungeon.step_reward.brt;
		obj.m_dungeon_id = dungeon_id;
		obj.m_continue_in_failure = continue_in_failure;
	}
}
