/*
 * Shows the defeat result screen in one of three layouts chosen by the step reward's battle type:
 * RAID, B_RAID or the normal case. Awake caches three buttons and starts the level-up animation if
 * the dungeon flagged one; Start hides the other groups, fills coin, exp and related labels, binds
 * handlers by path and draws the exp bar through update_exp. Exits go through App.lp requests and
 * App.mdm dialogs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScBattleResultLose : MonoBehaviour {

	UISlider pgb_exp;
	UILabel lbl_until_next_exp;
	UILabel lbl_exp_percent;
	UISprite dspr_card_piece;
	EUIImageButton btn_request_assistance;
	EUIImageButton btn_request_explore_stop;
	EUIImageButton btn_retry;
	EUIImageButton btn_gacha;

	/// <summary>
	/// Set from the start of the level-up animation until its dialog's out-end event;
	/// OnRequestAssistance, OnExit and OnRetry return early while it is true.
	/// </summary>
	bool level_up_ani = false;

	void Awake () {
		btn_request_assistance = this.FGetComp<EUIImageButton>("pnl_bottom/grp_button_battle_normal/btn_request_assistance");
		btn_request_explore_stop = this.FGetComp<EUIImageButton>("pnl_bottom/grp_button_battle_normal/btn_request_explore_stop");
		btn_retry = this.FGetComp<EUIImageButton>("pnl_bottom/grp_button_battle_normal/btn_retry");
		// Awake runs before Start, so the level-up animation begins as the screen opens.
		CheckLevelUp();
	}

	void Start() {
		StepReward sr = App.my.dungeon.step_reward;
		
		Def.BATTLE_TYPE bt = App.my.dungeon.step_reward.brt;
		
		GameObject normal_body = this.GetGobj("pnl_mid/grp_battle_normal");
		GameObject raid_body = this.GetGobj("pnl_mid/grp_battle_raid");
		GameObject normal_buttons = this.GetGobj("pnl_bottom/grp_button_battle_normal");
		GameObject raid_buttons = this.GetGobj("pnl_bottom/grp_button_battle_raid");
		
		//襲撃
		GameObject boss_raid_body = this.GetGobj("pnl_mid/grp_battle_raid_boss");

		if( bt == Def.BATTLE_TYPE.RAID )
			{
			// Raid losses show the lose_reward values directly, with the fleeing message.
			int fp = sr.lose_reward.fp;
			int coin = sr.lose_reward.coin;
			int exp = sr.lose_reward.exp;
			App.hom.Hide(normal_body, normal_buttons, boss_raid_body);
			
			UILabel lbl_fp = raid_body.FGetComp<UILabel>("grp_msg/lbl_fp");
			UILabel lbl_msg = raid_body.FGetComp<UILabel>("grp_msg/lbl_msg");
			UILabel lbl_coin = raid_body.FGetComp<UILabel>("lbl_coin");
			UILabel lbl_exp = raid_body.FGetComp<UILabel>("lbl_exp");
			lbl_fp.SetText(fp);
			lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FLEE_THE_DEMON_IS_TOO_POWERFUL));
			lbl_coin.SetText(coin);
			lbl_exp.SetText(exp);
			
			btn_request_explore_stop.AddEvent(this, "pnl_bottom/grp_button_battle_raid/btn_request_explore_stop", "OnExit");
			btn_gacha.AddEvent(this, "pnl_bottom/grp_button_battle_raid/btn_gacha", "OnGacha");
		}
		else if (bt == Def.BATTLE_TYPE.B_RAID)
		{
			//襲撃

			// 報酬ピースID取得
			Dictionary<string, object> ctx = App.sm.PeekCTX();
			// Boss-raid figures come from the scene context, except coin and exp, which come from
			// the step reward.
			int piece_now = ctx.Get<int>("piece_id");
			int complete_piece = ctx.Get<int>("complete_piece");
			int all_hits = ctx.Get<int>("all_hits");
			int total_damage = ctx.Get<int>("total_damage");
			int coin = sr.lose_reward.coin;
			int exp = sr.lose_reward.exp;

			App.hom.Hide(normal_buttons, normal_body, raid_body);
			dspr_card_piece = this.FGetComp<UISprite>("pnl_mid/grp_battle_raid_boss/dspr_card_piece");
			dspr_card_piece.SetActiveR(false);
			UILabel lbl_raid_puzzle_get = this.GetComp<UILabel>("pnl_mid/grp_battle_raid_boss/@lbl_raid_puzzle_get");
			lbl_raid_puzzle_get.SetActiveR(false);

			//ピースがある場合はプレビュー表示
			string path_sprite = string.Format("piece_{0}", piece_now.ToString());
			// A piece id of 0 means no piece, so the preview and its label stay hidden; otherwise
			// e.g. id 12 loads sprite "piece_12" from the raid atlas.
			if(0 != piece_now) {
				lbl_raid_puzzle_get.SetActiveR(true);
				dspr_card_piece.SetActiveR(true);
				AppTools.ChangeUISpriteAtlas( dspr_card_piece, "Gstar/UI/ui_raid", path_sprite );
			}

			UILabel lbl_msg = boss_raid_body.FGetComp<UILabel>("lbl_msg");
			UILabel lbl_coin = boss_raid_body.FGetComp<UILabel>("lbl_coin");
			UILabel lbl_exp = boss_raid_body.FGetComp<UILabel>("lbl_exp");
			UILabel lbl_damage_num = boss_raid_body.FGetComp<UILabel>("lbl_damage_num");
			UILabel lbl_hit_num = boss_raid_body.FGetComp<UILabel>("lbl_hit_num");
			
			lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FLEE_THE_DEMON_IS_TOO_POWERFUL));
			lbl_coin.SetText(coin);
			lbl_exp.SetText(exp);
			lbl_damage_num.SetText(total_damage);
			lbl_hit_num.SetText(all_hits);


			// A complete_piece of 1 calls App.mdm.Reward with -40, the same value this screen
			// passes to its dialogs.
			if(complete_piece == 1){
				App.mdm.Reward(-40.0f);
			}

			btn_request_explore_stop.AddEvent(this, "pnl_bottom/grp_button_battle_raid/btn_request_explore_stop", "OnExit");
			btn_gacha.AddEvent(this, "pnl_bottom/grp_button_battle_raid/btn_gacha", "OnGacha");
		}
		else
		{
			// Normal losses show the goods passed through App.fn.GetLost rather than the raw
			// amounts.
			int coin = App.fn.GetLost(sr.goods.coin);
			int exp = App.fn.GetLost(sr.goods.exp);
			App.hom.Hide(raid_body,raid_buttons,boss_raid_body);

			UILabel lbl_msg = normal_body.FGetComp<UILabel>("grp_msg/lbl_msg");
			UILabel lbl_coin = normal_body.FGetComp<UILabel>("lbl_coin");
			UILabel lbl_exp = normal_body.FGetComp<UILabel>("lbl_exp");
			lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.BATTLE_LOSE_MSG));
			lbl_coin.SetText(coin);
			lbl_exp.SetText(exp);
			
			btn_request_assistance.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_request_assistance", "OnRequestAssistance");
			btn_request_explore_stop.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_request_explore_stop", "OnExit");
			btn_retry.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_retry", "OnRetry");

			bool is_gacha_visible_2 = true;
			// Boss battles and the Japan and Taiwan country codes hide the assistance button;
			// revenge steps hide assistance and retry. Both cases use gacha button 1, otherwise
			// button 2 is shown and button 1 hidden.
			if( App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.BOSS || App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan ) {
				App.hom.Hide( this.GetGobj("pnl_bottom/grp_button_battle_normal/btn_request_assistance") );
				is_gacha_visible_2 = false;
			}
			else if ( App.my.dungeon.step_reward.step_type == DUNGEON.DUNGEON_STEP_TYPE.REVENGE )
			{
				App.hom.Hide( btn_request_assistance.gameObject );
				App.hom.Hide( btn_retry.gameObject );
				is_gacha_visible_2 = false;
			}

			if( is_gacha_visible_2 )
			{
				App.hom.Hide( this.GetGobj("pnl_bottom/grp_button_battle_normal/btn_gacha_1") );
				// btn_gacha is replaced with whatever AddEvent returns for the chosen path.
				btn_gacha = btn_gacha.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_gacha_2", "OnGacha");
			}
			else
			{
				App.hom.Hide( this.GetGobj("pnl_bottom/grp_button_battle_normal/btn_gacha_2") );
				btn_gacha = btn_gacha.AddEvent(this, "pnl_bottom/grp_button_battle_normal/btn_gacha_1", "OnGacha");
			}

			UISprite dspr_bg = this.FGetComp<UISprite>("pnl_mid/grp_battle_normal/dspr_bg");
			AppTools.ChangeDungeonBG(dspr_bg, App.my.dungeon.dungeon_id);

			if(App.em.ResultBattleEventCoinGet()){
				UIPanel grp_event = this.GetComp<UIPanel>("pnl_mid/grp_battle_normal/grp_event");
				UILabel lbl_now = this.GetComp<UILabel>("pnl_mid/grp_battle_normal/grp_event/lbl_now");
				UILabel lbl_sum = this.GetComp<UILabel>("pnl_mid/grp_battle_normal/grp_event/lbl_sum");
				UILabel lbl_add = this.GetComp<UILabel>("pnl_mid/grp_battle_normal/grp_event/lbl_add");
				
				
				grp_event.SetActiveR( true );
				lbl_now.SetText( App.my.wallet_info.Get_event_coin() );
				lbl_sum.SetText(   "/"+ App.my.wallet_info.Get_event_coin_max() );
				
				if(sr.goods.eventcoin != 0){
					// Integer division: an event coin reward of 15 shows 7; a reward of 0 hides
					// the add label instead.
					int add_val = sr.goods.eventcoin / 2;
					lbl_add.SetText(add_val);
				}
				else{
					lbl_add.SetActiveR(false);
				}

			}
		}

		// exp slider
		pgb_exp = this.GetComp<UISlider>("pnl_mid/grp_detail_info_top/pgb_exp");
		lbl_until_next_exp = this.GetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp");
		lbl_exp_percent = this.GetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp_percent");
		update_exp();

	}

	void update_exp () {
		UserInfo user_info = App.my.user_info;
		int lvl = user_info.Get_lvl();
		int exp = user_info.Get_exp();

		// The level is recomputed from the stored level and exp before that level's exp bounds are
		// read.
		lvl = App.fn.GetLevelFromExp(lvl, exp);
		int min_lvl_exp = App.fn.GetMinExp(lvl);
		int max_lvl_exp = App.fn.GetMaxExp(lvl);
		int level_range_exp = max_lvl_exp - min_lvl_exp;
		int now_lvl_exp = exp - min_lvl_exp;
		// Example: bounds 100 and 300 with 250 exp give a range of 200, 150 into it, 0.75 shown as
		// "75%", and 50 to go, padded to width three as " 50".
		float percent = (float)now_lvl_exp/(float)level_range_exp;
		int until_next_lvl = level_range_exp - now_lvl_exp;

		// At level 60, or with nothing left to the next level, the bar and both labels read 0.
		if( lvl < 60 && until_next_lvl > 0)
		{
			pgb_exp.sliderValue = percent;
			lbl_exp_percent.SetText(string.Format("{0}%", System.Math.Truncate(percent*100f) ));
			lbl_until_next_exp.SetText(string.Format("{0,3}", until_next_lvl ));
		}
		else
		{
			pgb_exp.sliderValue = 0f;
			lbl_exp_percent.SetText(0);
			lbl_until_next_exp.SetText(0);
		}
	}

	void OnRequestAssistance () {
		if (level_up_ani) {
			return;
		}

		App.lp.ReqLoseAction("revenge");
	}

	void OnExit () {
		if (level_up_ani) {
			return;
		}

		// RAID goes to the dungeon list, or to the raid boss list when is_ent_raid is set, which
		// also clears that flag and the current dungeon; B_RAID refreshes global raid info; other
		// types confirm first and then run Exit.
		if( App.my.dungeon.step_reward.brt != Def.BATTLE_TYPE.RAID )
		{
			if( App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.B_RAID ) {
				ExitToRaidMain();
			}
			else
			{
				App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.QUESTION_DUNGEON_END), Exit, null, -40f);

			}
		}
		else
		{
			if( App.my.dungeon.is_ent_raid == false )
			{
				App.lp.ReqDungunList((int)App.my.dungeon.step_reward.brt);
			}
			else
			{
				App.lp.ReqRaidBossList(true);

				App.my.dungeon.is_ent_raid = false;
				App.my.dungeon = null;
			}
		}
	}

	void OnGacha () {
		App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.MOVE_GACHA),  MoveGacha, null, -40f );
	}

    void MoveGacha (){
        // The confirmation dialog is popped first, so the server-off notice or the gacha panel
        // opens without it.
        App.mdm.Pop();

        if (App.sv.control_flag.gacha == 0){
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
            return;
        }

        App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
        App.sm.PushCom<ScPnlGacha>("pnl_gacha", null);
    }

	
	void ExitToRaidMain() {
		App.lp.ReqGlobalRaidInfo(20);	//<-ボス情報更新
	}

	void Exit() {
		// App.my.dungeon is still read for the dungeon list request after the give-up and exit
		// requests are sent.
		App.lp.ReqLoseAction("giveup");
		App.lp.ReqExitDun();
		App.lp.ReqDungunList((int)App.my.dungeon.step_reward.brt);
		
		App.mdm.Pop();
	}

	void OnRetry () {
		if (level_up_ani) {
			return;
		}
		App.mdm.PushComp<DlgRetry> ("dlg_retry", null, -40f);
	}

	void OnRequest () {

	}

	void CheckLevelUp () {
		int lvl = App.my.user_info.Get_lvl();
		int before_lvl = lvl;
		int exp = App.my.user_info.Get_exp();
		int next_lvl = lvl;
		// Counts levels whose USER_EXP row the exp reaches, capped at 60; e.g. level 5 with exp
		// meeting rows 6 and 7 but not 8 gives next_lvl 7.
		while (before_lvl < 60 && exp >= App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, ++before_lvl)) {
			next_lvl++;
		}
		// Only the dungeon's is_levelup flag starts the animation; a higher next_lvl alone does
		// not.
		if (App.my.dungeon.is_levelup) {	// レベルアップ演出
			//成就・実績対応
			App.acm.CheckAchieve( Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV , -1, 1, false);
			level_up_ani = true;
			GameObject ani_level_up = App.prefab.InstantiatePrefab("Motion/ani_level_up");
			Animan ani = ani_level_up.FGetComp<Animan>();
			ani.PlayAnimation("ani_level_up", false, false);
			// The callback applies the new level before redrawing the exp bar, so the bar uses it,
			// and clears is_levelup so a later CheckLevelUp does not start the animation again.
			ani.AddCallBack(delegate
			{
				App.sound.Play(Def.SOUND.se_levelup);
				Vector3 ani_level_up_pos = ani.transform.localPosition;
				ani_level_up_pos.z = -110f;
				ani.transform.localPosition = ani_level_up_pos;
				DlgComp dlg = App.mdm.PushTouchScreen("dlg_level_up", null, -40f);
				dlg.AddOutEndEvent(delegate
				{
					// Handlers unblock only once the dialog finishes closing.
					level_up_ani = false;
				});
				// Closing the dialog also sends CheckClearDungeon to this object.
				dlg.AddEvent(this.gameObject, "CheckClearDungeon");
				GoAniLevelUp go_ani_level_up = dlg.gameObject.FGetComp<GoAniLevelUp>();

				go_ani_level_up.Levelup(lvl, next_lvl);

				
				App.my.ApplyLevelUp( next_lvl );
				update_exp();
				App.my.dungeon.is_levelup = false;

				return;
			});
		}
	}
}
