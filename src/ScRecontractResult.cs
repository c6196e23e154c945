using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Recontract result (pnl_recontract_result), pushed by Rrecontract after the recontract movie. It
/// shows the card before and after the new contract (power and ap/dp/hp) and what each stat
/// changed by. A tap returns to the recontract tab of devil work.
/// </summary>
public class ScRecontractResult : MonoBehaviour {

	Card		before_card;
	Card		new_card;
	bool		is_clicked = false;

	void Awake() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx != null) {
			before_card = ctx.ContainsKey("before_card") ? ctx["before_card"] as Card : null;
			new_card = ctx.ContainsKey("new_card") ? ctx["new_card"] as Card : null;
		}

		// A tap anywhere on the screen reaches OnClick.
		BoxCollider col = gameObject.FGetComp<BoxCollider>();
		col.center = new Vector3(0f, 0f, -50f);
		col.size = new Vector3(2000f, 2000f, 1f);
	}

	void Start() {
		if (new_card != null) {
			Card before = before_card ?? new_card;
			this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front_before").SetCard(before, Def.SPRITE_SUBSET._card);
			this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(new_card, Def.SPRITE_SUBSET._card);
			ScMergeDevilResult.SetStatResult(this, "pnl_mid/grp_result/", before, new_card);
		}

		// The recontract cost a ticket or cash.
		App.my.InvalidateInfoPanel();
		App.sound.Play(Def.SOUND.se_card_get);
	}

	void OnClick() {
		if (is_clicked) return;
		is_clicked = true;

		App.sm.Pop();

		// The card was updated in place; the recontract tab redraws it and the costs.
		GameObject devil_work = App.sm.PeekGobj();
		if (devil_work != null) devil_work.SendMessage("InvalidateRecontract", SendMessageOptions.DontRequireReceiver);
	}
}
