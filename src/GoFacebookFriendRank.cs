/*
 * Shows the friend ranking tab as a horizontal scroll list and splits it into pages on the client.
 * UpdateFriendRank rebuilds friend_Rank_list from the server rows, adds the local player and sorts
 * the result by dungeon record. UpdateScrollListPage then draws one slice of the list, with
 * previous and next buttons that pass this component to the items so they can ask for another
 * page. SetTab(true) draws page 0 from the list as it is, so the list has to be filled first.
 * Heart cooldown changes are applied to the matching entry; UpdateHeartCooltime also refreshes
 * that entry's item, and UpdateHeartCooltime_list does not.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using NortatorSDK;
 
public class GoFacebookFriendRank : MonoBehaviour
{
	private EUIImageButton btn_mate_ask;
	private NScrollList scroll_list;

	private List<UserInfo> friend_Rank_list = new List<UserInfo>();
	
	[System.NonSerialized]
	public UserInfo send_user = new UserInfo();
	/// <summary>
	/// The number of ranks shown on each page.
	/// </summary>
	private const int KAKAO_FRANK_SHOWING_CNT = 100;

	/// <summary>
	/// This is the player's position within the current page, not the overall rank. On page 1
	/// (ranks 101 to 200), a player at overall rank 105 is stored as 5.
	/// </summary>
	public int my_rank = 1;

	private void Awake()
	{
		btn_mate_ask.AddEvent(this, "btn_facebook_record", "OnRecordFeed");
		
		scroll_list = this.FGetComp<NScrollList>("grp_grid");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_facebook_rank_cover"), //Prefab
		                 1, //Column
		                 true); //Horizon
	}
	
	public void SetTab(bool is_set)
	{
		if (is_set)
		{
			// If the list is still empty, the bounds check in UpdateScrollListPage returns and
			// nothing is drawn.
			UpdateScrollListPage(0);
		}
		else
		{
			scroll_list.Clear();
		}
	}

	public void UpdateFriendRank(List<object> list)
	{
		friend_Rank_list.Clear();

		if (list != null)
		{
			foreach (var d in list)
			{
				List<object> l = d as List<object>;
				// Friend rows carry no record, so each friend is created with a record of 0.
				string useruid = l.Get <string> (0);
				string name = l.Get <string> (1);
				int total_lv = l.Get <int> (2);
				uint heart_time = l.Get <uint> (3);
				int cur_char_id = l.Get <int> (4);
				string message = l.Get <string> (5);
				
				UserInfo user = new UserInfo();
				user.Init(
					useruid,
					0,				//sns_id
					0,				//state
					name,
					string.Empty,	//p_state_commnet
					cur_char_id,
					message,
					total_lv,
					0,				//fom
					0,				//last_login_time
					0				//record
					);
				user._heart_receive_time = heart_time;
				
				friend_Rank_list.Add(user);
			}	
		}

		//내 정보 추가
		UserInfo my_info = App.my.user_info;
		// The list holds the same object as App.my.user_info, not a copy. The uid match in
		// UpdateScrollListPage relies on this to find the player. The list is never empty after
		// this call, even when list is null.
		friend_Rank_list.Add(my_info);

		//랭킹순으로 다시 순위시킴
		friend_Rank_list.Sort((x, y) =>
           {
				// Subtracting x from y sorts in descending order, so records of 50 and 80 come out
				// as 80 then 50. List.Sort is not stable, so entries with equal records may swap
				// places.
				return y.Get_dungeon_record() - x.Get_dungeon_record();
           });
	}

	public void UpdateHeartCooltime(string uid, uint time)
	{
		App.fn.UpdateFacebookMyInfo(this.GetGobj("my_rank_info"),Def.FACEBOOK_UI_STATE.FRIEND_RANKING,this.GetGobj("grp_on_off"));

		UserInfo f_info = friend_Rank_list.Find(itm => itm._useruid.Equals(uid));
		if (f_info != null)
		{
			f_info._heart_receive_time = time;

			List<ItmFacebookRankCover> items = scroll_list.GetItems<ItmFacebookRankCover>();
			ItmFacebookRankCover target = items.Find(c => c.user_info == f_info);
			if (target != null)
			{
				target.UpdateChild();
			}
		}
	}

	public void UpdateHeartCooltime_list(string uid, uint time)
	{
		// Only the data is changed; the tab's items show the new time after the page is redrawn.
		UserInfo f_info = friend_Rank_list.Find(itm => itm._useruid.Equals(uid));
		if (f_info != null)
		{
			f_info._heart_receive_time = time;
		}
	}
	
	public void SetMyAllowGift(bool is_allowed)
	{
		UISprite spr = this.FGetComp<UISprite>("grp_on_off/dspr_on_off");
		spr.spriteName = (is_allowed) ? "btn_kakao_onoff_on" : "btn_kakao_onoff_off";
	}

	public void UpdateScrollListPage(int page)
	{
		// For example, page 2 gives s_idx 200. With 250 entries, rows 200 to 249 are shown and
		// e_idx is 250, so there is a previous button but no next button. A negative page, or a
		// start past the end of the list, returns without clearing the list.
		int s_idx = page*KAKAO_FRANK_SHOWING_CNT;
		if (s_idx < 0 || s_idx >= friend_Rank_list.Count)
		{
			DebugEmptyLogger.Log("out of idx");
			return;
		}

		List<UserInfo> showing_list = friend_Rank_list.Skip(s_idx).Take(KAKAO_FRANK_SHOWING_CNT).ToList();

		int e_idx = s_idx + showing_list.Count;

		scroll_list.Clear();

		int rank = 1;
		// A previous-page button appears on every page except the first.
		if (s_idx != 0)
		{
			scroll_list.Add().FGetComp<ItmFacebookRankCover>().SetMoreBtn(page-1, this);
		}

		foreach (UserInfo u in showing_list)
		{
			ItmFacebookRankCover it = scroll_list.Add().FGetComp<ItmFacebookRankCover>();
			// The rank shown is the overall rank, so the first row of page 1 shows 101.
			it.SetItem(u, rank+s_idx, this);

			if (u._useruid.Equals(App.my.user_info._useruid))
			{
				my_rank = rank;
			}

			rank++;
		}

		// A next-page button is added only when entries remain after this page.
		if (e_idx < friend_Rank_list.Count)
		{
			scroll_list.Add().FGetComp<ItmFacebookRankCover>().SetMoreBtn(page+1, this);
		}
		scroll_list.MoveFront();

		scroll_list.PreOnLoad(0, 10);

		App.fn.UpdateFacebookMyInfo(this.GetGobj("my_rank_info"),Def.FACEBOOK_UI_STATE.FRIEND_RANKING,this.GetGobj("grp_on_off"));
	}

	void OnRecordFeed()
	{
		DebugEmptyLogger.Log(" write score button click !!");
		
		// The same feed as on the total ranking tab: locale keys in a fixed order, sent with the
		// player's dungeon record.
		List<object> l = new List<object>();
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_MSG);       //string msg,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_NAME);      //string name,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_LINK);      //string link,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_CAPTION);   //string caption,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_DESCRIPTION);       //string description,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_PICTURE);
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_DARKNESS_PROPERTIESLINK);
		
		App.fn.SendFaceBookFeed(NortatorFeedType.RANK_INFO, Def.FEED_TYPE.RANK_INFO, l, null, App.my.user_info.Get_dungeon_record());
	}
}
