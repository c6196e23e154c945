using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Friend screen with three tabs sharing one list: the friend list (profile, letter, remove), the
/// search by nickname (friend request) and the friend requests received (accept, reject). The
/// replies of the friend requests come back to the public methods below.
/// </summary>
public class ScFriendSearch : MonoBehaviour {

	public enum FRIEND_STATE {
		FRIEND_LIST = 0,
		SEARCH = 1,
		MATE_BOX = 2,
	}

	UITabControl	tab_control;
	FRIEND_STATE	m_state;

	EUIImageButton	btn_friend_list;
	EUIImageButton	btn_search;
	EUIImageButton	btn_mate_box;
	EUIImageButton	btn_back;
	EUIImageButton	btn_search_go;
	EUIImageButton	btn_remove;
	EUIImageButton	btn_mail;
	EUIImageButton	btn_request;
	EUIImageButton	btn_ok;
	EUIImageButton	btn_reject;

	UIInput			ipt_nickname;
	UILabel			lbl_friend_now;
	UILabel			lbl_friend_total;
	GameObject		grp_icon_new;

	NScrollList		grid;

	void Awake() {
		InitComponent();
		grid = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		grid.AddConfirmEvt(this.gameObject, "SelectList");
	}

	void Start() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		FRIEND_STATE state = FRIEND_STATE.FRIEND_LIST;
		if (ctx != null && ctx.ContainsKey("friend_state")) {
			state = (FRIEND_STATE)ctx["friend_state"];
		}
		SetState(state);
	}

	void InitComponent() {
		string path = "pnl_mid/grp_tab/";
		btn_friend_list = btn_friend_list.AddEvent(this, path + "btn_friend_list", "OnBtnFriendList");
		btn_search = btn_search.AddEvent(this, path + "btn_search", "OnBtnSearch");
		btn_mate_box = btn_mate_box.AddEvent(this, path + "btn_mate_box", "OnBtnMateBox");

		btn_back = btn_back.AddEvent(this, "pnl_bottom/btn_back", "OnBtnBack");

		path = "pnl_bottom/grp_button_friend/";
		btn_remove = btn_remove.AddEvent(this, path + "btn_remove", "OnBtnRemove");
		btn_mail = btn_mail.AddEvent(this, path + "btn_mail", "OnBtnMail");

		path = "pnl_bottom/grp_button_search/";
		btn_request = btn_request.AddEvent(this, path + "btn_request", "OnBtnRequest");

		path = "pnl_bottom/grp_button_mate/";
		btn_ok = btn_ok.AddEvent(this, path + "btn_ok", "OnBtnOk");
		btn_reject = btn_reject.AddEvent(this, path + "btn_reject", "OnBtnReject");

		btn_search_go = btn_search_go.AddEvent(this, "pnl_mid/grp_search/btn_search_go", "OnBtnSearchGo");
		ipt_nickname = this.FGetComp<UIInput>("pnl_mid/grp_search/ipt_nickname");

		lbl_friend_now = this.FGetComp<UILabel>("pnl_mid/btn_friend_total/lbl_friend_now");
		lbl_friend_total = this.FGetComp<UILabel>("pnl_mid/btn_friend_total/lbl_friend_total");

		grp_icon_new = this.GetGobj("pnl_mid/grp_tab/btn_mate_box/spr_icon_new");
		if (grp_icon_new != null && App.my.com_info.invitebox_new_cnt <= 0) {
			App.hom.Hide(grp_icon_new);
		}

		tab_control = this.FGetComp<UITabControl>();
		tab_control.AddTabButton((int)FRIEND_STATE.FRIEND_LIST, btn_friend_list);
		tab_control.AddTabButton((int)FRIEND_STATE.SEARCH, btn_search);
		tab_control.AddTabButton((int)FRIEND_STATE.MATE_BOX, btn_mate_box);
		tab_control.AddTabObject((int)FRIEND_STATE.FRIEND_LIST, this.GetGobj("pnl_bottom/grp_button_friend"));
		tab_control.AddTabObject((int)FRIEND_STATE.SEARCH, this.GetGobj("pnl_bottom/grp_button_search"));
		tab_control.AddTabObject((int)FRIEND_STATE.SEARCH, this.GetGobj("pnl_mid/grp_search"));
		tab_control.AddTabObject((int)FRIEND_STATE.MATE_BOX, this.GetGobj("pnl_bottom/grp_button_mate"));
		tab_control.CompleteAdding();
	}

	#region state
	void SetState(FRIEND_STATE state) {
		m_state = state;

		// The tab is kept in the context, so the same tab opens again on the way back from a
		// profile.
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx == null) App.sm.SetCTX(ctx = new Dictionary<string, object>());
		ctx["friend_state"] = m_state;

		tab_control.SetState((int)state);

		grid.Clear();
		switch (state) {
			case FRIEND_STATE.FRIEND_LIST:
				grid.Init(App.prefab.LoadPrefab("ScrollList/itm_friend_list"), 1, false);
				App.lp.ReqFriendList();
				break;
			case FRIEND_STATE.SEARCH:
				grid.Init(App.prefab.LoadPrefab("ScrollList/itm_friend_list"), 1, false);
				break;
			case FRIEND_STATE.MATE_BOX:
				grid.Init(App.prefab.LoadPrefab("ScrollList/itm_mail_list"), 1, false);
				App.lp.ReqFriendMailList();
				break;
		}

		Range();
	}

	public void Range() {
		grid.MoveFront();
		lbl_friend_now.SetText(App.my.com_info.friends.Count);
		lbl_friend_total.SetText("/" + App.my.user_info.GetMaxFriendCnt());
	}

	void OnBtnFriendList() {
		SetState(FRIEND_STATE.FRIEND_LIST);
	}

	void OnBtnSearch() {
		SetState(FRIEND_STATE.SEARCH);
	}

	void OnBtnMateBox() {
		SetState(FRIEND_STATE.MATE_BOX);
	}
	#endregion

	#region actions
	/// <summary>
	/// The uid of the row last selected, or null when the list is empty.
	/// </summary>
	string GetSelectedUid() {
		if (grid.Count == 0) return null;
		GameObject item = grid.GetLatestSelectedItem();
		if (item == null) return null;
		if (m_state == FRIEND_STATE.MATE_BOX) return item.FGetComp<ItmMailBox>().useruid;
		return item.FGetComp<ItmFriend>().m_useruid;
	}

	/// <summary>
	/// A confirmed row opens that player's profile.
	/// </summary>
	void SelectList() {
		string uid = GetSelectedUid();
		if (string.IsNullOrEmpty(uid) || uid == "0") return;
		App.lp.ReqUserInfo(uid, 2);
	}

	void OnBtnSearchGo() {
		string nickname = ipt_nickname.text.Trim();
		if (nickname.Length == 0) return;
		App.lp.ReqWho(nickname);
	}

	void OnBtnRequest() {
		string uid = GetSelectedUid();
		if (uid == null) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}
		if (uid == App.my.Get_useruid()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DONT_SELF_FRIEND_REQUEST), -40f);
			return;
		}
		if (App.my.com_info.friends.Contains(uid)) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_FRIEND), -40f);
			return;
		}
		App.lp.ReqWriteFriendMail(uid);
	}

	void OnBtnRemove() {
		string uid = GetSelectedUid();
		if (uid == null) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}
		ItmFriend itm = grid.GetLatestSelectedItem().FGetComp<ItmFriend>();
		// No locale text asks about removing a friend; the dialog names the friend.
		App.mdm.SelectDlg(itm.m_nickname, () => {
			App.mdm.Pop();
			App.lp.ReqRemoveFriend(uid);
		});
	}

	void OnBtnMail() {
		string uid = GetSelectedUid();
		if (uid == null) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}
		ItmFriend itm = grid.GetLatestSelectedItem().FGetComp<ItmFriend>();
		var dic = new Dictionary<string, object>() {
			{ "useruid", uid },
			{ "nickname", itm.m_nickname },
		};
		// Korean has its own letter dialog; the other countries share the English one.
		string dlg_name = (App.conf.country_code == Conf.LOCALE_COUNTRY.Korean) ? "dlg_send_letter" : "dlg_send_letter_eng";
		App.mdm.Push(dlg_name, dic, -40f);
	}

	void OnBtnOk() {
		string uid = GetSelectedUid();
		if (uid == null) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}
		App.lp.ReqAcceptFriend(uid);
	}

	void OnBtnReject() {
		string uid = GetSelectedUid();
		if (uid == null) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}
		App.lp.ReqRefuseFriend(uid);
	}

	void OnBtnBack() {
		App.lp.ReqMainExplore();
	}
	#endregion

	#region packet
	/// <summary>
	/// Fills the list with user rows: [useruid, nickname, party_leader, party_rank, level,
	/// friend count, trade count, last login (unix time), heart sent, heart received, wish 1,
	/// wish 2].
	/// </summary>
	void FillUsers(List<object> users) {
		grid.AddFocusEvt(null, null);
		grid.Clear();

		if (users != null) {
			foreach (object obj in users) {
				List<object> u = obj as List<object>;
				if (u == null) continue;
				int i = 0;
				string uid = Convert.ToString(u[i++]);
				string nickname = u.Get<string>(i++);
				int party_leader = u.Get<int>(i++);
				string party_rank = u.Get<string>(i++);
				int level = u.Get<int>(i++);
				int friend_cnt = u.Get<int>(i++);
				int trade_cnt = u.Get<int>(i++);
				uint login_time = u.Get<uint>(i++);
				int heart_send = u.Get<int>(i++);
				int heart_receive = u.Get<int>(i++);
				int wish_1 = u.Get<int>(i++);
				int wish_2 = u.Get<int>(i++);

				ItmFriend itm = grid.Add().FGetComp<ItmFriend>();
				itm.UpdateItm(uid, nickname, party_leader, party_rank, level, friend_cnt, trade_cnt, login_time, heart_send, heart_receive, wish_1, wish_2);
				itm.is_friend = App.my.com_info.friends.Contains(uid);
			}
		}

		Range();
	}

	/// <summary>
	/// Reply to ReqWho.
	/// </summary>
	public void AddSearch(List<object> users) {
		if (m_state != FRIEND_STATE.SEARCH) return;
		FillUsers(users);
		if (users == null || users.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_REGISTED_USER), -40f);
		}
	}

	/// <summary>
	/// Reply to ReqFriendList.
	/// </summary>
	public void AddFriend(List<object> friends) {
		if (m_state != FRIEND_STATE.FRIEND_LIST) return;
		FillUsers(friends);
		if (friends == null || friends.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_FRIEND), -40f);
		}
	}

	/// <summary>
	/// Reply to ReqFriendMailList: the friend requests, in the mail row layout.
	/// </summary>
	public void AddMate(List<object> maillist) {
		if (m_state != FRIEND_STATE.MATE_BOX) return;

		int new_msg = App.my.com_info.invitebox_new_cnt;

		grid.AddFocusEvt(null, null);
		grid.Clear();

		foreach (object obj in maillist) {
			List<object> u = obj as List<object>;
			if (u == null) continue;

			int from_id = u.Get<int>(1);
			string from_nickname = u.Get<string>(2);
			int from_level = u.Get<int>(3);
			int leader_id = 0;
			int.TryParse(u.Get<string>(4), out leader_id);
			string message = u.Get<string>(5);
			uint date = u.Get<uint>(6);
			int itm_type = u.Get<int>(8);
			int accepted_at = u.Get<int>(11);
			int sented_at = u.Get<int>(12);

			ItmMailBox itm = grid.Add().FGetComp<ItmMailBox>();
			itm.UpdateItm(from_id.ToString(), from_nickname, from_level, message, itm_type.ToString(), date, leader_id, new_msg-- > 0, accepted_at, sented_at);
		}

		App.my.com_info.invitebox_new_cnt = 0;
		if (grp_icon_new != null) App.hom.Hide(grp_icon_new);

		Range();
	}

	/// <summary>
	/// Reply to ReqAcceptFriend: the sender becomes a friend and the request row goes.
	/// </summary>
	public void AcceptFriend() {
		string uid = GetSelectedUid();
		if (uid != null && !App.my.com_info.friends.Contains(uid)) {
			App.my.com_info.friends.Add(uid);
		}
		RemoveSelectedRow();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_ACCEPT), -40f);
		Range();
	}

	public void AlreadyFriend() {
		RemoveSelectedRow();
		Range();
	}

	public void RejectFriend() {
		RemoveSelectedRow();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FRIEND_REJECT), -40f);
		Range();
	}

	/// <summary>
	/// Reply to ReqRemoveFriend: the friend row goes.
	/// </summary>
	public void RemoveFriend() {
		string uid = GetSelectedUid();
		if (uid != null) App.my.com_info.friends.Remove(uid);
		RemoveSelectedRow();
		Range();
	}

	/// <summary>
	/// The player removed was no longer a friend: the row goes all the same.
	/// </summary>
	public void RemoveNotFriend() {
		string uid = GetSelectedUid();
		if (uid != null) App.my.com_info.friends.Remove(uid);
		RemoveSelectedRow();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_FRIEND), -40f);
		Range();
	}

	/// <summary>
	/// Reply to ReqSendMail: a letter with a gift updates the wallet and the row's heart.
	/// </summary>
	public void SendMail(Dictionary<string, object> dic) {
		Dictionary<string, object> wallet_obj = dic.Get<Dictionary<string, object>>("wallet");
		if (wallet_obj != null) {
			App.my.SetWallet(wallet_obj);
			GameObject item = grid.GetLatestSelectedItem();
			if (item != null && m_state != FRIEND_STATE.MATE_BOX) {
				item.FGetComp<ItmFriend>().InvalidateSendHeart();
			}
		}

		App.my.InvalidateInfoPanel();
		App.mdm.Pop();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_MAIL), -40f);
	}

	/// <summary>
	/// Sent when the friend request's animation (Rwritefriendmail) ends: its effect goes.
	/// </summary>
	void WriteFriendMailAniEnd(GameObject go) {
		Destroy(go);
	}

	void RemoveSelectedRow() {
		if (grid.Count == 0) return;
		GameObject item = grid.GetLatestSelectedItem();
		if (item != null) grid.Remove(item);
	}
	#endregion
}
