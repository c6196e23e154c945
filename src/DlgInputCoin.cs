using UnityEngine;

/// <summary>
/// The coin amount of a trade offer ("dlg_input_coin", opened by the coin side of pnl_trade_user):
/// the number typed goes to that side with GoDlgTradeMyCoin.SetCoin. More coins than the wallet
/// holds are refused with a notice.
/// </summary>
public class DlgInputCoin : DlgComp {
	private UIInput			ipt_coin;
	private EUIImageButton	btn_ok;
	private EUIImageButton	btn_cancel;

	void Awake() {
		this.ipt_coin = this.FGetComp<UIInput> ("ipt_coin");
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");
	}

	private void OnBtnOk() {
		int coin;
		int.TryParse (this.ipt_coin.text.Trim (), out coin);
		if (coin > App.my.wallet_info.Get_coin ()) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40f);
			return;
		}
		GoDlgTradeMyCoin my_coin = App.sm.PeekGobj ().GetComponentInChildren<GoDlgTradeMyCoin> ();
		if (my_coin != null) my_coin.SetCoin (Mathf.Max (coin, 0));
		this.PopIfTop ();
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
}
