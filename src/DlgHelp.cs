using UnityEngine;

/// <summary>
/// Help message with a title, closed by a tap anywhere on it.
/// </summary>
public class DlgHelp : DlgComp {
	public void UpdateDlgHelp(string title, string contents) {
		this.FGetComp<UILabel> ("lbl_title").SetText (title);
		this.FGetComp<UILabel> ("lbl_msg").SetText (contents);
	}

	private void OnClick() {
		this.PopIfTop ();
	}
}
