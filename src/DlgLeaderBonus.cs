using UnityEngine;

/// <summary>
/// The leader bonus of a party: the leader card's thumbnail and name, and the bonus name and
/// description. A tap closes it.
/// </summary>
public class DlgLeaderBonus : DlgComp {
	public void UpdateInfo(int card_id, int leader_bonus_id) {
		UISprite dspr_card = this.FGetComp<UISprite> ("grp_card/dspr_card");
		dspr_card.ChangeCardSpriteAtlas (card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		this.FGetComp<UILabel> ("grp_card/lbl_card_name").SetText (App.fn.GetCardName (card_id));

		// As for party bonuses, the bonus row gives one locale id for both name and description.
		int pb = App.db.Get<int> (DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.party_bonus_desc, leader_bonus_id);
		this.FGetComp<UILabel> ("lbl_bonus_name").SetText (App.db.GetLocale (LOCALE_DB.LT.PARTY_BNAME_LOCALE, pb));
		this.FGetComp<UILabel> ("lbl_bonus_info").SetText (App.db.GetLocale (LOCALE_DB.LT.PARTY_BDESC_LOCALE, pb));
	}

	private void OnClick() {
		this.PopIfTop ();
	}
}
