using UnityEngine;

/// <summary>
/// One prize shown on the coin lottery tab: the item's icon and name. The tab is hidden while its
/// rows are filled, so the parts are found when the icon is set, not in Awake.
/// </summary>
public class ItmSilver : NScrollItem
{
	private string m_item_key = string.Empty;

	public void InvalidateItemIcon(string item_key)
	{
		m_item_key = item_key;

		AppTools.ChangeUIThumnail(this.FGetComp<UISprite>("dspr_item_thumbnail"), item_key, false);
		this.FGetComp<UILabel>("lbl_name").SetText(App.fn.GetItemLocale(item_key));
	}
}
