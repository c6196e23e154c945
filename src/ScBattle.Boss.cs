/*
 * Sets up the boss battle screen from the current scene context. It starts the boss music and adds
 * a GoPlayBattleSequence, then gives it the battle sequence, mode, dungeon id and retry setting.
 * It also chooses the background from either the request screen or the dungeon.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScBattleBoss : MonoBehaviour
{
	GoPlayBattleSequence	m_play_battle_sequence;

	private void Awake ()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		
		// With no context or no "battle_mode", nothing is set up at all: no music, no sequence and
		// no background.
		if (ctx == null) {
			return;
		}
		
		if (!ctx.ContainsKey ("battle_mode")) {
			return;
		}

		Def.BATTLE_MODE battle_mode = (Def.BATTLE_MODE)ctx["battle_mode"];
		int dungeon_id, continue_in_failure = 0;

		// "dungeon_id" must be in the context; the indexer throws KeyNotFoundException if it is
		// missing.
		dungeon_id = (int)ctx ["dungeon_id"];

		// "continue_in_failure" is read only in REQUEST mode and stays 0 in other modes.
		if (battle_mode == Def.BATTLE_MODE.REQUEST) {
			continue_in_failure = (int)ctx ["continue_in_failure"];
		}
		
		// bgm 시작		
		App.sound.Play ("bg_boss");
		
		m_play_battle_sequence = gameObject.AddComponent<GoPlayBattleSequence>();
		
		// A sequence passed in the context is used once and then removed. Later entries fall back
		// to the dungeon's current battle logic sequence.
		if( ctx.ContainsKey("seq") ){
			m_play_battle_sequence.m_battle_seq  = (BattleSequence)ctx["seq"];
			ctx.Remove("seq");
		} else {
			m_play_battle_sequence.m_battle_seq  = App.my.dungeon.battle_logic.battle_seq;
		}
		
		m_play_battle_sequence.m_battle_mode = battle_mode;
		m_play_battle_sequence.m_dungeon_id  = dungeon_id;
		m_play_battle_sequence.m_continue_in_failure = continue_in_failure;
			
		if( IsRequesting() ){
			UISprite   sprite = Extensions.FGetComp<UISprite>(this, "pnl_mid/dspr_bg_battle_boss");
			int bgId = App.sm.PeekComp<ScRequest>().background_id;
			App.am.Link_request_bg_N(sprite, bgId);
		} else {
			AppTools.ChangeDungeonBG(transform.FindChild("pnl_mid/dspr_bg_battle_boss").GetComponent<UISprite>(), dungeon_id);
		}
	}

	private bool IsRequesting()
	{
		// A dungeon id of 0 is treated as a request battle. Its background id comes from the
		// ScRequest component on the scene stack.
		return (App.my.dungeon.dungeon_id == 0);
	}
}
