using UnityEngine;

/// <summary>
/// The "nothing found" event of a dungeon cell: the small exp and coin it still gives. It is not
/// one of the stacked dialogs, so when it ends (after a while or on a tap) it removes itself and
/// then sends the end event.
/// </summary>
public class DlgVain : DlgCellEvt {
	/// <summary>
	/// Seconds the text stays up without a tap, as long as the item event's.
	/// </summary>
	private const float SHOW_TIME = 2f;

	public void PlayVainText(int exp, int coin) {
		this.FGetComp<UILabel> ("lbl_exp").SetText ("+" + exp);
		this.FGetComp<UILabel> ("lbl_coin").SetText ("+" + coin);

		this.StartShow (SHOW_TIME);
	}

	protected override void Close() {
		Destroy (this.gameObject);
	}
}
