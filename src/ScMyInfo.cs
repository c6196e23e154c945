/*
 * Builds the player profile screen: on Awake it binds NGUI widgets by their hierarchy paths and
 * then fills them once from App.my (user, asset, arena and item data), the App.db master tables
 * and the achievement lists in App.acm. InitComponent must run before UpdateMyInfo, because every
 * update step writes to widgets bound there. The bottom buttons open the title list or the
 * achievement list, and the back button copies the greeting label into the local user info before
 * leaving. Submitting the greeting input strips newlines, replaces slang, sends the text to the
 * server with the nickname and the first two wish-list card ids, and shows the filtered text in
 * the field.
 */
using System.Linq;
using UnityEngine;

public class ScMyInfo : MonoBehaviour
{
	/// <summary>
	/// Shown only while at least one achievement in any of the three achievement lists is cleared;
	/// see InvalidateNewIcon.
	/// </summary>
	private UISprite	spr_icon_new;
	private UISprite	dspr_reader_img;

	private UILabel		lbl_level;
	private UILabel		lbl_nick_name;
	private UILabel		lbl_exp;
	private UISlider	pgb_exp;
	private UILabel		lbl_msg;

	private UILabel		lbl_fp_info_now;			// FP
	private UILabel		lbl_fp_info_total;
	private UILabel		lbl_friends_info_now;		// おともの数
	private UILabel		lbl_friends_info_total;
	private UILabel		lbl_card_info_now;			//　カードの数
	private UILabel		lbl_card_info_total;
	private UILabel		lbl_party_point_info_now;	// PP
	private UILabel		lbl_party_point_info_total;

	private UILabel		lbl_arena_class;			// 闘技場の階級
	private UILabel		lbl_arena_rating;			// レーティング
	private UILabel		lbl_arena_rank;				// ランキング
	private UILabel		lbl_arena_record_win;		// 試合戦
	private UILabel		lbl_arena_record_lose;		// 勝敗

	private UILabel		lbl_health_potion_info_now;					// 回復薬
	private UILabel		lbl_party_health_potion_info_now;			// エールの樽
	private UILabel		lbl_revive_potion_info_now;					// 復活の薬
	private UILabel		lbl_energy_potion_info_now;					// ミラクルカクテル
	private UILabel		lbl_watch_point_potion_info_now;			// サンドタイマー
	private UILabel		lbl_lucky_potion_info_now;					// ゴールドタイマー
	private UILabel		lbl_gacha_ticket_info_now;					// ガチャ券
	private UILabel		lbl_recontract_ticket_info_now;				// 契約しなおし券

	private UILabel		lbl_dungeon_record_info_total;				// 生存生

	private UILabel		lbl_title;				// 称号
	private UISprite	spr_title_bg;			// 称号背景
	private UISprite	spr_icon_1;

	private EUIImageButton	btn_back;			// 戻るボタン

	private EUIImageButton	btn_title;			// 称号ボタン
	private EUIImageButton	btn_quest;			// クエストボタン

	private UISprite	spr_party_rank;

	/// <summary>
	/// Binding and filling happen once here; UpdateMyInfo is called from nowhere else in this
	/// class, so the labels keep these values while the screen is open.
	/// </summary>
	void Awake()
	{
		InitComponent();
		UpdateMyInfo();
	}

	/**
	 * コンポーネントの紐付、イベント付加など
	 */
	private void InitComponent()
	{
		// NEW ICON
		spr_icon_new = this.FGetComp<UISprite>("pnl_bottom/grp_button/btn_quest/spr_icon_new");

		// Reader Image
		dspr_reader_img = this.FGetComp<UISprite>("dspr_reader_img");

		// Title
		lbl_title = this.GetComp<UILabel>("lbl_title");
		spr_title_bg = this.GetComp<UISprite>("spr_title_bg");

		//  基本情報
		string path = "grp_detail_info_top";
		lbl_level = this.GetComp<UILabel>(path, "lbl_level");
		lbl_nick_name = this.GetComp<UILabel>(path, "lbl_nick_name");
		lbl_exp = this.GetComp<UILabel>(path, "lbl_exp");
		pgb_exp = this.GetComp<UISlider>(path, "pgb_exp");

		// 挨拶
		lbl_msg = this.GetComp<UILabel>("pnl_msg/ipt_msg/lbl_msg");
		// Makes this object the input's event receiver, so the input's submit message reaches
		// OnSubmit below.
		this.FGetComp<UIInput>("pnl_msg/ipt_msg").eventReceiver = gameObject;

		path = "pnl_mid/grp_myinfo/grp_asset_info";
		lbl_fp_info_now					= this.GetComp<UILabel>(path, "lbl_fp_info_now");
		lbl_fp_info_total				= this.GetComp<UILabel>(path, "lbl_fp_info_total");
		lbl_friends_info_now			= this.GetComp<UILabel>(path, "lbl_friends_info_now");
		lbl_friends_info_total			= this.GetComp<UILabel>(path, "lbl_friends_info_total");
		lbl_card_info_now				= this.GetComp<UILabel>(path, "lbl_card_info_now");
		lbl_card_info_total				= this.GetComp<UILabel>(path, "lbl_card_info_total");
		lbl_party_point_info_now		= this.GetComp<UILabel>(path, "lbl_party_point_info_now");
		lbl_party_point_info_total		= this.GetComp<UILabel>(path, "lbl_party_point_info_total");

		//  闘技場
		path = "pnl_mid/grp_myinfo/grp_arena_info";
		// The prefab names do not match the fields: lbl_rank_info holds the rating,
		// lbl_battle_point_info the ranking, and lbl_record_info_1 and lbl_record_info_2 the
		// record, so renaming either side needs both changed.
		lbl_arena_class					= this.GetComp<UILabel>(path, "lbl_class_info");
		lbl_arena_rating				= this.GetComp<UILabel>(path, "lbl_rank_info");
		lbl_arena_rank					= this.GetComp<UILabel>(path, "lbl_battle_point_info");
		lbl_arena_record_win			= this.GetComp<UILabel>(path, "lbl_record_info_1");
		lbl_arena_record_lose			= this.GetComp<UILabel>(path, "lbl_record_info_2");
		spr_icon_1						= this.GetComp<UISprite>(path, "spr_icon_1");

		path = "pnl_mid/grp_myinfo/grp_item";
		lbl_health_potion_info_now			= this.GetComp<UILabel>(path, "lbl_health_potion_info_now");
		lbl_party_health_potion_info_now	= this.GetComp<UILabel>(path, "lbl_party_health_potion_info_now");
		lbl_revive_potion_info_now			= this.GetComp<UILabel>(path, "lbl_revive_potion_info_now");
		lbl_energy_potion_info_now			= this.GetComp<UILabel>(path, "lbl_energy_potion_info_now");
		lbl_watch_point_potion_info_now		= this.GetComp<UILabel>(path, "lbl_watch_point_potion_info_now");
		lbl_lucky_potion_info_now			= this.GetComp<UILabel>(path, "lbl_lucky_potion_info_now");
		lbl_gacha_ticket_info_now			= this.GetComp<UILabel>(path, "lbl_gacha_ticket_info_now");
		lbl_recontract_ticket_info_now		= this.GetComp<UILabel>(path, "lbl_recontract_ticket_info_now");

		// 生存生
		path = "pnl_mid/grp_myinfo/grp_dungeon_record";
		lbl_dungeon_record_info_total		= this.GetComp<UILabel>(path, "lbl_dungeon_record_info_total");

		path = "pnl_bottom/grp_button";
		// Handlers are passed by method name as strings, so renaming OnBtnBack, OnBtnQuest or
		// OnBtnTitle also needs these strings changed.
		Extensions.AddEvent(btn_back, this, path + "/btn_back", "OnBtnBack");
		Extensions.AddEvent(btn_quest, this, path + "/btn_quest", "OnBtnQuest");
		Extensions.AddEvent(btn_title, this, path + "/btn_title", "OnBtnTitle");

		spr_party_rank = this.FGetComp<UISprite>("grp_rank_info/spr_rank");

		// 特商法対応
		if(App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
		{
			// For Japan and Taiwan the recontract ticket count, icon, total, caption and text box
			// are hidden; UpdateItemInfo still writes the count into the hidden label.
			lbl_recontract_ticket_info_now.SetActiveR(false);

			// 「契約しなおし券」の表示を消す
			this.GetGobj("pnl_mid/grp_myinfo/grp_item/spr_icon_item_8").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_myinfo/grp_item/lbl_recontract_ticket_info_total").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_myinfo/grp_item/@lbl_recontract_ticket").SetActiveR(false);
			this.GetGobj("pnl_mid/grp_myinfo/grp_item/srp_text_box_8").SetActiveR(false);
		}
	}

	// ===========================================================
	/** プレイヤー情報のアップデート */
	private void UpdateMyInfo()
	{
		UpdateDetailInfo();
		UpdateAssetInfo();
		UpdateArenaInfo();
		UpdateItemInfo();
		UpdateTicketInfo();
		UpdateTitleInfo();

		// 達成達成済み項目の NEW ICON を更新
		InvalidateNewIcon();
	}

	private void InvalidateNewIcon()
	{
		// True as soon as any entry in any of the three lists has clear set; if all three lists
		// are empty or uncleared, the NEW icon is hidden.
		bool isPresented =
			App.acm.d_achieve_lst.Any(a => a.clear == true ) ||
			App.acm.n_achieve_lst.Any(a => a.clear == true ) ||
			App.acm.m_achieve_lst.Any(a => a.clear == true ) ;

		spr_icon_new.SetActiveR(isPresented);
	}

	/**
	 * ユーザーのタイトル情報をアップデート
	 */
	private void UpdateTitleInfo()
	{
		// The stored title is first resolved through the id column of TITLE_LIST, and that id then
		// keys the color and the localized name.
		int nTitle = App.db.Get<int>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.id, App.my.user_info.Get_Title());
		string strBracketColor = App.db.Get<string>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.color, nTitle.ToString());
		string strTitle;
		if (nTitle > 0)
		{
			// The color is wrapped in brackets as an NGUI color tag, so a color value ff8800 gives
			// "[ff8800]" followed by the localized title name; a title id of 0 or less gives an
			// empty label and hides the background.
			strTitle = "[" + strBracketColor + "]" + App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, nTitle.ToString());
			spr_title_bg.enabled = true;
		}
		else
		{
			strTitle = string.Empty;
			spr_title_bg.enabled = false;
		}

		lbl_title.SetText(strTitle);
	}

	// ===========================================================
	private void OnBtnTitle()
	{
		App.sm.PushCom<ScTitleList>("pnl_title_list", null);
	}

	private void OnBtnQuest()
	{
		App.sm.Push("pnl_achievement_list", null);
	}

	// ===========================================================
	// 基本情報
	// ===========================================================
	private void UpdateDetailInfo()
	{
		UserInfo ui = App.my.user_info;
		AppTools.ChangeCardSpriteAtlas(dspr_reader_img, ui.Get_party_leader(),
			Def.SPRITE_SUBSET._character_image, true);

		int level = ui.Get_lvl();
		int exp = ui.Get_exp();
		lbl_level.SetText("Lv." + level);
		//明示的にTextEncoder.NGWordFilter()を通さない
		lbl_nick_name.SetText(ui.Get_nickname());
		lbl_msg.SetText(ui.Get_greeting());
		update_exp(level, exp);

		lbl_dungeon_record_info_total.SetText(App.my.user_info.Get_dungeon_record());
		// The party rank value is turned into a sprite name by App.fn.GetPowerSpriteName, so the
		// atlas must hold a sprite for each name it returns.
		spr_party_rank.spriteName = App.fn.GetPowerSpriteName( ui.Get_party_rank() );
	}

	// 次のレベルまでに必要な経験値を算出してゲージを表示
	// 60レベに達したらExpGauge(180度)は0exp(0度)で表示
	private void update_exp(int lvl, int exp)
	{
		// Reads the USER_EXP threshold for the current level and the next level and shows the
		// fraction of that span already earned. Example: thresholds 1000 and 1500 with 1200 exp
		// give a span of 500 and a gap of 200, so the slider is 0.4 and the label reads "40%".
		int cur_exp = App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, lvl + 0 );
		int next_exp = App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp,lvl + 1);
		int width_exp = next_exp - cur_exp;
		int gaped_exp = exp - cur_exp;
		float pot_width = (float)gaped_exp / (float)width_exp;

		if( lvl < 60 ) {
			pgb_exp.sliderValue = pot_width;
			// Truncate drops the fraction rather than rounding, so 0.999 shows "99%" and the label
			// reaches 100% only at the next threshold.
			lbl_exp.SetText( string.Format("{0}%", System.Math.Truncate(pot_width * 100)));
		}
		// 60に達したらMAX
		else {
			// From level 60 up, both the slider and the label are set to zero instead of a
			// progress value.
			pgb_exp.sliderValue = 0f;
			lbl_exp.SetText(0);
		}
	}

	// ===========================================================
	// 所持アセット
	// ===========================================================
	private void UpdateAssetInfo()
	{
		AssetInfo ai = App.my.asset_info;
		lbl_fp_info_now.SetText(ai.Get_fp());
		// Each total is written with a leading "/" into its own label, so a pair reads like "35"
		// beside "/50".
		lbl_fp_info_total.SetText("/" + App.my.user_info.GetMaxFP());
		lbl_friends_info_now.SetText(App.my.com_info.friends.Count);	// おともは重いので会社情報から
		lbl_friends_info_total.SetText("/" + App.my.user_info.GetMaxFriendCnt());
		lbl_card_info_now.SetText(App.my.GetCardCountWithoutTrade());
		lbl_card_info_total.SetText( "/" + App.my.user_info.GetMaxOwnCardCnt());
		lbl_party_point_info_now.SetText( ai.Get_pp());
		lbl_party_point_info_total.SetText("/" + App.my.user_info.GetMaxPP());
	}

	// ===========================================================
	// 闘技場記録
	// ===========================================================
	private void UpdateArenaInfo()
	{
		ArenaInfo ai = App.my.arena_info;
		// The ARENA_RANK locale string is used as a format pattern whose {0} receives the arena
		// class.
		lbl_arena_class.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK) , ai.Get_class()));
		lbl_arena_rating.SetText(ai.Get_rating());
		
		int rank = ai.Get_rank();
		// A rank of 0 shows the out-of-ranking locale text instead of a number.
		if (rank != 0) {
			lbl_arena_rank.SetText( rank );
		}
		else {
			lbl_arena_rank.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
		}

		// The first record label gets wins plus losses and the second gets wins alone; for
		// example, 7 wins and 3 losses show 10 and 7.
		lbl_arena_record_win.SetText(ai.Get_win() + ai.Get_lose());
		lbl_arena_record_lose.SetText( ai.Get_win() );
		// The class picks the icon by name, so class 3 needs a sprite called "arena_level_3" in
		// the atlas.
		spr_icon_1.spriteName = "arena_level_"+ai.Get_class();
	}

	private void UpdateItemInfo()
	{
		ItemInfo ii = App.my.item_info;
		lbl_health_potion_info_now.SetText(ii.Get_item_count(Def.ITEM_ID._HEALTH_POTION));
		lbl_party_health_potion_info_now.SetText(ii.Get_item_count(Def.ITEM_ID._P_HEALTH_POTION));
		lbl_revive_potion_info_now.SetText(ii.Get_item_count(Def.ITEM_ID._REVIVE_POTION));
		lbl_energy_potion_info_now.SetText(ii.Get_item_count(Def.ITEM_ID._ENERGY_POTION));
		lbl_watch_point_potion_info_now.SetText(ii.Get_item_count(Def.ITEM_ID._WATCH_POTION));
		lbl_lucky_potion_info_now.SetText(ii.Get_item_count(Def.ITEM_ID._FORTUNE_POTION));
		lbl_gacha_ticket_info_now.SetText(ii.Get_item_count(Def.ITEM_ID._GACHA_TICKET));
		lbl_recontract_ticket_info_now.SetText(ii.Get_item_count(Def.ITEM_ID._RECONTRACT_TICKET));
	}

	// ガチャチケット情報更新
	private void UpdateTicketInfo()
	{
	}

	/**
	 * プレイヤー挨拶の更新
	 */
	public void UpdateGreeting(string greeting)
	{
	}



	// ===========================================================
	// EVENT
	// ===========================================================
	/**
	 * Ｕ Ｉ  挨拶ボタンハンドラ
	 */
	private void OnBtnEditGreeting()
	{
		App.mdm.Push("dlg_user_salutation", null, -40f );
	}

	/**
	 * Ｕ Ｉ  戻るボタンハンドラ
	 */
	private void OnBtnBack()
	{
		// Only the local user info is updated here; no request is sent from this handler.
		App.my.user_info.Set_greeting(lbl_msg.text);

		var ctx = App.sm.PeekCTX();

		// The context of the current screen is checked for a "pname" entry naming the previous
		// screen.
		if (ctx.ContainsKey("pname")) {
			string pname = (string)ctx["pname"];

			//tutorialでない場合はpnl.main.exploreを取りに行く
			if (pname.StartsWith("pnl_main_")) {
				App.lp.ReqMainExplore();
				// Returning here means the main explore request takes the place of the Pop below,
				// so this screen is not popped from this handler on that path.
				return;
			}
		}

		App.sm.Pop(null);
	}

	/**
	 * UI  リターンキーの入力にあわせてメッセージの送信
	 * 「\n」が入る為、メッセージ内の「\n」は削除する
	 */
	private void OnSubmit()
	{
		UILabel msglbl		= this.FGetComp<UILabel>("pnl_msg/ipt_msg/lbl_msg");
		UIInput msgipt		= this.FGetComp<UIInput>("pnl_msg/ipt_msg");

		//編集中のためそのままコピー
		Card[] cards	= App.my.user_info.GetWishList();

		string strMsg = msglbl.text.Replace("\n", string.Empty);

		// NG文字を置き換え
		strMsg = App.sp.CheckSlang(strMsg);

		// The nickname is sent unchanged with the greeting, together with the leader and mate card
		// uids.
		string nick_name	= App.my.user_info.Get_nickname();
		int leader			= cards[0] == null ? -1 : cards[0].carduid;
		int mate			= cards[1] == null ? -1 : cards[1].carduid;
		App.lp.ReqSetUserInfo(strMsg, nick_name, leader, mate);
		// The local greeting is set as soon as the request is sent, without waiting for a server
		// reply.
		App.my.user_info.Set_greeting(strMsg);

		// Writing the filtered text back into the input makes the field show exactly what was
		// sent, with newlines removed and slang replaced.
		msgipt.text			= strMsg;
	}
}
