using UnityEngine;

/// <summary>
/// One-button message dialog: UpdateContent puts the message on its label, and the OK button
/// closes it.
/// </summary>
public class DlgConfirm : DlgComp {
	private UILabel			lbl_msg;
	private EUIImageButton	btn_ok;

	void Awake() {
		this.InitComponent ();
	}

	private void InitComponent() {
		this.lbl_msg = this.FGetComp<UILabel> ("lbl_msg");
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
	}

	public void UpdateContent(string content) {
		this.lbl_msg.SetText (content);
	}

	private void OnBtnOk() {
		this.PopIfTop ();
	}
}
