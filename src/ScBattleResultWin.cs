/*
 * Shows the battle victory screen. Start reads the current dungeon's step reward and picks one of
 * three groups by battle type: B_RAID, RAID, or any other battle. It hides the other two groups
 * and fills the chosen group's rewards. Both raid branches call CheckLevelUp, which plays a
 * level-up animation and then a dialog that applies the new level. update_exp draws the experience
 * bar on every path. BtnOk is ignored while level_up_ani is set, and otherwise routes to the next
 * screen by step type and battle type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 전투승리 씬
public class ScBattleResultWin : MonoBehaviour {
    private EUIImageButton btn_ok;
    private UISprite dspr_card_piece;
    private UISlider pgb_exp;
    private UILabel lbl_until_next_exp;
    private UILabel lbl_exp_percent;

    /// <summary>
    /// This is true from the start of a level-up until the level-up dialog's out animation ends,
    /// and BtnOk ignores presses during that time.
    /// </summary>
    private bool level_up_ani;

    private Def.BATTLE_TYPE battle_type;

    private void Awake() {
    }

    private void Start() {
        // The step reward supplies the battle type, the coin and exp rewards, and the defeated
        // card for this screen.
        StepReward sr = App.my.dungeon.step_reward;

        battle_type = sr.brt;

        // 그룹화
        GameObject grp_raid = this.GetGobj("pnl_mid/grp_battle_raid");
        GameObject grp_normal = this.GetGobj("pnl_mid/grp_battle_normal");
        GameObject grp_boss = this.GetGobj("pnl_mid/grp_battle_raid_boss");

        pgb_exp = this.GetComp<UISlider>("pnl_mid/grp_detail_info_top/pgb_exp");
        lbl_until_next_exp = this.GetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp");
        lbl_exp_percent = this.GetComp<UILabel>("pnl_mid/grp_detail_info_top/lbl_exp_percent");
        

        if (battle_type == Def.BATTLE_TYPE.B_RAID) {

            // The raid boss results come from the context of the top scene.
            Dictionary<string, object> ctx = App.sm.PeekCTX();
            
            int all_hits = ctx.Get<int>("all_hits");
            int total_damage = ctx.Get<int>("total_damage");

            int piece_id = ctx.Get<int>("piece_id");

            int complete_piece = ctx.Get<int>("complete_piece");

            App.hom.Hide(grp_raid, grp_normal);

            // 레이드 보스 조각 스프라이트
            dspr_card_piece = this.FGetComp<UISprite>("pnl_mid/grp_battle_raid_boss/dspr_card_piece");
            dspr_card_piece.SetActiveR(false);

            // 보스 조각 획득 텍스트
            UILabel lbl_raid_piece_get = this.GetComp<UILabel>("pnl_mid/grp_battle_raid_boss/@lbl_raid_puzzle_get");
            lbl_raid_piece_get.SetActiveR(false);

            string sprite_name = "piece_" + piece_id;

            // A piece id of 0 means no piece was gained, so the sprite and label stay hidden. For
            // example, piece_id 3 shows sprite "piece_3" from the raid atlas.
            if (piece_id != 0) {
                lbl_raid_piece_get.SetActiveR(true);
                dspr_card_piece.SetActiveR(true);
                dspr_card_piece.ChangeUISpriteAtlas("Gstar/UI/ui_raid", sprite_name);
            }

            // 보스 등장후 결과 화면
            UILabel lbl_msg = grp_boss.FGetComp<UILabel>("lbl_msg");
            UILabel lbl_coin = grp_boss.FGetComp<UILabel>("lbl_coin");
            UILabel lbl_exp = grp_boss.FGetComp<UILabel>("lbl_exp");

            UILabel lbl_damage_num = grp_boss.FGetComp<UILabel>("lbl_damage_num");
            UILabel lbl_hit_num = grp_boss.FGetComp<UILabel>("lbl_hit_num");

            lbl_coin.SetText(sr.goods.coin);
            lbl_exp.SetText(sr.goods.exp);

            lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEFEATED_THE_DEVIL_IN_THE_DARK));

            lbl_damage_num.SetText(total_damage);
            lbl_hit_num.SetText(all_hits);

            // Only a complete_piece value of exactly 1 triggers the reward popup.
            if (complete_piece == 1) {
                App.mdm.Reward(-40f);
            }

            // CheckLevelUp is called only in the two raid branches, not for normal battles.
            CheckLevelUp();
        }

        // 레이드 토벌
        else if (battle_type == Def.BATTLE_TYPE.RAID) {
            App.hom.Hide(grp_normal,grp_boss);

            UILabel lbl_fp = grp_raid.FGetComp<UILabel>("lbl_fp");
            UILabel lbl_msg = grp_raid.FGetComp<UILabel>("lbl_msg");
            UILabel lbl_coin = grp_raid.FGetComp<UILabel>("lbl_coin");
            UILabel lbl_exp = grp_raid.FGetComp<UILabel>("lbl_exp");

            lbl_coin.SetText(sr.goods.coin);
            lbl_exp.SetText(sr.goods.exp);
            lbl_fp.SetText(sr.goods.fp);
            

            lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEFEATED_THE_DEVIL_IN_THE_DARK));

            CheckLevelUp();
        }

        // 일반 전투 승리
        else {
            App.hom.Hide(grp_raid, grp_boss);

            Card card = sr.card;

            GoCard go_card = grp_normal.FGetComp<GoCard>("dlg_card_front");
            UILabel lbl_coin = grp_normal.FGetComp<UILabel>("lbl_coin");
            UILabel lbl_exp = grp_normal.FGetComp<UILabel>("lbl_exp");

            go_card.SetCard(card, Def.SPRITE_SUBSET._card, 390);

            lbl_coin.SetText(sr.goods.coin);
            lbl_exp.SetText(sr.goods.exp);

            // Wanted Devil 체크
            int wanted_devil_id = App.my.daily_event.daily_wanted_devil_id;
            int target_wanted_devil_cnt= App.my.daily_event.daily_wanted_devil_cnt;

            // The counter goes up only when the defeated card is today's wanted devil. The reward
            // request fires only when the counter equals the target exactly. For example, with a
            // target of 3, the request fires on the third kill, and a fourth kill makes 4, which
            // does not match.
            if (card != null && card.id == wanted_devil_id) {
                App.my.daily_event.daily_wanted_devil_cnt_now++;

                if (target_wanted_devil_cnt == App.my.daily_event.daily_wanted_devil_cnt_now ) {
                    App.lp.ReqTodayCardReward();
                }
            }

            UISprite dspr_bg = this.FGetComp<UISprite>("pnl_mid/grp_battle_normal/dspr_bg");
            
            dspr_bg.ChangeDungeonBG(App.my.dungeon.dungeon_id);

            // 함정던전 코인 습득
            if (App.em.ResultBattleEventCoinGet()) {

                UIPanel grp_event = this.GetComp<UIPanel>("pnl_mid/grp_battle_normal/grp_event");
                UILabel lbl_now = grp_event.GetComp<UILabel>("lbl_now");
                UILabel lbl_sum = grp_event.GetComp<UILabel>("lbl_sum");
                UILabel lbl_add = grp_event.GetComp<UILabel>("lbl_add");

                grp_event.SetActiveR(true);
                lbl_now.SetText(App.my.wallet_info.Get_event_coin());
                lbl_sum.SetText("/" + App.my.wallet_info.Get_event_coin_max());

                if (sr.goods.eventcoin != 0) {
                    lbl_add.SetText(sr.goods.eventcoin);
                }
                else {
                    lbl_add.SetActiveR(false);
                }

            }

        }
        // The button handler is bound by the name "BtnOk".
        btn_ok.AddEvent(this, "pnl_bottom/btn_ok", "BtnOk");

        // update_exp runs for every battle type. It uses the level recomputed from exp, so the bar
        // is correct even before a level-up is applied.
        update_exp();
    }

    void update_exp() {
        UserInfo ui = App.my.user_info;
        int lvl = ui.Get_lvl();
        int exp = ui.Get_exp();

        // The stored level can lag behind exp until ApplyLevelUp runs, so the level is derived
        // from exp here.
        lvl = App.fn.GetLevelFromExp(lvl, exp);

        int curLvlMinExp = App.fn.GetMinExp(lvl);
        int nextLvlMinExp = App.fn.GetMaxExp(lvl);
        // For example, with a level minimum of 100, a next minimum of 250, and exp of 160:
        // totalExp is 150, getExpLvl is 60, the fill is 0.4, the label reads "40%", and remain is
        // 90.
        int totalExp = nextLvlMinExp - curLvlMinExp;
        int getExpLvl = exp - curLvlMinExp;
        float exppercent = 0f;

        exppercent = (float)getExpLvl / (float)totalExp;

        int remain = totalExp - getExpLvl;

        // At level 60 or above, or when nothing remains to the next level, the bar and both labels
        // show 0.
        if (lvl < 60 && remain > 0) {
            pgb_exp.sliderValue = exppercent;
            // Truncate drops the fraction, so 0.456 shows as 45%. The "{0,3}" format pads remain
            // to three characters, so 7 becomes "  7".
            lbl_exp_percent.SetText(string.Format("{0}%", Math.Truncate(exppercent * 100)));            
            lbl_until_next_exp.SetText(string.Format("{0,3}", remain));
         } else {
            pgb_exp.sliderValue = 0;
            lbl_exp_percent.SetText(0);
            lbl_until_next_exp.SetText(0);
        }

    }

    private void CheckLevelUp() {

        int lvl = App.my.user_info.Get_lvl();
        int _lvl;
        _lvl = lvl;
        int exp = App.my.user_info.Get_exp();
        int next_lvl = lvl;

        // Each pass increments _lvl first and compares exp with that level's user_exp value, and
        // each pass that passes adds one level. For example, at level 5 with exp 1200 and
        // requirements of 1000 and 1500: level 6 passes, level 7 fails, so next_lvl is 6. The loop
        // never goes past level 60.
        while (_lvl < 60 && exp >= App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, ++_lvl )) {
            next_lvl++;
        }

        // next_lvl is always computed, but the animation and dialog appear only when the dungeon's
        // is_levelup flag is set.
        if (App.my.dungeon.is_levelup) {
            App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV, -1, 1, false);

            level_up_ani = true;

            GameObject go = App.prefab.InstantiatePrefab("Motion/ani_level_up");

            Animan ani = go.FGetComp<Animan>();
            ani.PlayAnimation("ani_level_up", false, false);
            // This runs after the animation ends: it plays the sound, moves the animation to z
            // -110, and pushes the level-up dialog.
            ani.AddCallBack(delegate () {
                App.sound.Play(Def.SOUND.se_levelup);
                Vector3 lp = ani.transform.localPosition;
                lp.z = -110f;
                ani.transform.localPosition = lp;

                DlgComp levelup = App.mdm.PushTouchScreen("dlg_level_up");

                // 레벨업 연출이 끝난후 호출
                levelup.AddOutEndEvent(delegate() {
                    level_up_ani = false;
                });
                // The dialog's event calls a method named CheckClearDungeon on this object.
                levelup.AddEvent(this.gameObject, "CheckClearDungeon");

                GoAniLevelUp up = levelup.gameObject.FGetComp<GoAniLevelUp>();
                // The dialog shows the change from the old level to next_lvl. The level is then
                // stored and the bar redrawn. Clearing is_levelup keeps a later call from
                // replaying the animation.
                up.Levelup(lvl, next_lvl);

                App.my.ApplyLevelUp(next_lvl);
                update_exp();
                App.my.dungeon.is_levelup = false;
            });
        }
    }

    
    private void BtnOk() {
        // 레벨업이 끝나도록 기다림
        if (level_up_ani) return;

        // A COP_BATTLE step that is not a B_RAID battle either leaves the dungeon and requests
        // list 0, or, if entered from the raid, requests the raid boss list and drops the dungeon
        // reference.
        if (App.my.dungeon.step_reward.step_type == DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE && battle_type != Def.BATTLE_TYPE.B_RAID) {
            if (!App.my.dungeon.is_ent_raid) {
                App.lp.ReqExitDun();
                App.lp.ReqDungunList(0);

            }
            else {
                App.lp.ReqRaidBossList(true);
                App.my.dungeon.is_ent_raid = false;
                App.my.dungeon = null;
            }
        }
        else if (battle_type == Def.BATTLE_TYPE.B_RAID) {
            // A B_RAID battle requests global raid info instead of leaving normally.
            App.lp.ReqGlobalRaidInfo(20);
        }
        else {
            // All other cases pop scenes back to pnl_dungeon.
            App.sm.PopUntil("pnl_dungeon");
        }
    }

}
