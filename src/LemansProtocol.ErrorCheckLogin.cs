/*
 * Turns the numeric "res" code in each server reply dictionary into feedback for the player, and
 * handles three replies: dispatch, login and return-energy. CheckError is the shared gate: zero
 * passes through silently; a nonzero code picks a case that usually shows a localized confirm
 * dialog, and sometimes pops the top dialog first or calls into the current screen's component.
 * Rdispatch and Rlogin call CheckError first and stop on any nonzero return, so they read the rest
 * of the reply only after a success. Rdispatch stores server addresses before starting the patch,
 * and Rlogin stores the encryption key and user ids before requesting the player's info.
 */
using System;
using System.Text;
using System.Collections.Generic;

public partial class LemansProtocol : HttpCaller
{
	#region ERROR_CHECK
	/// <summary>
	/// Gets its result by reading "res" from the reply and returning it unchanged, so callers can
	/// branch on it. An optional callback runs when the error dialog closes, but only for cases
	/// that store their dialog in dlg.
	/// </summary>
	int CheckError(Dictionary<string, object> dic, DlgComp.VoidFn fun = null)
	{
		// Only some cases assign their confirm dialog here, such as the login-related USERDB codes
		// and the invalid-card codes. Cases that call Confirm without assigning it never get fun
		// attached.
		DlgConfirm dlg = null;

		int res = dic.Get<int>("res");

		// Zero means success, so nothing is shown and 0 is returned straight away.
		if (res != 0) {
			switch (res) {
			case 0:
				break;
			case GameDefine.SHOP_ITEM_FULL:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ITEM_FULL), -40);
				break;
			case GameDefine.USERDB_WRONG_USER_PW:
			case GameDefine.USERDB_UNEXIST_ID:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.INCORRECT_ID_OR_PWD), -40);
				break;
			case GameDefine.USERDB_WRONG_MEMBERNO:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_REGISTED_USER), -40);
				break;
			case GameDefine.USERDB_GO_ERROR:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40);
				break;
			case GameDefine.USERDB_WRONG_ACCOUNTNO:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.INVALID_MEMBERNO), -40);
				break;

			#region RESULT_HELP
			// No dialog is shown for this code, but it is still returned, so the caller treats the
			// reply as failed.
			case GameDefine.RESULT_HELPDB_UP_LIMIT_CLONE:
				break;
			case GameDefine.RESULT_HELPDB_SAME_USER:
				// The dialog manager pops its top entry before the confirm opens. The message then
				// shows in its place rather than on top of the dialog that sent the request.
				App.mdm.Pop();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ALREADY_SEND_HEART), -40);
				break;
			case GameDefine.RESULT_HELPDB_TARGET_ERROR:
				App.mdm.Pop();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.MAIL_TARGET_ERROR), -40);
				break;
			case GameDefine.RESULT_HELPDB_WRITE_TO_MYSELF:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.WRITE_TO_MYSELF), -40);
				break;
			#endregion

			#region RESULT_MENU
			case GameDefine.RESULT_MENU_FRIEND_LOAD_FAILED:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.FAILED_LOAD_FRIEND_DATA), -40);
				break;
			case GameDefine.RESULT_MENU_FRIEND_LOAD_ERROR:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.LOAD_ERROR_FRIEND_DATA), -40);
				break;
			case GameDefine.RESULT_MENU_RDB_WRONG_EXPR:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.PACKET_ERROR), -40);
				break;
			case GameDefine.RESULT_MENU_RDB_WRONG_PACKET:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.PACKET_ERROR), -40);
				break;
			case GameDefine.RESULT_MENU_ALREADY_FRIEND:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ALREADY_FRIEND), -40);
				// The name of the top screen decides which screen component is told about the
				// existing friendship. On any other screen only the confirm is shown.
				if (App.sm.Peek ().pnl_name == "pnl_friend_search") {
					ScFriendSearch scFriendSearch = App.sm.PeekComp<ScFriendSearch> ();
					scFriendSearch.AlreadyFriend ();
				} else if (App.sm.Peek ().pnl_name == "pnl_mail_list") {
					ScLetterList scLetterList = App.sm.PeekComp<ScLetterList> ();
					scLetterList.AlreadyFriend ();
				}
				break;
			case GameDefine.RESULT_MENU_OVER_MY_FRIEND:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.MY_FRIEND_MAX), -40);
				break;
			case GameDefine.RESULT_MENU_OVER_USER_FRIEND:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.USER_FRIEND_MAX), -40);
				break;
			case GameDefine.RESULT_MENU_NOT_MY_FRIENDER:
				// On the friend search screen the entry is removed with no message. On the user
				// info screen the top dialog is popped and a confirm is shown. On any other screen
				// nothing visible happens.
				string sImp = App.sm.Peek ().pnl_name;
				if(sImp.Equals("pnl_friend_search")){
					ScFriendSearch scFriendSearch = App.sm.PeekComp<ScFriendSearch> ();
					scFriendSearch.RemoveNotFriend ();
				}else if(sImp.Equals("pnl_user_info")){
					App.mdm.Pop();
					App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_FRIEND), -40);
				}
				break;
			#endregion
			#region RESULT_RSTONE
			case GameDefine.RESULT_RSTONE_NO_MONEY:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40);
				break;
			#endregion
			#region RESULT_RDEVIL
			case GameDefine.RESULT_RDEVIL_1CARD_MAX_LEVEL:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEVIL_MERGE_BASE_CARD_LEVEL_FULL), -40);
				break;
			#endregion
			case GameDefine.ERROR_CODE_NOT_FIND_DATA:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40);
				break;
			#region RESULT_RCARD RESULT_RCARDDB RESULT_RCARDDB RESULT_RTEAM
			case GameDefine.RESULT_RCARDDB_MAXCARDLIMIT:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ITEM_FULL), -40);
				break;
			#endregion

			#region RESULT_RSHOP
			case GameDefine.RESULT_RSHOPDB_FLAG_OFF:
				// Offers a choice dialog whose accept callback is CashCharge. Null is passed as
				// the second callback.
				App.mdm.SelectDlg(App.db.GetLocale (LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge, null, -40);
				break;
			case GameDefine.RESULT_RSHOP_NOT_USABLE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40);
				break;
			#endregion
			case GameDefine.RESULT_ENTDUN_INSUFFICIENT_LEVEL:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL), -40);
				break;
			case GameDefine.RESULT_ENTDUN_CLA_SRV_NOT_MATCH:
				// No locale text is used for this code, so the constant's name itself is shown as
				// the message.
				App.mdm.Confirm ("RESULT_ENTDUN_CLA_SRV_NOT_MATCH", -40);
				break;
			case GameDefine.RESULT_ENTDUN_INSUFFICIENT_LIMIT:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT), -40);
				break;
			case GameDefine.RESULT_ENTDUN_INSUFFICIENT_TICKET:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT), -40);
				break;
			case GameDefine.RESULT_ENTDUN_INSUFFICIENT_ENERGY:
				// Asks for a fresh energy value before showing the shortage, so the shown energy
				// can catch up with the server.
				App.lp.ReqEnergyUpdate ();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ENERGY_INSUFFICIENT), -40);
				break;
			case GameDefine.RESULT_ENTDUN_INSUFFICIENT_GRADE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT), -40);
				break;
			case GameDefine.RESULT_ENTDUN_WRONG_TIME_DUNGEON:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ENTDUN_WRONG_TIME_DUNGEON), -40);
				break;
			case GameDefine.RESULT_ENTDUN_RDB_WRONG_PARAM:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40);
				break;
			case GameDefine.RESULT_ENTDUN_INSUFFICIENT_ARENA_RANKING_POINT:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40);
				break;
			#region "RESULT_RESULTFRIENDDUNGEON"
			case GameDefine.RESULT_RESULTFRIENDDUNGEON_UNEXCEPTABLE:
				// These three friend-dungeon codes show fixed test-version text in Korean instead
				// of a locale string.
				App.mdm.Confirm ("test_ver_error_msg : 이패킷이 올 순서가 아닙니다 ", -40);
				break;
			case GameDefine.RESULT_RESULTFRIENDDUNGEON_WRONG_CELL_RESULT:
				App.mdm.Confirm ("test_ver_error_msg : 잘못된 전투 결과 입니다 ", -40);
				break;
			case GameDefine.RESULT_RESULTFRIENDDUNGEON_WRONG_PACKET:
				App.mdm.Confirm ("test_ver_error_msg : 잘못된 구조의 패킷이 날라왔다  ", -40);
				break;
			#endregion
			#region "RESULT_RESULTADVENTUREDUNGEON"
			case GameDefine.RESULT_RESULTADVENTUREDUNGEON_IMPROPER_STEP:
				App.mdm.Confirm ("RESULT_RESULTCELL_IMPROPER_STEP", -40);
				break;
			case GameDefine.RESULT_RESULTADVENTUREDUNGEON_LOSE_BUT_DST_ALL_DEAD:
				App.mdm.Confirm ("RESULT_RESULTCELL_LOSE_BUT_DST_ALL_DEAD", -40);
				break;
			case GameDefine.RESULT_RESULTADVENTUREDUNGEON_WRONG_FORMAT:
				App.mdm.Confirm ("RESULT_RESULTCELL_WRONG_FORMAT", -40);
				break;
			#endregion
			case GameDefine.RESULT_RESULTTEAMDLG_NOT_FRIEND:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NO_FRIEND), -40);
				break;
			case GameDefine.RESULT_FRIEND_NOT_MEMBER:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 58), -40);
				break;
			#region RESULT_ARENA
			case GameDefine.RESULT_ARENA_ERROR:
				// Takes the arena main component from the top screen and unfreezes it, so the
				// arena screen responds again after the error.
				ScArenaMain scArenaMain1 = App.sm.PeekComp<ScArenaMain> ();
				scArenaMain1.FreezeOff ();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 83), -40);
				break;
			case GameDefine.RESULT_ARENA_NO_ATK_COUNT:
				ScArenaMain scArenaMain2 = App.sm.PeekComp<ScArenaMain> ();
				scArenaMain2.OpenConfirmDlg ();
				break;
			case GameDefine.RESULT_ARENA_ENEMY_NULL:
				ScArenaMain scArenaMain3 = App.sm.PeekComp<ScArenaMain> ();
				scArenaMain3.OpenArenaDlg ();
				break;
			case GameDefine.RESULT_ARENA_PLAY_INTERNAL:
				// Here the unfreeze waits until the confirm closes. The top screen is looked up
				// again at that moment and checked for null, because it may have changed while the
				// dialog was open.
				DlgConfirm dlg1 = App.mdm.Confirm(App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 206), -40);
				dlg1.AddOutEndEvent(() =>{
					ScArenaMain scArenaMain = App.sm.PeekComp<ScArenaMain> ();
					if(scArenaMain != null){
						scArenaMain.FreezeOff ();
					}
				});
				break;
			#endregion
			case GameDefine.RESULT_RESULTRANK_TEAM_INFO_INVALID:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 83), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_RAID_NEED_ENERGY:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_REWARD_SERVER_ERROR:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 75), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_NOT_ENOUGH_COST:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 90), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_REWARD_ALREADY_TAKEN:
				// Locale string 89 is a format string, and the value 2 is inserted into its first
				// placeholder.
				string str = string.Format(App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 89), 2);
				App.mdm.Confirm (str, -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_REWARD_NOT_PROPER_STATE:
				// Requests an energy update, then pushes the DlgBuyEnergy component on the
				// "dlg_select_yuki" panel instead of showing a confirm.
				App.lp.ReqEnergyUpdate();
				App.mdm.PushComp<DlgBuyEnergy>("dlg_select_yuki");
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_PLAY_UNEXCEPTABLE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_RESULT_UNEXCEPTABLE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 143), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_REWARD_UNEXCEPTABLE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 131), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_WRONG_PACKET:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 98), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_RAID_UNEXIST:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 90), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_OVER_CAP:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 90), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_RAID_NOT_ATTACKABLE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40);
				break;
			case GameDefine.RESULT_RESULTRAIDBOSS_REWARD_SESSION_LOST:
				App.mdm.Confirm ("RESULT_RESULTRAIDBOSS_REWARD_SESSION_LOST", -40);
				break;
			case GameDefine.RESULT_USEITEM_ENERGY_FULL:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 166), -40);
				break;
			case GameDefine.RESULT_USEITEM_ACK_TICKET_FULL:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 204), -40);
				break;
			case GameDefine.RESULT_USEITEM_WRONG_PACKET:
				App.mdm.Confirm ("RESULT_USEITEM_WRONG_PACKET", -40);
				break;
			case GameDefine.RESULT_SHOP_PRICE_ERROR:
				// Offers a choice dialog whose accept callback is OnCashShop.
				App.mdm.SelectDlg(App.db.GetLocale (LOCALE_DB.LT.UI_LOCALE, 42), OnCashShop, null, -40);
				break;
			case GameDefine.RESULT_SHOP_NOT_USABLE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SHOP_ERROR_CONTROL_FLAG_IS_OFF), -40);
				break;
			case GameDefine.RESULT_SHOP_ERROR_FULL_ITEM:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.FULL_ITEM), -40);
				break;
			case GameDefine.RESULT_SHOP_ERROR_INVAID_USERUID:
				App.mdm.Confirm ("RESULT_SHOP_ERROR_INVAID_USERUID", -40);
				break;
			case GameDefine.RESULT_SHOP_ERROR_BAD_PARAMETER:
				App.mdm.Confirm ("RESULT_SHOP_ERROR_BAD_PARAMETER", -40);
				break;
			case GameDefine.RESULT_ATT_CARD_CHK_ERROR:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40);
				break;
			case GameDefine.RESULT_SHOP_ERROR_DAY_LIMIT:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.TODAY_ALREADY_BUY), -40);
				break;

			case GameDefine.RESULT_RESULTFRIENDDUNGEON_INVALID_CARDS:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID), -40);
				break;
			case GameDefine.RESULT_KKOBBUKKIHEART_SEND_FULL:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.KAKAO_HEART_SEND_FULL), -40);
				break;
			case GameDefine.RESULT_KKOBBUKKIHEART_ALREADY_SENT:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.KAKAO_ALEADY_SEND_HEART), -40);
				break;
			case GameDefine.RESULT_KKOBBUKKIHEART_INVITE_REFUSE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.KAKAO_INBITE_REFUSE), -40);
				break;
			case GameDefine.RESULT_ARENA_RANK_RANKING_INFO_ERROR:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RANKING_INFO_LOAD_FAIL), -40);
				break;
			case GameDefine.RESULT_RESULTRANK_INVALID_CARD:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID), -40);
				break;
			case GameDefine.RESULT_RESULTEVSTORY_INVALID_CARDS:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID), -40);
				break;
			case GameDefine.RESULT_RESULTRANDDG_INVALID_CARD:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID), -40);
				break;
			case GameDefine.RESULT_ARENARANK_INVALID_CARD:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID), -40);
				break;
			// A bare literal code, handled the same as the other invalid-card cases above.
			case -3501:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.USED_INVALID_CARDID), -40);
				break;
			case GameDefine.RESULT_ENTDUN_INSUFFICIENT_HIDDEN_DUN_CHANCE:
				// The story id comes back in the reply's "echo" field. It is captured in the
				// closure so that ReqClearStory runs only after the player closes the confirm.
				int story_id = dic.Get<int>("echo");

				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40).AddOutEndEvent(()=>{
					ReqClearStory(story_id);
				});
				break;
			#region "RESULT_RESULTNORTATORERROR"
			case GameDefine.RESULT_RESULTNORTATORERROR_API_ERROR:
				dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORTATOR_API_ERROR), -40);
				break;
			case GameDefine.RESULT_RESULTNORTATORERROR_UNKNOWN_KEY:
				dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORTATOR_API_KEY_ERROR), -40);
				break;
			case GameDefine.RESULT_RESULTNORTATORERROR_HTTP_ERROR:
				dlg =App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORTATOR_API_HTTP_ERROR), -40);
				break;
			case GameDefine.RESULT_RESULTNORTATORERROR_UNKNOWN_URL:
				dlg = App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NORTATOR_API_URL_ERROR), -40);
				break;
			#endregion
			#region "Energy Cash Purchase"
			case GameDefine.RESULT_RESULTENERGYPURCHASE_FULL_ENERGY:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ENERGY_FULL), -40);
				break;
			case GameDefine.RESULT_RESULTLIMITITEM_NOT_ENOUGH_SILVER:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40);
				break;
			case GameDefine.RESULT_RESULTENERGYPURCHASE_FULL_CARDLIST:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_NUM_MAX), -40);
				break;
			case GameDefine.RESULT_ENERGY_CASH_CARD_MAX:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CARD_NUM_MAX), -40);
				break;
			case GameDefine.RESULT_RESULTLIMITITEM_OVER_PRODUCT_NUMBER:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ENERGY_FULL), -40);
				break;
			#endregion
			#region FACEBOOK INVITE ERROR
			case GameDefine.RESULT_RESULTFBINVITE_INVITE_COOL_TIME:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.FACEBOOK_INVITE_COOL_ERROR), -40);
				break;
			case GameDefine.RESULT_RESULTFBINVITE_SEND_FAIL:
				dlg = App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SEND_MSG_FAIL), -40);
				break;
			#endregion
			#region ARENA RANK ERROR
			case GameDefine.RESULT_ARENARANK_ARENA_IS_PREPARING:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANNOT_ARENA_NOW), -40);
				break;
			#endregion
			#region PARTY PLAY SOCKET
			case GameDefine.RESULT_RESULTJOIN_PARTY_POINT_MAX:
				App.mdm.Pop();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.PARTYPOINT_OVER), -40);
				break;
			case GameDefine.RESULT_RESULTJOIN_SILVER_NOT_ENOUGH:
				App.mdm.Pop();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40);
				break;
			case GameDefine.RESULT_RESULTJOIN_CASH_NOT_ENOUGH:
				App.mdm.Pop();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), -40);
				break;
			#endregion
			#region PARTY PLAY ERROR
			case GameDefine.RESULT_RESULTFRIENDPARTY_ENERGY_SHORT:
				App.lp.ReqEnergyUpdate ();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ENERGY_INSUFFICIENT), -40);
				break;
			case GameDefine.RESULT_RESULTFP_NOT_PROPER_USER:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.UNUSABLE_FUNCTION), -40);
				break;
			case GameDefine.RESULT_RESULTFP_RDB_FAILED:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6201), -40);
				break;
			case GameDefine.RESULT_RESULTFP_CONVERT_FAILED:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6202), -40);
				break;
			case GameDefine.RESULT_RESULTFP_TOO_MANY_USER:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.TOO_MANY_USER), -40);
				break;
			case GameDefine.RESULT_RESULTFP_WRONG_PACKET:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6211), -40);
				break;
			case GameDefine.RESULT_RESULTFP_NOT_PROPER_STATE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.UNUSABLE_FUNCTION), -40);
				break;
			case GameDefine.RESULT_RESULTFP_RAIDBOSS_RDB_ERROR:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6221), -40);
				break;
			case GameDefine.RESULT_RESULTFP_RAIDBOSS_INVALID_DEADLINE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RAIDBOSS_TIME_PASSED), -40);
				break;
			case GameDefine.RESULT_RESULTFP_RAIDBOSS_INVALID_USER:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6223), -40);
				break;
			case GameDefine.RESULT_RESULTFP_RAIDBOSS_INVALID_DATA:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RAIDBOSS_TIME_PASSED), -40);
				break;
			case GameDefine.RESULT_RESULTFP_RAIDBOSS_ALREADY_DISAPPEARED:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RAID_ALREADY_DISAPPEAR), -40);
				break;
			// Bare literal codes. Each maps either to its own numbered server-data message or to a
			// shared raid-boss message.
			case -6227:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6227), -40);
				break;
			case -6228:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6228), -40);
				break;
			case -6241:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6241), -40);
				break;
			case -6242:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RAIDBOSS_TIME_PASSED), -40);
				break;
			case -6243:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6243), -40);
				break;
			case -6244:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RAIDBOSS_TIME_PASSED), -40);
				break;
			case -6245:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RAID_ALREADY_DISAPPEAR), -40);
				break;
			case GameDefine.RESULT_RESULTFPREWARD_WRONG_ENERGY:
				// The energy update is requested before the shortage message, as in the other
				// energy-shortage cases.
				App.lp.ReqEnergyUpdate ();
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ENERGY_INSUFFICIENT), -40);
				break;
			case GameDefine.RESULT_RESULTFPREWARD_UNEXCEPTABLE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6248), -40);
				break;
			case GameDefine.RESULT_RESULTFPREWARD_WRONG_PACKET:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DATA_ERROR_6248), -40);
				break;
			#endregion
			case GameDefine.RESULT_RESULTACHIEVE_NOT_USABLE:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40);
				break;
			case GameDefine.RESULT_ACHIEVE_UNQUALIFIED:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ACHIEVE_UNQUALIFIED), -40);
				break;
			case GameDefine.RESULT_ACHIEVE_LIMIT:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.OVER_CHECK_GIFT_BOX), -40);
				break;
			#region COMPANION TITLE
			case GameDefine.RESULT_COMPANION_TITLE_NON_EXIST:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_NOT_HAVE_TITLE), -40);
				break;
			case GameDefine.RESULT_COMPANION_TITLE_FAIL_CHECK_USER:
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.SERVER_DB_ERROR), -40);
				break;
			#endregion
			// Any code not listed shows the raw number. For example, res -9999 shows "Error :
			// -9999".
			default:
				App.mdm.Confirm ("Error : " + res, -40);
				break;
			}
		}

		// The callback is attached only when both a callback was given and the case stored its
		// dialog. For example, Rlogin with USERDB_WRONG_USER_PW gets AfterRLoginError on close.
		// Codes that leave dlg null never run the callback.
		if (fun != null && dlg != null) {
			dlg.AddOutEndEvent (fun);
		}
		// The code is returned even when no dialog was shown, so callers stop on every nonzero
		// code.
		return res;
	}
	#endregion

	#region ERROR_CHECK_END

	/// <summary>
	/// Handles the dispatch reply. On success it marks dispatch done, copies the server,
	/// secure-server, patch and log addresses and the log flag into shared settings, and then
	/// starts patching on the MD5 screen.
	/// </summary>
	void Rdispatch(Dictionary<string, object> dic)
	{
		if (CheckError(dic) != 0) {
			return;
		}
		// Set only after CheckError returns zero, so a failed dispatch leaves the flag unchanged.
		dispatched = true;
		string patch = dic.Get<string> ("patch");
		string https = dic.Get<string> ("https");
		string http = dic.Get<string> ("http");
		int log_flag = dic.Get<int> ("log_flag");
		string log = dic.Get<string> ("log");

		// These assignments must come before StartPatch below, so the patch step and later
		// requests use the addresses from this reply.
		App.lp.server_url = http;
		App.lp.s_server_url = https;
		Patch.PATCH_SERVER = patch;
		App.lp.log_flag = log_flag;
		App.lp.log_url = log;


		// Expects the top screen to carry an ScMD5 component. The patch type is taken from the
		// current patch state, not from this reply.
		App.sm.PeekComp<ScMD5> ().StartPatch (App.patch.CurPatchType);
	}
	#endregion


	#region LOGIN
	/// <summary>
	/// Runs as the close callback of a login error dialog and turns the title screen's login
	/// control back on. It runs only for error codes whose dialog is stored in dlg.
	/// </summary>
	void AfterRLoginError(){
		App.sm.PeekComp<ScTitle> ().EnableLogin ();
	}

	/// <summary>
	/// Handles the login reply. On success it closes the top dialog, records the server uid and
	/// version, stores the user uid, and requests the player's own info.
	/// </summary>
	void Rlogin(Dictionary<string, object> dic)
	{
		// Read from the same key that CheckError reads, so by the time the switch below runs, res
		// is zero.
		int res = dic.Get<int> ("res");
		// Any login reply ends the login request, so a refused player can sign in again.
		is_sended_login = false;
		// Passing AfterRLoginError lets the player retry from the title screen after closing one
		// of the login error dialogs.
		if (CheckError(dic, AfterRLoginError) != 0) {
			return;
		}
		// The key is optional. When present, its ASCII bytes replace S_KEY. When absent, S_KEY
		// keeps its earlier value.
		if (dic.ContainsKey ("enckey")) {
			S_KEY = Encoding.ASCII.GetBytes(dic.Get<string> ("enckey"));
		}

		// Only case 0 is handled. Because nonzero codes already returned above, this case always
		// runs when execution gets here.
		switch (res) {
		case 0:
			#region RES 0
			// Pops the top dialog of the dialog manager before the player's info is requested.
			App.mdm.Pop ();

			string useruid = dic.Get<string> ("useruid");
			string serveruid = dic.Get<string> ("serveruid");
			string server_version = dic.Get<string>("server_version");

			// Server identity is stored before the user uid and the follow-up request, so the
			// reply to that request finds these values already in place.
			App.sv.serveruid = serveruid;
			App.sv.server_version = server_version;

			App.my.Set_useruid(useruid);
			// Called after Set_useruid, so the info request goes out with the uid from this login.
			ReqMyInfo ();
			#endregion
			break;
		}
	}

	/// <summary>
	/// Ignores the reply's contents and does no error check. It closes the network connection first
	/// and then returns to the title screen.
	/// </summary>
	void Rreturnenergy(Dictionary<string, object> dic)
	{
		CloseNet ();
		GotoTitle ();
	}
	#endregion
}
