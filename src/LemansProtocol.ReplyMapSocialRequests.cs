/*
 * Builds the table that maps reply command names to handlers, turns each client request into a
 * JSON object with a "cmd" field and sends it, and routes batches of replies to their handlers.
 * Each Req method fills a dictionary, serializes it with JSONSerialize and passes the string to a
 * send path. SecureSendAction handles most requests, while the notice and packet-sequence calls
 * use SendRolling, SendRetry or SendLastPacket. Replies arrive through dispatch_fn, which
 * InitActionFmap points at ReqDispatch. ReqDispatch checks the body, then ReqDispatcher walks the
 * packets, drops those whose seq is not newer than processed_seq, and calls the handler registered
 * for each packet's cmd.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using UnityEngine;

public partial class LemansProtocol : HttpCaller
{
	/// <summary>
	/// Also installs ReqDispatch as dispatch_fn, so this must run before replies are dispatched.
	/// Keys are matched exactly and do not always follow the handler name: "login" maps to Rlogin,
	/// "Rmainexplore" to RmainExplore and "Rset_title" to RsetTitle. ReqDispatcher skips any reply
	/// whose cmd is not a key here.
	/// </summary>
	void InitActionFmap() {
		dispatch_fn = ReqDispatch;
		action_fmap = new Dictionary<string, Action> {
			{"Rdispatch", Rdispatch},
			{"login", Rlogin},
			{"Rmyinfo", Rmyinfo},
			{"Ruserinfo", Ruserinfo},
			{"Rwho", Rwho},
			{"Rmaillist", Rmaillist},
			{"Rsellcard", Rsellcard},
			{"RsellCardForPoint", RsellCardForPoint},
			{"Rgiftlist", Rgiftlist},
			{"RfpGiftlist", Rfpgiftlist},
			{"RkakaoGiftlist", RkakaoGiftlist},
			{"Rreceivegift", Rreceivegift},
			{"Rfriendlist", Rfriendlist},
			{"Rwritemail", Rwritemail},
			{"Rfriendmaillist", Rfriendmaillist},
			{"Rwritefriendmail", Rwritefriendmail},
			{"Racceptfriend", Racceptfriend},
			{"Rremovefriend", Rremovefriend},
			{"Rrefusefriend", Rrefusefriend},
			{"Rtradelist", Rtradelist},
			{"RtradeApply", RtradeApply},
			{"RtradeReply", RtradeReply},
			{"RtradeAccept", RtradeAccept},
			{"RtradeCancel", RtradeCancel},
			{"Rgachacost", Rgachacost},
			{"Rgacha", Rgacha},
			{"Rstorylist", Rstorylist},
			{"Rclearstory", Rclearstory},
			{"RcardCombine", RcardCombine},
			{"Rsetuserinfo", Rsetuserinfo},
			{"Rsetparty", Rsetparty},
			{"Rminialbumlist", Rminialbumlist},
			{"Ralbumreward", Ralbumreward},
			{"Rrecontract", Rrecontract},
			{"RoptionRecontract", RoptionRecontract},
			{"Rjackpot", Rjackpot},
			{"Rentdun", Rentdun},
			{"RarenaMyinfo", RarenaMyinfo},
			{"RarenaDuel", RarenaDuel},
			{"RarenaResult", RarenaResult},
			{"RarenaRanker", RarenaRanker},
			{"Rdunlist", Rdunlist},
			{"RpreSkillswap", RpreSkillswap},
			{"Rskillswap", Rskillswap},
			{"Rnextcell", Rnextcell},
			{"Rresultcell", Rresultcell},
			{"Rloseaction", Rloseaction},
			{"Rcheckattendance", Rcheckattendance},
			{"RtodaycardReward", RtodaycardReward},
			{"Rmainexplore", RmainExplore},
			{"RraidBosslist", RraidBosslist},
			{"RentraidBoss", RentraidBoss},
			{"Ruseitem", Ruseitem},
			{"Rselectsupport", RselectSupport},
			{"Rselectrevenge", RselectRevenge},
			{"RresultraidBoss", RresultraidBoss},
			{"Rresultrevenge", Rresultrevenge},
			{"Rshoplist", Rshoplist},
			{"Rbuyshopitem", Rbuyshopitem},
			{"RselectraidBoss", RselectraidBoss},
			{"RreceivegiftAll", RreceivegiftAll},
			{"Rsilvergacha", Rsilvergacha},
			{"Renergy", Renergy},
			{"Rrollingnotice", Rrollingnotice},
			{"Rbuyshopcash", Rbuyshopcash},
			{"Rlast_packet_seq", Rlast_packet_seq},
			{"RdevilUpgrade", RdevilUpgrade},
			{"RdarknessRanker", RdarknessRanker},
			{"Rwithdraw", Rwithdraw},
			{"Rkakaofriendrating", Rkakaofriendrating},
			{"Rkakaoheart", Rkakaoheart},
			{"Rkakaoinvite", Rkakaoinvite},
			{"Rkakaoinvitedeny", Rkakaoinvitedeny},
			{"Rsetheartflag", Rsetheartflag},
			{"Rsetpush", Rsetpush},
			{"Rdeletepushid", Rdeletepushid},
			{"Rfriendrating", Rfriendrating},
			{"Rfacebookinvite", Rfacebookinvite},
			{"Rfriendheart", Rfriendheart},
			{"Rbuyshopitemcardnum", Rbuyshopitemcardnum},
			{"RexploreCardpreview", RexploreCardpreview},
			{"Ritemequip", Ritemequip},
			{"Ritemcancel", Ritemcancel},
			{"Rservertime", Rservertime},
			{"Rbuyshopitempartyslot", Rbuyshopitempartyslot},
			{"Rselectparty", Rselectparty},
			{"Rglobalraidinfo", Rglobalraidinfo},
			{"Rglobalranker", Rglobalranker},
			{"Rentglobalraid", Rentglobalraid},
			{"Rresultglobalraid", Rresultglobalraid},
			{"Rreturnenergy", Rreturnenergy},
			{"RreviewReward", RreviewReward},
			{"Rcashbalance", Rcashbalance},
			{"Rskillpreview", Rskillpreview},
			{"Rachievereward", Rachievereward},
			{"Rset_title", RsetTitle},
			{"Rnavigation", Rnavigation}
		};
	}

	public void ReqItemCancel(int base_uid, int slot, int cost)
	{	
		// The cost is nested rather than flat, so the body looks like
		// {"cmd":"Qitemcancel","basecarduid":..,"slot":..,"cost":{"cash":cost}}.
		var ss = new Dictionary<string, object>()
		{
			{"cmd", "Qitemcancel"},
			{"basecarduid", base_uid},
			{"slot", slot},
			{"cost", new Dictionary<string, object>{{"cash", cost}}}
		};

		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqBuyShopItemCardNum(int item_id, int cost)
	{
		Dictionary <string, object> ss = new Dictionary<string, object>()
		{
			{"cmd", "Qbuyshopitemcardnum"},
			{"itemid", item_id},
			{"cost", new Dictionary<string, object>{{"cash", cost}}}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqDeletePushId()
	{
		var ss = new Dictionary<string, object>()
		{
			{"cmd", "Qdeletepushid"}
		};

		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqServerTime()
	{
		// Skips the request without sending anything while App.my is null or its uid is an empty
		// string.
		if(App.my == null || App.my.Get_useruid() == string.Empty)
		{
			return;
		}

		var ss = new Dictionary <string, object>() {
			{"cmd", "Qservertime"}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqRollingNotice()
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qrollingnotice"}
		};
		
		string param = JSONSerialize(ss);
		// Goes through SendRolling rather than SecureSendAction, which the other requests here
		// use.
		SendRolling(param);
	}

	public void ReqLastPacketSeq()
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qlast_packet_seq"}
		};

		string param = JSONSerialize(ss);
		// Sent through SendRetry instead of SecureSendAction.
		SendRetry(param);
	}

	public void ReqLastPacket()
	{
		// Carries the current value of send_seq under "seq" and is sent through SendLastPacket.
		var ss = new Dictionary <string, object>() {
			{"cmd", "Qlast_packet"},
			{"seq", send_seq}
		};
		
		string param = JSONSerialize(ss);
		SendLastPacket(param);
	}

	public void ReqGlobalRaidInfo(int rank_count)
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qglobalraidinfo"},
			{"ranker_count", rank_count}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqGlobalFriendRating()
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qglobalfriendrating"}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqGlobalRanker(int start_rank, int rank_count)
	{
		// "end" carries rank_count exactly as passed, not start plus count: start_rank 11 with
		// rank_count 10 sends start 11 and end 10. start_rank is also repeated under "echo".
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qglobalranker"},
			{"start", start_rank},
			{"end", rank_count},
			{"echo", start_rank}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);        
	}

	public void ReqEntGlobalRaid(int boss_uid, string cost_type, int cost)
	{
		// The currency name becomes the key: cost_type "cash" with cost 5 gives {"cash": 5}, so
		// the caller chooses the key name.
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qentglobalraid"},
			{"grb_uid", boss_uid},
			{"cost", new Dictionary<string, object>{{cost_type, cost}}}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);		
	}
	
	public void ReqResultGlobalRaid(List<int> boss_info, int delta_hits, List<object> total_effect, int all_hits) {
		// Key names differ from parameter names: total_effect goes under "echo", boss_info under
		// "grb", delta_hits under "hits" and all_hits under "combo_hits".
		Dictionary <string, object> ss = new Dictionary <string, object> {
			{"cmd", "Qresultglobalraid"}, 
			{"echo", total_effect},
			{"grb", boss_info},
			{"hits", delta_hits},
			{"combo_hits", all_hits}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqAchieveReward(int achieve_id)
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qachievereward"},
			{"done", achieve_id},
			{"echo", achieve_id}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqWithDraw()
	{
		var ss = new Dictionary <string, object>() {
			{"cmd", "Qwithdraw"}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqKakaofriendrating(List<long> u_list) {
		// A null u_list throws here before anything is sent. The ids go out as an array.
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qkakaofriendrating"}, 
			{"friendmemberNolist", u_list.ToArray()}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqKakaoinvite(string kakao_id) {
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qkakaoinvite"}, 
			{"kakaoid", kakao_id}
		};

		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqKakaoinvitedeny(string kakao_id) {
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qkakaoinvitedeny"}, 
			{"kakaoid", kakao_id}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqKakaoHeart(string uid) {
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qkakaoheart"}, 
			{"ruseruid", uid}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqDarknessRanker(int start, int end) {
		var ss = new Dictionary <string, object>() {
			{"cmd", "QdarknessRanker"}, 
			{"start", start}, 
			{"end", end}
		};

		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqSetHeartFlag(int flag)
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qsetheartflag"},
			{"flag_heart", flag}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}	
	
	public void ReqSetpush(string push_id, int is_on)
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qsetpush"},
			{"push_id", push_id},
			{"push", is_on}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void Reqfriendrating()
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qfriendrating"}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void Reqfacebookinvite()
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qfacebookinvite"}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqFacebookHeart(string uid)
	{
		// The cmd is Qfriendheart and the uid goes under "useruid", whereas ReqKakaoHeart uses
		// "ruseruid".
		var ss = new Dictionary <string, object>() {
			{"cmd", "Qfriendheart"}, 
			{"useruid", uid}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqBuyShopItemPartySlot(int slot, int cost)
	{
		// slot is sent under "itemid", the same key ReqBuyShopItemCardNum uses for its item id.
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qbuyshopitempartyslot"},
			{"itemid", slot},
			{"cost", new Dictionary<string, object>{{"cash", cost}}}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}	
	
	public void ReqSelectParty(int slot, bool isTop)
	{
		// isTop is sent as a JSON boolean under "echo".
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qselectparty"},
			{"partyslot", slot},
			{"echo", isTop}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}

	public void ReqReviewReward()
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "QreviewReward"}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqCashBalance()
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qcashbalance"}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqSkillPreview(int skill_id) {
		// skill_id is sent only under "echo"; the body has no separate skill field.
		Dictionary <string, object> ss = new Dictionary <string, object> {
			{"cmd", "Qskillpreview"},
			{"echo", skill_id}
		};

		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqSetTitle(int nTitleID)
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qset_title"},
			{"titleid", nTitleID}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}
	
	public void ReqNavigation()
	{
		Dictionary <string, object> ss = new Dictionary <string, object>() {
			{"cmd", "Qnavigation"}
		};
		
		string param = JSONSerialize(ss);
		SecureSendAction(param);
	}  

	void ReqDispatch(int packet_id, object json)
	{
		// A null body triggers a new login request at most three times. Over three null bodies
		// send_login_count goes 0, 1, 2 and then 3. From the fourth null body on, only the log
		// line runs. is_sended_login is reset to false before each new login request.
		if(json == null)
		{
			DebugEmptyLogger.Log("body is 0");
			if(send_login_count < 3)
			{
				send_login_count++;
				is_sended_login = false;
				App.lp.ReqLoginNortator(NortatorContainer.secure_session_ticket, NortatorContainer.nickname, NortatorContainer.member_num);
			}
			return;
		}

		// The body is treated as a list of reply packets; an empty list means there is nothing to
		// dispatch.
		var jlst = json as List<object>;
		if(jlst.Count() == 0)
		{
			// Shows a localized server-error confirm dialog at offset -40f. ReqEmpty is sent only
			// when the dialog's out-end event fires, not immediately.
			DlgConfirm dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40f);
			dlg.AddOutEndEvent(() => {
				App.lp.ReqEmpty();
			});
		}
		else
		{
			ReqDispatcher(jlst);
		}
	}

	void ReqDispatcher(List<object> jlst)
	{
		// Packets are handled in list order, which matters because processed_seq only moves
		// forward.
		foreach(object item in jlst)
		{
			var packet = item as Dictionary<string, object>;
			string cmd = packet.Get<string>("cmd");
			// Packets without "seq" are always dispatched and leave processed_seq unchanged.
			if(packet.ContainsKey("seq"))
			{
				int seq = packet.Get<int>("seq");
				// Drops any packet whose seq is not greater than the last one handled. With
				// processed_seq at 5 and a batch carrying seq 5, 6, 4: 5 is skipped, 6 is
				// dispatched and sets processed_seq to 6, and 4 is skipped.
				if(processed_seq >= seq)
				{
					DebugEmptyLogger.Log(cmd + " packet is already processed");
					continue;
				}
				// Updated before the handler runs, so the seq counts as processed even if the
				// handler then throws.
				processed_seq = seq;
			}

			// A cmd with no registered handler falls through with no log and no error.
			if(action_fmap.ContainsKey(cmd))
			{
				// The handler receives the whole packet dictionary, including its cmd and seq
				// entries.
				action_fmap[cmd](packet);
			}
		}
	}
}
