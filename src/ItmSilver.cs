using UnityEngine;

/// <summary>
/// One prize shown on the coin lottery tab: the item's icon and name.
/// </summary>
public class ItmSilver : NScrollItem
{
	private string m_item_key = string.Empty;

	private UISprite dspr_item_thumbnail;
	private UILabel lbl_name;

	void Awake()
	{
		dspr_item_thumbnail = this.FGetComp<UISprite>("dspr_item_thumbnail");
		lbl_name = this.FGetComp<UILabel>("lbl_name");
	}

	public void InvalidateItemIcon(string item_key)
	{
		m_item_key = item_key;

		AppTools.ChangeUIThumnail(dspr_item_thumbnail, item_key, false);
		lbl_name.SetText(App.fn.GetItemLocale(item_key));
	}
}
