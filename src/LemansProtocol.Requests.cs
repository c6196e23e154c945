/*
 * Builds the request messages this client sends to the game server. Each public method fills a
 * fresh string-keyed Dictionary with a "cmd" command name and that request's arguments, turns it
 * into JSON with JSONSerialize, and hands the text to SecureSendAction with true. The methods
 * share no fields, so nothing here forces an order between calls. Spending is described by nested
 * "cost" maps keyed by currency or item names. Free text typed by the player goes through
 * App.sp.CheckSlang before it is stored. Most methods convert lists to arrays before serializing.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class LemansProtocol : HttpCaller {
	
	// 선물함 불러오기
	public void ReqGiftList() {
		// Sends only the command name; the server gets no further fields for this request.
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qgiftlist");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqFpList() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"QfpGiftlist");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	/// <summary>
	/// Sends exactly the same Qgiftlist message as ReqGiftList, so the server cannot tell the two
	/// calls apart.
	/// </summary>
	public void ReqKakaoGiftList() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qgiftlist");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqReceivegift(List<int> mail_uid) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qreceivegift");
		// The list is copied into an array, so an empty list sends an empty array. A null list
		// throws NullReferenceException here, before anything is sent.
		msg_dic.Add("mailuid", 	mail_uid.ToArray());
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqReceivegiftAll(int type) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",	"QreceivegiftAll");
		// The type number is forwarded unchanged; this method does no range check on it.
		msg_dic.Add("type", 	type);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 친구목록 불러오기
	public void ReqFriendList() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qfriendlist");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 쪽지 보내기
	public void ReqSendMail(string user_id, string message, bool is_sticker_on) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",			"Qwritemail");
		msg_dic.Add("ruseruid",	user_id);
		// Only the message text is filtered through CheckSlang. The recipient id and the sticker
		// flag are sent exactly as given.
		msg_dic.Add("msg",			App.sp.CheckSlang(message));
		msg_dic.Add("sticker",			is_sticker_on);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 받은 쪽지들 가져오기
	public void ReqFriendMailList() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qfriendmaillist");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqWriteFriendMail(string ruseruid, bool is_dungeon = false) {
		// Surrounding whitespace is trimmed, and an empty result returns without sending anything.
		// For example, "  ab " becomes "ab" and is sent, while "   " sends nothing. A null
		// ruseruid throws NullReferenceException at Trim.
		ruseruid = ruseruid.Trim();
		if(ruseruid.Equals(string.Empty)) return;
		
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qwritefriendmail");
		msg_dic.Add("ruseruid",	ruseruid);
		// The is_dungeon flag travels in the "echo" field and defaults to false.
		msg_dic.Add("echo",		is_dungeon);
		msg_json = JSONSerialize(msg_dic);
		
		SecureSendAction(msg_json, true);
	}

	// 친구 수락하기
	public void ReqAcceptFriend(string useruid) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		// Accept, remove and refuse share one shape: the command name plus a single "useruid"
		// string, passed without trimming or checks.
		msg_dic.Add("cmd",	"Qacceptfriend");
		msg_dic.Add("useruid",	useruid);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 친구 지우기
	public void ReqRemoveFriend(string useruid) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qremovefriend");
		msg_dic.Add("useruid",	useruid);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 친구 거절하기
	public void ReqRefuseFriend(string useruid) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qrefusefriend");
		msg_dic.Add("useruid",	useruid);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 거래소 리스트 가져오기
	public void ReqTradeList() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qtradelist");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 거래소에 올림.
	public void ReqTradeApply(string ruserid, string msg, string type, int qty) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"QtradeApply");
		// The recipient is sent under "ruseruid", the same key ReqSendMail uses for its target.
		msg_dic.Add("ruseruid",	ruserid);
		msg_dic.Add("msg",		App.sp.CheckSlang(msg));
		// The traded item is a one-entry map keyed by the type string. For example, type "x" with
		// qty 3 gives {"x":3}.
		msg_dic.Add("tradeitem",		new Dictionary<string,object>{{type, qty}});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqTradeReply(int trade_id, string msg, string type, int qty) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"QtradeReply");
		// A reply refers to an existing trade by its numeric id rather than naming a recipient.
		// Its item map is built the same way as in ReqTradeApply.
		msg_dic.Add("tradeid",	trade_id);
		msg_dic.Add("msg",		App.sp.CheckSlang(msg));
		msg_dic.Add("tradeitem",		new Dictionary<string,object>{{type, qty}});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 거래 수락
	public void ReqTradeAccept(int trade_id, string msg) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"QtradeAccept");
		msg_dic.Add("tradeid",	trade_id);
		msg_dic.Add("msg",		App.sp.CheckSlang(msg));
		// The cost is always 10 cash, whatever the arguments; callers cannot change it.
		msg_dic.Add("cost",		new Dictionary<string,object>{{"cash", 10}});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 거래 취소
	public void ReqTradeCancel(int trade_id) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"QtradeCancel");
		// A cancel carries only the trade id, with no message and no cost.
		msg_dic.Add("tradeid",	trade_id);

		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 스토리 목록 가져오기.
	public void ReqStoryList(int story_id) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd", 		"Qstorylist");
		// The story id is sent only as "echo" here, with no "storyid" field. ReqClearStory sends
		// it under both keys.
		msg_dic.Add("echo",		story_id);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 스토리 처리.
	public void ReqClearStory(int story_id) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qclearstory");
		msg_dic.Add("storyid",	story_id);
		// The same story id is repeated under "echo".
		msg_dic.Add("echo",		story_id);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 카드 합성.
	public void ReqCardCombine(int basecardid, int[] offercards, int coin) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",			"QcardCombine");
		msg_dic.Add("basecardid",	basecardid);
		// The offered card ids are passed as the caller's array, without a copy. The coin amount
		// is nested under "cost".
		msg_dic.Add("offercards",		offercards);
		msg_dic.Add("cost", new Dictionary<string,object>{{"coin", coin}});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 유저 정보 셋팅
	public void ReqSetUserInfo(string greeting, string nickname, int wish1, int wish2) {
		// The two wish values are boxed into a list and then sent as an array. For example, 3 and
		// 7 become [3,7].
		List<object> wish_list = new List<object>{wish1, wish2};
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",				"Qsetuserinfo");
		// Only the greeting is filtered through CheckSlang. The nickname is sent as given.
		msg_dic.Add("info",	new Dictionary<string,object>{
			{"greeting",	App.sp.CheckSlang(greeting)},
			{"nickname",	nickname},
			{"wishlist",	wish_list.ToArray()}
		});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
		
	// 파티정보 셋팅.
	public void ReqSetParty(int[] members, int leader_id, int leaderpower, Def.PARTY_RANK p_rank, int pp, int arenamatchpoint, int slot) {
		// The local members array is padded with zeros or cut to exactly six entries before
		// sending. For example, {11,12,13,14} becomes {11,12,13,14,0,0}, and an eight-entry array
		// keeps its first six. The caller's own variable keeps its original array.
		System.Array.Resize<int>(ref members, 6);
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",				"Qsetparty");
		msg_dic.Add("members",			members);
		msg_dic.Add("leader",				leader_id);
		msg_dic.Add("leaderpower",		leaderpower);
		// The rank is sent as the enum member's name in lower case, not as its numeric value.
		msg_dic.Add("partyrank",			p_rank.ToString().ToLower());
		msg_dic.Add("partypoint",		pp);
		msg_dic.Add("arenamatchpoint",	arenamatchpoint);
		msg_dic.Add("partyslot",			slot);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 미니 도감 리스트.
	public void ReqMiniAlbumList() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
	  	msg_dic.Add("cmd", "Qminialbumlist");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 미니 도감 완료 보상
	public void ReqAlbumReward(int album_id) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
	  	msg_dic.Add("cmd",		"Qalbumreward");
		msg_dic.Add("albumid",	album_id);
		msg_dic.Add("echo", 		album_id);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 잭팟
	public void ReqJackpot() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
	  	msg_dic.Add("cmd",	"Qjackpot");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 던전 입장하기 - 일반 전투
	public void ReqEntDun(int dungeon_id, int fp, int event_coin, int energy, int silver, List<object> echo) {
		Dictionary<string,object> dic_cost = new Dictionary<string, object>();
		// Only nonzero amounts get an entry in the cost map. For example, fp 0, energy 5 and
		// silver 300 give {"en":5,"coin":300}. If all four are zero, an empty map is sent.
		if(fp != 0)				dic_cost["fp"]	= fp;
		if(event_coin != 0)		dic_cost["ec"]		= event_coin;
		if(energy != 0)			dic_cost["en"]		= energy;
		if(silver != 0)			dic_cost["coin"]	= silver;
		
		string msg_json;		
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qentdun");
		msg_dic.Add("dungeonid",	dungeon_id);
		// The echo list is copied into an array; a null list throws here.
		msg_dic.Add("echo",		echo.ToArray());
		msg_dic.Add("cost",		dic_cost);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 던전 입장하기 - 발판 적용
	public void ReqEntDun_Relay(int dungeon_id, int fp, int event_coin, int energy, int silver, List<object> echo, string type, int p_cost) {
		Dictionary<string,object> dic_cost = new Dictionary<string, object>();
		if(fp != 0)		dic_cost["fp"]	= fp;
		if(event_coin != 0)		dic_cost["ec"]		= event_coin;
		if(energy != 0)	dic_cost["en"]		= energy;
		if(silver != 0)			dic_cost["coin"]	= silver;
		
		string msg_json;		
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"Qentdun");
		msg_dic.Add("dungeonid",	dungeon_id);
		msg_dic.Add("echo",		echo.ToArray());
		msg_dic.Add("cost",		dic_cost);
		// Builds the same message as ReqEntDun plus a one-entry "relay_cost" map keyed by the type
		// string. For example, type "x" with p_cost 2 gives {"x":2}.
		msg_dic.Add("relay_cost", new Dictionary<string, object>{{type,p_cost}});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 아레나 기록 가져오기.
	public void ReqArenaMyinfo() {
		string msg_json;		
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd", 		"QarenaMyinfo");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	public void ReqArenaDuel(int type, int coin) {
		string msg_json;		
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd", 	"QarenaDuel");
		msg_dic.Add("type",	type);
		// The duel type and the coin cost are forwarded unchanged.
		msg_dic.Add("cost",	new Dictionary<string,object>{{"coin", coin}});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	public void ReqArenaResult() {
		string msg_json;		
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd", 		"QarenaResult");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 아레나 랭커 정보 가져오기.
	public void ReqArenaRanker(int start, int end) {
		string msg_json;		
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",		"QarenaRanker");
		// The rank bounds are forwarded as given; this method does not check that start is at most
		// end.
		msg_dic.Add("start", 		start);
		msg_dic.Add("end",		end);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	public void ReqPreSkillSwap(int basecardid, int baseskill, int offercardid, int offerskill, int coin) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",			"QpreSkillswap");
		msg_dic.Add("basecardid",	basecardid);
		// Only the base skill index is shifted up by one; the offer skill is sent unchanged. For
		// example, baseskill 0 and offerskill 2 are sent as 1 and 2.
		msg_dic.Add("baseskill",		baseskill + 1);
		msg_dic.Add("offercardid",	offercardid);
		msg_dic.Add("offerskill",	offerskill);
		msg_dic.Add("cost",	new Dictionary<string,object>{{"coin",coin}});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	public void ReqSkillSwap() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd","Qskillswap");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 던전 리스트 가져오기.
	public void ReqDungunList(int type = 0) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd", 	"Qdunlist");
		// The dungeon list type goes in "echo" and defaults to 0 when omitted.
		msg_dic.Add("echo",	type);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 출석부 체크
	public void ReqCheckAttendance() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd","Qcheckattendance");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 탐색 카드 보기.
	public void ReqExploreCardpreview(int cost) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		
		msg_dic.Add("cmd", "QexploreCardpreview");
		// The preview cost is always charged under the "cash" key.
		msg_dic.Add("cost", new Dictionary<string,object>{{"cash",cost}});
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 영역 개척 다음 셀.
	public void ReqNextCell(List<object> args) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd", 			"Qnextcell");
		// Unlike most requests here, the argument list is stored as the List itself, without
		// converting it to an array.
		msg_dic.Add("previewtype",	args);
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 영역 개척 결과. - 비전투
	public void ReqResultCell_NotBattle(string type) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();
		msg_dic.Add("cmd",	"Qresultcell");
		// A non-battle result carries only the type string inside "cres".
		msg_dic.Add("cres", new Dictionary<string,object>{ {"type", type} });
		msg_json = JSONSerialize(msg_dic);		
		SecureSendAction(msg_json, true);
	}
	
	// 영역 개척 결과. - 전투
	public void ReqResultCell_Battle(string type, string result, List<List<int>> _party) {
		List<object> party = new List<object>();
		// Each inner list becomes an int array, so the party is sent as an array of arrays. A null
		// inner list throws here.
		foreach(List<int> item in _party) {
			party.Add(item.ToArray());
		}
		
		Dictionary<string,object> cres = new Dictionary<string, object>{
			{"type",		type},
			{"bres",		result}
		};
		
		// The match is exact and case-sensitive. Only "win" stores the party as "src_party"; any
		// other result, such as "lose" or "Win", stores it as "dst_party". A null result throws.
		if(result.Equals("win"))		cres["src_party"] = party.ToArray();
		else							cres["dst_party"] = party.ToArray();

		
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"Qresultcell"},
			{"cres",	cres}
		};
		
		string msg_json = JSONSerialize(msg_dic);	
		SecureSendAction(msg_json, true);		
	}
	
	public void ReqLoseAction(string action) {
		Dictionary<string,object> cost = null;
		// Only the action "retry" carries a cost of 200 cash. Any other action still sends a
		// "cost" key, with a null value.
		if(action.Equals("retry")) {
			cost = new Dictionary<string,object>{
				{"cash",200}
			};
		}
		
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();	
		msg_dic.Add("cmd",	"Qloseaction");
		msg_dic.Add("act",	action);
		msg_dic.Add("cost",	cost);
		msg_json = JSONSerialize(msg_dic);	
		SecureSendAction(msg_json, true);		
	}

	public void ReqSelectRevenge(int user_uid, int cost) {
		string msg_json;
		// The user id is sent as text, so 42 goes out as "42". The cost is charged under "fp".
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",		"Qselectrevenge"},
			{"seluseruid",	user_uid.ToString()},
			{"cost",		new Dictionary<string,object>{{"fp",cost}}}
		};
		
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 레이드보스 리스트
	public void ReqRaidBossList(bool is_explore=false) {
		string msg_json;
		// The is_explore flag is sent as "echo" and defaults to false.
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"QraidBosslist"},
			{"echo",	is_explore}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 레이드보스 전투 입장.
	public void ReqEntRaidBoss(int raidbossuid, int cost) {
		string msg_json;
		// Entry is charged under the "en" key.
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",		"QentraidBoss"},
			{"raidbossuid", raidbossuid},
			{"cost",			new Dictionary<string,object>{{"en", cost}}}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 오늘의 카드 보상 요청하기.
	public void ReqTodayCardReward() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"QtodaycardReward"}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqMainExplore() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"Qmainexplore"}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 전직하기
	public void ReqRecontract(int cuid, string cost_type, int cost) {
		string msg_json;
		// cost_type is both the key of the cost map and the echo value. For example, "cash" with
		// cost 50 gives cost {"cash":50} and echo "cash".
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",			"Qrecontract"},
			{"basecardid",	cuid},
			{"cost",			new Dictionary<string,object>{{cost_type, cost}}},
			{"echo",			cost_type}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	// 전직( 변신카드 선택 )
	public void ReqOptionRecontract(int cuid, int type, string cost_type, int cost) {
		string msg_json;
		// Built like ReqRecontract but with an extra "type" field.
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",			"QoptionRecontract"},
			{"basecardid",	cuid},
			{"type",			type},
			{"cost",			new Dictionary<string,object>{{cost_type, cost}}},
			{"echo",			cost_type}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 서포트, 용병 선택
	public void ReqSelectSupport(string type, List<int> id_list, int cost) {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",			"Qselectsupport"},
			{"act",			type},
			{"select",		id_list.ToArray()}
		};
		
		// "non" adds a null cost, and "support" and "mercenary" both charge the cost under "fp".
		// Any other act string sends no "cost" key at all. The cost argument is ignored for "non".
		if(type.Equals("non"))						msg_dic.Add("cost", null);
		else if(type.Equals("support"))				msg_dic.Add("cost", new Dictionary<string,object>{{"fp",cost}});
		else if(type.Equals("mercenary"))				msg_dic.Add("cost", new Dictionary<string,object>{{"fp",cost}});
		
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 아이템 사용.
	public void ReqUseItem(string type, int cnt, int target_uid) {
		string msg_json;
		// The item type is the key of the cost map and cnt its value. target_uid is sent as
		// "target".
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"Quseitem"},
			{"cost",	new Dictionary<string,object>{{
				type, cnt
			}}},
			{"target", target_uid}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	public void ReqExitDun() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>();	
		msg_dic.Add("cmd","Qexitdun");
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqRaidBossResult_Win(bool ent_explore = false) {
		string msg_json;		
		// Both "type" and "bres" are fixed, so this call always reports a win against an "RB"
		// target.
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"QresultraidBoss"},
			{"cres",	new Dictionary<string,object>{
				{"type",	"RB"},
				{"bres",	"win"}
			}},
			{"echo",	ent_explore}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 보스전에 진 경우 ( 상대팀 카드 넘기기.).
	public void ReqRaidBossResult_Lose(List<List<int>> dst_party, bool ent_explore = false) {
		// The opposing party is converted the same way as in ReqResultCell_Battle and always sent
		// under "dst_party" with bres "lose".
		List<object> party = new List<object>();
		foreach(List<int> item in dst_party) {
			party.Add(item.ToArray());
		}
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"QresultraidBoss"},
			{"cres",	new Dictionary<string,object>{
				{"type",	"RB"},
				{"bres",	"lose"},
				{"dst_party", party.ToArray()}
			}},
			{"echo", ent_explore}
		};
		msg_json = JSONSerialize(msg_dic);		
		SecureSendAction(msg_json, true);
	}
	
	public void ReqResultRevenge(string result, bool is_win) {
		string msg_json;
		// The result type is fixed to "v". The is_win flag goes separately in "echo" and is not
		// derived from the result string.
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"Qresultrevenge"},
			{"cres", 	new Dictionary<string,object>{
				{"type",	"v"},
				{"bres",	result}
			}}, 
			{"echo",	is_win}
		};
		msg_json = JSONSerialize(msg_dic);		
		SecureSendAction(msg_json, true);
	}
	
	// 복수전 취소..
	public void ReqRevengeCancel() {
		string msg_json;
		// Sends only the command name, with no arguments.
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd", 	"Qresultfromlose"}
		};
		msg_json = JSONSerialize(msg_dic);		
		SecureSendAction(msg_json, true);
	}

	// 상점 요청.
	public void ReqShopList() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"Qshoplist"}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 상품 구매(다이아로..)
	public void ReqBuyShopItem(int item_id, int cash) {
		string msg_json;
		// The price is charged under "cash" as given; this method does not check it against the
		// item.
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",		"Qbuyshopitem"},
			{"shopitemid",	item_id},
			{"cost",		new Dictionary<string,object>{{"cash",cash}}}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 도전 or 시범 선택 - 레이드보스 입장시.
	public void ReqSelectRaidBoss(bool _try) {
		string msg_json;
		// The flag is sent under "select" as a JSON boolean.
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"QselectraidBoss"},
			{"select",_try}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	public void ReqEnergyUpdate() {
		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd","Qenergy"}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
	
	// 다이아 구매 후 결과
	public void ReqBuyShopCash(string order_id) {
		// The purchase id and price are read from App.tv at call time. They are sent twice: inside
		// the echo list, which stays a List rather than an array, and as the separate "ItemID" and
		// "price" fields.
		List<string> echo = new List<string>{
			App.tv.buy_cash_id, 
			App.tv.buy_cash_price
		};

		string msg_json;
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd", 		"Qbuyshopcash"},
			{"echo",		echo},
			{"orderID",		order_id},
			{"ItemID",		App.tv.buy_cash_id},
			{"price",		App.tv.buy_cash_price}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqDevilUpgrade(int base_uid, List<int> m_info, int cost, int up) {
		string msg_json;
		// A single base uid goes under the plural key "basecarduids". The cost map holds both the
		// coin amount and "up".
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",	"QdevilUpgrade"},
			{"basecarduids",	base_uid},
			{"offercardinfo",	m_info.ToArray()},
			{"cost", 		new Dictionary<string,object>{
				{"coin",cost},
				{"up",up}
			}}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}

	public void ReqItemEquip(int base_uid, int slot, int offer_uid, int cost, string state) {
		string msg_json;
		// The state string and the slot number are forwarded unchanged, and the coin cost is
		// nested under "cost".
		Dictionary<string,object> msg_dic = new Dictionary<string, object>{
			{"cmd",				"Qitemequip"},
			{"basecarduid",		base_uid},
			{"slot",				slot},
			{"offercarduid",		offer_uid},
			{"state",				state},
			{"cost", 				new Dictionary<string,object>{
				{"coin",cost}
			}}
		};
		msg_json = JSONSerialize(msg_dic);
		SecureSendAction(msg_json, true);
	}
}
