/*
 * Fills one dungeon row of a scrolling list and makes it react to focus. Awake caches the row's
 * labels and sprites and builds a scale tween, so Init must run after Awake. Init copies the
 * dungeon's static info and the player's progress into public fields and picks the resource the
 * entry price is shown in. It then sets the clear, lock and entry-limit displays against the
 * player's level. OnFocused later toggles the highlight and grows or shrinks the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItmDungeon : NScrollItem 
{
    public int id;
    public int fp;
    public int coin;
    public int silver;
    public int energy;
    public int area_id;
    public int length;
    public int lvl;
    public int clear_count;
    public Dictionary<string, object> clear_point;
    public DungeonData.ENTERANCE_COST cost_type;
    public int cur_admission_cnt;
    public int admission_cnt_limit;
    GameObject grp_enter_num = null;
    
    /// <summary>
    /// Light red tint for the name and level labels when the player's level is below the dungeon's
    /// minimum; NORMAL_NAME_COLOR is opaque white.
    /// </summary>
    readonly UnityEngine.Color LOCKED_NAME_COLOR = new Color(255.0f/255.0f, 156.0f/255.0f, 156.0f/255.0f, 255.0f/255.0f);
    readonly UnityEngine.Color NORMAL_NAME_COLOR = new Color(255.0f/255.0f,255.0f/255.0f,255.0f/255.0f,255.0f/255.0f);

    UILabel m_lbl_dungeon_level;
    UILabel m_lbl_dungeon_level_2;
    UILabel m_lbl_dungeon_name;
    UILabel m_lbl_dungeon_cost;
    UILabel m_lbl_dungeon_cell;
    UILabel m_lbl_dungeon_clear_cnt;
    UISprite m_spr_icon_clear;
    UISprite m_spr_icon_lcok;
    UISprite m_spr_icon;
    UISlicedSprite spr_selected;

    TweenScale twn_scale_this = null;

    void Awake()
    {
        spr_selected = this.FGetComp<UISlicedSprite>("spr_selected");
        // The highlight starts hidden; OnFocused is the only place that shows it.
        spr_selected.enabled = false;
        m_lbl_dungeon_level = this.GetComp<UILabel>("lbl_dungeon_level");
        m_lbl_dungeon_level_2 = this.GetComp<UILabel>("lbl_dungeon_level2");
        m_lbl_dungeon_name = this.GetComp<UILabel>("lbl_dungeon_name");
        m_lbl_dungeon_cost = this.GetComp<UILabel>("lbl_dungeon_cost");
        m_lbl_dungeon_cell = this.GetComp<UILabel>("lbl_dungeon_cell");
        m_lbl_dungeon_clear_cnt = this.GetComp<UILabel>("lbl_text");
        m_spr_icon_clear = this.GetComp<UISprite>("dspr_icon_clear");
        m_spr_icon_lcok = this.GetComp<UISprite>("spr_icon_lcok");
        m_spr_icon = this.GetComp<UISprite>("spr_icon_energy");

        // The row scales from 1 to 1.1 over 0.15 seconds; Play(false) runs the tween backward, so
        // the row sits at normal size until it is focused.
        twn_scale_this = gameObject.AddComponent<TweenScale>();
        twn_scale_this.from = Vector3.one;
        twn_scale_this.to = new Vector3(1.1f, 1.1f, 1.1f);
        twn_scale_this.duration = 0.15f;
        twn_scale_this.method = UITweener.Method.EaseOut;
        twn_scale_this.Play(false);

        grp_enter_num = this.GetGobj("grp_enter_num");
        
    }

    public void Init(DungeonInfo dungeon_info, DungeonData data)
    {
        this.id = dungeon_info.id;
        this.lvl = dungeon_info.min_user_level;
        this.length = dungeon_info.length;

        var name = dungeon_info.name;
        
        this.energy = data.need_resource[0];
        this.fp = data.need_resource[1];
        this.coin = data.need_resource[2];
        this.silver = data.need_resource[3];
        this.area_id = data.area_id;
        this.clear_count = data.clear_count;
        this.clear_point = data.clear_point;

        // The first nonzero cost wins, in this order: event coin, energy, FP, silver. A dungeon
        // that asks for both energy and FP is shown with energy only. When all four are zero,
        // cost_type keeps its earlier value (the enum's zero value on a fresh row) and the icon is
        // left unchanged.
        if (data.need_resource[(int)DungeonData.ENTERANCE_COST.EVENT_COIN] != 0)
        {
            cost_type = DungeonData.ENTERANCE_COST.EVENT_COIN;
            AppTools.ChangeUISpriteAtlas(m_spr_icon, "Gstar/event/event_assets", "icon_event");
        }
        else if (data.need_resource[(int)DungeonData.ENTERANCE_COST.ENERGY] != 0)
        {
            cost_type = DungeonData.ENTERANCE_COST.ENERGY;
            m_spr_icon.spriteName = "Icon_Explore_Gauge_PB";
        }
        else if (data.need_resource[(int)DungeonData.ENTERANCE_COST.FP] != 0)
        {
            cost_type = DungeonData.ENTERANCE_COST.FP;
            m_spr_icon.spriteName = "icon_friend_point_mini_size";
        }
        else if (data.need_resource[(int)DungeonData.ENTERANCE_COST.SILVER] != 0)
        {
            cost_type = DungeonData.ENTERANCE_COST.SILVER;
            m_spr_icon.spriteName = "Icon_Coin";
        }

        m_lbl_dungeon_level.SetText(lvl);
        m_lbl_dungeon_name.SetText(name);
        // The price label reads the slot chosen above, so it shows the amount that matches the
        // chosen icon.
        m_lbl_dungeon_cost.SetText(data.need_resource[(int)cost_type]);


        // Lengths up to 99 are shown as numbers and 100 or more as "???": a length of 42 shows
        // "42", and 150 shows "???".
        if (length < 100)
        {
            m_lbl_dungeon_cell.SetText(length);
        }
        else
        {
            m_lbl_dungeon_cell.SetText("???");   
        }

        if(data.is_cleared)
        {
            m_spr_icon_clear.enabled = true;
            m_lbl_dungeon_clear_cnt.SetActiveR(true);

            // Above 99 clears, the count is replaced by a master badge: 100 clears swap the sprite
            // and hide the label, while 99 clears show "99".
            if (data.clear_count > 99)
            {
                m_spr_icon_clear.spriteName = "text_image_master";
                m_lbl_dungeon_clear_cnt.SetActiveR(false);
            }
            else
            {
                m_lbl_dungeon_clear_cnt.SetText(data.clear_count);
            }
        }
        else
        {
            m_spr_icon_clear.enabled = false;
            m_lbl_dungeon_clear_cnt.SetActiveR(false);
        }

        var user_lv = App.my.user_info.Get_lvl();

        // The row is locked when the player's level is below the minimum, for example level 8
        // against a minimum of 10. Locked rows never show the entry limit.
        if (user_lv < lvl)
        {
            m_spr_icon_lcok.SetActiveR(true);
            m_lbl_dungeon_name.color = LOCKED_NAME_COLOR;
            m_lbl_dungeon_level.color = LOCKED_NAME_COLOR;
            m_lbl_dungeon_level_2.color = LOCKED_NAME_COLOR;

            grp_enter_num.SetActiveR(false);
        }
        else//잠금 상태가 아닐때
        {
            m_spr_icon_lcok.SetActiveR(false);

            m_lbl_dungeon_name.color = NORMAL_NAME_COLOR;
            m_lbl_dungeon_level.color = NORMAL_NAME_COLOR;
            m_lbl_dungeon_level_2.color = NORMAL_NAME_COLOR;

            // A limit of zero means there is no entry cap. The counter group stays hidden, and
            // cur_admission_cnt and admission_cnt_limit keep their earlier values.
            if (data.limit_cnt != 0)
            {
                grp_enter_num.SetActiveR(true);

                var lbl_enter_now = this.FGetComp<UILabel>("grp_enter_num/lbl_enter_now");
                var lbl_enter_max = this.FGetComp<UILabel>("grp_enter_num/lbl_enter_max");

                // Shows entries left, not entries used: a limit of 5 with 2 used shows "3" and
                // "/5".
                lbl_enter_now.SetText((data.limit_cnt - data.current_cnt));
                lbl_enter_max.SetText("/" + data.limit_cnt);

                cur_admission_cnt = data.current_cnt;
                admission_cnt_limit = data.limit_cnt;
            }
            else
            {
                grp_enter_num.SetActiveR(false);
            }
        }

    }

    void UpdateIcon(int type)
    {

    }

    public override void OnFocused(bool is_focused)
    {
        // Focus shows the highlight and plays the tween forward to 1.1; losing focus plays it back
        // to 1.
        spr_selected.enabled = is_focused;

        twn_scale_this.Play(is_focused);
    }
}
