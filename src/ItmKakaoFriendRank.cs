/*
 * Shows one friend row of the friend ranking and counts down the heart-send cooldown for that
 * friend. UpdateItem fills the labels from a friend record and takes the cooldown start from the
 * friend and its length from the player's own data. It then checks the cooldown at once, and
 * Update rechecks it about once per second while is_cooldown holds. When the cooldown runs out the
 * timer label is hidden and, on rows that aren't the player's own, the cover's condition sprite is
 * refreshed.
 */
using UnityEngine;
using System;

public class ItmKakaoFriendRank : MonoBehaviour {
	
	/// <summary>
	/// Collects frame time so the cooldown is checked about once per second rather than every
	/// frame.
	/// </summary>
	float cool_timer = 0;
	uint start_time;
	uint rest_unix_time; // 쿨타임
	uint cool_down_max; // 쿨타임 max
	
	UILabel lbl_timer;
	
	[System.NonSerialized]
	public bool is_cooldown = true;
	ItmKakaoFriendRankCover parent; 
	KakaoFriend kkfriend;
	
	void Update() 
	{
		if(is_cooldown == false)
			return;
			
		cool_timer += Time.deltaTime;

		if(cool_timer > 1.0f)
		{
			// 특정 시간 간격으로 시간을 체크 해서 업데이트 한다.
			InvalidateCooltime();
			// Subtracting one instead of resetting keeps the leftover fraction, so checks stay
			// close to one-second spacing.
			cool_timer -= 1;
		}
	}
	
	void InvalidateCooltime()
	{
		DateTime timeAdd = App.clock.GetDateTimeFromUnixTime(start_time);
		DateTime timeNow = App.clock.GetSyncUtcTime();	
		System.TimeSpan ts = timeNow - timeAdd;
		// A synced clock behind start_time counts as no time passed.
		uint diffTime = ts.TotalSeconds > 0 ? (uint)ts.TotalSeconds : 0;
		// Elapsed seconds are counted from start_time; once they pass cool_down_max the countdown
		// stops for good, since Update returns early afterwards.
		if(diffTime > cool_down_max){
			
			is_cooldown = false;
			lbl_timer.SetActiveR(false);
			if(!parent.is_me)// 쿨 타임이 끝나면 상대 상태를 업데이트 해준다. 
				SetHeartCondition();
		}else{// 쿨 안함
			// Remaining seconds are shown as hours:minutes: with a 7200 s maximum and 1000 s
			// elapsed, 6200 s remain and the label reads 01:43.
			rest_unix_time = cool_down_max - diffTime;
			System.TimeSpan rest_time = new System.TimeSpan(0,0, (int)rest_unix_time);
			lbl_timer.SetText(string.Format("{0:00}:{1:00}", rest_time.Hours,rest_time.Minutes));
		}
	}	
	
	/// <summary>
	/// Picks the cover's send sprite: "deny" if the friend can't receive gifts or blocks messages,
	/// "disable" while cooling down, otherwise "on".
	/// </summary>
	public void SetHeartCondition()
	{
		if(kkfriend.is_giftable && !kkfriend.is_kakaoMsgBlocked){//카카오 메시지 허용
			if(is_cooldown){ // 카카오 메시지를 보내는 시간 쿨 임 
				parent.dspr_condition.spriteName = "btn_kakao_send_disable";				
			}else{ // 전송
				parent.dspr_condition.spriteName = "btn_kakao_send_on";				
			}
		}else{//카카오 메시지 비 허용
			parent.dspr_condition.spriteName = "btn_kakao_send_deny";
		}
	}
	
	public void UpdateItem(KakaoFriend kkfriend, ItmKakaoFriendRankCover parent) {
		this.parent = parent;
		this.kkfriend = kkfriend;
		App.fn.SetRankNum(this.gameObject, kkfriend.fri_rank);		
		UILabel lbl_name = this.FGetComp<UILabel>("lbl_name");
		lbl_name.SetText(kkfriend.nickname);
		DebugEmptyLogger.Log(kkfriend.nickname);
		UILabel lbl_kakao_name = this.FGetComp<UILabel>("lbl_kakao_name");
		lbl_kakao_name.SetTextWithDots(176f,kkfriend.kknick);
		
		UITexture dspr_user = this.FGetComp<UITexture>("dspr_user_thumbnail");
		GoTextureLinker.Inst.KKLinkImage(	dspr_user,kkfriend.kk_URL);
		
		lbl_timer = this.FGetComp<UILabel>("lbl_timer");
						
		UILabel lbl_score = this.FGetComp<UILabel>("lbl_score");
		
  	  	lbl_score.SetText(kkfriend.process + "M");
		
		// Cooldown length comes from the player's data and the start from the friend, so each
		// friend row counts down on its own.
		cool_down_max = App.my.kakao_info.heartcool_max;
		start_time = kkfriend.heartcooltime;
		
		// Runs once right away so the timer label is correct before the first Update tick.
		InvalidateCooltime();
		UISprite dspr_rank = this.FGetComp<UISprite>("dspr_rank");
		DebugEmptyLogger.Log("1 >> " + kkfriend.party_rank);
		dspr_rank.spriteName =App.fn.GetPowerSpriteName(kkfriend.party_rank);
		
		DebugEmptyLogger.Log("2 >> " + kkfriend.party_rank);
		if(!parent.is_me)
			SetHeartCondition();
			
	}
	
}
