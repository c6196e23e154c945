using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Community state (App.my.com_info): the friend list, the gift boxes and the counters behind the
/// main screen's badges.
/// </summary>
public class ComInfo
{
	public List<string> friends = new List<string>();		// friends' user uids

	/// <summary>
	/// Gift boxes indexed by Def.GIFT_TYPE, each keyed by mail uid.
	/// </summary>
	public Dictionary<int, GiftData>[] giftlist;

	public int gift_cnt;			// gifts in the gift box
	public int fp_cnt;				// friend point gifts
	public int inbox_new_cnt;		// new mails
	public int invitebox_new_cnt;	// new friend requests
	public int kakao_gift_cnt;		// messenger gifts
	public int trade_cnt;			// trade requests
	public int raid_boss_cnt;		// friends' raid bosses to join
	public int jackpot;				// 1 = the jackpot can be won now

	public ComInfo()
	{
		giftlist = new Dictionary<int, GiftData>[(int)Def.GIFT_TYPE.GIFT_TYPE_MAX];
		for (int i = 0; i < giftlist.Length; i++) {
			giftlist[i] = new Dictionary<int, GiftData>();
		}
	}

	/// <summary>
	/// Counters of the main screen reply (its mailcount list, trades, raid bosses and jackpot).
	/// </summary>
	public void InitInfo(int gift_cnt, int fp_cnt, int inbox_new_cnt, int invitebox_new_cnt,
	                     int trade_cnt, int raid_boss_cnt, int jackpot, int kakao_gift_cnt)
	{
		this.gift_cnt = gift_cnt;
		this.fp_cnt = fp_cnt;
		this.inbox_new_cnt = inbox_new_cnt;
		this.invitebox_new_cnt = invitebox_new_cnt;
		this.trade_cnt = trade_cnt;
		this.raid_boss_cnt = raid_boss_cnt;
		this.jackpot = jackpot;
		this.kakao_gift_cnt = kakao_gift_cnt;
	}

	/// <summary>
	/// Replaces one gift box with the list the server sent; its counter follows.
	/// </summary>
	public void UpdateGiftList(List<GiftData> list, Def.GIFT_TYPE type)
	{
		Dictionary<int, GiftData> box = giftlist[(int)type];
		box.Clear();
		foreach (GiftData gift in list) {
			box[gift.mailuid] = gift;
		}

		switch (type) {
		case Def.GIFT_TYPE.GIFT:
			gift_cnt = box.Count;
			break;
		case Def.GIFT_TYPE.FP:
			fp_cnt = box.Count;
			break;
		case Def.GIFT_TYPE.KAKAO:
			kakao_gift_cnt = box.Count;
			break;
		}
	}

	/// <summary>
	/// Gifts waiting in the gift box: items and friend points.
	/// </summary>
	public int GetGiftCnt() { return gift_cnt + fp_cnt; }

	/// <summary>
	/// New mails and friend requests.
	/// </summary>
	public int GetInboxCnt() { return inbox_new_cnt + invitebox_new_cnt; }

	public int GetKakaoGiftCnt() { return kakao_gift_cnt; }
}
