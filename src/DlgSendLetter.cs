using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The letter dialog ("dlg_send_letter" in Korea, "dlg_send_letter_eng" elsewhere): to the user of
/// the context's useruid and nickname, the text of its input, with a sticker when that is ticked.
/// Send goes out as ReqSendMail and the screen beneath closes the dialog on the reply; an empty
/// letter is not sent.
/// </summary>
public class DlgSendLetter : DlgComp {
	private string			useruid;
	private UIInput			ipt_msg;
	private UICheckbox		chk_sticker;
	private EUIImageButton	btn_send;
	private EUIImageButton	btn_cancel;

	void Awake() {
		Dictionary<string, object> ctx = App.mdm.PeekCTX ();
		this.useruid = ctx.Get<string> ("useruid");
		this.FGetComp<UILabel> ("lbl_nickname").SetText (ctx.Get<string> ("nickname"));

		this.ipt_msg = this.FGetComp<UIInput> ("ipt_msg");
		this.chk_sticker = this.FGetComp<UICheckbox> ("chk_sticker");
		this.btn_send = this.btn_send.AddEvent (this, "btn_send", "OnBtnSend");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");
	}

	private void OnBtnSend() {
		// The return key adds newlines to the input; they are not part of the letter.
		string msg = this.ipt_msg.text.Replace ("\n", string.Empty).Trim ();
		if (msg.Length == 0) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SEND_MSG_FAIL), -40f);
			return;
		}
		App.lp.ReqSendMail (this.useruid, msg, this.chk_sticker.isChecked);
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
}
