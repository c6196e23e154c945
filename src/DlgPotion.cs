using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asks whether to use a dungeon potion. The dialog context gives the potion ("type", an
/// Def.ITEM_ID) and the count held ("potion"). The party potion is used at once; the single heal
/// potion goes on to DlgPotionSelect to pick the card. With none left it offers the shop.
/// </summary>
public class DlgPotion : DlgComp {
	private UILabel			lbl_sum;
	protected EUIImageButton	btn_ok;
	private EUIImageButton	btn_cancel;

	private Def.ITEM_ID			item_id = Def.ITEM_ID._HEALTH_POTION;

	void Awake() {
		// Read here, while this dialog is the top of the stack.
		Dictionary<string, object> ctx = App.mdm.PeekCTX ();
		if (ctx != null && ctx.ContainsKey ("type")) {
			this.item_id = (Def.ITEM_ID)ctx["type"];
		}

		this.InitComponent ();
	}

	private void InitComponent() {
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");

		this.lbl_sum = this.FGetComp<UILabel> ("lbl_sum");

		// ITEM_KEYS and ITEM_ICON_FILE_NAME share the ITEM_ID numbers for the potions.
		string item_key = ((Def.ITEM_KEYS)(int)this.GetItemID ()).ToString ();

		this.FGetComp<UISprite> ("dspr_icon").ChangeUISpriteAtlas ("Gstar/UI/ui_2", App.fn.ConvertStringToIconID (item_key).ToString ());
		this.FGetComp<UILabel> ("lbl_text1").SetText (App.fn.GetItemLocale (item_key));
		this.FGetComp<UILabel> ("lbl_text2").SetText (App.db.GetLocale (LOCALE_DB.UI_LOCALE.POTION_COUNT));

		this.lbl_sum.SetText ("X" + this.GetCount ());
	}

	#region potion
	protected virtual Def.ITEM_ID GetItemID() {
		return this.item_id;
	}

	/// <summary>
	/// The count held now, so a potion used meanwhile is not offered again.
	/// </summary>
	private int GetCount() {
		return App.my.item_info.Get_item_count (this.GetItemID ());
	}

	protected virtual void UsePotion() {
		if (this.GetItemID () == Def.ITEM_ID._P_HEALTH_POTION) {
			// Target 0: the whole party. The reply heals the party on the dungeon screen.
			App.mdm.Pop ();
			App.lp.ReqUseItem ("phpo", 1, 0);
			return;
		}

		// The single heal needs its card; the selection dialog sends the request.
		App.mdm.Pop ();
		App.mdm.PushComp<DlgPotionSelect> ("dlg_potion_select", null, -40f);
	}
	#endregion

	#region buttons
	private void OnBtnOk() {
		if (this.GetCount () <= 0) {
			// Closed first, so the shop question replaces this dialog instead of stacking on it.
			App.mdm.Pop ();
			App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CONFIRM_GOTO_SHOP), this.GoShop);
			return;
		}

		this.UsePotion ();
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}

	private void GoShop() {
		App.mdm.Pop ();
		App.sm.Push ("pnl_shop");
	}
	#endregion
}
