/*
 * Sets up the normal battle scene on wake from the context at the top of the scene stack: starts
 * battle music, hands the battle sequence, type, mode, dungeon id and retry count to
 * GoPlayBattleSequence, and sets the boss background.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScBattleNormal : MonoBehaviour {
	GoPlayBattleSequence m_play_battle_sequence;
	
	void Awake() {
		Dispatch(App.sm.PeekCTX());
	}

	void Dispatch(Dictionary<string, System.Object> ctx) {
		// Without a context or a battle_mode key the scene is left unconfigured.
		if (ctx==null) { return; }

		if (!ctx.ContainsKey("battle_mode")) { return; }
		Def.BATTLE_MODE mode = (Def.BATTLE_MODE )(int)ctx["battle_mode"];
		int dungeon_id = (int)ctx["dungeon_id"];

		Def.BATTLE_TYPE type =  (Def.BATTLE_TYPE )(int)ctx["battle_type"];
		// Only REQUEST mode reads continue_in_failure; other modes pass 0.
		int continue_count = 0;
		if( mode == Def.BATTLE_MODE.REQUEST )
			continue_count = (int)ctx["continue_in_failure"];

		App.sound.Play("bg_battle");

		// Battle Seuqnceを描画
		m_play_battle_sequence = gameObject.FGetComp<GoPlayBattleSequence>();
		// A sequence in the context takes precedence over the dungeon's own and is then removed,
		// so the context no longer holds it.
		if (ctx.ContainsKey("seq")) {
			m_play_battle_sequence.m_battle_seq = (BattleSequence)ctx["seq"];
			ctx.Remove("seq");
		}
		else {
			m_play_battle_sequence.m_battle_seq = App.my.dungeon.battle_logic.battle_seq;
		}
		m_play_battle_sequence.m_battle_type = type;
		m_play_battle_sequence.m_battle_mode = mode;
		m_play_battle_sequence.m_dungeon_id = dungeon_id;
		m_play_battle_sequence.m_continue_in_failure = continue_count;

		//対象ダンジョンの背景を入れる
		if (IsRequesting()) {
			UISprite spr = this.FGetComp<UISprite>("pnl_mid/dspr_bg_battle_boss");
			int bg_id =	(App.sm.PeekComp<ScRequest>()).background_id;
			App.am.Link_request_bg_N(spr, bg_id);	//依頼の背景をセットする
		} else {
			AppTools.ChangeDungeonBG( transform.FindChild("pnl_mid/dspr_bg_battle_boss").GetComponent<UISprite>(), dungeon_id);
		}
	}
	
	/// <summary>
	/// No dungeon, or a dungeon id of 0, is treated as a request battle, whose background comes
	/// from the ScRequest on the scene stack.
	/// </summary>
	bool IsRequesting()
	{
		if(App.my.dungeon == null || App.my.dungeon.dungeon_id == 0)
			return true;
		return false;
	}
}
