/*
 * Builds JSON requests for the game server and turns dungeon cell data from server replies into
 * local player and screen state. SetCellData fills a StepReward from the cell's reward dictionary
 * and picks a NextCell parser by the one-letter cell type. Those parsers write party HP, enemy
 * lists, supporters and discovery or looting results into App.my and the ScDungeon component
 * returned by App.sm.PeekComp. Requests are dictionaries serialized with MiniJSON and sent through
 * SendAction or SecureSendAction, which keep the last payload so Resend can repeat it. LOGIN and
 * ACTION packets get send_queue_seq appended before they reach the base HttpCaller.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class LemansProtocol : HttpCaller
{
	/// <summary>
	/// Map from string to Action, filled once by InitActionFmap when the instance is constructed.
	/// </summary>
	private Dictionary<string, Action> action_fmap;

	/// <summary>
	/// Sent as "version" in both login requests, taken from GS.PROTOCOL_VERSION when the instance
	/// is created.
	/// </summary>
	private int[] protocol_version = GS.PROTOCOL_VERSION;

	public LemansProtocol()
	{
		InitActionFmap();
	}

	/// <summary>
	/// Applies each entry of the cell's "src_party" list to the player's party, and does nothing
	/// for a null cell. Each entry is a positional list read in order with the post-incremented
	/// index: party index, saved party uid, current HP, debuff id, eqid list, friend user uid. For
	/// example, [2, 57, 120, 0, 0, 0] gives party slot 2 an HP of 120.
	/// </summary>
	void UpdatePartyInfo(Dictionary<string,object> cell) 
	{
		if( cell != null )
		{
			List<object> src_party_info = cell.Get<List<object>>( "src_party" );

			foreach( var oo in src_party_info )
			{
				List<object> list = oo as List<object>;
				int index = 0;
				int party_index = list.Get<int>( index++ );
				int saved_party_uid = list.Get<int>( index++ );
				int current_hp_value = list.Get<int>( index++ );
				int debuff_id = list.Get<int>( index++ );
				int eqid_list = list.Get<int>( index++ );
				int friend_user_uid = list.Get<int>( index++ );

				App.my.UpdatePartyCard(party_index, saved_party_uid, current_hp_value, debuff_id, eqid_list, friend_user_uid);
			}
		}
	}

	/// <summary>
	/// Marks the player's own card as in trade when the reply's "trade" array names the current
	/// user in a card trade, and drops that card from the wish list. The array is flat: side one
	/// has the user id at 1, the trade type at 5 and the card list at 7; side two has them at 9, 13
	/// and 15. A missing or empty array returns at once.
	/// </summary>
	void CheckTradeCard(Dictionary<string,object> dic)
	{
		List<object> trade = dic.Get<List<object>>("trade");

		if (trade == null || trade.Count == 0) return;

		string user_id_1 = trade.Get<string>(1);
		string trade_type_1 = trade.Get<string>(5);
		List<object> trade_card_1 = trade.Get<List<object>>(7);

		string user_id_2 = trade.Get<string>(9);
		string trade_type_2 = trade.Get<string>(13);
		List<object> trade_card_2 = trade.Get<List<object>>(15);

		// The two sides are checked separately, so a match on each side updates both cards.
		if (App.my.Get_useruid().Equals(user_id_1) == true && trade_type_1.Equals("card") == true)
		{
			// Only the first uid in the card list is used, and the card is looked up by carduid in
			// App.my.cardlist.
			int card_uid = trade_card_1.Get<int>(0);
			Card card = App.my.cardlist.Find(c => c.carduid == card_uid);
			card.status = Def.CARD_STATE.IN_TARDE;
			App.my.user_info.RemoveWishList(card.carduid);
		}

		if (App.my.Get_useruid().Equals(user_id_2) == true && trade_type_2.Equals("card") == true)
		{
			int card_uid = trade_card_2.Get<int>(0);
			Card card = App.my.cardlist.Find(c => c.carduid == card_uid);
			card.status = Def.CARD_STATE.IN_TARDE;
			App.my.user_info.RemoveWishList(card.carduid);
		}
	}


	/// <summary>
	/// Turns one dungeon cell into a StepReward and stores it on the dungeon and the current
	/// ScDungeon. Type "RB" reads the win reward from "w_reward" and then also reads the lose
	/// reward and raid reward cards. Every other type reads "reward".
	/// </summary>
	void SetCellData(Dictionary<string, object> cell, string type, bool is_retry = false)
	{
		bool is_revenge_battle = type.Equals("RB") ? true : false;
		var tmp_reward = (is_revenge_battle) ? cell.Get<Dictionary<string, object>>("w_reward") : cell.Get<Dictionary<string, object>>("reward");
		 
		StepReward step_reward = new StepReward();
		// With no reward dictionary, no type-specific parser runs, but an empty StepReward is
		// still stored below.
		if (tmp_reward != null)
		{
			step_reward.watchpoint = tmp_reward.Get<int>("wp");
			step_reward.goods.exp = tmp_reward.Get<int>("exp");
			step_reward.goods.fp = tmp_reward.Get<int>("fp");
			step_reward.goods.eventcoin = tmp_reward.Get<int>("ec");
			step_reward.goods.PP = tmp_reward.Get<int>("pp");
			step_reward.goods.coin = tmp_reward.Get<int>("coin");
			step_reward.energy = tmp_reward.Get<int>("en");
			step_reward.goods.cash = tmp_reward.Get<int>("cash");
			step_reward.goods.hpo = tmp_reward.Get<int>("hpo");
			step_reward.goods.phpo = tmp_reward.Get<int>("phpo");
			step_reward.goods.wppo = tmp_reward.Get<int>("wppo");
			step_reward.goods.epo = tmp_reward.Get<int>("epo");
			step_reward.goods.lpo = tmp_reward.Get<int>("lpo");

			var card = tmp_reward.Get<List<object>>("card");
			if( card != null )
			{
				step_reward.card = App.fn.GetCard(card);
			}
			
			step_reward.type_string = type;
			step_reward.step_type = App.fn.ConvertStringToStepType(type);
			step_reward.brt = App.fn.ConvertStringToBattleType(type);

			App.my.dst_title = 0;

			// The one-letter types are "d", "l", "n" or "r", "b" and "f". Any other type, "RB"
			// included, keeps only the generic reward fields set above.
			if (type.Equals("d") == true)
			{
				NextCell_Discovery(cell, step_reward);
			}
			else if (type.Equals("l") == true)
			{
				NextCell_Looting(cell, step_reward);
			}
			else if (type.Equals("n") == true || type.Equals("r") == true)
			{
				NextCell_Battle(cell, is_retry);
			}
			else if (type.Equals("b") == true && is_retry == false)
			{
				NextCell_Boss_Battle(cell, step_reward);
			}
			else if (type.Equals("f") == true)
			{
				NextCell_Find_Friend(cell);
			}
		}

        // Revenge cells also carry a lose reward (exp, coin, fp). Their "rewardcardlist" is stored
        // on the dungeon as it is, even when it is null.
        if (is_revenge_battle)
        {
            var l_reward = cell.Get<Dictionary<string, object>>("l_reward");
            if (l_reward != null)
            {
                int l_exp = l_reward.Get<int>("exp");
                int l_coin = l_reward.Get<int>("coin");
				int l_fp = l_reward.Get<int>("fp");
                step_reward.lose_reward.exp = l_exp;
                step_reward.lose_reward.coin = l_coin;
				step_reward.lose_reward.fp = l_fp;

            }

            var rewardcardlist = cell.Get<List<object>>("rewardcardlist");
            App.my.dungeon.raid_reward_cards = rewardcardlist;
        }

		// The reward goes on the dungeon and, when a ScDungeon component is found, on that screen
		// as well.
		if (App.my.dungeon != null)
		{
			App.my.dungeon.step_reward = step_reward;
			if (App.sm .PeekComp<ScDungeon> () != null) {
				App.sm .PeekComp<ScDungeon> ().step_reward = step_reward;
			}
		}
	}

	/// <summary>
	/// Updates the player's party from "src_party", using the same six-field layout as
	/// UpdatePartyInfo. It then replaces the ScDungeon enemy list with one BattleCard per
	/// "dst_party" entry, in server order.
	/// </summary>
	void NextCell_Battle(Dictionary<string, object> cell, bool is_retry = false)
	{
        var src_party = cell.Get<List<object>>("src_party");
		var dst_party = cell.Get<List<object>>("dst_party");

		foreach( var oo in src_party )
		{
			List<object> list = oo as List<object>;
			int index = 0;
			int party_index = list.Get<int>( index++ );
			int saved_party_uid = list.Get<int>( index++ );
			int current_hp_value = list.Get<int>( index++ );
			int debuff_id = list.Get<int>( index++ );
			int eqid_list = list.Get<int>( index++ );
			int friend_user_uid = list.Get<int>( index++ );
			App.my.UpdatePartyCard(party_index, saved_party_uid, current_hp_value, debuff_id, eqid_list, friend_user_uid);
		}

		List<Card> enemy_card_list = new List<Card>();
		var retry_hp_list = new List<int>();

		foreach( var oo in dst_party )
		{
			List<object> list = oo as List<object>;
			enemy_card_list.Add( App.fn.GetCard(list));
			// On a retry, index 25 of each enemy entry is kept and later written over the new
			// BattleCard's hp.
			if(is_retry)
			{
				int c_hp = list.Get<int>(25);
				retry_hp_list.Add(c_hp);
			}
		}

		App.sm.PeekComp<ScDungeon>().enemy_list = enemy_card_list.ConvertAll<BattleCard>(bc => new BattleCard(bc));

		// The HP list and enemy_list share their order, so the i-th HP goes to the i-th enemy. For
		// example, HPs [40, 0] give the first enemy 40 and the second 0.
		if(is_retry)
		{
			int i = 0;
			foreach (var bc in App.sm.PeekComp<ScDungeon>().enemy_list)
			{
								bc.hp = retry_hp_list[i];
								i++;
			}
		}
	}

	/// <summary>
	/// Records the boss id, then appends friend supporters and mercenaries to the ScDungeon lists.
	/// Entries already in those lists are kept.
	/// </summary>
	void NextCell_Boss_Battle(Dictionary<string, object> cell, StepReward step_reward)
	{
		int boss_id = cell.Get<int>("boss_id");
		step_reward.boss_id = boss_id;


		//friendsupport Parsing
		var src_friend_support 	= cell.Get<List<object>>("friend_support");
		List<Mercenary> supporter_list = App.sm.PeekComp<ScDungeon>().supporter_list;
		// Each entry is [header, card]. The header holds index, party index, type string, use
		// count and a uint time value in that order, and the card list is parsed by
		// App.fn.GetCard.
		foreach(var spt in src_friend_support)
		{
			var spt_info = spt as List<object>;
			var mercenary = spt_info.Get<List<object>>(0);
			int m_idx = mercenary.Get<int>(0);
			int m_party_idx = mercenary.Get<int>(1);
			string m_type = mercenary.Get<string>(2);
			int m_use_count = mercenary.Get<int>(3);
			uint m_att_time = mercenary.Get<uint>(4);

			var tmp_card	= spt_info.Get<List<object>>(1);
			Mercenary info = new Mercenary(m_idx, m_party_idx, m_type, m_use_count, App.fn.GetCard(tmp_card), (uint)m_att_time);
			supporter_list.Add(info);
		}

		//mercenary Parsing
		var mercenary_spt = cell.Get<List<object>>("mercenary");
		List<Mercenary> merc_list = App.sm.PeekComp<ScDungeon>().mercenary_list;
		// Mercenary entries use the same two-part layout as supporter entries.
		foreach(var mr in mercenary_spt)
		{
			var merc_info = mr as List<object>;
			var mercenary = merc_info.Get<List<object>>(0);
			int m_idx = mercenary.Get<int>(0);
			int m_party_idx = mercenary.Get<int>(1);
			string m_type = mercenary.Get<string>(2);
			int m_use_count = mercenary.Get<int>(3);
			uint m_att_time = mercenary.Get<uint>(4);

			var tmp_card	= merc_info.Get<List<object>>(1);
			Mercenary info = new Mercenary(m_idx, m_party_idx, m_type, m_use_count, App.fn.GetCard(tmp_card), (uint)m_att_time);
			merc_list.Add(info);
		}

		DebugEmptyLogger.Log(string.Format("NextCell_boss_cell: boss_id {0} : suport_cnt {1} : mercenary_cnt {2}", boss_id, supporter_list.Count, merc_list.Count));
	}

	/// <summary>
	/// Reads the met user from the positional "user" list (uid, nickname, country, level, server
	/// id, wp, title id) into the ScDungeon meet_friend_info. The remaining Init arguments are
	/// passed as zero or empty.
	/// </summary>
	void NextCell_Find_Friend(Dictionary<string, object> cell)
	{
		var user = cell.Get<List<object>>("user");
		int index = 0;

		string useruid 	= user.Get<string>(index++);
		string nickname = user.Get<string>(index++);
		string country 	= user.Get<string>(index++);
		int lvl 			= user.Get<int>(index++);
		int server_id 	= user.Get<int>(index++);
		int wp 			= user.Get<int>(index++);
		int title_id 		= user.Get<int>(index++);

		User info = App.sm.PeekComp<ScDungeon>().meet_friend_info;
		info.user_info.Init(useruid, server_id, 0, nickname, country, lvl, string.Empty, 0, title_id, wp, 0);
	}

	/// <summary>
	/// Reads "d_info" as [discovery type, amount, optional per-kind list] and stores the amount in
	/// the StepReward field that matches the type.
	/// </summary>
	void NextCell_Discovery(Dictionary<string, object> cell, StepReward step_reward)
	{
		var dic = cell.Get<List<object>>("d_info");

		step_reward.drt = (Def.DISCOVERY_TYPE)dic.Get<int>(0);
		int amount = dic.Get<int>(1);

		// The per-kind list at index 2 is read only for the three hp_by_kind types and stays empty
		// for all others.
		List<object> kind_amount = new List<object>();
		if (step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_outer
			|| step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_heaven
			|| step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_devildom)
		{
			kind_amount = dic.Get<List<object>>(2);
		}

		switch(step_reward.drt)
		{
		case Def.DISCOVERY_TYPE.hp_heal_all:
		case Def.DISCOVERY_TYPE.hp_heal_all_max:
			step_reward.hp_heal = amount;
			break;

		case Def.DISCOVERY_TYPE.watchpoint:
		case Def.DISCOVERY_TYPE.watchpoint_max:
			step_reward.watchpoint = amount;
			break;

		case Def.DISCOVERY_TYPE.hp_heal_without_death:
			step_reward.hp_heal_without_death = amount;
			break;
		// A position discovery also sets is_jump on the player's dungeon.
		case Def.DISCOVERY_TYPE.pos:
			step_reward.pos = amount;

			App.my.dungeon.is_jump = true;
			break;

		case Def.DISCOVERY_TYPE.hp_by_kind_outer:
		case Def.DISCOVERY_TYPE.hp_by_kind_heaven:
		case Def.DISCOVERY_TYPE.hp_by_kind_devildom:
			// Each element is unboxed straight to int, so the list must hold boxed int values.
			step_reward.kind_amount = kind_amount.ConvertAll<int>(v => (int)v);
			break;
		}

	}
	
	/// <summary>
	/// Reads the looting type from "l_info" index 0 and copies only the matching value from
	/// "reward" into the StepReward. This sets that field again after SetCellData.
	/// </summary>
	void NextCell_Looting(Dictionary<string, object> cell, StepReward step_reward)
	{
		var info = cell.Get<List<object>>("l_info");
		var reward = cell.Get<Dictionary<string, object>>("reward");

		step_reward.lrt = (Def.LOOTING_TYPE)info.Get<int>(0);

		switch(step_reward.lrt)
		{
		case Def.LOOTING_TYPE.user_exp:
			step_reward.goods.exp = reward.Get<int>("exp");
			break;

		case Def.LOOTING_TYPE.coin:
			step_reward.goods.coin = reward.Get<int>("coin");
			break;

		case Def.LOOTING_TYPE.card:
			var tmp = reward.Get<List<object>>("card");
			step_reward.card = App.fn.GetCard(tmp);
			break;
		}
	}

	/// <summary>
	/// Runs a revenge battle locally and reports the result. Cards from "src_party" form the user
	/// side and cards from "dst_party" form the enemy side, with each enemy's hp taken from index
	/// 25 of its entry. StepAll plays the whole battle, and its result decides which result request
	/// is sent.
	/// </summary>
	void NextCell_Revenge(Dictionary<string, object> cell)
	{
		var src_party = cell.Get<List<object>>("src_party");
		List<Card> card_list = new List<Card>();
		foreach( var oo in src_party )
		{	
			List<object> list = oo as List<object>;
			card_list.Add( App.fn.GetCard(list));
		}


		var dst_party = cell.Get<List<object>>("dst_party");
		List<Card> dst_card_list = new List<Card>();
		var retry_hp_list = new List<int>();

		foreach( var oo in dst_party )
		{
			List<object> list = oo as List<object>;

			dst_card_list.Add( App.fn.GetCard(list));

			var c_hp = list.Get<int>(25);
			retry_hp_list.Add(c_hp);
		}

		var title_id = cell.Get<int>("title");
		List<BattleCard> enemy_list = card_list.ConvertAll<BattleCard>(c => new BattleCard(c)) ;

		List<BattleCard> all_enemy_list = dst_card_list.ConvertAll<BattleCard>(bc => new BattleCard(bc));

		int i = 0;
		foreach (var bc in all_enemy_list)
		{
			bc.hp = retry_hp_list[i];
			i++;
		}



		///	REVENGE
		DUNGEON.Dungeon dungeon = App.my.dungeon;

		BattleLogic.BATTLE_USER_INFO user_info;
		user_info.cards = enemy_list;
		user_info.title_id = App.my.user_info.Get_Title();
		BattleLogic.BATTLE_USER_INFO enemy_info;
		enemy_info.cards = all_enemy_list;
		enemy_info.title_id = title_id;
		dungeon.battle_logic.InitBattle(user_info, enemy_info, true, false, false);

		bool is_win = false;
		is_win = dungeon.battle_logic.StepAll();

		if (is_win == true)
		{
			// On a win, the first party slot is left with 1 HP and every other non-null slot with
			// 0. The party is then set back on the battle logic.
			var user_party = App.my.GetPartyBattleCards_Remake();
			for(int i_party=0; i_party<user_party.Count; i_party++ )
			{
				if(user_party[i_party] != null)
				{
					user_party[i_party].HP = (i_party ==0 ) ? 1 : 0;
				}
			}

			App.my.dungeon.battle_logic.SetParty(user_party);
			App.lp.ReqResultRevenge("win", is_win );
		}
		else
		{
			App.lp.ReqResultRevenge("lose", is_win );
		}
		DebugEmptyLogger.Log("NextCell_Revenge");
	}

	/// <summary>
	/// Fills party slots from "src_party", then builds a single enemy BattleCard from the first
	/// "dst_party" entry and makes it the whole ScDungeon enemy list.
	/// </summary>
	void NextCell_Corop_Battle(Dictionary<string, object> cell)
	{
		var src_party = cell.Get<List<object>>("src_party");
		foreach( var oo in src_party )
		{
			List<object> list = oo as List<object>;

			int party_index = list.Get<int>(0);
			int card_id = list.Get<int>(3);
			int lvl = list.Get<int>(4);
			int abnormal = list.Get<int>(5);
			App.my.UpdatePartyCard( party_index, 0, 0, card_id, lvl, abnormal );
		}

		var dst_party = cell.Get<List<object>>("dst_party");

		var tmp = dst_party[0] as List<object>;
		
		// The entry's first nine values feed the Card constructor in order: five single ints, then
		// indices 5 to 8 as one array. All other arguments are fixed.
		BattleCard corop_bc = new BattleCard(new Card(0, tmp.Get<int>(0), tmp.Get<int>(1),
		                                              tmp.Get<int>(2), tmp.Get<int>(3), tmp.Get<int>(4), new int[] { 0, 0, 0 }, new int[] { tmp.Get<int>(5), tmp.Get<int>(6), tmp.Get<int>(7), tmp.Get<int>(8) }
		                                             , Def.CARD_STATE.NORMAL, Def.POWER.S, null, null, 0, 0));

		corop_bc.level = tmp.Get<int>(1);

		var enemy_list = new List<BattleCard>() { corop_bc };
		App.sm.PeekComp<ScDungeon>().enemy_list = enemy_list;
	}

	void OnCashShop()
	{
		App.fn.CashCharge();
	}

	/// <summary>
	/// True when the level is at least 5 and story request 10001 is not yet cleared. The two checks
	/// below follow the same pattern with 10 and 10002, and 15 and 10003.
	/// </summary>
	bool MergeTutorial()
	{
		return (App.my.user_info.Get_lvl() >= 5 && App.my.story_info.IsClearRequest(10001) == false);
	}

	bool ArenaTutorial()
	{
		return (App.my.user_info.Get_lvl() >= 10 && App.my.story_info.IsClearRequest(10002) == false);
	}

	bool SkillSwapTutorial()
	{
		return (App.my.user_info.Get_lvl() >= 15 && App.my.story_info.IsClearRequest(10003) == false);
	}

	/// <summary>
	/// Outside a dungeon, every dialog is popped and a plain confirm is shown. Inside one, the
	/// message goes to the open DlgMeetFriendEvt, and nothing happens if none is open.
	/// </summary>
	void WriteFriendErrorConfirm(bool is_dungeon, string msg)
	{
		if (is_dungeon == false)
		{
			App.mdm.PopAll();
			App.mdm.Confirm(msg, -40);
		}
		else
		{
			var dlg = App.mdm.PeekComp<DlgMeetFriendEvt>();
			if (dlg)
				dlg.ShowConfirmDlg(msg);
		}
	}

	/// <summary>
	/// Closes the connection before going back to the title screen.
	/// </summary>
	void GetOut()
	{
		CloseNet();
		GotoTitle();
	}

	private string JSONSerialize ( object body )
	{
		return MiniJSON.Json.Serialize(body);
	}

	/// <summary>
	/// Adds "seq" to a serialized JSON object by cutting off its last character, appending the
	/// field and closing it again. For example, {"cmd":"Qmyinfo"} with seq 7 becomes
	/// {"cmd":"Qmyinfo","seq":7}. The input must end with the object's closing brace.
	/// </summary>
	string AddSeqJstr(string jstr)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder(jstr.Substring(0, jstr.Length - 1));

		sb.Append(",\"seq\":");
		sb.Append(string.Format("{0}", send_queue_seq));
		sb.Append("}");

		return sb.ToString();
	}

	/// <summary>
	/// Only LOGIN and ACTION packets get the sequence number. The packet type is passed to the base
	/// class as its int value.
	/// </summary>
	private void Send(GS.PACKET_TYPE packet_type, string url, string jstr)
	{
		switch(packet_type)
		{
		case GS.PACKET_TYPE.LOGIN:
		case GS.PACKET_TYPE.ACTION:
			jstr = AddSeqJstr(jstr);
			break;
		}

		base.Send((int)(packet_type), url, jstr );
	}

	/// <summary>
	/// The payload and the send mode are saved before the uid check, so Resend can repeat them even
	/// when this call sent nothing because the uid was empty.
	/// </summary>
	void SendAction(string jstr, bool is_loading = true)
	{
		if (is_loading)
			App.loading.On();

		last_send_secure = false;
		last_jstr = jstr;

		if(App.my.Get_useruid() == string.Empty) return;

		Send(GS.PACKET_TYPE.ACTION, "/user/" + App.my.Get_useruid() + "/action", jstr );
	}

	private void SecureSend(GS.PACKET_TYPE packet_type, string url, string jstr)
	{
		switch(packet_type)
		{
		case GS.PACKET_TYPE.LOGIN:
		case GS.PACKET_TYPE.ACTION:
			jstr = AddSeqJstr(jstr);
			break;
		}

		base.SecureSend((int)(packet_type), url, jstr );
	}

	/// <summary>
	/// Works like SendAction but goes through SecureSend, and sets last_send_secure so Resend takes
	/// this path.
	/// </summary>
	void SecureSendAction(string jstr, bool is_loading = true)
	{
		if (is_loading)
			App.loading.On();

		last_send_secure = true;
		last_jstr = jstr;

		if(App.my.Get_useruid() == string.Empty) return;

		SecureSend(GS.PACKET_TYPE.ACTION, "/user/" + App.my.Get_useruid() + "/action", jstr );
	}

	/// <summary>
	/// Retry, last-packet and rolling sends do not touch last_jstr, and their packet types get no
	/// sequence number.
	/// </summary>
	void SendRetry(string jstr, bool is_loading = true)
	{
		if (is_loading)
			App.loading.On();

		SecureSend (GS.PACKET_TYPE.RETRY, "/user/" + App.my.Get_useruid() + "/retry", jstr);
	}

	void SendLastPacket( string jstr, bool is_loading = true)
	{
		if (is_loading)
			App.loading.On();
		
		SecureSend (GS.PACKET_TYPE.LAST_PACKET, "/user/" + App.my.Get_useruid() + "/lastpacket", jstr);
	}

	/// <summary>
	/// Adds to the loading counter instead of turning loading on, whatever is_loading is.
	/// </summary>
	void SendRolling(string jstr, bool is_loading = true)
	{
		App.loading.Add_Count ();
		SecureSend (GS.PACKET_TYPE.ROLLING, "/user/" + App.my.Get_useruid() + "/rolling", jstr);
	}

	void SendDispatch(string jstr, bool is_loading = true)
	{
		if (is_loading)
			App.loading.On();

		// Dispatch posts to a path that has no user id.
		SecureSend (GS.PACKET_TYPE.DISPATCH, "/dispatch", jstr);
	}

	/// <summary>
	/// Repeats the saved payload on the same path. Since last_jstr is stored before seq is added,
	/// AddSeqJstr appends the current seq value again.
	/// </summary>
	public void Resend()
	{
		if (last_send_secure)
			SecureSendAction (last_jstr);
		else
			SendAction (last_jstr);
	}

	public void ReqDispatch()
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qdispatch");
		body.Add("client_version", App.conf.version.version());

		var jstr = JSONSerialize(body);
		SendDispatch(jstr);
	}

	public void ReqLogin(string id, string pwd)
	{
		// is_sended_login lets only the first login call through, and the ticket-based login below
		// shares the same guard.
		if (is_sended_login) return;
		is_sended_login = true;

		// Push defaults to on when the option was never saved.
		bool push_on = Option.GetBool("push_on", true);

		var body = new Dictionary<string, object>();
		body.Add("loginid", id);
		body.Add("password", pwd);
		body.Add("version", protocol_version);
		body.Add("game_data_version", App.conf.GameDataVersion);
		body.Add("client_version", App.conf.version.ToString());
		body.Add("push_id", PostOffice.Instance().regid);
		body.Add("platform", 1);
		body.Add("push_on", push_on);

		var jstr = JSONSerialize(body);
		SecureSend(GS.PACKET_TYPE.LOGIN, "/login", jstr);
	}

	/// <summary>
	/// Ticket-based variant of ReqLogin that sends the same version, push and platform fields.
	/// </summary>
	public void ReqLoginPalmple(string ticket, string nickname, long member_num)
	{
		if (is_sended_login) 
			return;
		is_sended_login = true;

		DebugEmptyLogger.Log(nickname);
		DebugEmptyLogger.Log(member_num);

		bool push_on = Option.GetBool("push_on", true);
		
		var body = new Dictionary<string, object>();
		body.Add("ticket", ticket);
		body.Add("nickName", nickname);
		body.Add("memberNo", member_num);
		body.Add("version", protocol_version);
		body.Add("game_data_version", App.conf.GameDataVersion);
		body.Add("client_version", App.conf.version.ToString());
		body.Add("push_id", PostOffice.Instance().regid);
		body.Add("platform", 1);
		body.Add("push_on", push_on);
		
		var jstr = JSONSerialize(body);
		SecureSend(GS.PACKET_TYPE.LOGIN, "/loginPalmple", jstr);
	}

	/// <summary>
	/// The platform container's login: the same request as ReqLoginPalmple.
	/// </summary>
	public void ReqLoginNortator(string ticket, string nickname, long member_num)
	{
		ReqLoginPalmple(ticket, nickname, member_num);
	}

	/// <summary>
	/// Each request builder from here on makes a dictionary with "cmd" and its arguments,
	/// serializes it and sends it through SecureSendAction with loading turned on.
	/// </summary>
	public void ReqEmpty()
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qreturnenergy");
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}
	

	public void ReqMyInfo()
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qmyinfo");
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}

	public void ReqUserInfo(string user_uid, int verbosity)
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Quserinfo");
		body.Add("useruid", user_uid);
		body.Add("verbosity", verbosity);
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}
	
	public void ReqWho(string user_nick)
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qwho");
		body.Add("nickname", user_nick);
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}

	public void ReqMailList(int mailtype)
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qmaillist");
		body.Add("mailtype", mailtype);
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}

	public void ReqSellCard(string user_uid, List<int> card_uid)
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qsellcard");
		// The card uids are sent as an int array under "carduid".
		body.Add("carduid", card_uid.ToArray());
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}

	public void ReqsellCardForPoint(List<int> card_uid, int coin)
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "QsellCardForPoint");
		body.Add("carduid", card_uid.ToArray());
		body.Add("cost", new Dictionary<string, object>
		         {
			{ "coin", coin},
		});
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}

	public void ReqGachaCost()
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qgachacost");
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}

	/// <summary>
	/// The cost object uses the price string as its key. For example, price "cash" with cash 300
	/// gives "cost":{"cash":300}.
	/// </summary>
	public void ReqGacha(string gachaid, string price, int cash, int cnt)
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qgacha");
		body.Add("gachaid", gachaid);
		body.Add("cost", new Dictionary<string, object>
		         {
			{ price, cash},
		});
		body.Add("cnt", cnt);
		
		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}

	/// <summary>
	/// The silver gacha cost is keyed as "coin".
	/// </summary>
	public void ReqSilverGacha(string gachaid, int cost)
	{
		var body = new Dictionary<string, object>();
		body.Add("cmd", "Qsilvergacha");
		body.Add("gachaid", gachaid);
		body.Add("cost", new Dictionary<string, object>
		         {
			{ "coin", cost},
		});

		var jstr = JSONSerialize(body);
		SecureSendAction(jstr);
	}
}
