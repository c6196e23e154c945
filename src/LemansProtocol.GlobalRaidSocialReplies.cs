/*
 * Handlers in this part of LemansProtocol each take a parsed server reply dictionary and return
 * early when CheckError reports anything but NONE or 0. Each then copies fields into the App.my
 * player state and refreshes whatever component App.sm or App.mdm returns from PeekComp, usually
 * after a null check. Most wallet-changing replies call SetWallet before InvalidateInfoPanel, so
 * the panel redraws from the new values. The global raid group works as a chain: Rglobalraidinfo
 * builds the context for the raid screen, Rglobalranker rewrites that context in place when
 * paging, Rentglobalraid replays the fight locally with BattleLogic and sends its totals through
 * ReqResultGlobalRaid, and Rresultglobalraid shows the result screen. The Facebook and Kakao
 * handlers update their info objects first and touch their screens only when those are found.
 */
using UnityEngine;
using System.Collections.Generic;
using PacketRes;

public partial class LemansProtocol : HttpCaller
{
	/// <summary>
	/// The "energy" array is positional: index 0 is read as int and index 1 as uint, and both go to
	/// SetEnergy before the info panel is refreshed.
	/// </summary>
	void Renergy( Dictionary<string, object> dic ){
		if(CheckError(dic) != ERROR_COMMON.NONE) return;

		List<object> arr = dic.Get<List<object>>("energy");
		App.my.energy_info.SetEnergy( arr.Get<int>(0) , arr.Get<uint>(1) );
		
		App.my.InvalidateInfoPanel();
		
	}
	/// <summary>
	/// Unlike the other handlers this one never calls CheckError and branches only on "res". The
	/// wallet is applied only when res is 0. Any other code goes into the cash confirm dialog as
	/// raw text, for example "Rbuyshopcash : res : 2".
	/// </summary>
	void Rbuyshopcash( Dictionary<string,object> dic )
	{
		/*
		res
		   0: 성공
		   1: 구매, 영수증 등록 실패
		   2: repetition ( ios )
		*/
		int res = dic.Get<int>("res");
		if( res == 0 ){
			Dictionary<string,object> wallet = dic.Get<Dictionary<string,object>>("wallet");
			App.my.SetWallet(wallet);
			App.my.InvalidateInfoPanel();
			App.fn.ConfirmForPnlCash( (string)App.db.GetLocale(LOCALE_DB.UI_LOCALE.CHARGE_COMPLETE) );
		}else{
			App.fn.ConfirmForPnlCash( "Rbuyshopcash : res : " + res );
		}
	}
	/// <summary>
	/// The whole reply goes unparsed to RBuyCardNumItem on the main slide's management panel.
	/// </summary>
	void Rbuyshopitemcardnum(Dictionary<string, object> dic){
		if(CheckError(dic) != 0) return;
		App.sm.PeekComp<ScMainSlide>().pnl_main_management.RBuyCardNumItem(dic);
	}

	/// <summary>
	/// Once the push id is deleted, the pnl_md5_check screen is pushed with a null context.
	/// </summary>
	void Rdeletepushid(Dictionary<string, object> dic){
		if(CheckError(dic) != 0) return;
        App.sm.PushCom<ScMD5>("pnl_md5_check", null);
	}

	/// <summary>
	/// The whole reply is handed to the rolling notice manager singleton, which does the parsing.
	/// </summary>
	void Rrollingnotice(Dictionary<string, object> dic){
		if(CheckError(dic) != 0) return;
		GoRollingNoticeManager.Inst.Insert_Msg(dic);
	}

	/// <summary>
	/// "seq" is the server's last sequence number. Both branches move send_seq and send_queue_seq
	/// past it; they differ only in which updater dialog is shown. The comparison must come before
	/// the assignments. Example: with send_seq 7 and server seq 7, both fields become 8 and
	/// ShowSelectDlg runs; with server seq 5 they become 6 and ShowConfirmDlg runs.
	/// </summary>
	void Rlast_packet_seq(Dictionary<string, object> dic){
		if(CheckError(dic) != 0) return;
		int seq = dic.Get<int>("seq");

		if(seq == this.send_seq){
			this.send_seq = seq + 1;
			this.send_queue_seq = seq + 1;
			App.pc.GetComponent<GoHttpUpdater>().ShowSelectDlg();
		}else{
			this.send_seq = seq + 1;
			this.send_queue_seq = seq + 1;

			App.pc.GetComponent<GoHttpUpdater>().ShowConfirmDlg();
		}
	}

	//-------- 악마 강화 ------------------------------------------
	void RdevilUpgrade(Dictionary<string, object> dic) {
		/*
	    	"reward" : {
	        "card" : arr_card	// cardobj
	    },
	    "wallet" : dic_wallet,
	    "carem" : arr_carem
	    "ach_data" : dic_ach	//  가차 있을시
	    
	    "offercarduids" : arr_uids
	    */
		if(CheckError(dic, GetOut) != ERROR_COMMON.NONE) return;
		
		// The reward card arrives as a positional list under reward.card, and GetCard turns it
		// into a Card. That list is converted once here for AddCard and again below for the slot
		// and the result screen.
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
		List<object> x = reward.Get<List<object>>("card");
		App.my.AddCard( App.fn.GetCard( x ), false );
		App.my.SetWallet( wallet );
		App.my.InvalidateInfoPanel();
		
		// Each offered uid is unboxed to int by the foreach, so an element boxed as any other type
		// throws InvalidCastException. The matching card is then looked up with Find and removed
		// from cardlist.
		List<object> offerCarduids = dic.Get<List<object>>("offercarduids");
		foreach( int uid in offerCarduids ){
			App.my.cardlist.Remove( App.my.cardlist.Find( c => c.carduid == uid ) );
		}
		
		// The upgrade manager is reset in this order: drop the base card, reinit its data, enter
		// UPGRADE state, then select the new card. The upgrade slot group is redrawn only if
		// ScDevilWork is found.
		App.um.RemoveBaseCard();
		App.um.InitData();
		App.um.SetDevilWorkState(Def.DEVIL_WORK_STATE.UPGRADE);
		


		Card card = App.fn.GetCard(x);
		App.um.SetSelectedSlotCard( card );

		ScDevilWork scDevilWork = App.sm.PeekComp<ScDevilWork>();
		if(scDevilWork != null){
			
			scDevilWork.grp_upgrade.InvalidateSlot();
		}

		// The result screen is pushed only from the movie's completion callback, after the upgrade
		// movie plays. Its context carries the new card and the isCardUpgrade flag.
		App.movie.PlayExternal(Def.MOVIE.upgrade, delegate(){
			Dictionary<string, object> ctx = new Dictionary<string, object>(){
				{ "card" , card },
				{ "isCardUpgrade" , true }
			};
			App.sm.PushCom<ScCardGetResult1>("pnl_card_get_result",ctx);
		});
	}
	//-------- 아이템 장착 ------------------------------------------
	void Ritemequip(Dictionary<string, object> dic)
	{
		// The reply is passed whole to ItemEquip on the own-card-list screen.
		if(CheckError(dic) != ERROR_COMMON.NONE) return;
		
		App.sm.PeekComp<ScPnlOwnCardList>().ItemEquip(dic);
	}
	//-------- 아이템 장착 해제------------------------------------------
	void Ritemcancel(Dictionary<string, object> dic)
	{
		// Unequip goes through the dialog manager App.mdm, not App.sm, because the card detail
		// dialog handles it.
		if(CheckError(dic) != ERROR_COMMON.NONE) return;
		
		App.mdm.PeekComp<DlgCardDetail>().ItemDelete(dic);
		
	}
	//------- 탈퇴 ----------------------------------------------------

	void Rwithdraw(Dictionary<string, object> dic)
	{
		/*{
			"result" : true
		}*/
		if(CheckError(dic) != ERROR_COMMON.NONE) return;
		

		// Withdrawal closes the connection and returns to the title before the logged_in flag is
		// cleared.
		App.lp.CloseNet();
		App.lp.GotoTitle();
		NortatorContainer.logged_in = false;
	}

	//------- 탐험 뷰 카운트 증가 ------------------------------------
	void RexploreCardpreview(Dictionary<string, object> dic){
		// The wallet is stored without an info panel refresh. type_lst and typeid_lst are parallel
		// lists handed to the dungeon screen only when it is found.
		if(CheckError(dic) != 0) return;

		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		List<object> typeList = dic.Get<List<object>>("type_lst");
		List<object> typeIdList = dic.Get<List<object>>("typeid_lst"); 

		App.my.SetWallet(wallet);

		ScDungeon scDungeon = App.sm.PeekComp<ScDungeon>();
		if( scDungeon != null){
			scDungeon.UseCardViewItem(typeList, typeIdList);
		}
	}
	//------- 서버시간 수신 ------------------------------------------
	void Rservertime(Dictionary<string, object> dic)
	{
		if(CheckError(dic) != ERROR_COMMON.NONE) return;

		uint server_time = dic.Get<uint>("server_time");
		uint timezone = dic.Get<uint>("timezone");

		// CheckDayChanged runs before SyncServerTime, so it compares against the clock as it was
		// before this reply. When it reports a new day, req_attendance is raised.
		if(App.clock.CheckDayChanged(server_time))
			App.clock.req_attendance = true;

		App.clock.SyncServerTime(server_time, timezone);
	}
	//------- 전체 레이드 정보 -------------------------------------
	void Rglobalraidinfo( Dictionary<string, object> dic )
	{
		if( CheckError(dic) != ERROR_COMMON.NONE ) return;

		#region 전체 레이드 정보
		// With an empty "grb" list these defaults stand: FIRST state and an unset RaidBoss.
		ScBRaidMain.RAID_STATE flow_state = ScBRaidMain.RAID_STATE.FIRST;
		RaidBoss boss_info = new RaidBoss();

		//보스 카드 인포 넣
		List<object> grb = dic.Get<List<object>>("grb");
		// grb is positional: boss id, level, max hp, current hp, last attack time, then status,
		// which is stored as the player's boss raid state.
		if(grb.Count > 0 ){
			int i = 0;
			int boss_id = grb.Get<int>(i++);
			int boss_level = grb.Get<int>(i++);
			long boss_max_hp = grb.Get<long>(i++);
			long boss_cur_hp = grb.Get<long>(i++);
			uint last_attack_time = grb.Get<uint>(i++);
			int status = grb.Get<int>(i++);
			boss_info.SetRaidBossInfo(boss_id, boss_level, boss_max_hp, boss_cur_hp, last_attack_time);
			App.my.SetBossRaidState(status);

			// A stored state of NONE or SPECIAL_NONE, or a max hp of 0, lets CheckState(max hp)
			// choose the flow state; any other case is ING. Example: an ING-mapped status with max
			// hp 5000 gives ING, while max hp 0 always goes through CheckState(0).
			if(App.my.GetBossRaidState()== Def.BOSS_RAID_STATE.NONE || App.my.GetBossRaidState()== Def.BOSS_RAID_STATE.SPECIAL_NONE || boss_max_hp == 0){
				flow_state = boss_info.CheckState(boss_max_hp);
			}else{
				flow_state = ScBRaidMain.RAID_STATE.ING;
			}
		}

		//나의 랭킹 정보 넣기 순위, 피해량, 랭킹최대치
		List<object> myRank = dic.Get<List<object>>("my_rank");
		// my_rank holds eight positional fields. The last damage is written both to the user raid
		// record and to raid_info.
		if(myRank.Count > 0 ){
			int i = 0;
			long my_used_uid = myRank.Get<long>(i++);
			int my_rank = myRank.Get<int>(i++);
			int my_cur_damage = myRank.Get<int>(i++);
			int my_last_damage = myRank.Get<int>(i++);
			int my_max_damage = myRank.Get<int>(i++);
			int my_max_rank = myRank.Get<int>(i++);
			uint last_attack_time = myRank.Get<uint>(i++);
			int my_title = myRank.Get<int>(i++);
			App.my.user_info.Set_raid_record(my_last_damage);
			App.my.raid_info.Init(my_used_uid, my_rank, my_cur_damage, my_last_damage, my_max_damage, my_max_rank, last_attack_time, my_title);
		}
		
		//랭킹리스트 정보 리스트 초기화
		List<object> rankList = dic.Get<List<object>>("ranker_list");
		// Each ranker row is positional: user id, name, level, party leader, party rank string,
		// current damage. An empty list yields an empty ranker_info.
		List<ScBRaidMain.RaidRankerInfo> ranker_info = new List<ScBRaidMain.RaidRankerInfo>();
		if(rankList.Count > 0 ){
			for(int i = 0; i < rankList.Count ; i++){
				List<object> rank = rankList.Get<List<object>>(i);

				ScBRaidMain.RaidRankerInfo info = new ScBRaidMain.RaidRankerInfo();

				info._user_id = rank.Get<int>(0);
				info._name = rank.Get<string>(1);
				info._level = rank.Get<int>(2);
				info._party_leader = rank.Get<int>(3);
				info._party_rank = rank.Get<string>(4);
				info._cur_damage = rank.Get<int>(5);

				ranker_info.Add(info);
			}
		}
		
		//조각 인포 넣기
		List<object> piece = dic.Get<List<object>>("piece");


		//다음 버튼 상태 세팅
		int next = dic.Get<int>("next");

		//친구 리스트 랭킹에 관한 정보
		List<object> raidFriendRankerList = dic.Get<List<object>>("friend_rank");

		#endregion

		// The raid screen context starts at rank_index 1. piece and friend_rank are passed as raw
		// lists.
		Dictionary<string, object> dicCtx = new Dictionary<string, object>(){
			{ "BossInfo",  boss_info },
			{ "RAIDSTATE", flow_state },
			{ "ranker_info", ranker_info },
			{ "next", next },
			{ "rank_index", 1 },
			{ "friend_rank", raidFriendRankerList },
			{ "pieces", piece }
		};

		App.sm.Push( "pnl_raid_boss", dicCtx );
		
	}

	/// <summary>
	/// The ranker rows are parsed the same way as in Rglobalraidinfo. The echoed rank index, the
	/// new list and next are written into the context of the current screen via PeekCTX instead of
	/// pushing a new screen. InvalidateRankList then redraws from that context, so the raid screen
	/// has to be the one PeekComp returns.
	/// </summary>
	void Rglobalranker(Dictionary<string, object> dic){
		if( CheckError(dic) != ERROR_COMMON.NONE ) return;

		int echo_rank_index = dic.Get<int>("echo");

		List<object> rankList = dic.Get<List<object>>("ranker_list");
		List<ScBRaidMain.RaidRankerInfo> ranker_info = new List<ScBRaidMain.RaidRankerInfo>();
		for(int i = 0; i < rankList.Count ; i++){
			List<object> rank = rankList.Get<List<object>>(i);
			ScBRaidMain.RaidRankerInfo info = new ScBRaidMain.RaidRankerInfo();
			info._user_id = rank.Get<int>(0);
			info._name = rank.Get<string>(1);
			info._level = rank.Get<int>(2);
			info._party_leader = rank.Get<int>(3);
			info._party_rank = rank.Get<string>(4);
			info._cur_damage = rank.Get<int>(5);
			ranker_info.Add(info);
		}

		int next = dic.Get<int>("next");

		Dictionary<string, object> ctx = App.sm.PeekCTX();
		ctx["ranker_info"] = ranker_info;
		ctx["next"] = next;
		ctx["rank_index"] = echo_rank_index;
		
		App.sm.PeekComp<ScBRaidMain>().InvalidateRankList();
	}

	// 레이드 전투기 종료 시
	void Rentglobalraid(Dictionary<string, object> dic){
		// The fight is not simulated by the server here. The reply carries the party, boss data
		// and part state; the client runs the whole battle with BattleLogic and reports the result
		// through ReqResultGlobalRaid.
		if( CheckError(dic) != ERROR_COMMON.NONE ) return;

		//히트수
		int all_hit = dic.Get<int>("hit");
		//히트카운터를 위해
		App.fm.party_bonus_cond.all_hits = all_hit;

		//지갑
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		App.my.SetWallet(wallet);

			// 보상 정보
		// 승리 보상 - 별, 전회, 맥스 우정 상태 얻은 별 보상
		Dictionary<string, object> w_reward = dic.Get<Dictionary<string, object>>("w_reward");
		// 패배 보상
		Dictionary<string, object> l_reward = dic.Get<Dictionary<string, object>>("l_reward");
		
		// Only the win reward values are read. Below, the lose reward reuses these same win values
		// whenever l_reward is present.
		int fp = w_reward.Get<int>("fp");
		int coin = w_reward.Get<int>("coin");
		int exp = w_reward.Get<int>("exp");

		//====default 적 생성=======
		List<object> src_party = dic.Get<List<object>>("src_party");

		List<BattleCard> enemy_cards = new List<BattleCard>();


		// Each src_party entry gives the card uid at index 0 and attack, defence and hp at 3, 4
		// and 5. The matching card in the player's cardlist has its stats overwritten with these
		// values before being wrapped. These cards become the player side in InitBattle.
		foreach(object party in src_party) {
			List<object> card = party as List<object>;
			int carduid = card.Get<int>(0);
			int attack = card.Get<int>(3);
			int defend = card.Get<int>(4);
			int hp = card.Get<int>(5);

			Card c = App.my.cardlist.Find( x => x.carduid == carduid );
			c.ap = attack;
			c.dp = defend;
			c.hp = hp;

			BattleCard enemy = new BattleCard(c);
			enemy_cards.Add(enemy);
		}
		List<object> part_d1 = dic.Get<List<object>>("part_d1");
		List<object> part_d2 = dic.Get<List<object>>("part_d2");
		List<object> grb = dic.Get<List<object>>("grb");

		//-- 보스 파츠
		List<int> raid_boss_ids = grb.Get<List<object>>(2).ConvertAll(o=> System.Convert.ToInt32(o));
		int index =0;
		bool isBossDie = false;
		if(grb.Get<int>(1) == 2){
			isBossDie =true;
		}
		if(isBossDie){
			index = 3;
		}else{
			index = 0;
		}
		int boss_id = raid_boss_ids[index];

		List<object> gbr = grb;
		
		// The boss Card is built from grb positions 0, 3, 4 and 5, a triple from 7–9 and a
		// quadruple from 10–13. Its level is then forced to 1, and its hp is set from position 6
		// rather than 5.
		BattleCard def_boss_card = new BattleCard(new Card( 
			gbr.Get<int>(0) , boss_id , 0 , 
			gbr.Get<int>(3) , gbr.Get<int>(4) , gbr.Get<long>(5),
			new int[]{ gbr.Get<int>(7)  , gbr.Get<int>(8)  , gbr.Get<int>(9)  }, 
			new int[]{ gbr.Get<int>(10) , gbr.Get<int>(11) , gbr.Get<int>(12) , gbr.Get<int>(13)},
			Def.CARD_STATE.NORMAL, Def.POWER.S
		));
		def_boss_card.level = 1;
		def_boss_card.hp = gbr.Get<long>(6);

		List<BattleCard> enemy_boss= new List<BattleCard>() {def_boss_card};


		//==== DUNGEON 대입해준다. =========
		DUNGEON.Dungeon dungeon = new DUNGEON.Dungeon();

		// 보상 아이템
		StepReward reward = new StepReward();
		reward.goods.fp = fp;
		reward.goods.coin = coin;
		reward.goods.exp = exp;

		reward.step_type = DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE;
		// The battle type is set to B_RAID at this point.
		reward.brt = Def.BATTLE_TYPE.B_RAID;// 전투 타입 만들때 이부분에서 바꿔준다. 
		if(l_reward!=null){
			reward.lose_reward.exp = exp;
			reward.lose_reward.coin = coin;
			reward.lose_reward.fp = fp;
		}
		dungeon.step_reward = reward;
		App.my.dungeon = dungeon;

		//랜덤 초기화
		App.rand.ResetSeed_Time();
		
		BattleLogic.BATTLE_USER_INFO battle_user_info;
		battle_user_info.cards = enemy_cards;
		battle_user_info.title_id = App.my.user_info.Get_Title();
		
		BattleLogic.BATTLE_USER_INFO enemy_boss_user_info;
		enemy_boss_user_info.cards = enemy_boss;
		enemy_boss_user_info.title_id = 0;

		// Part destruction from part_d1 and part_d2 is applied only while the boss is alive.
		// StepAll then runs the whole battle to its end.
		dungeon.battle_logic.InitBattle( battle_user_info,  enemy_boss_user_info, false, true, false);
		dungeon.battle_logic.raid_boss_ids = raid_boss_ids;

		//파츠를 요구하는 보스일때 파츠를 파괴시킨다.
		if(!isBossDie){
			dungeon.battle_logic.Check_Part_Destroy(part_d1, part_d2);
		}
		dungeon.battle_logic.StepAll();

		BattleCard enemy_boss_card = App.my.dungeon.battle_logic.EnemyCards[0];
		int total_damge = App.my.dungeon.battle_logic.GetTotalDamge();
		// Damage is grb[5] minus the boss HP after the battle, for example 10000 - 7500 = 2500.
		// This value is only logged; the request uses GetTotalDamge.
		int used_dmg = System.Convert.ToInt32(gbr.Get<long>(5) - enemy_boss_card.HP);
		DebugEmptyLogger.Log(used_dmg);


		// echo carries the boss card uid and the total damage. hits is the server's prior hit
		// count plus this fight's, for example 40 + 12 = 52.
		List<int> echo = new List<int>();
		echo.Add(enemy_boss_card.carduid);
		echo.Add(total_damge);

		int cur_hit_count = App.my.dungeon.battle_logic.GetHitCount();
		int hits = all_hit + cur_hit_count;

		List<object> raid_reqs = new List<object>();
		raid_reqs.Add(total_damge);
		raid_reqs.Add(hits);
		
		App.lp.ReqResultGlobalRaid(echo, cur_hit_count, raid_reqs, hits);
	}
	
	/// <summary>
	/// Achievements depend on the raid state stored before this reply: ING counts a normal raid
	/// entry and SPECIAL a strong raid entry.
	/// </summary>
	void Rresultglobalraid(Dictionary<string, object> dic){
		if(CheckError(dic) != ERROR_COMMON.NONE) return;
		Def.BOSS_RAID_STATE prev_state = App.my.GetBossRaidState();
		if(prev_state == Def.BOSS_RAID_STATE.ING){
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.BOSS_RAID_ENTER	, -1, 1);
		}
		if(prev_state == Def.BOSS_RAID_STATE.SPECIAL){
			App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.STRONG_BOSS_RAID_ENTER	, -1, 1);
		}
		List<object> echo = dic.Get<List<object>>("echo");
		// The echo values are unboxed with (int) casts, so they must arrive boxed as int. hit is
		// all_hit minus the local battle's hit count, for example 52 - 12 = 40, and stays 0 when
		// all_hit is 0.
		int total_damage = (int)echo[0];
		int all_hit =  (int)echo[1];
		int hit = 0;
		if(all_hit!= 0) hit = all_hit - App.my.dungeon.battle_logic.GetHitCount();

		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

		// Here the wallet may be absent, so it is applied only when present.
		if(wallet!=null)App.my.SetWallet(wallet);

		bool is_levelUP = dic.Get<bool>("levelup");
		int c_piece = dic.Get<int>("complete_piece"); // 0 을 받으면 조각 없으면 실패 멘트 나온다.
		int pieceId = dic.Get<int>("piece_id");
		App.my.dungeon.is_levelup = is_levelUP;

		// The battle result screen always gets dungeon_id 5 and BATTLE mode, together with hit
		// totals, damage and piece data.
		Dictionary<string, object> dicCtx = new Dictionary<string, object>(){
			{ "battle_mode" , Def.BATTLE_MODE.BATTLE },
			{ "dungeon_id", 5 },
			{ "hit", hit },
			{ "all_hits", all_hit },
			{ "total_damage", total_damage },
			{ "piece_id",  pieceId},
			{ "complete_piece", c_piece }
		};
		App.sm.Push( "pnl_battle_raid_boss_big", dicCtx );

		App.my.InvalidateInfoPanel();
	}
	
	
	
	
	
	
	
	
	
	
	//-----------------------신버전 페이스북 친구 보낸 하트 보내기 --------	
	void Rfriendrating(Dictionary<string, object> dic){
		// The cooldowns arrive as int and are cast to uint for InitInfo, so a negative value would
		// wrap to a large number.
		if(CheckError(dic, null) != 0) return;

		List<object> user_ratings = dic.Get<List<object>>("userratinglist");
		int heart_cool_time = dic.Get<int>("heartcooltime");
		int invite_cool_time = dic.Get<int>("invitecooltime");
		int my_heart_cnt =  dic.Get<int>("heartcnt");
		int total_invite_cnt = dic.Get<int>("totalinvitecnt");
		List<object> invite_reward = dic.Get<List<object>>("invitereward");
		uint season_over_time = dic.Get<uint>("seasonovertime");
		uint invite_time = dic.Get<uint>("invite_time");

		App.my.facebook_info.InitInfo(my_heart_cnt, (uint)heart_cool_time, total_invite_cnt, (uint)invite_cool_time, invite_time, season_over_time);

		// The friend rank list, invite rewards and rank tab are refreshed only when the Facebook
		// screen is found.
		ScFacebook sc = App.sm.PeekComp<ScFacebook>();
		if(sc!=null){
			sc.grp_friends_rank.UpdateFriendRank(user_ratings);
			sc.grp_facebook_invite.UpdateRewardInfo(invite_reward);
			sc.OnFriendRankTab();
		}
	}
	
	void Rfacebookinvite(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		uint invite_time = dic.Get<uint>("invite_time");
		int total_invite_cnt = dic.Get<int>("totalinvitecnt");
		Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");

		// Only the invite total is stored locally. The invite time and reward go to the invite
		// group.
		App.my.facebook_info.total_invite_count = total_invite_cnt;

		ScFacebook sc = App.sm.PeekComp<ScFacebook>();
		if(sc!=null){
			sc.grp_facebook_invite.UpateSendInfo(invite_time, reward);
			sc.Invalidate();
		}
	}
	
	void Rfriendheart(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		string userUid = dic.Get<string>("useruid");
		uint heart_time = dic.Get<uint>("heart_time");
		int my_heart_cnt = dic.Get<int>("heartcnt");
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

		Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
		// fp from the reward is used only to format the success message. The cooldown update goes
		// to the friend or the total ranking list depending on facebook_state.
		int fp = reward.Get<int>("fp");
		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		App.my.facebook_info.heart_cnt = my_heart_cnt;
		
		ScFacebook sc = App.sm.PeekComp<ScFacebook>();
		if(sc!=null){
			if(sc.facebook_state == Def.FACEBOOK_UI_STATE.FRIEND_RANKING){
				sc.grp_friends_rank.UpdateHeartCooltime(userUid, heart_time);
			}else if(sc.facebook_state == Def.FACEBOOK_UI_STATE.TOTAL_RANKING){
				sc.grp_all_rank.UpdateHeartCooltime(userUid, heart_time);
			}
			App.mdm.Confirm(string.Format((string)App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_SEND_HEART_SUCCESS), fp), -40f);
			sc.Invalidate();
		}
	}
	
	void RdarknessRanker(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		// The ranking goes to the Facebook screen for English, Japan and Taiwan, and to the Kakao
		// screen for Korean; any other country code leaves this reply unused. A next of 0 means
		// the last page, so it is passed as false.
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.English ||
			App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
			App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan
		){
			int next = dic.Get<int>("next"); //0 이 마지막, 1이면 더있네
			int mydarknessrank = dic.Get<int>("mydarknessrank");
			List<object> ranker = dic.Get<List<object>>("ranker");

			App.my.user_info.Set_record_rank(mydarknessrank);

			ScFacebook sc = App.sm.PeekComp<ScFacebook>();
			if(sc!=null){
				sc.grp_all_rank.UpdateRankList(ranker, next == 0? false : true, mydarknessrank);
			}
		}else if(App.conf.country_code == Conf.LOCALE_COUNTRY.Korean){
			int next = dic.Get<int>("next");
			int mydarknessrank = dic.Get<int>("mydarknessrank");
			List<object> ranker = dic.Get<List<object>>("ranker");

			App.my.kakao_info.mykko.rank = mydarknessrank;
			
			ScKakaoTalk sc = App.sm.PeekComp<ScKakaoTalk>();
			if(sc!=null){
				sc.grp_all_rank.UpdateRankList(ranker, next == 0? false : true);
			}
		}
	}

	//-------- 카카오 친구 기록보기---------------------
	void Rkakaofriendrating(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		List<object> user_ratings = dic.Get<List<object>>("userratinglist");
		List<object> invitelist = dic.Get<List<object>>("invitelist");
		int heart_cool_time = dic.Get<int>("heartcooltime");
		int invite_cool_time = dic.Get<int>("invitecooltime");
		int heart_send_cnt =  dic.Get<int>("heartcnt");
		int total_invite_cnt = dic.Get<int>("invitecnt");
		int total_invite_count = dic.Get<int>("totalinvitecnt");

		int flag_heart = dic.Get<int>("flag_heart");//0이면 보낼 수 있음 1 이면 보낼수 없음

		List<object> invite_reward = dic.Get<List<object>>("invitereward");
		uint season_over_time = dic.Get<uint>("seasonovertime");
		
		// flag_heart 1 means hearts cannot be sent and is passed as true. The stored dungeon
		// record is passed as well. SetMyAllowGift below reads is_giftable only after InitInfo has
		// run.
		App.my.kakao_info.InitInfo(
			(uint)heart_cool_time, (uint)invite_cool_time,
			heart_send_cnt, total_invite_count, total_invite_cnt,
			season_over_time, flag_heart == 1, App.my.user_info.Get_dungeon_record());

		ScKakaoTalk sc = App.sm.PeekComp<ScKakaoTalk>();
		if(sc!=null){
			sc.grp_friends_rank.UpdateFriendRank(user_ratings);
			sc.grp_friends_rank.SetMyAllowGift(App.my.kakao_info.mykko.is_giftable);
			sc.grp_kakao_invite.UpdateInviteList_From_Server(invitelist);
			sc.grp_kakao_invite.UpdateRewardInfo(invite_reward);
			sc.OnFriendRankTab();
		}
	}
	//-------- 카카오 하트 보내기 ------
	void Rkakaoheart(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;
		
		string userUid = dic.Get<string>("useruid");
		int heart_time = dic.Get<int>("heart_time");
		int my_heart_cnt = dic.Get<int>("heartcnt");
		App.my.kakao_info.heart_send_cnt = my_heart_cnt;
		
		ScKakaoTalk sc = App.sm.PeekComp<ScKakaoTalk>();
		if(sc!=null){
			// userUid arrives as a string and goes through Convert.ToInt32, which throws
			// FormatException on non-numeric text.
			sc.grp_friends_rank.UpdateHeartCooltime(System.Convert.ToInt32(userUid), (uint)heart_time);
			sc.grp_friends_rank.SendKakaoMsg();
			sc.Invalidate();
		}
	}
	
	void Rkakaoinvite(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		string kakao_id = dic.Get<string>("kakaoid");
		int invite_time = dic.Get<int>("invite_time");
		int total_invite_cnt = dic.Get<int>("invitecnt");
		Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");

		// The invite count is stored before the invite group is given the kakao id, time and
		// reward.
		App.my.kakao_info.invite_send_cnt = total_invite_cnt;

		ScKakaoTalk sc = App.sm.PeekComp<ScKakaoTalk>();
		if(sc!=null){
			sc.grp_kakao_invite.UpateSendInfo(kakao_id, (uint)invite_time, reward);
			sc.Invalidate();
		}
	}
	
	
	void Rkakaoinvitedeny(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		string kakao_id = dic.Get<string>("kakaoid");
		int invite_time = dic.Get<int>("invite_time");
		ScKakaoTalk sc = App.sm.PeekComp<ScKakaoTalk>();
		if(sc!=null){
			// A denied invite reuses UpateSendInfo with a null reward.
			sc.grp_kakao_invite.UpateSendInfo( kakao_id, (uint)invite_time, null);
			sc.Invalidate();
		}
	}


	void Rsetheartflag(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		// No value is read from the reply: the stored flag is inverted, and the screen is
		// refreshed from it.
		App.my.kakao_info.mykko.is_giftable = !App.my.kakao_info.mykko.is_giftable;

		ScKakaoTalk sc = App.sm.PeekComp<ScKakaoTalk>();
		if(sc!=null){
			sc.grp_friends_rank.SetMyAllowGift( App.my.kakao_info.mykko.is_giftable );
			sc.grp_friends_rank.UpdateMyInfo_item();
		}
	}
	
	void Rsetpush(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		int isPush = dic.Get<int>("push");
		// The push setting is stored under "push_on", and Flush writes it out.
		PreviewLabs.PlayerPrefs.SetInt("push_on", isPush);
		PreviewLabs.PlayerPrefs.Flush();

	}

	void Rbuyshopitempartyslot(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		int itemid = dic.Get<int>("itemid");

		// The wallet is always stored, but the panel refresh and slot opening happen only when the
		// party edit screen is found.
		App.my.SetWallet(wallet);

		ScEditParty epCom = App.sm.PeekComp<ScEditParty>();
		if(epCom != null){
			App.my.InvalidateInfoPanel();
			epCom.OpenSlot(itemid);
		}

	}

	void Rselectparty(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		int partySlotIndex = dic.Get<int>("partyslot");
		bool isEcho = dic.Get<bool>("echo");

		ScEditParty epCom = App.sm.PeekComp<ScEditParty>();
		if(epCom != null){
			// The echo flag goes to SaveSlotIndex together with the slot index.
			epCom.SaveSlotIndex(partySlotIndex, isEcho);
		}
	}

	void RreviewReward(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		// On success, the localized review URL is opened in the system browser.
		Application.OpenURL(
			(string)App.db.GetLocale(LOCALE_DB.UI_LOCALE.AOS_REVIEW_EVENT_URL)
		);

	}
	
	void Rcashbalance(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		int balance = dic.Get<int>("balance");

		// Only the cash balance is replaced; the rest of the wallet is left as it was.
		App.my.wallet_info.Set_cash(balance);
		
		App.my.InvalidateInfoPanel();
	}

	void Rskillpreview(Dictionary<string, object> dic){
		if(CheckError(dic, null) != 0) return;

		int posId = dic.Get<int>("echo");
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		
		App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		ScPnlOwnCardList ownListCom = App.sm.PeekComp<ScPnlOwnCardList>();
		DlgCardDetail detailCom = App.mdm.PeekComp<DlgCardDetail>();

		// The skill preview prefers the own-card-list screen. The card detail dialog is used only
		// when that screen is not found.
		if(ownListCom != null){
			ownListCom.ShowSkillPreview(posId);
		}else if(detailCom != null){
			detailCom.ShowSkillPreview(posId);
		}
	}

	
	

}
