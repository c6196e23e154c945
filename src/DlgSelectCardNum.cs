using UnityEngine;

/// <summary>
/// Yes/no dialog for buying more card slots: the message, the cash price and the cash held.
/// </summary>
public class DlgSelectCardNum : DlgSelect {
	public void Init(int cost, string content, VoidFn ok_fn, CancelFn cancel_fn) {
		this.Init (content, ok_fn, cancel_fn);

		this.FGetComp<UILabel> ("lbl_price").SetText (cost);
		this.FGetComp<UILabel> ("lbl_cash").SetText (App.my.wallet_info.Get_cash ());
	}
}
