/*
 * Runs the invite tab, which shows a countdown until the next invite is allowed and the reward
 * tiers for inviting. The cooldown comes from App.my.facebook_info. InvalidateCooltime compares
 * the seconds elapsed since start_time with cool_down_max, sets is_cooldown and shows the time
 * left, and Update calls it about once a second while the countdown runs. The tab button opens the
 * invite dialog only when no cooldown is active. GoFeed posts the feed and sends the invite
 * request, and UpateSendInfo stores the invite time that comes back and restarts the countdown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using NortatorSDK;

public class GoFacebookInvite : MonoBehaviour
{
	private const int FACEBOOK_INVITE_SHOWING_CNT = 100;
	
	/// <summary>
	/// It starts as true, so OnRecordFeed refuses until OnSetting or the first tick of Update has
	/// worked out the real state.
	/// </summary>
	public bool is_cooldown = true;
	
	private EUIImageButton btn_mate_ask;
	/// <summary>
	/// Time for each frame is added here. Subtracting one second, rather than resetting to zero,
	/// keeps the remainder, so 1.02 becomes 0.02.
	/// </summary>
	private float cool_timer = 0;
	
	private uint start_time;
	private uint rest_unix_time;
	private uint cool_down_max;
	
	private UILabel lbl_timer;

	private List<object> reward_info = new List<object>();
	
	void Update ()
	{
		if (!is_cooldown)
			return;
		
		cool_timer += Time.deltaTime;
		if (cool_timer > 1.0f)
		{
			InvalidateCooltime();
			cool_timer -= 1.0f;
		}
	}
	
	private void InvalidateCooltime()
	{
		// start_time is a Unix time in seconds; it is compared with the synced UTC clock.
		DateTime i_datetime = App.clock.GetDateTimeFromUnixTime(start_time);
		DateTime cur_datetime = App.clock.GetSyncUtcTime();
		TimeSpan temp = cur_datetime - i_datetime;
		
		// An elapsed time below zero, such as a start time in the future, is clamped to 0.
		uint total_sec = temp.TotalSeconds > 0 ? (uint)temp.TotalSeconds : 0;
		
		// The test is strictly greater than, so at exactly cool_down_max the countdown is still
		// active with 0 seconds left.
		if (total_sec > cool_down_max)
		{
			this.is_cooldown = false;
			
			lbl_timer.SetActiveR(false);

		}
		else
		{
			rest_unix_time = cool_down_max - total_sec;
			// Only hours and minutes are shown. For example, a maximum of 3600 with 600 seconds
			// elapsed leaves 3000 seconds, shown as "00:50". A remaining time of 90000 seconds
			// shows "01:00", because whole days are dropped.
			TimeSpan data = new TimeSpan(0, 0, (int)rest_unix_time);
			lbl_timer.SetText(string.Format("{0:00}:{1:00}", data.Hours, data.Minutes));
			this.is_cooldown = true;
		}
	}
	
	private void Awake()
	{
		btn_mate_ask.AddEvent(this, "btn_facebook_record", "OnRecordFeed");
		
		lbl_timer = this.FGetComp<UILabel>("lbl_limit_time");
		lbl_timer.SetText("test");
		UILabel lbl_notice = this.FGetComp<UILabel>("lbl_info_text");
		lbl_notice.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_INVITE_COOL_NOTICE));
	}
	
	public void SetTab(bool is_set)
	{
		if (is_set)
		{
			this.OnSetting();
		}
		else
		{
			this.OnDisable();
		}
	}
	
	private void OnSetting()
	{
		App.fn.UpdateFacebookMyInfo(this.GetGobj("my_rank_info"), Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE, null);
		start_time = App.my.facebook_info.last_invite_time;
		cool_down_max = App.my.facebook_info.invite_cool_time;
		InvalidateCooltime();
		
		if (is_cooldown)
		{
			lbl_timer.SetActiveR(true);
		}
		else
		{
			lbl_timer.SetActiveR(false);
		}
		
		// The timer is set up even when there is no reward data. Tiers received later are drawn
		// only the next time OnSetting runs.
		if (reward_info.Count <= 0)
			return;
		
		string[] invite_cnt_landline = {App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVERY_10),
			App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVERY_20),
			App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVERY_30)};
		
		// There are three tiers, each using the label at the same index in invite_cnt_landline. A
		// tier with null data has its panel hidden.
		for (int idx = 0; idx < 3; idx++)
		{
			List<object> tmp = reward_info.Get<List<object>>(idx);			
			string id = "grp_result_itm_" + (idx+1);
			UIPanel item = this.FGetComp<UIPanel>(id);
			UILabel lbl_condition = this.FGetComp<UILabel>(id + "/lbl_condition");
			UILabel lbl_item_name = this.FGetComp<UILabel>(id + "/lbl_item_name");
			UISprite thumb_img = this.FGetComp<UISprite>(id + "/spr_item_energy");
			GameObject jpn_frame = this.GetGobj(id + "/grp_jpn_frame");
			
			if (jpn_frame != null)
			{
				App.hom.Hide(jpn_frame);
			}
			
			if(tmp != null)
			{
				// In each tier's entry, position 1 holds the kind and position 2 holds a card id
				// for a "card" kind or a count for any other kind.
				string kinds = tmp.Get<string>(1);
				string str_num = string.Format(invite_cnt_landline[idx]);
				
				lbl_condition.SetText(str_num);
				
				if (kinds ==  "card")
				{
					int card_id = tmp.Get<int>(2);
					lbl_item_name.SetText(App.fn.GetCardName(card_id));
					thumb_img.ChangeCardSpriteAtlas(card_id, Def.SPRITE_SUBSET._thumbnail_image);
				}
				else
				{
					int item_num = tmp.Get<int>(2);
					// For items other than cards, the label reads as the item's locale name, then
					// "X", then the count.
					lbl_item_name.SetText(string.Format("{0}X{1}", App.fn.GetItemLocale(kinds), item_num));

					thumb_img.ChangeUIThumnail(kinds);
				}
			}	
			else
			{
				item.SetActiveR(false);
			}
		}
	}
	
	private void OnDisable()
	{
	}
	
	private void OnRecordFeed()
	{
		// While the countdown runs, only the error message is shown.
		if (is_cooldown)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_INVITE_COOL_ERROR), -40.0f);
			return;
		}
		
		App.mdm.PushComp<DlgSelectInvite>("dlg_select_kakao_invite");
	}
	
	public void GoFeed()
	{
		List<object> l = new List<object>();
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_MSG);       //string msg,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_NAME);      //string name,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_LINK);      //string link,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_CAPTION);   //string caption,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_DESCRIPTION);       //string description,
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_PICTURE);
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
		l.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_PROPERTIESLINK);
		
		App.fn.SendFaceBookFeed(NortatorFeedType.RANK_INFO, Def.FEED_TYPE.RANK_INFO, l, null, App.my.user_info.Get_dungeon_record());
		// The posted feed is the invite: the server counts it, starts its cooldown and gives its reward.
		App.lp.Reqfacebookinvite();
		App.mdm.Pop();
	}
	
	public void UpdateRewardInfo(List<object> reward)
	{
		// The list is stored as given, and OnSetting draws it the next time it runs.
		reward_info = reward;
	}
	
	public void UpateSendInfo(uint invite_time, Dictionary<string, object> reward = null)
	{
		App.fn.UpdateFacebookMyInfo(this.GetGobj("my_rank_info"), Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE, null);
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FEED_SUCCESS), -40.0f);
		// The invite time is written back to the shared facebook_info, so a later OnSetting starts
		// from the same time.
		App.my.facebook_info.last_invite_time = invite_time;
		start_time = invite_time;
		// The countdown is recomputed at once so the label shows straight away, without waiting
		// for the next tick of Update.
		InvalidateCooltime();
		
		if (is_cooldown)
		{
			lbl_timer.SetActiveR(true);
		}
		else
		{
			lbl_timer.SetActiveR(false);
		}
	}
}
