using UnityEngine;

/// <summary>
/// One material card of the merge list. A tap does not select the row: it asks the receiver given
/// to AddEvent to take the card out, passing this row as the argument.
/// </summary>
public class ItmVictimCard : NScrollItem
{
	[System.NonSerialized]
	public Card card;

	private GameObject receiver;
	private string receiver_fn;

	private UISprite dspr_card_thumbnail;
	private UILabel lbl_level;
	private UILabel lbl_exp;

	void Awake()
	{
		dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		lbl_level = this.FGetComp<UILabel>("lbl_level");
		lbl_exp = this.FGetComp<UILabel>("lbl_exp");
	}

	public void SetCard(Card card)
	{
		this.card = card;

		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card.id, Def.SPRITE_SUBSET._thumbnail_image, true);
		lbl_level.SetText("Lv." + card.level);
		// The exp this material gives to the base card.
		lbl_exp.SetText(App.fm.GetCardMergeResultExp(card));
	}

	/// <summary>
	/// One receiver only; a later call replaces the earlier one.
	/// </summary>
	public void AddEvent(GameObject receiver, string fn)
	{
		this.receiver = receiver;
		this.receiver_fn = fn;
	}

	public override void FixedOnClick()
	{
		if (receiver == null || string.IsNullOrEmpty(receiver_fn)) {
			return;
		}

		App.sound.Play(Def.SOUND.se_click);
		receiver.SendMessage(receiver_fn, this, SendMessageOptions.DontRequireReceiver);
	}
}
