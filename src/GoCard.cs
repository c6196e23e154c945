/*
 * Renders a card onto whatever labels and sprites exist under this GameObject, so one script
 * serves several card layouts. Each display element is looked up by child name and filled only if
 * present. A plain Card is wrapped in a BattleCard first, so every path goes through
 * SetBattleCard. When a layout has both grp_kor and grp_jpn groups, the one for the configured
 * country is filled through its own GoCard and the other is deactivated. After that, this object's
 * own elements are still filled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GoCard : MonoBehaviour
{
    public virtual void SetCard(Card cd, Def.SPRITE_SUBSET subset= Def.SPRITE_SUBSET._card, int dot_width=0 ) {
        if (cd == null) return;

        // A new BattleCard is built on each call, so stats shown are those the BattleCard derives
        // from the card's current fields.
        SetBattleCard(new BattleCard(cd), subset, dot_width);
    }

    public virtual void SetBattleCard(BattleCard bc, Def.SPRITE_SUBSET subset = Def.SPRITE_SUBSET._card, int dot_width = 0 ) {
        if (bc == null) return; // BattleCard(null)시 , 리턴

        var me = this.gameObject;

        // The child GoCard receives the same BattleCard, subset and dot_width. Its own grp_kor
        // lookup runs again, so this nesting only ends if the child layout has no grp_kor.
        if (me.GetGobj("grp_kor") != null) {
            var grp_kor = me.GetGobj("grp_kor");
            var grp_jpn = me.GetGobj("grp_jpn");

            // jp, en 국가 분류 코드
            if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ) {
                grp_kor.SetActiveR(false);
                grp_jpn.FGetComp<GoCard>().SetCard(bc, subset, dot_width);   
            } else {
                grp_jpn.SetActiveR(false);
                grp_kor.FGetComp<GoCard>().SetCard(bc, subset, dot_width);
            }
        }

        /* AP, DP, HP */
        UILabel lbl_ap = me.FGetComp<UILabel>("lbl_ap");
        if (lbl_ap) {
            UILabel lbl_dp = me.FGetComp<UILabel>("lbl_dp");
            UILabel lbl_hp = me.FGetComp<UILabel>("lbl_hp");

            lbl_ap.SetText(bc.AP);
            lbl_dp.SetText(bc.DP);
            lbl_hp.SetText(bc.HP);

            // Colors are reset to white before the passive item options tint them, so a tint left
            // by a card shown earlier does not carry over.
            lbl_ap.color = Color.white;
            lbl_dp.color = Color.white;
            lbl_hp.color = Color.white;

            List<int> op_lst = bc.GetPassiveItmOptions();
            foreach (int op_id in op_lst) App.fn.ApplyStatusColor(op_id, ref lbl_ap, ref lbl_dp, ref lbl_hp);
        }

        // Power 정보 표시하는 엑박 이미지
        UISprite dspr_power = me.FGetComp<UISprite>("dspr_power");
        if (dspr_power) {
            // The power sprite name depends on both power and rank. It is still set for Japan and
            // then hidden.
            AppTools.ChangeUISpriteAtlas(dspr_power, "Gstar/text_image/text_dspr_image_text", App.fn.GetPowerSpriteName(bc.power, bc.rank));

            if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan) {
                dspr_power.SetActiveR(false);
            }
        }

        UISprite dspr_icon_ap = me.FGetComp<UISprite>("dspr_icon_ap");
        if (dspr_icon_ap) {
            UISprite dspr_icon_dp = me.FGetComp<UISprite>("dspr_icon_dp");
            UISprite dspr_icon_hp = me.FGetComp<UISprite>("dspr_icon_hp");

            // The rank is mapped once, and the same suffix is used for all three stat icon
            // sprites.
            var icon_rank = App.fn.GetIconRank(bc.rank);

            AppTools.ChangeUISpriteAtlas(dspr_icon_ap, "Gstar/text_image/text_dspr_image_text", "text_image_ap_" + icon_rank);
            AppTools.ChangeUISpriteAtlas(dspr_icon_dp, "Gstar/text_image/text_dspr_image_text", "text_image_dp_" + icon_rank);
            AppTools.ChangeUISpriteAtlas(dspr_icon_hp, "Gstar/text_image/text_dspr_image_text", "text_image_hp_" + icon_rank);
        }
    
        // Cost (card 대표값)
        UILabel lbl_cost = me.FGetComp<UILabel>("lbl_cost");
        if (lbl_cost) {
            lbl_cost.SetText(bc.cost);

            // 레어 카드 + 성장 카드 비교해서 색상 표시
            var cost_rare = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_cost, bc.id);

            // The cost is compared with the base cost in CARD_BIRTH for this card id. Any
            // difference, up or down, turns it green; an equal cost stays white.
            if (bc.cost != cost_rare) {
                lbl_cost.color = Color.green;
            } else {
                lbl_cost.color = Color.white;
            }
        }

        // Dlg Card 초기 일러 이미지 로딩
        UISprite dspr_illust_card = me.FGetComp<UISprite>("dspr_illust_card");

        if (dspr_illust_card) {
            AppTools.ChangeCardSpriteAtlas(dspr_illust_card, bc.id, subset, true);
        }

        UISprite dspr_card_thumbnail = me.FGetComp<UISprite>("dspr_card_thumbnail");
        if (dspr_card_thumbnail) {
            AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, bc.id, Def.SPRITE_SUBSET._thumbnail_image, true );
        }

        UILabel lbl_level = me.FGetComp<UILabel>("lbl_level");
        if (lbl_level) {
            lbl_level.SetText("Lv." + bc.level);
        }

        UILabel lbl_name = me.FGetComp<UILabel>("lbl_name");
        if (lbl_name) {
            if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan) {

                // For unique cards the mark is a single star and the loop below breaks on its
                // first pass. Otherwise it appends (int)rarity + 1 plus signs because i runs from
                // 0 to the value inclusive. For example, a rarity whose value is 2 gives "Name
                // (+++)".
                var plus_mark = string.Empty;
                if (bc.rarity == Def.RARITY.unique) plus_mark = "★";

                for (int i = 0; i <= (int)bc.rarity; i++ ) {
                    if (bc.rarity == Def.RARITY.unique) break;

                    plus_mark += "+";
                }

                // A positive dot_width makes SetTextWithDots fit the name into that width. Zero,
                // the default, sets the full text.
                if ( dot_width > 0 ) {
                    lbl_name.SetTextWithDots(dot_width, bc.Name + " (" + plus_mark + ")");
                } else {
                    lbl_name.SetText(bc.Name + " (" + plus_mark + ")");
                }
            } else {
                lbl_name.SetText(bc.Name);
            }

            // name is this GameObject's name, so card fronts whose object name starts with
            // dlg_card_front or grp_card_front keep the label's own color, and other layouts get
            // the rarity color.
            if (!name.StartsWith("dlg_card_front") && !name.StartsWith("grp_card_front")) {
                lbl_name.color = App.fn.GetRarityColor(bc.rarity);
            } 
        }


        UISprite dspr_rarity = me.FGetComp<UISprite>("dspr_rarity");
        if (dspr_rarity) {
            AppTools.ChangeUISpriteAtlas(dspr_rarity, "Gstar/text_image/text_dspr_image_text", App.fn.GetRaritySpriteName(bc.rarity));
        }

        UISprite dspr_rare = me.FGetComp<UISprite>("dspr_rare");
        if (dspr_rare) {
            AppTools.ChangeUISpriteAtlas(dspr_rare, "Gstar/text_image/text_dspr_image_text", App.fn.GetCardRaritySpriteName(bc.rarity));
        }

        // exp_perc is used as a fraction for the slider. The label multiplies it by 100 and
        // truncates, so 0.456 shows "45%".
        float exp_perc = App.fm.GetExpPerc(bc.level, bc.rank, bc.exp);

        UILabel lbl_exp = me.FGetComp<UILabel>("lbl_exp");
        if (lbl_exp) {
            lbl_exp.SetText(string.Format("{0}%", (int)(exp_perc*100) ) );
        }

        UISlider pgb_exp = me.FGetComp<UISlider>("pgb_exp");
        if (pgb_exp) {
            pgb_exp.sliderValue = exp_perc;
        }

        UISprite dspr_rank = me.FGetComp<UISprite>("dspr_rank");
        if (dspr_rank) {
            AppTools.ChangeUISpriteAtlas(dspr_rank, "Gstar/UI/mini_star", "icon_mini_star_" + bc.rank);
        }

        UISprite dspr_simbol = me.FGetComp<UISprite>("dspr_simbol");
        if (dspr_simbol) {
            AppTools.ChangeCardSimbolSprite(dspr_simbol, bc.kind);
        }

        UILabel lbl_simbol = me.FGetComp<UILabel>("lbl_simbol");

        // ChangeCardSimbol runs if either the sprite or the label exists, so it receives null for
        // whichever one the layout lacks.
        if (dspr_simbol != null || lbl_simbol != null) {
            AppTools.ChangeCardSimbol(dspr_simbol, lbl_simbol, bc.kind);
        }


        // 스킬
        int skill_num = 0;
        foreach (int skill_id in bc.Skills) {
            skill_num++;
            UISprite dspr_icon_skill = me.FGetComp<UISprite>("dspr_icon_skill_" + skill_num);
            if (dspr_icon_skill) {
                AppTools.ChangeSkillIconAtlas(dspr_icon_skill, skill_id, true);
            }

        }

        UISprite spr_icon_lock = me.FGetComp<UISprite>("spr_icon_lock");
        if (spr_icon_lock) {
            // These three icons are shown or hidden on each call rather than only being turned on,
            // so a reused card object reflects the current lock, party and wish state.
            spr_icon_lock.SetActiveR(bc.locked == 1);
        }

        UISprite spr_icon_party_choise = me.FGetComp<UISprite>("spr_icon_party_choise");
        if (spr_icon_party_choise) {
            spr_icon_party_choise.SetActiveR(bc.status == Def.CARD_STATE.IN_PARTY);
        }

        UISprite spr_icon_wish_list = me.FGetComp<UISprite>("spr_icon_wish_list");
        if (spr_icon_wish_list) {
            spr_icon_wish_list.SetActiveR(bc.status == Def.CARD_STATE.IN_WISH);
        }
    }
}
