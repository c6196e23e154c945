using UnityEngine;

/// <summary>
/// Messenger ranking state (App.my.kakao_info, Korean build): the player's own ranking row, the
/// heart and invite cool downs and counts, and the season end.
/// </summary>
public class KakaoInfo
{
	public KakaoFriend mykko = new KakaoFriend();	// the player's own row in the rankings

	public uint heartcool_max;			// seconds between hearts to one friend
	public uint invitecool_max;			// days between invites to one friend
	public int heart_send_cnt;			// hearts sent
	public int invite_send_cnt;			// invites sent
	public int total_invite_send_cnt;	// invites sent in all
	public uint seasonovertime;			// unix time the ranking season ends

	public void InitInfo(uint heartcool_max, uint invitecool_max, int heart_send_cnt, int total_invite_send_cnt,
	                     int invite_send_cnt, uint seasonovertime, bool is_giftable, int process)
	{
		this.heartcool_max = heartcool_max;
		this.invitecool_max = invitecool_max;
		this.heart_send_cnt = heart_send_cnt;
		this.total_invite_send_cnt = total_invite_send_cnt;
		this.invite_send_cnt = invite_send_cnt;
		this.seasonovertime = seasonovertime;
		mykko.is_giftable = is_giftable;
		mykko.process = process;
	}
}
