/*
 * Builds another player's profile from the User object in the screen context. Awake looks up every
 * label, sprite and button once, and Start fills them only when the context holds a User, leaving
 * the panel blank otherwise. Button handlers send requests through App.lp or push dialogs and
 * screens. The public packet methods take the replies and update the shared friend list or wallet.
 * The friend buttons are recomputed from App.my.com_info.friends after each change, so that list
 * links what is shown to the server replies.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Another player's profile (pnl_user_info), opened by Ruserinfo with ctx "User": level, exp,
/// nickname, greeting, party leader and rank, assets, arena record and title (App.my.dst_title).
/// The player can send a friend request or remove the friend, send a letter, and offer a friend a
/// trade of a card or of coins (pnl_trade_user).
/// </summary>
public class ScUserInfo : MonoBehaviour {

	/// <summary>
	/// Set once in Start from ctx "User". It stays null when the context lacks it, which every
	/// button handler but back checks before use.
	/// </summary>
	User		m_user;

	UISprite	dspr_reader_img;
	UISprite	spr_party_rank;
	UILabel		lbl_level;
	UILabel		lbl_nick_name;
	UILabel		lbl_exp;
	UISlider	pgb_exp;
	UILabel		lbl_msg;
	UILabel		lbl_title;
	UISprite	spr_title_bg;

	UILabel		lbl_fp_info_now;
	UILabel		lbl_friends_info_total;
	UILabel		lbl_card_info_total;
	UILabel		lbl_party_point_info_now;
	UILabel		lbl_dungeon_record_info_total;

	UILabel		lbl_arena_class;
	UILabel		lbl_arena_rating;
	UILabel		lbl_arena_rank;
	UILabel		lbl_arena_record_win;
	UILabel		lbl_arena_record_lose;

	EUIImageButton	btn_back;
	EUIImageButton	btn_friend;
	EUIImageButton	btn_remove_friend;
	EUIImageButton	btn_mail;
	EUIImageButton	btn_trade_card;
	EUIImageButton	btn_trade_coin;

	/// <summary>
	/// Awake runs before Start, so all lookups are done before UpdateUserInfo writes to the fields.
	/// </summary>
	void Awake() {
		InitComponent();
	}

	void Start() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		m_user = (ctx != null && ctx.ContainsKey("User")) ? ctx["User"] as User : null;
		if (m_user == null) return;

		UpdateUserInfo();
	}

	void InitComponent() {
		dspr_reader_img = this.FGetComp<UISprite>("dspr_reader_img");
		lbl_title = this.FGetComp<UILabel>("lbl_title");
		spr_title_bg = this.FGetComp<UISprite>("spr_title_bg");
		spr_party_rank = this.FGetComp<UISprite>("grp_rank_info/spr_rank");

		// Each group's widgets are found by a path prefix plus a child name, and path is reused
		// for the next group.
		string path = "grp_detail_info_top";
		lbl_level = this.FGetComp<UILabel>(path, "lbl_level");
		lbl_nick_name = this.FGetComp<UILabel>(path, "lbl_nick_name");
		lbl_exp = this.FGetComp<UILabel>(path, "lbl_exp");
		pgb_exp = this.FGetComp<UISlider>(path, "pgb_exp");

		lbl_msg = this.FGetComp<UILabel>("pnl_msg/lbl_msg");

		path = "pnl_mid/grp_myinfo/grp_asset_info";
		lbl_fp_info_now = this.FGetComp<UILabel>(path, "lbl_fp_info_now");
		lbl_friends_info_total = this.FGetComp<UILabel>(path, "lbl_friends_info_total");
		lbl_card_info_total = this.FGetComp<UILabel>(path, "lbl_card_info_total");
		lbl_party_point_info_now = this.FGetComp<UILabel>(path, "lbl_party_point_info_now");

		lbl_dungeon_record_info_total = this.FGetComp<UILabel>("pnl_mid/grp_myinfo/grp_dungeon_record", "lbl_dungeon_record_info_total");

		path = "pnl_mid/grp_myinfo/grp_arena_info";
		lbl_arena_class = this.FGetComp<UILabel>(path, "lbl_class_info");
		lbl_arena_rating = this.FGetComp<UILabel>(path, "lbl_rank_info");
		lbl_arena_rank = this.FGetComp<UILabel>(path, "lbl_battle_point_info");
		lbl_arena_record_win = this.FGetComp<UILabel>(path, "lbl_record_info_1");
		lbl_arena_record_lose = this.FGetComp<UILabel>(path, "lbl_record_info_2");

		path = "pnl_bottom/grp_button";
		// Each AddEvent result is stored so UpdateFriendButtons can later show or hide that
		// button.
		btn_back = btn_back.AddEvent(this, path + "/btn_back", "OnBtnBack");
		btn_friend = btn_friend.AddEvent(this, path + "/btn_friend", "OnBtnFriend");
		btn_remove_friend = btn_remove_friend.AddEvent(this, path + "/btn_remove_friend", "OnBtnRemoveFriend");
		btn_mail = btn_mail.AddEvent(this, path + "/btn_mail", "OnBtnMail");
		btn_trade_card = btn_trade_card.AddEvent(this, path + "/btn_trade_card", "OnBtnTradeCard");
		btn_trade_coin = btn_trade_coin.AddEvent(this, path + "/btn_trade_coin", "OnBtnTradeCoin");
	}

	void UpdateUserInfo() {
		UserInfo ui = m_user.user_info;
		AppTools.ChangeCardSpriteAtlas(dspr_reader_img, ui.Get_party_leader(), Def.SPRITE_SUBSET._character_image, true);

		int level = ui.Get_lvl();
		lbl_level.SetText("Lv." + level);
		lbl_nick_name.SetText(ui.Get_nickname());
		lbl_msg.SetText(ui.Get_greeting());
		UpdateExp(level, ui.Get_exp());
		// The party rank string is mapped to a sprite name by App.fn.GetPowerSpriteName.
		spr_party_rank.spriteName = App.fn.GetPowerSpriteName(ui.Get_party_rank());
		lbl_dungeon_record_info_total.SetText(ui.Get_dungeon_record());

		AssetInfo ai = m_user.asset_info;
		lbl_fp_info_now.SetText(ai.Get_fp());
		lbl_party_point_info_now.SetText(ai.Get_pp());
		// Only the caps of the viewed player are known here.
		lbl_card_info_total.SetText("/" + ui.GetMaxOwnCardCnt());
		lbl_friends_info_total.SetText("/" + ui.GetMaxFriendCnt());

		ArenaInfo ar = m_user.arena_info;
		lbl_arena_class.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), ar.Get_class()));
		lbl_arena_rating.SetText(ar.Get_rating());
		int rank = ar.Get_rank();
		// A rank of 0 shows the out-of-rank text instead of a number.
		lbl_arena_rank.SetText(rank != 0 ? rank.ToString() : App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
		lbl_arena_record_win.SetText(ar.Get_win() + ar.Get_lose());
		lbl_arena_record_lose.SetText(ar.Get_win());

		UpdateTitle();
		UpdateFriendButtons();
	}

	void UpdateExp(int lvl, int exp) {
		// At level 60 or above, the bar and label are set to 0 without any exp lookup.
		if (lvl >= 60) {
			pgb_exp.sliderValue = 0f;
			lbl_exp.SetText(0);
			return;
		}
		int cur_exp = App.fn.GetMinExp(lvl);
		int next_exp = App.fn.GetMaxExp(lvl);
		// Progress within the current level: for example, min 1000, max 2000 and exp 1500 give
		// 0.5. If max is not above min, the ratio falls back to 0 instead of dividing by zero.
		float perc = (next_exp > cur_exp) ? (float)(exp - cur_exp) / (float)(next_exp - cur_exp) : 0f;
		pgb_exp.sliderValue = perc;
		// Truncate drops the fraction, so 0.999 shows as 99%, never rounded up to 100%.
		lbl_exp.SetText(string.Format("{0}%", System.Math.Truncate(perc * 100)));
	}

	/// <summary>
	/// The title of the viewed player comes with the profile reply as App.my.dst_title.
	/// </summary>
	void UpdateTitle() {
		int title = App.my.dst_title;
		// Only ids above 0 are titles; 0 or less clears the label and hides its background.
		if (title > 0) {
			string color = App.db.Get<string>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.color, title.ToString());
			// The TITLE_LIST color, wrapped in brackets, prefixes the name as an NGUI color tag.
			lbl_title.SetText("[" + color + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, title.ToString()));
			spr_title_bg.enabled = true;
		} else {
			lbl_title.SetText(string.Empty);
			spr_title_bg.enabled = false;
		}
	}

	bool IsFriend() {
		return App.my.com_info.friends.Contains(m_user.Get_useruid());
	}

	bool IsMe() {
		return m_user.Get_useruid() == App.my.Get_useruid();
	}

	void UpdateFriendButtons() {
		bool is_friend = IsFriend();
		// A friend request is offered only to a non-friend who is not the player; removal and both
		// trades are offered only to a friend.
		btn_friend.SetActiveR(!is_friend && !IsMe());
		btn_remove_friend.SetActiveR(is_friend);
		btn_trade_card.SetActiveR(is_friend);
		btn_trade_coin.SetActiveR(is_friend);
	}

	#region buttons
	void OnBtnBack() {
		App.sm.Pop();
	}

	void OnBtnFriend() {
		if (m_user == null) return;
		// Viewing your own profile gives a message instead of sending a request.
		if (IsMe()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DONT_SELF_FRIEND_REQUEST), -40f);
			return;
		}
		App.lp.ReqWriteFriendMail(m_user.Get_useruid());
	}

	void OnBtnRemoveFriend() {
		if (m_user == null) return;
		// Removal asks first in a select dialog titled with the nickname. Its confirm callback
		// closes the dialog and then sends ReqRemoveFriend, whose reply calls RemoveFriend.
		App.mdm.SelectDlg(m_user.user_info.Get_nickname(), () => {
			App.mdm.Pop();
			App.lp.ReqRemoveFriend(m_user.Get_useruid());
		});
	}

	void OnBtnMail() {
		if (m_user == null) return;
		var dic = new Dictionary<string, object>() {
			{ "useruid", m_user.Get_useruid() },
			{ "nickname", m_user.user_info.Get_nickname() },
		};
		// The Korean country code picks the Korean letter dialog; every other code gets the
		// English one.
		string dlg_name = (App.conf.country_code == Conf.LOCALE_COUNTRY.Korean) ? "dlg_send_letter" : "dlg_send_letter_eng";
		App.mdm.Push(dlg_name, dic, -40f);
	}

	void OnBtnTradeCard() {
		Trade(true);
	}

	void OnBtnTradeCoin() {
		Trade(false);
	}

	/// <summary>
	/// A new trade with this friend: the trade screen shows the friend and the player's offer, a
	/// card or coins.
	/// </summary>
	void Trade(bool card_trade) {
		if (m_user == null) return;
		UserInfo ui = m_user.user_info;
		// card_trade tells pnl_trade_user whether the offer is a card (true) or coins (false).
		App.sm.Push("pnl_trade_user", new Dictionary<string, object>() {
			{ "useruid", m_user.Get_useruid() },
			{ "nickname", ui.Get_nickname() },
			{ "level", ui.Get_lvl() },
			{ "party_leader", ui.Get_party_leader() },
			{ "card_trade", card_trade },
		});
	}
	#endregion

	#region packet
	/// <summary>
	/// Reply to ReqRemoveFriend.
	/// </summary>
	public void RemoveFriend() {
		// Removing the friend locally keeps the list in step, so UpdateFriendButtons hides the
		// remove and trade buttons and shows the request button again.
		App.my.com_info.friends.Remove(m_user.Get_useruid());
		UpdateFriendButtons();
	}

	/// <summary>
	/// Sent when the friend request's animation (Rwritefriendmail) ends: its effect goes.
	/// </summary>
	void WriteFriendMailAniEnd(GameObject go) {
		// go is the effect object handed over when the animation ends.
		Destroy(go);
	}

	/// <summary>
	/// Reply to ReqSendMail sent from this profile.
	/// </summary>
	public void SendMail(Dictionary<string, object> dic) {
		Dictionary<string, object> wallet_obj = dic.Get<Dictionary<string, object>>("wallet");
		// A reply without a wallet leaves the wallet as it was; the info panel is refreshed either
		// way.
		if (wallet_obj != null) App.my.SetWallet(wallet_obj);

		App.my.InvalidateInfoPanel();
		// Pop closes the top dialog, the letter one, before the confirmation opens.
		App.mdm.Pop();
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SEND_MAIL), -40f);
	}
	#endregion
}
