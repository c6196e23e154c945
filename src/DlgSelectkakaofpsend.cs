using UnityEngine;

/// <summary>
/// Asks whether to send a heart (friend points) to the Kakao friend in the context
/// ("kakao_info"); OK sends it, and the reply starts the friend's cooldown and the Kakao message.
/// </summary>
public class DlgSelectkakaofpsend : DlgComp {
	private EUIImageButton	btn_ok;
	private EUIImageButton	btn_cancel;
	private KakaoFriend		kkfriend;

	void Awake() {
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");

		this.kkfriend = DlgSelectInvite.ShowKakaoFriend (this);

		int fp = App.db.Get<int> (DATA_DB.DT.FP_COST, DATA_DB.FP_COST.cost, (int)Def.FP_COST_TYPE.SEND_HEART);
		this.FGetComp<UILabel> ("lbl_fp").SetText (fp);
	}

	private void OnBtnOk() {
		this.PopIfTop ();

		if (this.kkfriend == null) return;

		// The heart reply keys the friend by this uid (Rkakaoheart converts it back to int).
		App.lp.ReqKakaoHeart (this.kkfriend.uid.ToString ());
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
}
