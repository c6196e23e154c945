/*
 * Shows another user's profile with invite and ignore buttons. PlayMeetFriend fills the labels and
 * character art and stores the user id. AddEndEvent records a GameObject and method name used as
 * the closing callback. Invite disables both buttons, then either sends a friend mail request or,
 * when m_is_request is set, clears all dialogs and shows a confirm dialog wired to that callback.
 * Ignore disables the buttons and sends the callback message directly.
 */
using UnityEngine;

public class DlgMeetFriendEvt : DlgComp {
	public bool			m_is_request = false;

	private GameObject	receiver;
	private string		receive_func;
	private EUIImageButton btn_invite;
	private EUIImageButton btn_ignore;

	private string _useruid;

	void Awake() {
		this.InitComponent ();
	}


	private void InitComponent() {
		this.btn_invite = this.btn_invite.AddEvent (this, "btn_invite", "Invite");
		this.btn_ignore = this.btn_ignore.AddEvent (this, "btn_ignore", "Ignore");
    }

    public void PlayMeetFriend(string uid, string user_nick, int user_level, int character, string greeting,
                               int user_count_now, int user_count_max, bool is_request = false) {
		this._useruid = uid;

		UISprite dspr_character = this.GetComp<UISprite> ("dspr_character");
		dspr_character.ChangeCardSpriteAtlas (character, Def.SPRITE_SUBSET._character_image);
		this.GetComp<UILabel> ("lbl_friend_now").SetText (user_count_now);
		this.GetComp<UILabel> ("lbl_total_friend").SetText ("/" + (user_count_max));
		this.GetComp<UILabel> ("lbl_hello").SetText (greeting);
		this.GetComp<UILabel> ("lbl_level").SetText ("Lv. " + user_level);
		this.GetComp<UILabel> ("lbl_user_nick").SetText (user_nick);

		// For a request, the ignore button is moved to world position (0,0,10000) rather than
		// disabled.
		if (is_request == true) {
			this.btn_ignore.transform.position = new Vector3(0,0,10000);
		}

    }
	
	/// <summary>
	/// Must be called before Invite or Ignore if the callback is wanted, since both read these two
	/// fields.
	/// </summary>
	public void AddEndEvent(GameObject receiver, string fn_str) {
		this.receiver = receiver;
		this.receive_func = fn_str;
	}
	
	/// <summary>
	/// Both buttons always share one enabled state; Invite and Ignore turn them off at once to
	/// block repeated taps.
	/// </summary>
	private void SetEnableBtns(bool is_enable) {
		this.btn_ignore.isEnabled = this.btn_invite.isEnabled = is_enable;
	}
    
	private void Invite() {
		this.SetEnableBtns (false);
		
		if(this.m_is_request == false)
			App.lp.ReqWriteFriendMail(this._useruid, true);
		else
			this.ShowConfirmDlg(App.db.GetLocale (LOCALE_DB.UI_LOCALE.FREIND_REQUEST));

    }

    /// <summary>
    /// PopAll runs first, so the confirm dialog opens on an empty dialog stack and reports to the
    /// stored receiver.
    /// </summary>
    public void ShowConfirmDlg(string msg) {
        App.mdm.PopAll();
        App.mdm.Confirm(msg, this.receiver, this.receive_func);
    }

    private void Ignore() {
        this.SetEnableBtns(false);

        this.HideMeetFriend();		
    }
    
    /// <summary>
    /// With no receiver set, nothing is sent; DontRequireReceiver keeps SendMessage from raising an
    /// error when no component has the method.
    /// </summary>
    private void HideMeetFriend() {
		if (this.receiver != null) {
			this.receiver.SendMessage (this.receive_func, SendMessageOptions.DontRequireReceiver);
		}
    }
}
