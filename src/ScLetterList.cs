/*
 * Drives the letter screen with three tabs: mail box, mate box and trade box. Switching tabs
 * through addItem records the tab in the screen context, switches the tab objects, clears the grid
 * and sends a list request. The matching packet handler (AddMailList, AddMateList or AddTradeList)
 * then fills the grid with rows. Button handlers act on the grid's latest selected row. The friend
 * and mail reply handlers (AcceptFriend, RejectFriend, AlreadyFriend, SendMail) use whichever row
 * is selected when they run. Range refreshes the count labels after each change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScLetterList : MonoBehaviour {
	// --- Enums -------------------------------------------
	public enum LETTER_LIST_STATE {
		NONE = -1,
		MAIL_BOX = 0,
		MATE_BOX = 1,
		TRADE_BOX = 2,
	}
	// -----------------------------------------------------
	// DOER
	// -----------------------------------------------------
	// FIELD
	UITabControl tab_control;
	/// <summary>
	/// Current tab; its int value is also the tab index passed to tab_control.
	/// </summary>
	LETTER_LIST_STATE	m_lls;
	EUIImageButton btn_mail_box;
	EUIImageButton btn_mate_box;
	EUIImageButton btn_trade_box;

	GameObject grp_mail_box_select;
	GameObject grp_mate_box_select;

	GameObject grp_mail;
	GameObject grp_mate;

	EUIImageButton btn_back;
	EUIImageButton btn_decision_mail;
	EUIImageButton btn_decision_trade;
	EUIImageButton btn_ok;
	EUIImageButton btn_reject;

	UILabel lbl_mail_now;
	UILabel lbl_mail_max;
	UILabel lbl_mate_now;
	UILabel lbl_mate_max;

	NScrollList grid;
	public ItmMailBox gimb;
	ItmTradeBox gitb;

	GameObject grp_icon_new2;
	// -----------------------------------------------------
	void Awake() {
		InitComponent();
		InitScrollList();
	}
	// -----------------------------------------------------
	void Start() {
		Dictionary<string, object> state = App.sm.PeekCTX();
		// The context must already hold mail_list_state: the dictionary indexer throws if the key
		// is missing, and the cast expects a LETTER_LIST_STATE value.
		m_lls = (LETTER_LIST_STATE)state["mail_list_state"];
		addItem(m_lls);
		App.hom.Hide(this.GetGobj("pnl_mid/grp_icon_new_1"));
	}
	// --------------------------------------------------
	// Init
	// --------------------------------------------------
	void InitComponent() {
		string full_path = "pnl_bottom";
		btn_back.AddEvent(this, full_path + "/btn_back", "OnBtnBack");
		full_path = "pnl_bottom/grp_button_get_1";
		btn_decision_mail = btn_decision_mail.AddEvent(this, full_path + "/btn_decision", "OnBtnDecisionMail");
		full_path = "pnl_bottom/grp_button_get_2";
		btn_decision_trade = btn_decision_trade.AddEvent(this, full_path + "/btn_decision", "OnBtnDecisionTrade");
		full_path = "pnl_bottom/grp_button_get_all";

		btn_ok = btn_ok.AddEvent(this, full_path + "/btn_ok", "OnBtnOk");
		btn_reject = btn_reject.AddEvent(this, full_path + "/btn_reject", "OnBtnReject");

		full_path = "pnl_mid";
		btn_mail_box = btn_mail_box.AddEvent(this, full_path + "/btn_mail_box", "OnBtnMailBox");
		btn_mate_box = btn_mate_box.AddEvent(this, full_path + "/btn_mate_box", "OnBtnMateBox");
		btn_trade_box = btn_trade_box.AddEvent(this, full_path + "/btn_trade_box", "OnBtnTradeBox");

		grp_mail_box_select = this.GetGobj(full_path +"/grp_mail_box_select");
		grp_mate_box_select = this.GetGobj(full_path +"/grp_mate_box_select");

		grp_mail = this.GetGobj(full_path+"/grp_mail");
		grp_mate = this.GetGobj(full_path+"/grp_mate");

		full_path = "pnl_mid/grp_mail";
		lbl_mail_now = this.FGetComp<UILabel>(full_path + "/lbl_now");
		lbl_mail_max = this.FGetComp<UILabel>(full_path + "/lbl_max");

		full_path = "pnl_mid/grp_mate";
		lbl_mate_now = this.FGetComp<UILabel>(full_path + "/lbl_now");
		lbl_mate_max = this.FGetComp<UILabel>(full_path + "/lbl_max");

		full_path = "pnl_mid/grp_trade";

		// Indices match the LETTER_LIST_STATE values, because addItem passes (int)lls to SetState.
		// Index 2 (trade) gets no tab button and no select marker, only its decision button.
		tab_control = this.FGetComp<UITabControl> ();

		tab_control.AddTabButton (0, btn_mail_box);
		tab_control.AddTabButton (1, btn_mate_box);

		tab_control.AddTabObject (0, grp_mail_box_select);
		tab_control.AddTabObject (1, grp_mate_box_select);

		tab_control.AddTabObject (0, btn_decision_mail.gameObject);
		tab_control.AddTabObject (0, grp_mail);
		tab_control.AddTabObject (1, btn_ok.gameObject);
		tab_control.AddTabObject (1, btn_reject.gameObject);
		tab_control.AddTabObject (1, grp_mate);
		tab_control.AddTabObject (2, btn_decision_trade.gameObject);

		tab_control.CompleteAdding ();

		grp_icon_new2 = this.GetGobj("pnl_mid/grp_icon_new_2");
		
		// The second new-badge stays visible only while there are unread invitations; AddMateList
		// hides it after loading them.
		if (App.my.com_info.invitebox_new_cnt <= 0) {
			App.hom.Hide(grp_icon_new2);
		} 


	}
	// --------------------------------------------------
	void InitScrollList() {
		grid = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		grid.AddConfirmEvt(this.gameObject, "SelectList");
	}
	// -----------------------------------------------
	// Status control
	// -----------------------------------------------
	void addItem(LETTER_LIST_STATE lls) {
		m_lls = lls;

		// The tab is written back into the screen context so that Start, and SelectList before it
		// requests user info, see the current tab.
		Dictionary<string, object> state = App.sm.PeekCTX();
		state["mail_list_state"] = m_lls;

		tab_control.SetState ((int)lls);


		// The grid is emptied and set up with the tab's row prefab: mail and mate share the
		// ItmMailBox row, while trade uses its own row. Rows arrive later through the request's
		// reply, so the Range call below counts the emptied grid.
		grid.Clear();
		switch(lls) {
			case LETTER_LIST_STATE.MAIL_BOX:
				grid.Init(App.prefab.LoadPrefab("ScrollList/itm_mail_list"), 1, false);
				App.lp.ReqMailList(0);
			break;
			case LETTER_LIST_STATE.MATE_BOX:
				grid.Init(App.prefab.LoadPrefab("ScrollList/itm_mail_list"), 1, false);
				App.lp.ReqFriendMailList();
			break;
			case LETTER_LIST_STATE.TRADE_BOX:
				grid.Init(App.prefab.LoadPrefab("ScrollList/itm_trade_list"), 1, false);
				App.lp.ReqTradeList();
			break;
		}
		
		Range();
	}

	// ---------------------------------------------
	// Action Event
	// ---------------------------------------------
	void SelectList() {
		Dictionary<string, object> dic = App.sm.PeekCTX();
		dic["mail_list_state"] = m_lls;

		// On mail and mate rows, a useruid of "0" is skipped; any other value saves the tab in the
		// context and requests that user's info.
		if(m_lls == LETTER_LIST_STATE.MAIL_BOX && grid.Count != 0) {
			string suid = grid.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid;
			if(!suid.Equals("0")) {
				App.sm.SetCTX(dic);	
				App.lp.ReqUserInfo(suid, 2);
			}
		}
		else if(m_lls == LETTER_LIST_STATE.MATE_BOX && grid.Count != 0) {
			string suid = grid.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid;
			if(!suid.Equals("0")) {
				App.sm.SetCTX(dic);
				App.lp.ReqUserInfo(suid, 2);
			}
		}
		else if(m_lls == LETTER_LIST_STATE.TRADE_BOX && grid.Count != 0) {
			// A tapped trade row opens the trade screen, just as the trade decision button does.
			OnBtnDecisionTrade();
		}
	}
	// ---------------------------------------------
	public void Range() {
		// Both count labels show the same grid count, whichever tab is open; the limits are fixed
		// at 50 for mail and 30 for mates.
		grid.MoveFront();
		lbl_mail_now.SetText(grid.Count);
		lbl_mate_now.SetText(grid.Count);
		
		lbl_mail_max.SetText("/" + 50);
		lbl_mate_max.SetText("/" + 30);
	}
	// ---------------------------------------------
	// GUI Control
	// ---------------------------------------------
	void OnBtnMailBox() {
		addItem(LETTER_LIST_STATE.MAIL_BOX);
	}
	// ---------------------------------------------
	void OnBtnMateBox() {
		addItem(LETTER_LIST_STATE.MATE_BOX);
	}
	// ---------------------------------------------
	void OnBtnTradeBox() {
		addItem(LETTER_LIST_STATE.TRADE_BOX);
	}
	
	// ---------------------------------------------
	void OnBtnDecisionMail() {
		// A selected row whose useruid is "0" cannot receive a letter and shows an error; an empty
		// grid falls through to the last branch, which asks the player to select a row.
		if(grid.Count != 0 && grid.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid.Equals("0")) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MAIL_TARGET_ERROR),-40);
		} else if (grid.Count != 0) {
			Dictionary<string, object> dic = new Dictionary<string, object>();

			GameObject item = grid.GetLatestSelectedItem();
			ItmMailBox itm = item.FGetComp<ItmMailBox>();

			dic.Add("useruid", itm.useruid);			
			dic.Add("nickname", itm.nickname);

			// Korean uses dlg_send_letter, and English, Japan and Taiwan use dlg_send_letter_eng;
			// any other country code pushes no dialog.
			switch(App.conf.country_code){
				// language 마다 화면 다르게 처리
				case Conf.LOCALE_COUNTRY.Korean:
					App.mdm.Push("dlg_send_letter", dic, -40f);
					break;
				case Conf.LOCALE_COUNTRY.English:
					App.mdm.Push("dlg_send_letter_eng", dic, -40f);
					break;
				case Conf.LOCALE_COUNTRY.Japan:
					App.mdm.Push("dlg_send_letter_eng", dic, -40f);
					break;
				case Conf.LOCALE_COUNTRY.Taiwan:
					App.mdm.Push("dlg_send_letter_eng", dic, -40f);
					break;
			}
		}
		else {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40);
		}
	}
	// ---------------------------------
	void OnBtnDecisionTrade() {
		if (grid.Count != 0) {
			// Copies the selected trade's fields into the context for pnl_trade_user. The user id
			// is converted to a string, and reply is always true from this screen.
			ItmTradeBox itm = grid.GetLatestSelectedItem().FGetComp<ItmTradeBox>();
			Dictionary<string, object> dic = new Dictionary<string, object>();		
			dic.Add("trade_id", 			itm.GetTradeID());
			dic.Add("useruid", 				itm.GetUserUId().ToString());
			dic.Add("level", 				itm.GetUserLevel());
			dic.Add("nickname", 			itm.GetUserNickname());
			dic.Add("party_leader", 		itm.GetUserPartyLeader());
			dic.Add("my_item_type", 		itm.GetMyTradeItemType());
			dic.Add("my_item_qty", 			itm.GetMyTradeItemQty());
			dic.Add("card", 				itm.GetMyTradeCard());
			dic.Add("my_msg", 				itm.GetMyMessage());
			dic.Add("user_item_type", 		itm.GetUserTradeItemType());
			dic.Add("user_item_qty", 		itm.GetUserTradeItemQty());
			dic.Add("user_card", 			itm.GetUserTradeCard());
			dic.Add("user_msg", 			itm.GetUserMessage());
			dic.Add("card_trade", 			itm.m_card_trade);
			dic.Add("token_me", 			itm.GetTokenMe());
			dic.Add("status", 				itm.GetStatus());
			dic.Add("is_my_trade", 			itm.IsMyTrade());
			dic.Add("reply", 				true);
			
			App.sm.Push("pnl_trade_user", dic);
		}
		else {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40);
		}
	}
	// ---------------------------------
	void OnBtnOk() {
		if (grid.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40);
		} else {
			// Only mate rows carry ItmMailBox, which OnBtnOk and OnBtnReject read the uid from;
			// both buttons are registered only on tab 1.
			string friend_uid = grid.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid;

			App.lp.ReqAcceptFriend(friend_uid);
		}
		
	}
	// ---------------------------------
	void OnBtnReject() {
		if (grid.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40);
		}
		else {
			string friend_uid = grid.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid;
			
			App.lp.ReqRefuseFriend(friend_uid);
		}
	}
	// ---------------------------------
	void OnBtnBack() {
		// Back always requests the main explore screen rather than popping a screen.
		App.lp.ReqMainExplore();
	}
	// ------------------------------
	// Packet Event
	// ------------------------------
	public void AddMailList(List<object> ulst) {

		int new_msg = App.my.com_info.inbox_new_cnt;
		
		// Focus events are switched off while the rows are rebuilt and pointed at OnSelectReady
		// once every row exists.
		grid.AddFocusEvt(null, null);
		grid.Clear();
		
		// Each entry is a positional list: row index, sender id, nickname, level, leader card id,
		// message, date, one skipped field, item type, quantity, then read, accepted and sent
		// times. The reads must keep this order.
		foreach(object obj in ulst) {
			List<object> u = obj as List<object>;
			int i=0;
			
			int itm_index = u.Get<int>(i++);
			int from_id = u.Get<int>(i++);
			string from_nickname = u.Get<string>(i++);
			int from_level = u.Get<int>(i++);
			string from_leader_card_id = u.Get<string>(i++);
			string message = u.Get<string>(i++);
			int date = u.Get<int>(i++); // second from time
			i++;
			int itm_type = u.Get<int>(i++); // 0,5-heart, 1-stamina, 2-crystal, 3000-letter
			uint itm_qty = u.Get<uint>(i++); // 10, 1
			int read_at = u.Get<int>(i++);
			int accepted_at = u.Get<int>(i++);
			int sented_at = u.Get<int>(i++);
			
			Debug.Log(itm_index + "," + itm_type + "," + date);
			GameObject obj_mail = grid.Add();
			ItmMailBox itm_mail = obj_mail.FGetComp<ItmMailBox>();
			// new_msg-- > 0 marks the first inbox_new_cnt rows as new. With a count of 2, rows 0
			// and 1 are new and the rest are not. The counter is reset to 0 afterwards.
			itm_mail.UpdateItm(from_id.ToString(),
							  from_nickname,
							  from_level,
							  from_leader_card_id,
							  message,
							  itm_qty,
							  itm_type,
							  new_msg-- > 0,
							  accepted_at,
							  sented_at);
		}
		
		grid.AddFocusEvt(gameObject, "OnSelectReady");
		App.my.com_info.inbox_new_cnt = 0;
		grid.MoveFront();
		Range();
	}
	// ---------------------------------
	public void AddMateList(List<object> fm_list) {
		
		// Uses the same row layout and new-marking as AddMailList, driven by invitebox_new_cnt.
		// Once the invitations are shown, the counter is zeroed and the badge is hidden.
		int new_msg = App.my.com_info.invitebox_new_cnt;
		
		grid.Clear();
		grid.AddFocusEvt(null, null);

		foreach(object obj in fm_list) {
			List<object> u = obj as List<object>;
			int i=0;
			
			int itm_index = u.Get<int>(i++);
			int from_id = u.Get<int>(i++);
			string from_nickname = u.Get<string>(i++);
			int from_level = u.Get<int>(i++);
			string from_leader_card_id = u.Get<string>(i++);
			string message = u.Get<string>(i++);
			int date = u.Get<int>(i++); // second from time
			i++;
			int itm_type = u.Get<int>(i++); // 0,5-heart, 1-stamina, 2-crystal, 3000-letter
			uint itm_qty = u.Get<uint>(i++); // 10, 1
			int read_at = u.Get<int>(i++);
			int accepted_at = u.Get<int>(i++);
			int sented_at = u.Get<int>(i++);
			
			Debug.Log(itm_index + "," + itm_type + "," + date);
			
			GameObject obj_mate = grid.Add();
			ItmMailBox itm_mail = obj_mate.FGetComp<ItmMailBox>();
			itm_mail.UpdateItm(from_id.ToString(),
							  from_nickname,
							  from_level,
							  from_leader_card_id,
							  message,
							  itm_qty,
							  itm_type,
							  new_msg-- > 0,
							  accepted_at,
							  sented_at);
		}
		
		grid.AddFocusEvt(gameObject, "OnSelectReady");

		App.my.com_info.invitebox_new_cnt = 0;

		App.hom.Hide(grp_icon_new2);
		
		grid.MoveFront();
		Range();
	}
	// ------------------------------
	public void AddTradeList(List<object> trade_list) {
		int new_msg_cnt = 0;

		grid.Clear();
		
		for(int i=0;i<trade_list.Count;i++) {
			// Each trade entry is passed unparsed to ItmTradeBox.UpdateItm.
			List<object> trade_info = trade_list.Get<List<object>>(i);
			
			GameObject obj_itm		= grid.Add();
			ItmTradeBox itm_trade	= obj_itm.FGetComp<ItmTradeBox>();

			itm_trade.UpdateItm(trade_info);

			if (itm_trade.m_token_me == true) {
				new_msg_cnt++;
			}
		}

		grid.MoveFront();
		Range();
	}
	// ------------------------------
	public void AcceptFriend() {
		// The uid is read before Remove, because removal drops the selected row that holds it. It
		// is then added to the local friends list.
		string friend_uid = grid.GetLatestSelectedItem().FGetComp<ItmMailBox>().useruid;
		App.my.com_info.friends.Add(friend_uid);
		
		grid.Remove(grid.GetLatestSelectedItem());
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_ACCEPT), -40f);
		Range();
	}

	public void AlreadyFriend() {
		// Removes the selected row silently; unlike AcceptFriend, this shows no confirmation.
		grid.Remove(grid.GetLatestSelectedItem());
		Range();
	}
	// ------------------------------
	public void RejectFriend() {
		grid.Remove(grid.GetLatestSelectedItem());
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REJECT), -40f);
		Range();
	}
	// ----------------------------------------------
	public void SendMail(Dictionary<string, object> dic) {

		// A wallet in the reply updates the player's wallet and marks a heart as sent on the
		// selected row. Without one, only the info panel refresh, dialog pop and confirmation run.
		Dictionary<string, object> wallet_obj = dic.Get<Dictionary<string, object>> ("wallet");
		if(wallet_obj != null)	{
			// set wallet
			App.my.SetWallet(wallet_obj);
			// sended_at
			grid.GetLatestSelectedItem().FGetComp<ItmMailBox>().InvalidateSendHeart();
		}

		App.my.InvalidateInfoPanel();
		// Pop closes the topmost dialog before the confirmation is shown.
		App.mdm.Pop();
		App.mdm.Confirm(App.db.GetLocale (LOCALE_DB.UI_LOCALE.SEND_MAIL), -40f);
	}
}
