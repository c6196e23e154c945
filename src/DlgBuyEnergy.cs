using UnityEngine;

/// <summary>
/// Shown when energy runs short: asks whether to use an energy potion, or offers the shop when
/// none is left.
/// </summary>
public class DlgBuyEnergy : DlgPotion {
	protected override Def.ITEM_ID GetItemID() {
		return Def.ITEM_ID._ENERGY_POTION;
	}

	protected override void UsePotion() {
		// The reply closes this dialog and confirms the use; the button stays off meanwhile so the
		// request is sent once.
		this.btn_ok.isEnabled = false;
		App.lp.ReqUseItem ("epo", 1, 0);
	}
}
