using UnityEngine;

/// <summary>
/// Offers to retry a lost battle for cash: the price and the cash held. OK sends the retry, whose
/// reply goes back to the dungeon; without enough cash it says so instead. Another paid offer on
/// the same layout changes GetCostType and SendRequest.
/// </summary>
public class DlgRetry : DlgComp {
	private EUIImageButton	btn_ok;
	private EUIImageButton	btn_cancel;
	private int				cost;

	void Awake() {
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");

		this.cost = App.ci.GetCashCost (this.GetCostType ());

		this.FGetComp<UILabel> ("lbl_price").SetText (this.cost);
		this.FGetComp<UILabel> ("lbl_cash").SetText (App.my.wallet_info.Get_cash ());
	}

	protected virtual Def.CASH_COST_TYPE GetCostType() {
		return Def.CASH_COST_TYPE.RETRY;
	}

	/// <summary>
	/// Runs once the cash held covers cost.
	/// </summary>
	protected virtual void SendRequest(int cost) {
		App.lp.ReqLoseAction ("retry");
	}

	private void OnBtnOk() {
		this.PopIfTop ();

		if (App.my.wallet_info.Get_cash () < this.cost) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), -40f);
			return;
		}

		this.SendRequest (this.cost);
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
}
