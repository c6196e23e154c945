using UnityEngine;

/// <summary>
/// Yes/no dialog for a combine refund, with a second line under the message.
/// </summary>
public class DlgCombineRefund : DlgSelect {
	public void Init(string content, string sub_content, VoidFn ok_fn, CancelFn cancel_fn) {
		this.Init (content, ok_fn, cancel_fn);

		this.FGetComp<UILabel> ("lbl_sub_msg").SetText (sub_content);
	}
}
