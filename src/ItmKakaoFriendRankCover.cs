/*
 * Acts as the scroll entry for a friend ranking row and builds the heavier ItmKakaoFriendRank
 * child only while the entry is loaded. SetItem turns the entry into a friend row and SetMoreBtn
 * turns it into a page button; each destroys the other's group. The child reads is_me and
 * dspr_condition from this cover, so Updateinfo has to run before the child is built.
 */
using UnityEngine;

using System.Collections.Generic;


public class ItmKakaoFriendRankCover : NScrollItem {
	
	/// <summary>
	/// One prefab is loaded and shared by all instances; ItmDestroy clears it so the next Awake
	/// loads it again.
	/// </summary>
	static GameObject pref = null;

	[System.NonSerialized]
	public KakaoFriend kkfriend;
	GameObject child = null;
	GoKakaoFriendRank parent;
	UISprite spr_selected;
	[System.NonSerialized]
	public UISprite dspr_condition = null;
	[System.NonSerialized]
	public bool is_me = false;
	

	EUIImageButton btn_rank_see;	
	bool is_page_item = false;
	int page = -1;
	 
	void Awake() {
		onLoaded = OnLoad;
		if(pref == null){
			pref = App.prefab.LoadPrefab("ScrollList/itm_kakao_friend_rank");
		}				
		spr_selected = this.FGetComp<UISprite>("grp_frank_info/spr_selected");
		spr_selected.enabled = false;
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
	
	public void SetItem(KakaoFriend kkfriend, GoKakaoFriendRank parent)
	{
		Destroy(this.GetGobj("grp_frank_bottom_btn"));
		this.kkfriend = kkfriend;
		this.parent = parent;
		Updateinfo();
	}
	
	public override void ItmDestroy()
	{
		pref = null;
	}
	
	public void Updateinfo()
	{
		dspr_condition = this.FGetComp<UISprite>("grp_frank_info/dspr_condition");
		var btn_msg = this.FGetComp<UIButtonMessage>("grp_frank_info/dspr_condition");
		
		Extensions.AddEvent(btn_msg, gameObject, "OnBtnGift");
		
		// Matched by uid; on the player's own row the condition sprite shows the gift on/off
		// switch instead of a send button.
		is_me = App.my.kakao_info.mykko.uid == kkfriend.uid;
		if(is_me){
			if(App.my.kakao_info.mykko.is_giftable)
				dspr_condition.spriteName = "btn_kakao_onoff_on";
			else
				dspr_condition.spriteName = "btn_kakao_onoff_off";
				
		}				
				
	}
		
	public void OnLoad(bool is_loaded)
	{
		// Builds the child once per load, and only for friend rows; page-button entries and
		// unloads drop any existing child.
		if(is_loaded && is_page_item == false){
			if(kkfriend != null && child == null){
				child = Instantiate(pref) as GameObject;
				Extensions.AddChild(gameObject, child);
				ItmKakaoFriendRank comp = child.FGetComp<ItmKakaoFriendRank>();
				comp.UpdateItem(kkfriend, this);				
			}
		}else{
			if(child != null){
				Destroy(child);
				child = null;						
			}		
		}		
	}
	
	/// <summary>
	/// Rebuilds the child from the current data, but only if one exists, so an unloaded entry stays
	/// empty.
	/// </summary>
	public void UpdateChild()
	{
		if(child != null){
			Destroy(child);
			child = null;						
			OnLoad(true);
		}
	}
	
	/// <summary>
	/// On the player's own row this toggles gift permission. The send dialog opens only for other
	/// friends who accept gifts, don't block messages and are past their cooldown.
	/// </summary>
	void OnBtnGift()
	{		
		if(is_me)
		{ 
			parent.SelectDlgToggleMyAllowGift();
		}
		
		if(!kkfriend.is_giftable || kkfriend.is_kakaoMsgBlocked)//선물 보내기 불가
			return;
		
		// The cooldown state lives on the child, so without a loaded child nothing can be sent.
		if(child == null || child.FGetComp<ItmKakaoFriendRank>().is_cooldown ) // 타이머가 도는 중이면 보낼 수 없다.
			return;
		
		if(!is_me){
			// The parent keeps the chosen friend as send_user while the send dialog is open.
			parent.send_user = kkfriend;
			
			Dictionary<string, object> args = new Dictionary<string, object>();
			args["kakao_info"] = kkfriend;
			App.mdm.PushComp<DlgSelectkakaofpsend>("dlg_select_kakao_fp_send", args, -40f);
			App.sound.Play(Def.SOUND.se_click);
		}
	}
		
	public void SetMoreBtn(int page, GoKakaoFriendRank parent)
	{
		Destroy(this.GetGobj("grp_frank_info"));
		is_page_item = true;
		this.page = page;
		this.parent = parent;
		Extensions.AddEvent(btn_rank_see, this, "grp_frank_bottom_btn/btn_frank_more", "OnBtnFrankMore");
	}
	void OnBtnFrankMore()
	{
		parent.UpdateScrollListPage(page);
	}
}
