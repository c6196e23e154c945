/*
 * Handles server replies for friend mail, trades, story progress, card recontracts, the gacha
 * jackpot and dungeon exploration, each in a handler that takes the decoded reply dictionary. Most
 * handlers call CheckError first and stop on a nonzero result, while the friend-mail and trade
 * handlers read "res" themselves and branch on specific codes. A successful reply updates the
 * shared player state under App.my, such as the wallet, cards, dungeon and story progress. It then
 * drives the UI through the script of the panel on top of App.sm's stack, or through dialogs on
 * App.mdm. Many handlers call PeekComp for one specific panel script, so that panel must be on top
 * when the reply arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using PreviewLabs;

public partial class LemansProtocol
{
	/// <summary>
	/// Sends the reply's "maillist" to whichever of the two friend panels is on top. If neither is
	/// on top, the list is dropped.
	/// </summary>
	void Rfriendmaillist(Dictionary<string, object> dic) {
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}


		List<object> maillist = dic.Get<List<object>>("maillist" );
		if(App.sm.Peek().pnl_name == "pnl_mail_list") {
			ScLetterList script = App.sm.PeekComp<ScLetterList>();
			script.AddMateList(maillist);
		}
		else if(App.sm.Peek().pnl_name == "pnl_friend_search" ) {
			ScFriendSearch script = App.sm.PeekComp<ScFriendSearch>();
			script.AddMate(maillist);
		}
	}

	/// <summary>
	/// Reads "res" directly instead of calling CheckError, so every outcome, success or failure,
	/// reaches this switch and ends in WriteFriendErrorConfirm with the reply's "echo" flag.
	/// </summary>
	void Rwritefriendmail(Dictionary<string, object> dic) 
	{
		var res = dic.Get<int>("res" );
		var echo = dic.Get<bool>("echo" );

		switch( res )
		{
		case 0:
		{
			// On success, spawns the request animation. When it ends, it calls
			// WriteFriendMailAniEnd on the top panel's object and passes the effect instance.
			GameObject effect = App.prefab.LoadPrefab( "Motion/ani_friend_request" );
			effect = Instantiate( effect ) as GameObject;

			Animan anim = effect.FGetComp<Animan>();
			anim.PlayAnimation( "ani_friend_request", false, false );
			anim.AddCallBack( App.sm.PeekGobj(), "WriteFriendMailAniEnd", effect );

			WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.FREIND_REQUEST) );
		}	
		break;
		case -803:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_WRITE_FRIEND_MAIL) );			break;
		case -802:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_FRIEND));				break;
		case -801:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.MY_FRIEND_MAX) );			break;
		case -852:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_WRITE_TO_YOU));	break;
		case -850:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.FAILED_LOAD_FRIEND_DATA));	break;
		case -851:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.LOAD_ERROR_FRIEND_DATA));						break;
		case -806:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WRITE_TO_MYSELF));				break;
		case -809:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR) );															break;
		case -810:	WriteFriendErrorConfirm( echo, App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR));															break;
		// A code with no locale entry is shown as its raw number; for example, -999 shows the text
		// "-999".
		default:	WriteFriendErrorConfirm( echo, res.ToString() );																							break;
		}
	}

	/// <summary>
	/// Routes on the top panel name in the same way as Rfriendmaillist. Other panels ignore the
	/// reply.
	/// </summary>
	void Racceptfriend(Dictionary<string, object> dic ) 
	{
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		if(App.sm.Peek().pnl_name == "pnl_mail_list")
		{
			ScLetterList script = App.sm.PeekComp<ScLetterList>();	script.AcceptFriend();
		}
		else if(App.sm.Peek().pnl_name == "pnl_friend_search")
		{
			ScFriendSearch script = App.sm.PeekComp<ScFriendSearch>();	script.AcceptFriend();
		}
	}
	/// <summary>
	/// Only the friend search and user info panels react; on any other panel the successful reply
	/// has no visible effect.
	/// </summary>
	void Rremovefriend(Dictionary<string, object> dic )
	{
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		switch( App.sm.Peek().pnl_name )
		{
		case "pnl_friend_search":		{	App.sm.PeekComp<ScFriendSearch>().RemoveFriend();			break; }
		case "pnl_user_info":			{	App.sm.PeekComp<ScUserInfo>().RemoveFriend();				break; }
		}
	}
	/// <summary>
	/// Same routing as Racceptfriend, but calls RejectFriend on the panel.
	/// </summary>
	void Rrefusefriend(Dictionary<string, object> dic )
	{
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		if(App.sm.Peek().pnl_name == "pnl_mail_list")
		{
			ScLetterList script = App.sm.PeekComp<ScLetterList>();
			script.RejectFriend();
		}
		else if(App.sm.Peek().pnl_name == "pnl_friend_search")
		{
			ScFriendSearch script = App.sm.PeekComp<ScFriendSearch>();
			script.RejectFriend();
		}
	}
	/// <summary>
	/// Only a zero "res" is handled and other results are ignored. ScLetterList must be the top
	/// panel.
	/// </summary>
	void Rtradelist(Dictionary<string, object> dic ) {

		var res = dic.Get<int>( "res" );
		if( res == 0 )
		{
			var tradelist = dic.Get< List<object> >( "trade" );
			var script = App.sm.PeekComp<ScLetterList>();
			script.AddTradeList( tradelist );
		}
	}
	/// <summary>
	/// Sends a new trade offer. On success it updates the wallet and cards, shows a confirm dialog
	/// and counts one more entry in the trade box.
	/// </summary>
	void RtradeApply(Dictionary<string, object> dic )
	{
		var res = dic.Get<int>( "res" );
		switch( res ){
		case 0 :
		{
			Dictionary<string, object> wallet;
			wallet = dic.Get<Dictionary<string, object>>( "wallet" );

			// The wallet is applied only when the reply carries one.
			if( wallet != null ) {
				App.my.SetWallet( wallet );
			}
			App.my.InvalidateInfoPanel();
			CheckTradeCard( dic );

			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_SEND_BTN), -40.0f );

			// Peek right after Confirm returns the dialog just created, so ConfirmEnd is
			// registered on that dialog for the top panel's object.
			var script = App.mdm.Peek();
			script.AddEvent(App.sm.PeekGobj(),"ConfirmEnd");

			// RtradeCancel subtracts one again, so the two keep the trade box count balanced.
			App.my.asset_info.Add_tradebox(1);
			break;
		}
		// The two list-full codes show a message. Any other nonzero code falls through the switch
		// and does nothing.
		case -2631   	: App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_LIST_FULL), -40.0f);			break;
		case -2632		: App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_USER_LIST_FULL),-40.0f);		break;
		}
	}
	/// <summary>
	/// Follows the same success path as RtradeApply but leaves the trade box count unchanged.
	/// </summary>
	void RtradeReply(Dictionary<string, object> dic )
	{
		var res = dic.Get<int>( "res" );

		if( res == 0 )
		{
			Dictionary<string, object> wallet;
			wallet = dic.Get< Dictionary<string, object> >( "wallet" );

			if( wallet != null ) {
				App.my.SetWallet( wallet );
			}

			App.my.InvalidateInfoPanel();
			CheckTradeCard( dic );
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_SEND_BTN), -40.0f );

			var script = App.mdm.Peek();
			script.AddEvent( App.sm.PeekGobj(), "ConfirmEnd" );

		}else if( res == -2612 ){
			// This error branch passes a literal key string to Confirm rather than a GetLocale
			// result.
			App.mdm.Confirm( "GS.RESULT_TRADE_NO_NORMAL_STATUS", -40.0f );
		}
	}
	
	/// <summary>
	/// Every listed branch pops the top dialog before showing its own, so the new dialog takes its
	/// place. Codes not listed leave the dialog open.
	/// </summary>
	void RtradeAccept(Dictionary<string, object> dic ) 
	{
		var res = dic.Get<int>( "res" );

		switch( res )
		{
		case 0 :
		{
			Dictionary<string, object> wallet;
			wallet = dic.Get< Dictionary<string, object> >( "wallet" );
			// Unlike apply and reply, the wallet here is set without a null check.
			App.my.SetWallet( wallet );

			App.my.InvalidateInfoPanel();
			CheckTradeCard( dic );

			App.mdm.Pop();

			string tokenuseruid = dic.Get< string >("tokenuseruid");

			// An empty tokenuseruid selects the trade-complete message; any other value selects
			// the trade-accepted message.
			if( tokenuseruid.Equals( string.Empty ) == true )
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_COMPLETE),-40f);		//거래가 완료되었습니다.
			}
			else
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_ACCEPT), -40f );
			}

			DlgComp script = App.mdm.Peek();
			script.AddEvent(App.sm.PeekGobj(),"ConfirmEnd");
			break;
		}
		case -2682 :
		{
			App.mdm.Pop();
			App.mdm.Confirm( "RESULT_TRADE_CARD_SETTING_ERROR", -40.0f );
			break;
		}
		case -2640:  // FP 부족
		{
			App.mdm.Pop();
			App.fn.SetDlg_NotEnoughFP();
			break;
		}
		case -2641:  // 로얄 마블 부족
		{
			App.mdm.Pop();
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40.0f );
			break;
		}
		case -2642:  // 캐시 부족
		{
			App.mdm.Pop();
			// Offers the CashCharge handler through a select dialog rather than a plain confirm.
			App.mdm.SelectDlg( 	App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT),
								CashCharge		);
			break;
		}
		}
	}
	/// <summary>
	/// On success shows the reject message, registers ConfirmEnd and takes one entry off the trade
	/// box count.
	/// </summary>
	void RtradeCancel(Dictionary<string, object> dic ) {

		var res = dic.Get<int>( "res" );

		if( res == 0 )
		{
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.TRADE_REJECT), -40.0f );

			var script = App.mdm.Peek();
			script.AddEvent(App.sm.PeekGobj(),"ConfirmEnd");

			App.my.asset_info.Add_tradebox(-1);
		}
	}
	
	/// <summary>
	/// Stores the completed story ids and then decides where the player goes next: an unfinished
	/// early request, the MD5 check, or the main flow.
	/// </summary>
	void Rstorylist(Dictionary<string, object> dic ) {

		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		List<object> storys = dic.Get<List<object>>("storys" );
		// Each entry is unboxed as int; a boxed value of any other type throws
		// InvalidCastException.
		var list = storys.ConvertAll< int >( delegate(object s ) { return (int)s; } );

		App.my.story_info.SetCompletedIds( list );
		
		// With two or fewer completed stories, the player goes to the first uncleared request
		// among ids 0, 1 and 10000, in that order. If all three are cleared, nothing is shown.
		if( App.my.story_info.GetCompletedCount() <= 2 ) {

			if( App.my.story_info.IsClearRequest( 0 ) == false ) {
				App.sm.Replace( "pnl_request", new Dictionary<string, object>(){ { "story_id", 0 } } );
			}
			else if( App.my.story_info.IsClearRequest( 1 ) == false ) {

				App.sm.Replace( "pnl_request", new Dictionary<string, object>(){ { "story_id", 1 } } );
			}
			else if( App.my.story_info.IsClearRequest( 10000 ) == false ) {

				App.sm.Replace( "pnl_request", new Dictionary<string, object>(){ { "story_id", 10000 } } );
			}
		}
		else
		{
			// Defaults to -1, so a reply without "echo" takes the normal branch below.
			int echo = -1;
			if( dic.ContainsKey("echo") ) {
				echo = dic.Get<int>("echo");
			}
			// An echo of 10000 goes straight to the game-image MD5 check and stores the tutorial
			// flag as 2.
			if (echo == 10000) {
				App.patch.SetPatchType( Def.PATCHTYPE.GAMEIMAGE );
				App.sm.PushCom<ScMD5>("pnl_md5_check", null);
				App.patch.is_pass_login = true;

				// 머지튜토리얼 플레이 완료시 저장
				PreviewLabs.PlayerPrefs.SetInt("COMPLETE_FIRST_TUTORIAL", 2);
				PreviewLabs.PlayerPrefs.Flush();

			}
			else {
				// Writes and flushes the flag only when its stored value is not already 2.
				if( PreviewLabs.PlayerPrefs.GetInt("COMPLETE_FIRST_TUTORIAL") != 2 )
				{
					DebugEmptyLogger.Log( "save playerprefs COMPLETE_FIRST_TUTORIAL" );
					PreviewLabs.PlayerPrefs.SetInt("COMPLETE_FIRST_TUTORIAL", 2);
					PreviewLabs.PlayerPrefs.Flush();
				}

				// A pending file check comes first. Once the check is done, the code requests main
				// explore data and tries the merge, arena and skill swap tutorials in order,
				// requesting attendance only when all three return false.
				if( false == App.patch.IsCheckComplete ) {
					DebugEmptyLogger.Log("need to check md5 file");
					App.patch.SetPatchType( Def.PATCHTYPE.GAMEIMAGE );
					App.sm.PushCom<ScMD5>("pnl_md5_check", null);
					App.patch.is_pass_login = true;
				}
				else {
					//이벤트 확인
				    ReqMainExplore();

					//어탠던스 확인
					if( MergeTutorial() ) {

					}else if( ArenaTutorial() ) {

					}
					else if( SkillSwapTutorial() ) {
						
					}
					else {
						//출석부 이벤트집계요청
						ReqCheckAttendance();
					}
				}
			}
		}
	}
	/// <summary>
	/// Passes the whole reply to the GoRequestFuncMgr on the top panel.
	/// </summary>
	void Rclearstory(Dictionary<string, object> dic ) 
	{
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		App.sm.PeekComp<GoRequestFuncMgr>().ClearReq( dic );
	}

	/// <summary>
	/// Uses the CheckError overload that takes GetOut, then passes the reply to the merge group of
	/// the top ScDevilWork.
	/// </summary>
	void RcardCombine(Dictionary<string, object> dic )
	{
		int result = CheckError( dic, GetOut );
		if( result != 0 ) {
			return;
		}

		ScDevilWork merge = App.sm.PeekComp<ScDevilWork>();
		merge.grp_merge_devil.CardCombineReq( dic );
	}
	
	/// <summary>
	/// Only the nickname is read from "userinfo"; a reply without "userinfo" would fail on the Get
	/// call.
	/// </summary>
	void Rsetuserinfo(Dictionary<string, object> dic ) 
	{
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		Dictionary<string, object> userinfo;
		userinfo = dic.Get<Dictionary<string, object>>( "userinfo" );

		var nickname = userinfo.Get<string>( "nickname" );
		App.my.user_info.SetNickname( nickname );
	}
	
	/// <summary>
	/// Uses the GetOut overload of CheckError, then passes the reply to the top ScEditParty.
	/// </summary>
	void Rsetparty(Dictionary<string, object> dic ) 
	{
		int result = CheckError( dic, GetOut );
		if( result != 0 ) {
			return;
		}

		ScEditParty partyScript = App.sm.PeekComp<ScEditParty>();
		partyScript.SetPartyReq( dic );
	}

	/// <summary>
	/// Stores the rewarded album ids before pushing the mini album panel, so the ids are already
	/// set when the panel loads.
	/// </summary>
	void Rminialbumlist( Dictionary<string, object> dic ) {
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		List<object> albums = dic.Get< List<object> >( "albumlist" );
		App.my.SetRewardedAlbumIds( albums );

		App.sm.PushCom<ScMiniAlbum>("pnl_mini_album", null );
	}
	/// <summary>
	/// The reply's "echo" carries the rewarded album id. The id is added to the rewarded list
	/// before CheckNewAlbumReward runs, and then the panel marks it and switches to the complete
	/// tab.
	/// </summary>
	void Ralbumreward( Dictionary<string, object> dic ) {
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		// 와일릿 갱신
		Dictionary<string, object> wallet;
		wallet = dic.Get<Dictionary<string, object>>( "wallet" );
		App.my.SetWallet( wallet );
		App.my.InvalidateInfoPanel();

		App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT), -40.0f );

		int albumid = dic.Get<int>( "echo" );

		App.my.rewared_album_ids.Add( albumid );
		App.my.CheckNewAlbumReward();

		App.sm.PeekComp<ScMiniAlbum>().Rewarded( albumid );
		App.sm.PeekComp<ScMiniAlbum>().TabSwitch( Def.MINI_ALBUM_STATE.COMPLETE );
	}

	/// <summary>
	/// Applies a recontract to one card in place. After the recontract movie ends, it pushes a
	/// result panel with before and after values.
	/// </summary>
	void Rrecontract( Dictionary<string, object> dic ) {
		int result = CheckError( dic, GetOut );
		if( result != 0 ) {
			return;
		}

		// 와일릿 갱신
		Dictionary<string, object> wallet;
		wallet = dic.Get<Dictionary<string, object>>( "wallet" );
		App.my.SetWallet( wallet );
		
		string party_rank = dic.Get<string>( "partyrank" );
		// The party rank is applied only when the reply holds a non-empty value.
		if( party_rank != string.Empty && party_rank != null )
			App.my.user_info.Set_party_rank( party_rank );

		// 카드 갱신
		List<object> card = dic.Get<List<object>>( "card" );
		// "card" is positional: index 0 carduid, 1 ap, 2 dp, 3 hp, 4 power.
		int carduid = card.Get<int>( 0 );

		// before_card is the live object in cardlist, and init at the end updates it in place.
		Card before_card = App.my.cardlist.Find( c => c.carduid == carduid );
		Card bcard = new Card( before_card );

		// Snapshot taken before init overwrites the live card. The result panel gets it as
		// "before_card" and gets the updated live card as "new_card".
		Card new_before_card = new Card( before_card );

		bcard.ap = card.Get<int>( 1 );
		bcard.dp = card.Get<int>( 2 );
		bcard.hp = card.Get<int>( 3 );
		bcard.power = (Def.POWER)card.Get<int>( 4 );

		// A power value of zero or below triggers a vibration.
		if( bcard.power <= 0 ) {
			App.vibration.Play();
		}


		before_card.init( bcard );

		string echo = dic.Get<string>( "echo" );

		// An echo of "rti" counts as a ticket recontract; any other value counts as cash.
		Def.ACHIEVE_CLEAR_TYPE clearType = echo.Equals("rti") ? Def.ACHIEVE_CLEAR_TYPE.RECONTRACT_TICKET :Def.ACHIEVE_CLEAR_TYPE.RECONTRACT_CASH;

		App.acm.CheckAchieve(clearType, -1, 1);


		// The result panel is pushed only from the movie's completion callback.
		App.movie.PlayExternal( 
			Def.MOVIE.recontract,
			delegate() {
				Dictionary<string, object> param = new Dictionary<string, object>() {
					{ "before_card", new_before_card },
					{ "new_card", before_card }
				};
				App.sm.PushCom<ScRecontractResult>("pnl_recontract_result", param );
			}, true );
	}

	/// <summary>
	/// Works like Rrecontract, but it also stores the option recontract counts and rewrites the
	/// four card options instead of power.
	/// </summary>
	void RoptionRecontract( Dictionary<string, object> dic ) {
		int result = CheckError( dic, GetOut );
		if( result != 0 ) {
			return;
		}

		// 재계약 횟수 반영
		Dictionary<string, object> opt_cnt;
		opt_cnt = dic.Get<Dictionary<string, object>>( "count" );
		App.my.SetOptRecontractCnt( opt_cnt );

		// 와일릿 갱신
		Dictionary<string, object> wallet;
		wallet = dic.Get<Dictionary<string, object>>( "wallet" );
		App.my.SetWallet( wallet );

		string echo = dic.Get<string>( "echo" );

		// An echo of "cash" counts as a cash option recontract; any other value counts as point.
		Def.ACHIEVE_CLEAR_TYPE clearType = echo.Equals("cash") ? Def.ACHIEVE_CLEAR_TYPE.OPTION_RECONTRACT_CASH : Def.ACHIEVE_CLEAR_TYPE.OPTION_RECONTRACT_POINT;
		
		App.acm.CheckAchieve(clearType, -1, 1);


		string party_rank = dic.Get<string>( "partyrank" );
		if( party_rank != string.Empty && party_rank != null )
			App.my.user_info.Set_party_rank( party_rank );

		// 카드 갱신
		List<object> card = dic.Get<List<object>>( "card" );
		// "card" layout here: index 0 carduid, 1 ap, 2 dp, 3 hp, 4 to 7 the four options.
		int carduid = card.Get<int>( 0 );

		Card before_card = App.my.cardlist.Find( c => c.carduid == carduid );
		Card bcard = new Card( before_card );

		bcard.ap = card.Get<int>( 1 );
		bcard.dp = card.Get<int>( 2 );
		bcard.hp = card.Get<int>( 3 );
		bcard.options[0] = card.Get<int>( 4 );
		bcard.options[1] = card.Get<int>( 5 );
		bcard.options[2] = card.Get<int>( 6 );
		bcard.options[3] = card.Get<int>( 7 );

		before_card.init( bcard );
		
		// Only the updated card is passed to the result panel; no before snapshot is kept.
		App.movie.PlayExternal( 
			Def.MOVIE.recontract, 
			delegate() {
				Dictionary<string, object> param = new Dictionary<string, object>() {
					{ "new_card", before_card }
				};
				App.sm.PushCom<ScOptionRecontractResult>("pnl_option_recontract_result", param );
			}, true );
	}

	/// <summary>
	/// Updates the jackpot amount and wallet, then tells the gacha panel on top.
	/// </summary>
	void Rjackpot( Dictionary<string, object> dic ) {
		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		int jackpot = dic.Get<int>( "jackpot" );
		App.my.asset_info.Set_jackpot( jackpot );

		UInt32 end_time = dic.Get<UInt32>( "jackpot_time" );
		// An end time of zero keeps the previously stored jackpot end time.
		if( end_time != 0 ) {
			App.my.asset_info.SetJackpotEndTime( end_time );
		}

		Dictionary<string, object> wallet;
		wallet = dic.Get<Dictionary<string, object>>( "wallet" );
		App.my.SetWallet( wallet );

		App.sm.PeekComp<ScPnlGacha>().JackPot();
	}

	/// <summary>
	/// Starts a dungeon run. It builds a new Dungeon on App.my from the reply and the request echo,
	/// then pushes the dungeon animation panel.
	/// </summary>
	void Rentdun(Dictionary<string, object> dic ) {

		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		// Flags the explore panel before the dungeon panel is pushed over it.
		App.sm.PeekComp<ScExplore>().ent_dungeon = true;
		// Echo list: index 0 is the dungeon id and index 2 the stamina; index 1 is not read here.
		List<object> echo = dic.Get<List<object>>( "echo" );
		int dungeon_id = echo.Get<int>( 0 );
		int stamina = echo.Get<int>( 2 );

		App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.DUGEON_ENTER, dungeon_id, 1);

		Dictionary<string, object> wallet;
		wallet = dic.Get<Dictionary<string, object>>( "wallet" );
		App.my.SetWallet( wallet );

		int cell_num = dic.Get<int>( "cellnum" );
		int cell_meter = dic.Get<int>( "cellmeter" );

		int mission_id = dic.Get<int>( "missionid" );

		string row_data = App.db.Get< string >(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.m_group, dungeon_id );
		// The last character of the group string is read as its digit value; for example a
		// trailing '3' gives 3.
		int colum = row_data[ row_data.Length - 1 ] - '0';

		// A fresh Dungeon replaces App.my.dungeon, so mission, explorer and progress from any
		// earlier run are dropped.
		DUNGEON.Dungeon dungeon = new DUNGEON.Dungeon();
		App.my.dungeon = dungeon;
		App.my.dungeon.dungeon_id = dungeon_id;

		dungeon.mission = new DUNGEON.Mission();
		dungeon.mission.colum = colum;
		dungeon.mission.id = mission_id;
		dungeon.explorer = new Explorer();

		// The shared random generator is reseeded from the clock at the start of each run.
		App.rand.ResetSeed_Time();
	  
		// Stamina becomes max_p, and the server's cell number becomes the current point cur_p.
		dungeon.max_p = stamina;
		dungeon.cur_p = cell_num;
		dungeon.cur_meter = cell_meter;

		App.sm.PushCom<ScAniDungeon>("pnl_ani_dungeon", null );
	}

	/// <summary>
	/// Parses the dungeon list, stores costs, records and time-dungeon state, then opens the
	/// explore screen or a social panel and closes all dialogs.
	/// </summary>
	void Rdunlist(Dictionary<string, object> dic ) {

		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		List<object> dungeons = dic.Get<List<object>>( "dungeon" );

		List<DungeonData> dungeondatas = new List<DungeonData>();

		int idx;
		// Each entry is a positional list of 14 values read in this order; idx restarts at 0 for
		// every entry.
		foreach( var d in dungeons ) {
			idx = 0;
			List<object> d_list = d as List<object>;
			int dungeon_id = d_list.Get<int>( idx++ );
			int order = d_list.Get<int>( idx++ );
			int open_type = d_list.Get<int>( idx++ );
			// Flags arrive as ints, so any nonzero value becomes true.
			bool is_cleared = Convert.ToBoolean(d_list.Get<int>( idx++ ));
			bool counter_mode = Convert.ToBoolean(d_list.Get<int>( idx++ ));
			int time = d_list.Get<int>( idx++ );
			int count = d_list.Get<int>( idx++ );
			int extra_open_time = d_list.Get<int>( idx++ );
			int extra_count = d_list.Get<int>( idx++ );
			int premium_cost = d_list.Get<int>( idx++ );
			int extra_premium_cost = d_list.Get<int>( idx++ );
			int extra_order = d_list.Get<int>( idx++ );
			int extra_enable = d_list.Get<int>( idx++ );
			Dictionary<string,object> relay_dungeon = d_list.Get<Dictionary<string,object>>( idx++ );

			// Constructor order differs from the wire order: relay_dungeon is passed before
			// extra_order and extra_enable.
			dungeondatas.Add( new DungeonData(dungeon_id, order, open_type, is_cleared, counter_mode, time, 
												count, extra_open_time, extra_count, premium_cost, extra_premium_cost, 
												relay_dungeon, extra_order, extra_enable ));
		}

		// The request echo is forwarded to the explore panel as "losetype".
		int loseType = dic.Get<int>("echo");

		Dictionary<string, object> param = new Dictionary<string, object>();
		param["losetype"] = loseType;

		App.my.dungeon_admition_info.SetDengeonList( dungeondatas );
		Dictionary<string,object> cost = dic.Get<Dictionary<string,object>>("relay_cost");
		int root_of_darkness = dic.Get<int>("root_of_darkness");
		int root_of_darkness_relay = dic.Get<int>("root_of_darkness_relay");
		App.my.root_of_darkness_relay = root_of_darkness_relay;
		App.my.dungeon_admition_info.SetPremiumCost(cost);
		App.my.user_info.Set_dungeon_record( root_of_darkness );

		bool time_dungeon_flag = dic.Get<bool>("time_dungeon_flag");
		App.my.time_dungeon = time_dungeon_flag;
		// The end time, given in Unix seconds, is converted only when the flag is set; otherwise
		// the previous value stays.
		if (time_dungeon_flag) {
			UInt32 time_dungeon_end_time = dic.Get<UInt32>("time_dungeon_end_time");
			App.my.time_dungeon_end_time = App.clock.GetDateTimeFromUnixTime(time_dungeon_end_time);
		}

		// With the special flag set, explore replaces the top panel instead of being pushed.
		if(App.kakao.is_kakao_special)
		{
			App.sm.ReplaceCom<ScExplore>("pnl_explore", param);
		}
		else
		{
			// When the last run was dungeon 10000, a social panel is pushed instead of explore.
			// The country code chooses which one.
			if( App.my.dungeon != null && App.my.dungeon.dungeon_id == 10000 ) {

				if( App.conf.country_code == Conf.LOCALE_COUNTRY.Korean ) {
					App.sm.Push( "pnl_kakao_talk", new Dictionary<string, object>() { { "mail_list_state", ScLetterList.LETTER_LIST_STATE.MAIL_BOX } } );
				}
				else {
					App.sm.Push( "pnl_facebook", null );
				}


			}
			else {
				App.sm.PushCom<ScExplore>("pnl_explore", param);
			}
		}
		App.mdm.PopAll();
	}

	/// <summary>
	/// Advances the run by one cell: applies the new cell if one is present, updates position, and
	/// ends the walk on the top ScDungeon.
	/// </summary>
	void Rnextcell(Dictionary<string, object> dic ) {

		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		int cell_num = dic.Get<int>( "cellnum" );
		int cell_meter = dic.Get<int>( "cellmeter" );
		
		Dictionary<string, object> cell;
		cell = dic.Get<Dictionary<string, object>>( "cell" );
		// name stays null when there is no cell, so the "RB" check below cannot throw.
		string name = ( cell != null ) ? cell.Get<string>( "type" ) : null;
		// name stays null when the reply carries no "cell".
		if( name != null && name.Equals("RB") ) {
			App.vibration.Play();
		}
		if( (cell != null) ) {
			SetCellData( cell, name );
		}
		
		// Position is written after SetCellData and before EndWalking, so the walk ends with the
		// new position already stored.
		App.my.dungeon.cur_p = cell_num;
		App.my.dungeon.cur_meter = cell_meter;
		
		ScDungeon dungeon = App.sm.PeekComp<ScDungeon>();
		dungeon.EndWalking();
	}

	/// <summary>
	/// Applies a revenge battle result to the current dungeon, then replaces the screen with the
	/// battle panel and updates party experience.
	/// </summary>
	void Rresultrevenge(Dictionary<string, object> dic ) {

		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		Dictionary<string, object> wallet;
		wallet = dic.Get<Dictionary<string, object>>( "wallet" );
		App.my.dungeon.is_levelup = dic.Get<bool> ("levelup");
		
		if( (wallet != null) ) {
			App.my.SetWallet( wallet );
		}

		bool mission_clear = dic.Get<bool>( "missionclear" );
		
		// Only a first-time clear sets is_clear and resets is_checked; a mission already cleared
		// is left as it is.
		if( !App.my.dungeon.mission.is_clear && mission_clear ) {
			App.my.dungeon.mission.is_clear = true;
			App.my.dungeon.mission.is_checked = false;
		}

		bool dungeon_clear = dic.Get<bool>("clear");
		
		App.my.dungeon.is_clear = dungeon_clear;
		App.my.dungeon.step_reward.step_type = DUNGEON.DUNGEON_STEP_TYPE.REVENGE;
		
		// The top dialog is closed before the battle panel replaces the current screen.
		App.mdm.Pop();
		// BATTLE_MODE
		bool is_win = dic.Get< bool >("echo");
		var param = new Dictionary<string, object>() {
			{ "battle_mode", Def.BATTLE_MODE.BATTLE },
			{ "battle_type", App.my.dungeon.step_reward.brt },
			{ "dungeon_id",  App.my.dungeon.dungeon_id },
			{ "is_win", is_win }
		};

		App.sm.Replace( "pnl_battle_normal", param );

		// Each entry is positional: pos, carduid, exp, before_level, level, next_exp.
		var src_party = dic.Get<List<object>>( "src_party" );
		
		if( src_party != null ) {
			// 내 파티 경험치
			foreach( var item in src_party ) {
				int idx = 0;
				List<object> temp = item as List<object>;
				int pos = temp.Get<int>( idx++ );
				int carduid = temp.Get<int>( idx++ );
				int exp = temp.Get<int>( idx++ );
				int before_level = temp.Get<int>( idx++ );
				int level = temp.Get<int>( idx++ );
				int next_exp = temp.Get<int>( idx++ );

				App.my.UpdatePartyCard( pos, carduid, exp, before_level, level, next_exp );
			}
		}

		App.my.InvalidateInfoPanel();
	}

	/// <summary>
	/// A true "select" with a cell applies the wallet, moves into the boss cell and reinitialises
	/// the dungeon. Otherwise the dungeon is refreshed and its checks run again.
	/// </summary>
	void RselectraidBoss(Dictionary<string, object> dic ) {

		int res = CheckError( dic );
		if( res != 0 ) {
			return;
		}

		Dictionary<string, object> cell;
		cell = dic.Get<Dictionary<string, object>>( "cell" );

		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>( "wallet" );
		bool select = dic.Get<bool>( "select" );
		if( select && cell != null ) {

			if( (wallet != null) ) {
				App.my.SetWallet( wallet );
			}

			NextCell_Corop_Battle( cell );
			ScDungeon dungeon = App.sm.PeekComp<ScDungeon>();

			if( dungeon != null && dungeon != null ) {
				dungeon.InitDungeon();
			}
		}
		else {
			ScDungeon dungeon = App.sm.PeekComp<ScDungeon>();
			if( dungeon != null ) {
				dungeon.UpdateDungeon();
				dungeon.CheckingProcess();
			}
		}
	}
	
	/// <summary>
	/// Passes the whole reply to the top ScDungeon, which must be on top.
	/// </summary>
	void Rresultcell(Dictionary<string, object> dic )
	{
		int result = CheckError( dic );
		if( result != 0 ) {
			return;
		}

		ScDungeon scDungeon = App.sm.PeekComp<ScDungeon>();
		scDungeon.Resultcell( dic );
	}

	/// <summary>
	/// Acts on the "act" string of a lost battle; "giveup" needs no client work here.
	/// </summary>
	void Rloseaction(Dictionary<string, object> dic ) {

		int result = CheckError( dic );
		if( result != 0 ) {
			return;
		}

		string act = dic.Get<string>( "act" );
		switch( act ) {
		case "retry"	:
			Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>( "wallet" );
			App.my.SetWallet( wallet );
			// "retry" pops back to the dungeon panel and defers its work to on_load_fn. That
			// callback captures dic and wallet and reads them once the panel is loaded.
			ScreenItem screen = App.sm.PopUntil( "pnl_dungeon", null );
			screen.on_load_fn = delegate() {
				App.sm.PeekComp<ScDungeon>().CardDisable();

				Dictionary<string, object> cell;
				cell = dic.Get<Dictionary<string, object>>( "cell" );
				if( (cell != null) ) {
					string type = cell.Get<string>( "type" );

					if( (cell != null) ) {
						SetCellData( cell, type, true );
					}

					// 일반 셀
					if( type != "b" ) {
						App.my.SetWallet( wallet );

						ScDungeon dungeon = App.sm.PeekComp<ScDungeon>();
						dungeon.UpdateDungeon();
						dungeon.FinishExploreCard();
					}
					else {
						RetryBossBattle( cell );
					}
				}
			};
			break;
		case "giveup"	:
			break;
		case "revenge"	:
			// "revenge" opens the revenge dialog and fills it from "revengelist".
			App.mdm.Push( "dlg_battle_revenge", null );
			var script = App.mdm.PeekComp<DlgBattleRevenge>();
			var revengelist = dic.Get<List<object>>( "revengelist" );
			script.AddItem( revengelist );
			break;
		}
	}
}
