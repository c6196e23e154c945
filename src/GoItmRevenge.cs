/*
 * Fills one revenge-list entry from a server row and runs a 30-minute cooldown countdown on it.
 * UpdateItem reads the row by fixed index, sets the labels, card thumbnail and rank-colored stat
 * icons, then caches the cooldown sprite and time label and stores the start time. Update calls
 * InvalidateCooltime about once a second; once more than COOLTIME_MAX seconds have passed it hides
 * both widgets and clears is_cooldown, which stops the ticking.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GoItmRevenge : MonoBehaviour {
	public int m_user_id;
	public int m_cost;

	/// <summary>
	/// 1800 seconds is 30 minutes.
	/// </summary>
	const uint COOLTIME_MAX = 1800;	//sec

	bool is_cooldown = true;
	float total_time;
	uint start_time;	//sec
	uint rest_unix_time;

	UISprite spr_cooldown;
	UILabel lbl_time;

	public bool IsCoolDown() {
		return is_cooldown;
	}
	
	void UpdateItem( string nickname, int level, Card card, int cost) {
		this.FGetComp<UILabel>("lbl_user_level").SetText("Lv."+level);
		this.FGetComp<UILabel>("lbl_user_name").SetText(nickname);
		this.FGetComp<GoCard>().SetCard(card, Def.SPRITE_SUBSET._thumbnail_image);
		this.FGetComp<UILabel>("lbl_price").SetText("10");
	}

	// 敵味方
	public void UpdateItem(List<object> item) {

		// Row layout: 0 user id, 1 name, 2 level, 3 party point, 4 party form, 5 cost, 6 rank, 7
		// reward card id, 8 to 10 AP/DP/HP, 11 cooldown start in Unix seconds.
		m_user_id = item.Get<int>(0);
		m_cost = item.Get<int>(5);
		this.FGetComp<UILabel>("lbl_user_name").SetText(item.Get<string>(1));
		this.FGetComp<UILabel>("lbl_user_level").SetText("Lv."+item.Get<int>(2));
		this.FGetComp<UILabel>("lbl_party_point").SetText(item.Get<int>(3));
		this.FGetComp<UILabel>("lbl_party_form").SetText(item.Get<int>(4));
		this.FGetComp<UILabel>("lbl_price").SetText(m_cost);
		UISprite user_sprite = this.FGetComp<UISprite>("dspr_power");
		user_sprite.spriteName = "text_image_rank_"+(item.Get<string>(6));

		// 報酬カード
		UISprite card_image = this.FGetComp<UISprite>("dspr_card_thumbnail");
		AppTools.ChangeCardSpriteAtlas(card_image, item.Get<int>(7), Def.SPRITE_SUBSET._thumbnail_image, true);

		this.FGetComp<UILabel>("lbl_ap").SetText(item.Get<int>(8));
		this.FGetComp<UILabel>("lbl_dp").SetText(item.Get<int>(9));
		this.FGetComp<UILabel>("lbl_hp").SetText(item.Get<int>(10));

		// color
		string color = item.Get<string>(6);
		string color_text = string.Empty;
		// The rank picks one suffix shared by all three stat icons, e.g. "ss" gives
		// "text_image_ap_u"; a rank not listed leaves the suffix empty.
		switch(color)
		{
			case "xd" : case "x" : color_text = "x"; break;
			case "sss" : case "ss" : case "s" : color_text = "u"; break;
			case "a" : color_text = "g"; break;
			case "b" : color_text = "s"; break;
			case "c" : case "d" : color_text = "b"; break;
		}
		UISprite ap_sp = this.FGetComp<UISprite>("dspr_icon_ap");
		UISprite dp_sp = this.FGetComp<UISprite>("dspr_icon_dp");
		UISprite hp_sp = this.FGetComp<UISprite>("dspr_icon_hp");
		AppTools.ChangeUISpriteAtlas(ap_sp, "Gstar/text_image/text_dspr_image_text", "text_image_ap_"+color_text);
		AppTools.ChangeUISpriteAtlas(dp_sp, "Gstar/text_image/text_dspr_image_text", "text_image_dp_"+color_text);
		AppTools.ChangeUISpriteAtlas(hp_sp, "Gstar/text_image/text_dspr_image_text", "text_image_hp_"+color_text);

		//cooldown
		spr_cooldown = this.FGetComp<UISprite>("spr_cooldown");
		lbl_time = this.FGetComp<UILabel>("lbl_time");
		start_time = item.Get<uint>(11);
		// Refreshed once right away so the label is correct before the first one-second tick.
		InvalidateCooltime();
	}

	void Update() {
		if (!is_cooldown) {
			return;
		}
		total_time += Time.deltaTime;
		if (total_time > 1.0f) {
			InvalidateCooltime();
			// Subtracting keeps the overshoot, e.g. 1.02 s leaves 0.02 s toward the next tick.
			total_time -= 1.0f;
		}
	}

	void InvalidateCooltime() {
		//現在時間
		DateTime start = App.clock.GetDateTimeFromUnixTime(start_time);
		DateTime utc = App.clock.GetSyncUtcTime();
		TimeSpan sa = utc - start;
		// A start time later than the synced clock gives a negative span, which is counted as no
		// progress.
		uint progress = sa.TotalSeconds > 0 ? (uint)sa.TotalSeconds : 0;
		
		if (progress > COOLTIME_MAX) {
			is_cooldown = false;
			spr_cooldown.SetActiveR(false);
			lbl_time.SetActiveR(false);
		}
		else {
			// Example: a start 100 s ago leaves 1700 s, shown as "28:20"; at most 1800 s remain,
			// so Minutes never rolls into hours, and exactly 1800 s elapsed still shows "00:00".
			rest_unix_time = COOLTIME_MAX - progress;
			System.TimeSpan time_span = new System.TimeSpan( 0,0, (int)rest_unix_time );
			lbl_time.SetText(string.Format("{0:00}:{1:00}",time_span.Minutes,time_span.Seconds));
		}
	}
}
