/*
 * Shows the global ranking tab as a vertical scroll list that the server fills one page at a time.
 * SetTab(true) sends a page request, and the reply arrives in UpdateRankList. That method parses
 * the rows into rank_list, takes start_index from the first row's rank and exsit_next from the
 * server flag, then calls OnSetting to redraw the rows with optional previous and next buttons.
 * UpdateHeartCooltime changes one entry in place and passes the change on to the friend tab
 * through ScFacebook. Leaving the tab clears the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NortatorSDK;

public class GoFacebookAllRank : MonoBehaviour
{
	private NScrollList scroll_list;
	private EUIImageButton btn_mate_ask;
	private List<UserInfo> rank_list = new List<UserInfo>();
	/// <summary>
	/// When the last reply set this to true, OnSetting adds a button for the next page after the
	/// rows.
	/// </summary>
	bool exsit_next = false;
	/// <summary>
	/// The rank of the first row on the current page, or 1 before any rows have arrived; OnSetting
	/// uses it to decide whether a previous-page button is shown.
	/// </summary>
	int start_index = 1;

	private void Awake()
	{
		btn_mate_ask.AddEvent(this, "btn_facebook_record", "OnRecordFeed");

		scroll_list = this.FGetComp<NScrollList>("grp_grid");
		scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_facebook_all_rank"), //Prefab
		                 1, //Column
		                 false); //Horizon
		start_index = 1;
	}
	
	public void SetTab(bool is_set)
	{
		if (is_set)
		{
			// Nothing is drawn here; the list is rebuilt only when the reply reaches
			// UpdateRankList.
			App.lp.ReqDarknessRanker(1, 30);
			start_index = 1;
		}
		else
		{
			this.OnDisable();
		}
	}

	void OnSetting()
	{
		App.fn.UpdateFacebookMyInfo(this.GetGobj("my_rank_info"),Def.FACEBOOK_UI_STATE.TOTAL_RANKING,this.GetGobj("grp_on_off"));

		List<UserInfo> l = rank_list;

		// A previous-page button is added only when this page does not start at the first unit.
		// For example, with a unit size of 30 and start_index 31, sidx is 1, so the button goes
		// back to the page that starts at rank 1.
		if (start_index > Def.USER_INFO_REQ_UNIT_DATA_SIZE)
		{
			int sidx = start_index-Def.USER_INFO_REQ_UNIT_DATA_SIZE;
			scroll_list.Add().FGetComp<ItmFacebookAllRank>().ShowMoreButton(sidx);
		}
		// The first rank of the next page; with the same unit size of 30, a start of 1 gives 31.
		int eidx = (start_index+Def.USER_INFO_REQ_UNIT_DATA_SIZE);

		foreach (UserInfo u in l)
		{
			//내 기록 갱신
			if (u._useruid.Equals(App.my.user_info._useruid))
			{
				// The higher of the local record and the server record is written into the shared
				// entry, so a local record newer than the ranking data is not shown lower.
				int my_record = App.my.user_info.Get_dungeon_record();
				int max_record = (my_record > u.Get_dungeon_record()) ? my_record : u.Get_dungeon_record();
				u.Set_dungeon_record(max_record);
			}

			scroll_list.Add().FGetComp<ItmFacebookAllRank>().SetItem(u);
		}

		if (exsit_next)
		{
			scroll_list.Add().FGetComp<ItmFacebookAllRank>().ShowMoreButton(eidx);
		}

		scroll_list.MoveFront();
	}
	
	private void OnDisable()
	{
		// This runs from Unity when the object is disabled and also from SetTab(false). The null
		// check covers a call made before Awake has assigned the list.
		if (scroll_list != null)
		{
			scroll_list.Clear();			
		}
	}
	
	public void UpdateHeartCooltime(string uid, uint time)
	{
		App.fn.UpdateFacebookMyInfo(this.GetGobj("my_rank_info"),Def.FACEBOOK_UI_STATE.TOTAL_RANKING,this.GetGobj("grp_on_off"));

		// The entry is matched by uid, and only the first match is updated.
		UserInfo f_info = rank_list.Find(itm => itm._useruid.Equals(uid));
		if (f_info != null)
		{
			f_info._heart_receive_time = time;
			List<ItmFacebookAllRank> items = scroll_list.GetItems<ItmFacebookAllRank>();
			ItmFacebookAllRank target = (items != null) ? items.Find(c => c.user_info == f_info) : null;
			if (target != null)
				target.UpdateData();
		}

		//friend rank list도 갱신 
		ScFacebook sc = App.sm.PeekComp<ScFacebook>();
		if (sc != null)
		{
			// This call updates only the friend tab's data; its rows pick up the new time when
			// that page is drawn again.
			sc.grp_friends_rank.UpdateHeartCooltime_list(uid, time);
		}
	}

	/// <summary>
	/// App.lp.ReqDarknessRanker에 의해 callback
	/// </summary>
	public void UpdateRankList(List<object> list, bool exist, int my_rank)
	{
		// Both lists are cleared first. A reply with no rows therefore draws an empty list, but
		// start_index keeps its previous value.
		scroll_list.Clear();
		rank_list.Clear();

		if (list != null && list.Count > 0)
		{
			foreach (var d in list)
			{
				// Each row is a list of values in fixed positions: record, uid, total level, name,
				// character id, message and heart cool time.
				List<object> l = d as List<object>;
				int record = l.Get <int> (0);
				int useruid = l.Get <int> (1);
				int total_lv = l.Get <int> (2);
				string name = l.Get <string> (3);
				int cur_char_id = l.Get <int> (4);
				string message = l.Get <string> (5);
				uint heart_cool_time = l.Get <uint> (6);

				UserInfo user = new UserInfo();
				user.Init(
					useruid.ToString (),
					0,				//sns_id
					0,				//state
					name,
					string.Empty,	//p_state_commnet
					cur_char_id,
					message,
					total_lv,
					0,				//fom
					0,				//last_login_time
					record
					);
				user._heart_receive_time = heart_cool_time;

				rank_list.Add(user);
			}
			// The rank that the first parsed row reports becomes the page start used by OnSetting.
			start_index = (rank_list.Count > 0) ? rank_list[0].Get_record_rank() : 1;
		}

		exsit_next = exist;
		this.OnSetting();
		
		// my_rank is only logged here.
		DebugEmptyLogger.Log(my_rank);
	}
	
	void OnRecordFeed()
	{
		DebugEmptyLogger.Log(" write score button click !!");
		
		// The entries are locale keys, not text, added in a fixed order. The player's current
		// dungeon record is sent with them.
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
