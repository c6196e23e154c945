/*
 * Hosts the three tabs: friend ranking, total ranking and invite. InitElements finds the tab
 * components and buttons, registers each state with UITabControl2 along with a group of objects,
 * and opens the friend tab. SetTab records facebook_state, switches the tab control, then tells
 * each of the three components whether it is the active one. Start requests friend ratings and
 * refreshes the gift badge. Other components reach this screen through App.sm.PeekComp to use its
 * public tab fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NortatorSDK;

public class ScFacebook : MonoBehaviour
{
	[System.NonSerialized]
	public GoFacebookFriendRank grp_friends_rank;
	[System.NonSerialized]
	public GoFacebookAllRank grp_all_rank;
	[System.NonSerialized]
	public GoFacebookInvite grp_facebook_invite;

	private EUIImageButton btn_all_rank_tab;
	private EUIImageButton btn_friends_rank_tab;
	private EUIImageButton btn_kakao_invite_tab;

	private EUIImageButton btn_gift;

	private EUIImageButton btn_darkness_dungeon;

	private EUIImageButton btn_close;

	private UISprite dspr_icon_new_gift;
	private UILabel lbl_int_gift;

	private UITabControl2 tab_control = new UITabControl2();
	[System.NonSerialized]
	public Def.FACEBOOK_UI_STATE facebook_state = Def.FACEBOOK_UI_STATE.NONE;

	private void Awake()
	{
		App.sound.Play("bg_lobby");
		
		InitElements();
	}
	
	private void Start()
	{
		// Start runs after Awake, so the friend tab is already open when this request is sent.
		App.lp.Reqfriendrating();

		Invalidate();
	}

	private void InitElements()
	{
		dspr_icon_new_gift = this.FGetComp<UISprite>("grp_gift/btn_gift/grp_z/dspr_icon_new_gift");
		lbl_int_gift = this.FGetComp<UILabel>("grp_gift/btn_gift/grp_z/lbl_int_gift");

		grp_friends_rank = this.FGetComp<GoFacebookFriendRank>("grp_friends_rank");
		grp_all_rank = this.FGetComp<GoFacebookAllRank>("grp_all_rank");
		grp_facebook_invite = this.FGetComp<GoFacebookInvite>("grp_invite");
		
		string btn_base_path = "grp_tap_btn/";
		// Each button field is replaced by the value that AddEvent returns.
		btn_all_rank_tab = btn_all_rank_tab.AddEvent(this, btn_base_path + "btn_all_rank_tab", "OnAllRankTab");
		btn_friends_rank_tab = btn_friends_rank_tab.AddEvent(this, btn_base_path + "btn_friends_rank_tab", "OnFriendRankTab");
		btn_kakao_invite_tab = btn_kakao_invite_tab.AddEvent(this, btn_base_path + "btn_facebook_invite_tab", "OnKakaoInviteTab");
		
		//기존 까만 탭
		btn_base_path = "grp_tap_btn/";
		GameObject select_grp_all_rank = this.GetGobj(btn_base_path + "grp_all_rank_select");
		GameObject select_grp_friends_rank = this.GetGobj(btn_base_path + "grp_friends_rank_select");
		GameObject select_grp_invite = this.GetGobj(btn_base_path + "grp_facebook_invite_select");

		btn_gift = btn_gift.AddEvent(this, "grp_gift/btn_gift", "OnGift");
		btn_darkness_dungeon = btn_darkness_dungeon.AddEvent(this, "btn_darkness_dungeon", "OnDarknessDungeon");

		btn_close = btn_close.AddEvent(this, "btn_close", "OnClose");

		// Each group holds the tab's panel, its selection marker and the buttons for the other two
		// tabs; the tab's own button is not in its group.
		tab_control.JoinTab(Def.FACEBOOK_UI_STATE.FRIEND_RANKING, new GameObject[] {
			grp_friends_rank.gameObject,
			select_grp_friends_rank,
			btn_all_rank_tab.gameObject,
			btn_kakao_invite_tab.gameObject
		});
		
		tab_control.JoinTab(Def.FACEBOOK_UI_STATE.TOTAL_RANKING, new GameObject[] {
			grp_all_rank.gameObject,
			select_grp_all_rank,
			btn_friends_rank_tab.gameObject,
			btn_kakao_invite_tab.gameObject
		});
		
		tab_control.JoinTab(Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE, new GameObject[] {
			grp_facebook_invite.gameObject,
			select_grp_invite,
			btn_all_rank_tab.gameObject,
			btn_friends_rank_tab.gameObject
		});

		// This runs from Awake, before Start has requested friend ratings. If the friend list is
		// still empty at this point, the friend tab draws nothing.
		OnFriendRankTab();
	}
	
	public void OnFriendRankTab()
	{
		SetTab(Def.FACEBOOK_UI_STATE.FRIEND_RANKING);
	}
	
	private void OnAllRankTab()
	{
		SetTab(Def.FACEBOOK_UI_STATE.TOTAL_RANKING);
	}
	
	private void OnKakaoInviteTab()
	{
		SetTab(Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE);
	}

	void OnGift()
	{
		App.kakao.is_kakao_special = true;
		App.lp.ReqKakaoGiftList();
	}

	void OnDarknessDungeon()
	{
		App.kakao.is_kakao_special = true;
		App.lp.ReqDungunList(0);
	}

	void OnClose()
	{
		App.sm.PopUntil("pnl_main_slide");
	}
	
	private void SetTab(Def.FACEBOOK_UI_STATE stat)
	{
		facebook_state = stat;
		
		tab_control.SetTab(stat);
		
		// Exactly one component receives true. The ranking tabs clear their lists on false, and
		// the invite tab does nothing on false.
		grp_friends_rank.SetTab(stat == Def.FACEBOOK_UI_STATE.FRIEND_RANKING);
		grp_all_rank.SetTab(stat == Def.FACEBOOK_UI_STATE.TOTAL_RANKING);
		grp_facebook_invite.SetTab(stat == Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE);
	}
	
	public void GetFriendinfo_from_SDK()
	{
		App.pc.GetExceptFriendList();
		App.pc.GetGameFriendList();
	}
	
	public void SendReqFriendratingMsg(List<KakaoFriend> f_list)
	{

	}
	
	public void UpdateExceptFriendInfo(List<KakaoFriend> f_list)
	{
		
	}

	public void Invalidate()
	{
		int gift_cnt = App.my.com_info.GetGiftCnt ();
		// The badge and count are shown for any count other than zero; for example, 3 shows "3".
		if (gift_cnt != 0)
		{
			App.hom.Show(dspr_icon_new_gift.gameObject, lbl_int_gift.gameObject);
			lbl_int_gift.SetText(gift_cnt);
		} else
		{
			App.hom.Hide(dspr_icon_new_gift.gameObject, lbl_int_gift.gameObject);
		}
	}
}
