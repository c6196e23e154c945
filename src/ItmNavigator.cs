/*
 * Shows one navigation entry whose icon, title and info text come from the navigation info table
 * row for the id passed to UpdateData. Awake caches the labels and sprites and hides the selection
 * sprite, which OnFocused later shows or hides.
 */
using UnityEngine;

public class ItmNavigator : NScrollItem 
{
	
	public int m_id;
	private UILabel lbl_title;
	private UILabel lbl_info;
	private UISprite dspr_card_thumbnail;
	private UISprite spr_selected;
	
	void Awake() {
		this.InitComponet();
	}
	
	private void InitComponet() {
		this.lbl_title = this.FGetComp<UILabel>("lbl_title");
		this.lbl_info = this.FGetComp<UILabel>("lbl_info");
		this.dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		this.spr_selected = this.FGetComp<UISprite>("spr_selected");
		this.spr_selected.enabled = false;
	}
	
	/// <summary>
	/// Doesn't call the base OnFocused; it only toggles the selection sprite.
	/// </summary>
	public override void OnFocused(bool is_focused) {
		this.spr_selected.enabled = is_focused;
	}
	
	/// <summary>
	/// The title and info columns hold locale ids, which are looked up in the UI locale table; the
	/// icon column names the thumbnail directly.
	/// </summary>
	public void UpdateData(int id) {
		this.m_id = id;
		string icon_name = App.db.Get<string>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.icon_name, m_id);
		int title_desc = App.db.Get<int>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.title_desc, m_id);
		int info_desc = App.db.Get<int>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.info_desc, m_id);
		
		AppTools.ChangeUIThumnail(dspr_card_thumbnail, icon_name, false);
		lbl_info.SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, info_desc));
		lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, title_desc));
	}
}
