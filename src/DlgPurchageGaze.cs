using UnityEngine;

/// <summary>
/// Asks whether to use a watch point potion, which fills the dungeon's watch point; with none left
/// it offers the shop.
/// </summary>
public class DlgPurchageGaze : DlgPotion {
	protected override Def.ITEM_ID GetItemID() {
		return Def.ITEM_ID._WATCH_POTION;
	}

	protected override void UsePotion() {
		// The reply sets the watch point to full on the dungeon screen.
		App.mdm.Pop ();
		App.lp.ReqUseItem ("wppo", 1, 0);
	}
}
