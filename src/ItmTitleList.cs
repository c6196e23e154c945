using UnityEngine;

/// <summary>
/// One title of the title list: the coloured title name with its description when owned, or how
/// to obtain it when not. Id 0 is the blank row that clears the current title and counts as owned.
/// </summary>
public class ItmTitleList : NScrollItem
{
	private int m_id;
	private bool m_own;

	private UILabel lbl_title_name;
	private UILabel lbl_title_desc;
	private UISprite spr_not_have;
	private UISprite spr_equip;
	private UISprite spr_selected;

	void Awake()
	{
		lbl_title_name = this.FGetComp<UILabel>("lbl_title_name");
		lbl_title_desc = this.FGetComp<UILabel>("lbl_title_desc");
		spr_not_have = this.FGetComp<UISprite>("spr_not_have");
		spr_equip = this.FGetComp<UISprite>("spr_equip");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void UpdateItem(int id, bool own)
	{
		m_id = id;
		m_own = own;

		if (id == 0) {
			lbl_title_name.SetText(string.Empty);
			lbl_title_desc.SetText(string.Empty);
		} else {
			string key = id.ToString();
			string color = App.db.Get<string>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.color, key);
			lbl_title_name.SetText("[" + color + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, key));

			// An owned title tells what it does; a missing one tells how to get it.
			if (own) {
				lbl_title_desc.SetText(App.db.GetLocale(LOCALE_DB.LT.TITLE_DESC_LOCALE, key));
			} else {
				lbl_title_desc.SetText(App.db.GetLocale(LOCALE_DB.LT.TITLE_OBTAIN_LOCALE, key));
			}
		}

		spr_not_have.enabled = !own;
		spr_equip.enabled = (id != 0 && id == App.my.user_info.Get_Title());
	}

	public bool IsHave()
	{
		return m_own;
	}

	/// <summary>
	/// -1 for a title the player does not own, so it can never be sent as the new title.
	/// </summary>
	public int GetTitleID()
	{
		return m_own ? m_id : -1;
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
}
