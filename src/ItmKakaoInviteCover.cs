/*
 * Serves as the scroll entry for a friend invite row. It creates the ItmKakaoInvite child from a
 * shared prefab only while the entry is loaded and destroys it on unload. SetItem makes it a
 * friend row whose invite icon opens the invite dialog. SetMoreBtn makes it a page button that
 * asks the parent list for another page.
 */
using UnityEngine;

using System.Collections.Generic;


public class ItmKakaoInviteCover : NScrollItem {
	
	/// <summary>
	/// Shared by all instances and loaded by the first Awake; ItmDestroy clears it so the next
	/// Awake reloads it.
	/// </summary>
	static GameObject pref = null;

	[System.NonSerialized]
	public KakaoFriend kkfriend;
	GameObject child = null;
	UISprite spr_selected;
	GoKakaoInvite parent;
	EUIImageButton btn_rank_see;	
	bool is_page_item = false;
	int page = -1;	
	void Awake() {		
		onLoaded = OnLoad;
		if(pref == null){
			pref = App.prefab.LoadPrefab("ScrollList/itm_kakao_invite");
		}						
		spr_selected = this.FGetComp<UISprite>("grp_invite_info/spr_selected");
		spr_selected.enabled = false;
	}
	
	public override void ItmDestroy()
	{
		pref = null;
	}
	
	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
	/// <summary>
	/// Overridden empty so the base click behaviour is reached only from OnClick, which calls
	/// base.FixedOnClick directly.
	/// </summary>
	public override void FixedOnClick()
	{
	
	}
	
	void OnClick(){
		base.FixedOnClick();
	}
	
	
	public void SetItem(KakaoFriend kkfriend, GoKakaoInvite parent)
	{
		Destroy(this.GetGobj("grp_invite_bottom_btn"));
		this.kkfriend = kkfriend;
		this.parent = parent;	
		UpdateInfo();
	}
		
	public void UpdateInfo()
	{
		
		UISprite invite = this.FGetComp<UISprite>("grp_invite_info/dspr_invite_icon");
		// The icon reflects whether the friend can be invited, and OnBtnInvite checks the same
		// flag.
		if(kkfriend.is_invitable){
			invite.spriteName ="icon_kakao_invite_on";
		}else{
			invite.spriteName ="icon_kakao_invite_disable";
		}
		var btn_msg = this.FGetComp<UIButtonMessage>("grp_invite_info/dspr_invite_icon");
		Extensions.AddEvent(btn_msg, gameObject, "OnBtnInvite");
	}
		
	public void OnLoad(bool is_loaded)
	{
		// Only friend rows get a child; page-button entries and unloads remove any child that
		// exists.
		if(is_loaded && is_page_item == false){
			if(kkfriend != null && child == null){
				child = Instantiate(pref) as GameObject;
				Extensions.AddChild(gameObject, child);
				ItmKakaoInvite comp = child.FGetComp<ItmKakaoInvite>();
				comp.UpdateItem (kkfriend);
			}
		}else{
			if(child != null){
				Destroy(child);
				child = null;						
			}		
		}
	}
	
	/// <summary>
	/// Friends who can't be invited are ignored. Otherwise the friend is stored on the parent as
	/// send_user, and the dialog opens with the same friend in its args.
	/// </summary>
	void OnBtnInvite(){
		DebugEmptyLogger.Log("Ckick_Invite");
		
		if(!kkfriend.is_invitable)//초대하기 불가
			return;
		parent.send_user = kkfriend;
		
		App.sound.Play(Def.SOUND.se_click);
		
		Dictionary<string, object> args = new Dictionary<string, object>();
		args["kakao_info"] = kkfriend;
		App.mdm.PushComp<DlgSelectInvite>("dlg_select_kakao_invite", args, -40f);
		DebugEmptyLogger.Log("dlg_open??");
	}
		
	public void SetMoreBtn(int page, GoKakaoInvite parent)
	{
		Destroy(this.GetGobj("grp_invite_info"));
		is_page_item = true;
		this.page = page;
		this.parent = parent;
		Extensions.AddEvent(btn_rank_see, this, "grp_invite_bottom_btn/btn_invite_more", "OnBtnRankSee");
	}
	void OnBtnRankSee()
	{
		parent.UpdateScrollListPage(page);
	}
}
