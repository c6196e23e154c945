/*
 * Displays one mailbox message: the sender's name and level, the message text, the party leader
 * card as thumbnail, how long ago it arrived, a new marker and two heart markers. Awake caches the
 * label and sprite references once, so UpdateItm can run repeatedly as the entry is reused.
 * InvalidateSendHeart turns on only the sent-heart marker and leaves the rest as is.
 */
using UnityEngine;

public class ItmMailBox : NScrollItem
{
	
	public string useruid;
	private UISprite dspr_card_thumbnail;
	private UISprite dspr_icon_new;
	private UILabel lbl_days;
	private UILabel lbl_msg;
	private UILabel lbl_user_level;
	private UISprite spr_selected;
	public UILabel lbl_user_name;
	public string nickname;
	
	void Awake() {
		this.InitComponent();
	}
	
	void Start() {
		
	}
	
	private void InitComponent() {
		this.dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		this.dspr_icon_new = this.GetComp<UISprite>("dspr_icon_new");
		this.lbl_days = this.FGetComp<UILabel>("lbl_days");
		this.lbl_msg = this.FGetComp<UILabel>("lbl_msg");
		this.lbl_user_level = this.FGetComp<UILabel>("lbl_user_level");
		this.lbl_user_name = this.FGetComp<UILabel>("lbl_user_name");
		this.spr_selected = this.FGetComp<UISprite>("spr_selected");
		this.spr_selected.enabled = false;
	}
		
  	public void UpdateItm(string _useruid, string nick, int lvl, string msg, string atype, uint unixTimeStamp, int partyleader, bool new_item, int heart_send, int heart_receive) {
		// The uid and nickname stay public on the entry after the labels are filled.
		this.useruid = _useruid;		
		nickname = nick;
		this.lbl_user_name.SetText(nickname);
		lbl_user_level.SetText("Lv." + lvl);
		lbl_msg.SetText(msg);
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, partyleader, Def.SPRITE_SUBSET._thumbnail_image, true);
	    
		// The day count between the mail's Unix timestamp and now becomes the localized "days ago"
		// text.
		int days = App.clock.GetBetweenDays(unixTimeStamp,false);
		
		string daysStr = App.fn.GetDaysAgoMsg(days);
		
		lbl_days.SetText(daysStr);
		
		// The new marker is also set both ways, so a reused entry doesn't keep a marker from
		// earlier mail.
		if(new_item)
			dspr_icon_new.SetActiveR(true);
		else
			dspr_icon_new.SetActiveR(false);
			
		
		// Hearts are set both ways, so a reused entry shows the heart state of its new mail.
		if(heart_send == 1)
			this.GetGobj("spr_heart_user").SetActiveR(true);
		else
			this.GetGobj("spr_heart_user").SetActiveR(false);
		
		if(heart_receive == 1)
			this.GetGobj("spr_heart_me").SetActiveR(true);
		else
			this.GetGobj("spr_heart_me").SetActiveR(false);
	
	}
	
	/// <summary>
	/// Only the sent-heart marker changes; all other fields keep what the last UpdateItm set.
	/// </summary>
	public void InvalidateSendHeart(){
		
		this.GetGobj("spr_heart_user").SetActiveR(true);
	}
	
	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		this.spr_selected.enabled = is_focused;
	}
}
