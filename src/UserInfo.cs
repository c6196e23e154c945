using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player's profile: the local player's (App.my.user_info) and those of friends and ranking
/// rows. The caps that grow with level (party points, friends, owned cards) are worked out here.
/// Init leaves the worn title alone: the login reply sets it on its own (Set_Title) before Init.
/// </summary>
public class UserInfo
{
	public string _useruid = string.Empty;
	public uint _heart_receive_time;		// unix time a heart was last received (ranking rows)

	int lvl = 1;
	int exp;
	string nickname = string.Empty;
	string greeting = string.Empty;
	int party_leader;						// card id of the party leader
	string party_rank = string.Empty;		// party rank name, lower case ("s", "xd", ...)
	int dungeon_record;						// best depth of the darkness dungeon
	int title;								// TITLE_LIST id, 0 = none
	int raid_record;						// last damage dealt to the world raid boss
	int record_rank;						// rank of dungeon_record
	int friend_cnt;							// friends the player has

	int default_card_max = 0;
	int card_max_per_lvl = 0;

	public void Init(string useruid, int lvl, int exp, string nickname, string greeting,
	                 int party_leader, string party_rank, int dungeon_record, int friend_cnt, int raid_record, int record_rank)
	{
		this._useruid = useruid;
		this.lvl = lvl;
		this.exp = exp;
		this.nickname = nickname;
		this.greeting = greeting;
		this.party_leader = party_leader;
		this.party_rank = party_rank;
		this.dungeon_record = dungeon_record;
		this.friend_cnt = friend_cnt;
		this.raid_record = raid_record;
		this.record_rank = record_rank;
	}

	#region get
	public int Get_lvl() { return lvl; }
	public int Get_exp() { return exp; }
	public string Get_nickname() { return nickname; }
	public string Get_greeting() { return greeting; }
	public int Get_party_leader() { return party_leader; }
	public string Get_party_rank() { return party_rank; }
	public int Get_dungeon_record() { return dungeon_record; }
	public int Get_Title() { return title; }
	public int Get_raid_record() { return raid_record; }
	public int Get_record_rank() { return record_rank; }
	public int Get_friend_cnt() { return friend_cnt; }

	/// <summary>
	/// Friend slots of this player, the same as GetMaxFriendCnt.
	/// </summary>
	public int Get_friend_len() { return GetMaxFriendCnt(); }
	#endregion

	#region set
	public void Set_lvl(int lvl) { this.lvl = lvl; }
	public void Set_exp(int exp) { this.exp = exp; }
	public void SetNickname(string nickname) { this.nickname = nickname; }
	public void Set_greeting(string greeting) { this.greeting = greeting; }
	public void Set_party_rank(string party_rank) { this.party_rank = party_rank; }
	public void Set_dungeon_record(int dungeon_record) { this.dungeon_record = dungeon_record; }
	public void Set_Title(int title) { this.title = title; }
	public void Set_raid_record(int raid_record) { this.raid_record = raid_record; }
	public void Set_record_rank(int record_rank) { this.record_rank = record_rank; }
	public void Set_DEFAULT_CARD_MAX(int max) { this.default_card_max = max; }
	public void Set_CARD_MAX_PER_LVL(int per_lvl) { this.card_max_per_lvl = per_lvl; }
	#endregion

	#region caps
	/// <summary>
	/// Party point cap: 70 at level 1, 6 more per level up to level 50 and 2 per level after it.
	/// </summary>
	public int GetMaxPP()
	{
		int lv = Mathf.Clamp(lvl, 1, Def.MAX_USER_LEVEL);
		int low = Mathf.Min(lv, 50) - 1;
		int high = Mathf.Max(lv - 50, 0);
		return Def.DEFAULT_PP_CNT + low * Def.LVL_UP_PP_CNT + high * Def.LVL_50_OVER_UP_PP_CNT;
	}

	public int GetMaxFP() { return Def.FP_POSSESION_LIMIT; }

	public int GetMaxTicket() { return Def.TICKET_POSSESION_LIMIT; }

	public int GetMaxFriendCnt() { return App.fn.GetMaxFriendCnt(lvl); }

	/// <summary>
	/// Card cap: the default (base plus bought slots) at level 1, growing by the per-level amount
	/// with each level after it.
	/// </summary>
	public int GetMaxOwnCardCnt()
	{
		return default_card_max + card_max_per_lvl * (Mathf.Max(lvl, 1) - 1);
	}
	#endregion

	#region wish list
	/// <summary>
	/// The local player's two wish slots: owned cards marked IN_WISH, in card list order; an empty
	/// slot is null.
	/// </summary>
	public Card[] GetWishList()
	{
		Card[] wish = new Card[2];
		int i = 0;
		foreach (Card c in App.my.cardlist) {
			if (c.status != Def.CARD_STATE.IN_WISH) continue;
			wish[i++] = c;
			if (i >= wish.Length) break;
		}
		return wish;
	}

	/// <summary>
	/// Takes the card out of the wish list; a card that has already left it (traded) stays as it is.
	/// </summary>
	public void RemoveWishList(int carduid)
	{
		Card card = App.my.cardlist.Find(c => c.carduid == carduid);
		if (card != null && card.status == Def.CARD_STATE.IN_WISH) {
			card.status = Def.CARD_STATE.NORMAL;
		}
	}
	#endregion
}
