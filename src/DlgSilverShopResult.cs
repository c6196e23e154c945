using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The coin lottery's prize (dlg_silver_shop_result): the item won, as the server's reward (the
/// dialog's context, {item key: count}) names it. The OK button closes it.
/// </summary>
public class DlgSilverShopResult : DlgComp {
	private EUIImageButton btn_ok;

	void Awake() {
		Dictionary<string, object> reward = App.mdm.PeekCTX ();
		App.fn.UpdateItemInfo (reward, this.FGetComp<UISprite> ("dspr_item"), this.FGetComp<UILabel> ("lbl_item_name"), this.FGetComp<UILabel> ("lbl_item_cnt"));
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
	}

	private void OnBtnOk() {
		this.PopIfTop ();
	}
}
