using UnityEngine;

/// <summary>
/// The arena's duel choice (dlg_arena_select), opened by ScArenaMain.OnBtnDuelStart with the arena
/// frozen: a 15- or a 60-minute duel, each with its coin cost. A choice goes to
/// ScArenaMain.SelectDuelStart, which closes this dialog; closing it without a choice unfreezes the
/// arena.
/// </summary>
public class DlgArenaSelect : DlgComp {
	private EUIImageButton	btn_fifteen_min;
	private EUIImageButton	btn_sixty_min;
	private EUIImageButton	btn_close;

	void Awake() {
		this.btn_fifteen_min = this.btn_fifteen_min.AddEvent (this, "btn_fifteen_min", "OnBtnFifteenMin");
		this.btn_sixty_min = this.btn_sixty_min.AddEvent (this, "btn_sixty_min", "OnBtnSixtyMin");
		this.btn_close = this.btn_close.AddEvent (this, "btn_close", "OnBtnClose");

		this.FGetComp<UILabel> ("btn_fifteen_min/lbl_cost").SetText (App.ci.GetCoinCost (Def.COIN_COST_TYPE.ARENA_1));
		this.FGetComp<UILabel> ("btn_sixty_min/lbl_cost").SetText (App.ci.GetCoinCost (Def.COIN_COST_TYPE.ARENA_2));
	}

	private void OnBtnFifteenMin() {
		App.sm.PeekComp<ScArenaMain> ().SelectDuelStart (ScArenaMain.ARENA_TYPE.FIFTEEN_MIN);
	}

	private void OnBtnSixtyMin() {
		App.sm.PeekComp<ScArenaMain> ().SelectDuelStart (ScArenaMain.ARENA_TYPE.SIXTY_MIN);
	}

	private void OnBtnClose() {
		App.sm.PeekComp<ScArenaMain> ().FreezeOff ();
		this.PopIfTop ();
	}
}
