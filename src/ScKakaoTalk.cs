/*
 * Hosts the Kakao screen with three tabs: friend ranking, total ranking and invite. Awake plays
 * "bg_lobby" and wires the buttons and the tab control. Start requests friend lists and updates
 * the gift badge. SetTab records the state, lets the tab control switch panels and tells each
 * panel through SetTab(bool) whether it is active. Friend lists arrive through
 * SendReqFriendratingMsg and UpdateExceptFriendInfo, which hand them to the ranking and invite
 * panels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ScKakaoTalk : MonoBehaviour
{
	// cache here
	[NonSerialized] public GoKakaoFriendRank grp_friends_rank;
	[NonSerialized] public GoKakaoAllRank grp_all_rank;
	[NonSerialized] public GoKakaoInvite grp_kakao_invite;

	private EUIImageButton btn_all_rank_tab;
	private EUIImageButton btn_friends_rank_tab;
	private EUIImageButton btn_kakao_invite_tab;
	private EUIImageButton btn_gift;
	private EUIImageButton btn_darkness_dungeon;
	private EUIImageButton btn_close;
	private UISprite dspr_icon_new_gift;
	private UILabel lbl_int_gift;

	/// <summary>
	/// Each tab registers its panel, its select marker and the buttons of the other two tabs under
	/// one KAKAO_STATE key.
	/// </summary>
	private UITabControl2 tab_control = new UITabControl2();

	/// <summary>
	/// Stays NONE until SetTab runs; Start does not call it, so it changes only when a tab handler
	/// is invoked.
	/// </summary>
	[NonSerialized]
	public Def.KAKAO_STATE kakao_state = Def.KAKAO_STATE.NONE;


	#region unity event cycle
	private void Awake ()
	{
		App.sound.Play("bg_lobby");
		InitElements();
	}

	private void Start ()
	{
		GetFriendinfo_from_SDK();
		Invalidate();
	}
	#endregion

	private void InitElements()
	{
		//gift notify
		dspr_icon_new_gift = gameObject.FGetComp<UISprite>("grp_gift/btn_gift/grp_z/dspr_icon_new_gift");
		lbl_int_gift = gameObject.FGetComp<UILabel>("grp_gift/btn_gift/grp_z/lbl_int_gift");

		grp_friends_rank = gameObject.FGetComp<GoKakaoFriendRank>("grp_friends_rank");
		grp_all_rank = gameObject.FGetComp<GoKakaoAllRank>("grp_all_rank");
		grp_kakao_invite = gameObject.FGetComp<GoKakaoInvite>("grp_kakao_invite");

		string tab_go_path = "grp_tap_btn/";

		btn_all_rank_tab = btn_all_rank_tab.AddEvent(this, tab_go_path + "btn_all_rank_tab", "OnAllRankTab");
		btn_friends_rank_tab = btn_friends_rank_tab.AddEvent(this, tab_go_path + "btn_friends_rank_tab", "OnFriendRankTab");
		btn_kakao_invite_tab = btn_kakao_invite_tab.AddEvent(this, tab_go_path + "btn_kakao_invite_tab", "OnKakaoInviteTab");

		tab_go_path = "grp_tap_btn/";

		GameObject grp_all_rank_select = gameObject.GetGobj(tab_go_path + "grp_all_rank_select");
		GameObject grp_friends_rank_select = gameObject.GetGobj(tab_go_path + "grp_friends_rank_select");
		GameObject grp_kakao_friend_select = gameObject.GetGobj(tab_go_path + "grp_kakao_invite_select");

		btn_gift = btn_gift.AddEvent(this, "grp_gift/btn_gift", "OnGift");
		btn_darkness_dungeon = btn_darkness_dungeon.AddEvent(this, "btn_darkness_dungeon", "OnDarknessDungeon");
		btn_close = btn_close.AddEvent(this, "btn_close", "OnClose");


		tab_control.JoinTab(Def.KAKAO_STATE.FRIEND_RANKING,
			grp_friends_rank.gameObject,
			grp_friends_rank_select,
			btn_all_rank_tab.gameObject,
			btn_kakao_invite_tab.gameObject);

		tab_control.JoinTab(Def.KAKAO_STATE.TOTAL_RANKING,
			grp_all_rank.gameObject,
			grp_all_rank_select,
			btn_friends_rank_tab.gameObject,
			btn_kakao_invite_tab.gameObject);


		tab_control.JoinTab(Def.KAKAO_STATE.KAKAO_INVITE,
			grp_kakao_invite.gameObject, grp_kakao_friend_select,
			btn_all_rank_tab.gameObject, btn_friends_rank_tab.gameObject);
	}


	#region Btn Func
	// tab btn func
	public void OnFriendRankTab()
	{
		SetTab(Def.KAKAO_STATE.FRIEND_RANKING);
	}

	void OnAllRankTab ()
	{
		SetTab(Def.KAKAO_STATE.TOTAL_RANKING);
	}

	private void OnKakaoInviteTab()
	{
		SetTab(Def.KAKAO_STATE.KAKAO_INVITE);
	}


	// event scene trans
	void OnGift ()
	{
		// Both scene buttons set is_kakao_special before sending their request.
		App.kakao.is_kakao_special = true;
		App.lp.ReqKakaoGiftList();
	}

	void OnDarknessDungeon ()
	{
		App.kakao.is_kakao_special = true;
		App.lp.ReqDungunList();
	}

	void OnClose ()
	{
		App.sm.PopUntil("pnl_main_slide");
	}
	#endregion


	#region
	void SetTab (Def.KAKAO_STATE stat)
	{
		kakao_state = stat;

		tab_control.SetTab(stat);

		// For any of the three states exactly one panel gets true and the others false; the false
		// call on the invite panel clears its list.
		grp_friends_rank.SetTab(stat == Def.KAKAO_STATE.FRIEND_RANKING);
		grp_all_rank.SetTab(stat == Def.KAKAO_STATE.TOTAL_RANKING);
		grp_kakao_invite.SetTab(stat == Def.KAKAO_STATE.KAKAO_INVITE);
	}
	#endregion

	public void GetFriendinfo_from_SDK()
	{
		App.pc.GetExceptFriendList();
		App.pc.GetGameFriendList();
	}

	public void SendReqFriendratingMsg(List<KakaoFriend> f_list)
	{
		// Only MemberNo values go to ReqKakaofriendrating, while the full friend list is handed to
		// the ranking panel before that request.
		List<long> f_id_list =
			f_list.Select(
				delegate (KakaoFriend f_info)
				{
					return f_info.MemberNo;
				}).ToList();

		// The log string keeps a trailing separator, for example [11, 22, ].
		string str = "[";

		foreach (long n in f_id_list)
		{
			str += n + ", ";
		}

		str += "]";

		DebugEmptyLogger.Log(str);

		grp_friends_rank.UpdateFriendRank_from_SDK(f_list);
		App.lp.ReqKakaofriendrating(f_id_list);
	}

	public void UpdateExceptFriendInfo(List<KakaoFriend> f_list)
	{
		grp_kakao_invite.UpdateInviteList_From_SDK(f_list);
	}

	public void Invalidate()
	{
		int gift_cnt = App.my.com_info.GetGiftCnt();

		// A nonzero count shows the badge and its number, while zero hides both objects.
		if (gift_cnt != 0)
		{
			App.hom.Show(dspr_icon_new_gift.gameObject, lbl_int_gift.gameObject);
			lbl_int_gift.SetText(gift_cnt);
		}
		else
		{
			App.hom.Hide(dspr_icon_new_gift.gameObject, lbl_int_gift.gameObject);
		}
	}
}
