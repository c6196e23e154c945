using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The reward for a Kakao invite (ctx "reward": one item key and count, or a "card" entry). The OK
/// button or a tap closes it.
/// </summary>
public class DlgkakaoInviteResult : DlgComp {
	private EUIImageButton btn_ok;

	void Awake() {
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");

		// Read here, while this dialog is still the top of the stack.
		Dictionary<string, object> ctx = App.mdm.PeekCTX ();
		if (ctx == null || !ctx.ContainsKey ("reward")) return;

		Dictionary<string, object> reward = ctx["reward"] as Dictionary<string, object>;
		if (reward == null || reward.Count == 0) return;

		App.fn.UpdateItemInfo (reward,
			this.FGetComp<UISprite> ("grp_reward/dspr_item"),
			this.FGetComp<UILabel> ("grp_reward/lbl_item_name"),
			this.FGetComp<UILabel> ("grp_reward/lbl_item_cnt"));
	}

	private void OnBtnOk() {
		this.PopIfTop ();
	}

	private void OnClick() {
		this.PopIfTop ();
	}
}
