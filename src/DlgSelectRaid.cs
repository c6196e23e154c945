using UnityEngine;

/// <summary>
/// Raid proposal: the message and the raid's card, with accept (OK) and decline (Cancel). Both
/// answers go to the callbacks, whose replies close the dialog.
/// </summary>
public class DlgSelectRaid : DlgSelect {
	/// <summary>
	/// card_1 is the card id and card_2 its card uid.
	/// </summary>
	public void Init(string content, int card_1, int card_2, VoidFn ok_fn, CancelFn cancel_fn) {
		this.Init (content, ok_fn, cancel_fn);

		Card card = new Card (card_1);
		card.carduid = card_2;

		this.FGetComp<GoCard> ("dlg_card_front").SetCard (card, Def.SPRITE_SUBSET._card, 0);
		this.FGetComp<UILabel> ("lbl_card_name").SetText (card.Name);
	}
}
