using UnityEngine;

/// <summary>
/// Social ranking state (App.my.facebook_info, English, Japanese and Taiwanese builds): hearts
/// sent, invites, their cool downs and the season end.
/// </summary>
public class FacebookInfo
{
	public int heart_cnt;				// hearts sent today
	public int heart_max = Def.MAX_FRIEND_CNT;	// hearts a day: one for each friend slot
	public uint heart_cool_time;		// seconds between hearts to one friend
	public int total_invite_count;		// invites sent
	public int invite_count_max = Def.MAX_FRIEND_CNT;
	public uint invite_cool_time;		// seconds between invites
	public uint last_invite_time;		// unix time of the last invite
	public uint season_over_time;		// unix time the ranking season ends

	public void InitInfo(int heart_cnt, uint heart_cool_time, int total_invite_count, uint invite_cool_time,
	                     uint last_invite_time, uint season_over_time)
	{
		this.heart_cnt = heart_cnt;
		this.heart_cool_time = heart_cool_time;
		this.total_invite_count = total_invite_count;
		this.invite_cool_time = invite_cool_time;
		this.last_invite_time = last_invite_time;
		this.season_over_time = season_over_time;
	}

	/// <summary>
	/// A heart can be sent while today's count is under the limit.
	/// </summary>
	public bool EableSendHeart()
	{
		return heart_cnt < heart_max;
	}
}
