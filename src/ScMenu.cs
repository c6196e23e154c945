using UnityEngine;

/// <summary>
/// Menu (pnl_menu, opened by GuiMainExplore.BtnMenu): the options, the mini album, sign-out and
/// withdrawal, the last behind a yes/no dialog. The replies do the rest: Rminialbumlist opens the
/// album, Rdeletepushid starts again at the file check, Rwithdraw goes back to the title.
/// </summary>
public class ScMenu : MonoBehaviour {

	EUIImageButton	btn_option;
	EUIImageButton	btn_mini_album;
	EUIImageButton	btn_logout;
	EUIImageButton	btn_withdraw;
	EUIImageButton	btn_back;

	void Awake() {
		string path = "pnl_mid/";
		btn_option = btn_option.AddEvent(this, path + "btn_option", "OnBtnOption");
		btn_mini_album = btn_mini_album.AddEvent(this, path + "btn_mini_album", "OnBtnMiniAlbum");
		btn_logout = btn_logout.AddEvent(this, path + "btn_logout", "OnBtnLogout");
		btn_withdraw = btn_withdraw.AddEvent(this, path + "btn_withdraw", "OnBtnWithdraw");
		btn_back = btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
	}

	void OnBtnOption() {
		App.sm.PushCom<ScOption>("pnl_option");
	}

	void OnBtnMiniAlbum() {
		App.lp.ReqMiniAlbumList();
	}

	void OnBtnLogout() {
		App.lp.ReqDeletePushId();
	}

	void OnBtnWithdraw() {
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_WITHDRAW), Withdraw);
	}

	void Withdraw() {
		App.mdm.Pop();
		App.lp.ReqWithDraw();
	}

	void OnBtnBack() {
		App.sm.Pop();
	}
}
