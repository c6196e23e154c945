using UnityEngine;

/// <summary>
/// One earned party bonus in the party info list: its name and description from the PARTY_BONUS
/// row. bonus_id is the table key, kept as the string the bonus rules hand out.
/// </summary>
public class ItmPartyBonus : NScrollItem
{
	[System.NonSerialized]
	public string bonus_id;

	private UILabel lbl_bonus_name;
	private UILabel lbl_bonus_info;
	private UISprite spr_selected;

	void Awake()
	{
		lbl_bonus_name = this.FGetComp<UILabel>("lbl_bonus_name");
		lbl_bonus_info = this.FGetComp<UILabel>("lbl_bonus_info");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void UpdateInfo(string bonus_key)
	{
		bonus_id = bonus_key;

		// The row holds one locale id shared by the name and the description tables.
		int desc_id = App.db.Get<int>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.party_bonus_desc, bonus_key);
		lbl_bonus_name.SetText(App.db.GetLocale(LOCALE_DB.LT.PARTY_BNAME_LOCALE, desc_id));
		lbl_bonus_info.SetText(App.db.GetLocale(LOCALE_DB.LT.PARTY_BDESC_LOCALE, desc_id));
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
}
