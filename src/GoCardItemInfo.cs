using UnityEngine;

/// <summary>
/// One equipment slot of the card detail: the item's icon, name and upgrade level, or the empty
/// slot when no item is equipped. A set mark shows when the item belongs to the set effect that is
/// active on the card.
/// </summary>
public class GoCardItemInfo : MonoBehaviour
{
	private GameObject grp_item_on;
	private GameObject grp_item_off;
	private UISprite dspr_item_icon;
	private UILabel lbl_item_name;
	private UILabel lbl_upgrade;
	private UISprite spr_set_effect;

	void Awake()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		grp_item_on = this.GetGobj("grp_item_on");
		grp_item_off = this.GetGobj("grp_item_off");
		dspr_item_icon = this.FGetComp<UISprite>("grp_item_on/dspr_item_icon");
		lbl_item_name = this.FGetComp<UILabel>("grp_item_on/lbl_item_name");
		lbl_upgrade = this.FGetComp<UILabel>("grp_item_on/lbl_upgrade");
		spr_set_effect = this.FGetComp<UISprite>("grp_item_on/spr_set_effect");
	}

	public void SetItemInfo(Card.CardItem item, int set_item_effect)
	{
		// The slot may be filled while its panel is still inactive, before Awake has run.
		if (dspr_item_icon == null) {
			InitComponent();
		}

		bool has_item = item != null && item.id != 0;
		grp_item_on.SetActiveR(has_item);
		grp_item_off.SetActiveR(!has_item);

		if (!has_item) {
			return;
		}

		dspr_item_icon.spriteName = "card_item_" + item.id;
		lbl_item_name.SetText(App.db.GetLocale(LOCALE_DB.LT.CARDITEM_NAME_LOCALE, item.id));
		// Upgrade 0 is an item that was never enchanted, so no "+0" is shown.
		lbl_upgrade.SetText(item.upgrade > 0 ? "+" + item.upgrade : string.Empty);

		int set_opt_id = App.db.Get<int>(DATA_DB.DT.CARD_ITEM_LIST, DATA_DB.CARD_ITEM_LIST.set_opt_id, item.id);
		spr_set_effect.enabled = (set_item_effect != 0 && set_opt_id == set_item_effect);
	}
}
