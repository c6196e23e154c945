using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Invite question. With a Kakao friend in the context ("kakao_info") it answers the Kakao invite
/// list: OK sends the invite, the deny button marks the friend as not to be invited. Without one it
/// belongs to the Facebook invite tab, and OK posts the invite feed.
/// </summary>
public class DlgSelectInvite : DlgComp {
	private EUIImageButton	btn_ok;
	private EUIImageButton	btn_deny;
	private EUIImageButton	btn_cancel;
	private KakaoFriend		kkfriend;

	void Awake() {
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");
		this.btn_deny = this.btn_deny.AddEvent (this, "btn_deny", "OnBtnDeny");
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");

		this.kkfriend = ShowKakaoFriend (this);
		if (this.kkfriend == null) {
			// The Facebook invite has no one to refuse.
			this.btn_deny.SetActiveR (false);
		}
	}

	/// <summary>
	/// The Kakao friend in the context of the top dialog ("kakao_info"), its nickname shown on
	/// dlg's lbl_kakao_nick; null when there is none. Call it from Awake, while dlg is the top of
	/// the stack.
	/// </summary>
	public static KakaoFriend ShowKakaoFriend(DlgComp dlg) {
		Dictionary<string, object> ctx = App.mdm.PeekCTX ();
		KakaoFriend kkfriend = null;
		if (ctx != null && ctx.ContainsKey ("kakao_info")) {
			kkfriend = ctx["kakao_info"] as KakaoFriend;
		}

		if (kkfriend != null) {
			dlg.FGetComp<UILabel> ("lbl_kakao_nick").SetText (kkfriend.kknick ?? string.Empty);
		}
		return kkfriend;
	}

	private void OnBtnOk() {
		if (this.kkfriend == null) {
			// GoFeed closes this dialog itself after posting.
			ScFacebook sc_facebook = App.sm.PeekComp<ScFacebook> ();
			if (sc_facebook != null) {
				sc_facebook.grp_facebook_invite.GoFeed ();
			} else {
				this.PopIfTop ();
			}
			return;
		}

		this.PopIfTop ();

		ScKakaoTalk sc_kakao = App.sm.PeekComp<ScKakaoTalk> ();
		if (sc_kakao != null) {
			sc_kakao.grp_kakao_invite.SendReqInviteSendMsg ();
		}
	}

	private void OnBtnDeny() {
		this.PopIfTop ();

		ScKakaoTalk sc_kakao = App.sm.PeekComp<ScKakaoTalk> ();
		if (this.kkfriend != null && sc_kakao != null) {
			sc_kakao.grp_kakao_invite.SendReqInvitedenyMsg ();
		}
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
}
