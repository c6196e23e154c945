using UnityEngine;

/// <summary>
/// Yes/no dialog. OK runs the caller's callback and leaves closing to it; Cancel runs the cancel
/// callback, or closes the dialog when there is none.
/// </summary>
public class DlgSelect : DlgComp {
	public delegate void VoidFn();
	public delegate void CancelFn();
	public delegate void Fn_factor(object obj);

	private UILabel			lbl_msg;
	private EUIImageButton	btn_ok;
	private EUIImageButton	btn_cancel;

	private VoidFn		ok_fn;
	private Fn_factor	ok_fn_factor;
	private object		factor;
	private CancelFn	cancel_fn;

	void Awake() {
		this.InitComponent ();
	}

	private void InitComponent() {
		this.lbl_msg = this.FGetComp<UILabel> ("lbl_msg");
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");
	}

	public void Init(string content, VoidFn ok_fn, CancelFn cancel_fn) {
		this.lbl_msg.SetText (content);

		this.SetCallBack (ok_fn, cancel_fn);
	}

	/// <summary>
	/// OK passes obj back to ok_fn.
	/// </summary>
	public void Init(string content, Fn_factor ok_fn, object obj, CancelFn cancel_fn) {
		this.lbl_msg.SetText (content);

		this.ok_fn = null;
		this.ok_fn_factor = ok_fn;
		this.factor = obj;
		this.cancel_fn = cancel_fn;
	}

	/// <summary>
	/// Sets the answers without touching the message, for dialogs whose prefab carries its own.
	/// </summary>
	protected void SetCallBack(VoidFn ok_fn, CancelFn cancel_fn) {
		this.ok_fn = ok_fn;
		this.ok_fn_factor = null;
		this.factor = null;
		this.cancel_fn = cancel_fn;
	}

	private void OnBtnOk() {
		if (this.ok_fn != null) {
			this.ok_fn ();
		} else if (this.ok_fn_factor != null) {
			this.ok_fn_factor (this.factor);
		} else {
			this.PopIfTop ();
		}
	}

	private void OnBtnCancel() {
		if (this.cancel_fn != null) {
			this.cancel_fn ();
		} else {
			this.PopIfTop ();
		}
	}
}
