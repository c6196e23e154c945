/*
 * Runs one tutorial battle. Dispatch sets the boss background and music and hands the sequence to
 * GoPlayBattleSequence, with EndBattle as its finish handler. EndBattle restores the panel beneath
 * and plays dial_out, whose callback destroys this object and clears the tutorial flag.
 */
using System;
using UnityEngine;

public class GuiTutoBattleNormal : MonoBehaviour
{
	private GoPlayBattleSequence m_play_battle_sequence;

	public void Dispatch(BattleSequence seq)
	{
		UISprite ui_sprite = this.FGetComp<UISprite>(new string[]
		{
			"pnl_mid/dspr_bg_battle_boss"
		});
		App.am.Link_request_bg_N(ui_sprite, 1);
		Def.BATTLE_MODE battle_mode = Def.BATTLE_MODE.BATTLE;
		int dungeon_id = 0;
		App.sound.Play("bg_boss");
		m_play_battle_sequence = base.gameObject.FGetComp<GoPlayBattleSequence>();
		m_play_battle_sequence.m_battle_seq = seq;
		m_play_battle_sequence.m_battle_mode = battle_mode;
		m_play_battle_sequence.m_dungeon_id = dungeon_id;
		m_play_battle_sequence.RegisterRequestEventHandler(base.gameObject, "EndBattle");
	}

	private void EndBattle()
	{
		GameObject under_pnl = App.sm.PeekGobj();
		// The panel under this one is reset to full alpha and normal scale so it shows once the
		// battle slides out.
		under_pnl.FGetComp<UIPanelAlpha>().alpha = 1f;
		under_pnl.transform.localScale = Vector3.one;
		base.gameObject.FGetComp<UIPanelAlpha>();
		Animan animan = base.gameObject.FGetComp<Animan>();
		animan.PlayAnimation("dial_out", false, false);
		animan.AddCallBack(new Animan.VoidFn(RemoveBattle));
	}

	private void RemoveBattle()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
	}
}
