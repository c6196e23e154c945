using UnityEngine;

/// <summary>
/// Offers to show the next explore cards face up for cash (it uses the retry dialog's layout): the
/// price and the cash held. OK sends the preview request, whose reply turns the cards over; without
/// enough cash it says so instead.
/// </summary>
public class DlgCardPreView : DlgComp {
	private EUIImageButton	btn_ok;
	private EUIImageButton	btn_cancel;
	private int				cost;

	void Awake() {
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");

		this.cost = App.ci.GetCashCost (Def.CASH_COST_TYPE.CARD_PREVIEW);

		this.FGetComp<UILabel> ("lbl_price").SetText (this.cost);
		this.FGetComp<UILabel> ("lbl_cash").SetText (App.my.wallet_info.Get_cash ());
	}

	private void OnBtnOk() {
		this.PopIfTop ();

		if (App.my.wallet_info.Get_cash () < this.cost) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), -40f);
			return;
		}

		App.lp.ReqExploreCardpreview (this.cost);
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
}
