/*
 * Shows a party bonus's name and description with thumbnails of up to six party cards. Awake hides
 * each slot's frame object when it exists and clears every card sprite's atlas. UpdateInfo then
 * looks up the bonus text and sets one thumbnail per non-null card.
 */
using UnityEngine;

public class DlgPartyBonus : DlgComp {
    private UILabel			lbl_bonus_info;
    private UILabel			lbl_bonus_name;
	private UISprite[]		dspr_cards = new UISprite[6];

    void Awake() {
        // Slot objects are numbered 1 to 6 while the array is 0-based, hence i - 1.
        for (int i = 1; i <= 6; i++) {
            GameObject	card_frame_gobj = this.GetGobj (string.Format ("pnl_party_view/grp_card_party_image_{0}/grp_jpn_frame", i));

            if (card_frame_gobj != null) {
                App.hom.Hide (card_frame_gobj);
            }

            this.dspr_cards [(i - 1)] = this.FGetComp<UISprite> (string.Format ("pnl_party_view/grp_card_party_image_{0}/dspr_card", i));
            // Clearing the atlas leaves a slot blank until UpdateInfo assigns a card to it.
            this.dspr_cards [(i - 1)].atlas = null;
        }

        this.lbl_bonus_info = this.FGetComp<UILabel> ("pnl_party_view/lbl_bonus_info");
        this.lbl_bonus_name = this.FGetComp<UILabel> ("pnl_party_view/lbl_bonus_name");
    }

	public void UpdateInfo(string bonus_id, Card[] party) {
		// The bonus id maps to a description index that keys both the name and the description
		// locale tables.
		int pb = App.db.Get<int> (DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.party_bonus_desc, bonus_id);
		this.lbl_bonus_name.SetText (App.db.GetLocale (LOCALE_DB.LT.PARTY_BNAME_LOCALE, pb));
		this.lbl_bonus_info.SetText (App.db.GetLocale (LOCALE_DB.LT.PARTY_BDESC_LOCALE, pb));

        // Slot i shows party[i]; a null card keeps the blank sprite left by Awake.
        for (int i = 0; i < party.Length; i++) {
            Card card = party [i];

            if (card == null) 
                continue;

			this.dspr_cards[i].ChangeCardSpriteAtlas(card.id, Def.SPRITE_SUBSET._thumbnail_image);
        }
	}

    /// <summary>
    /// A click anywhere that reaches this handler pops the dialog.
    /// </summary>
    private void OnClick() {
        App.mdm.Pop();
    }
}
