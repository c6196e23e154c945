/*
 * Fills the back of a card detail view: the skill box, option lines, equipped item slots and the
 * stat box. It also handles taps on item slots and on the locked skill 2 and 3 icons. SetCard
 * stores the Card and refreshes the sibling GoCard, then fills skills, options and state in that
 * order. OnItm opens either an equip list or an unequip dialog. ItemDelete applies a server
 * response after an item change, updating the shared card in App.my.cardlist and redrawing both
 * faces. Skill taps go through a paid confirmation and App.lp.ReqSkillPreview, and
 * ShowSkillPreview opens DlgSkillInfo with its cancel button on.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class GoCardBack : MonoBehaviour
{
    /// <summary>
    /// When false, UpdateState calls ApplyPassive on the BattleCard it builds before reading AP, DP
    /// and HP.
    /// </summary>
    bool included_option; // 친구 정보에서는 옵션 적용할 필요 없음

    /// <summary>
    /// Unique cards have two equip slots plus the grp_card_itm_change slot for their own item;
    /// other cards have three equip slots.
    /// </summary>
    bool is_unique;

    /// <summary>
    /// Kept for the handlers OnItm, OnBtnSkill2, OnBtnSkill3 and ItemDelete, which all read it
    /// after SetCard.
    /// </summary>
    Card card;   // BattleCard는 state변경되면 null 됨
    GoCardItemInfo[] itm_info;

    /// <summary>
    /// Set by OnBtnSkill2 or OnBtnSkill3 and read later by ReqShowSkillPreview, because the confirm
    /// dialog callback takes no arguments.
    /// </summary>
    int selected_skill_id;

    void Awake() {
        // The skill 2 and 3 icons are wired once here; slot 1 gets no handler.
        InitComponent();
    }

    void InitComponent() {
        // skill box
        UIButtonMessage btn_skill_2 = this.GetGobj("grp_card_skill_box/dspr_skill_icon_2").FGetComp<UIButtonMessage>();
        UIButtonMessage btn_skill_3 = this.GetGobj("grp_card_skill_box/dspr_skill_icon_3").FGetComp<UIButtonMessage>();

        btn_skill_2.AddEvent(gameObject, "OnBtnSkill2");
        btn_skill_3.AddEvent(gameObject, "OnBtnSkill3");
    }

    public void SetBattleCard(BattleCard bc, bool is_unique, bool included_option=true, int luck_potion=0)
    {
        // The flags are stored before the null check, so a null card still updates them.
        this.included_option = included_option;
        this.is_unique = is_unique;

        if (bc == null) return;

        SetCard(bc, is_unique, this.included_option, luck_potion);
    }

    public void SetCard(Card c, bool is_unique, bool included_option=true, int luck_potion=0)
    {
        this.included_option = included_option;
        this.is_unique = is_unique;

        if (c == null) return;

        card = c;

        this.FGetComp<GoCard>().SetCard(c, Def.SPRITE_SUBSET.NONE, 0);

        // A non-zero luck_potion lists every skill in c.skills. Otherwise only GetOpenedSkills is
        // shown, and UpdateSkills shows a 0 entry as locked.
        if (luck_potion != 0) {
            UpdateSkills(this, c.skills);
        } else {
            UpdateSkills(this, c.GetOpenedSkills());
        }

        UpdateOptions(c.options);
        UpdateState(c);
    }

    void UpdateState(Card c)
    {
        var bc = new BattleCard(c);

        // This BattleCard only feeds the stat labels and the passive option tint; the item slots
        // below read the Card directly.
        if (!included_option) bc.ApplyPassive();

        // For a unique card only equiped_item[0] and [1] are shown. Slot objects are numbered from
        // 1, so index i maps to grp_card_itm_equip_(i+1).
        int itm_cnt = is_unique ? 2 : 3;

        itm_info = new GoCardItemInfo[itm_cnt];

        // item box
        for (int i = 0; i < itm_cnt; i++)
        {
            itm_info[i] = this.FGetComp<GoCardItemInfo>("grp_card_itm_equip_" + (i + 1));
            // OnItm receives the slot object and recovers its index from the name, so the object
            // names must stay in the form grp_card_itm_equip_N.
            itm_info[i].FGetComp<UIButtonMessage>().AddEvent(gameObject, "OnItm");
            itm_info[i].SetItemInfo(c.equiped_item[i], c.set_item_effect);
        }

        if (is_unique)
        {
            GoCardItemInfo change_itm_info = this.FGetComp<GoCardItemInfo>("grp_card_itm_change");
            // The own-item slot is passed 0 as its set effect.
            change_itm_info.SetItemInfo(c.own_item, 0); // 유니크 전용 아이템은 set_effect 검사 할 필요 없음
        }

        UILabel lbl_name = this.FGetComp<UILabel>("grp_card_state_box/lbl_name");
        lbl_name.SetText(c.Name);
        lbl_name.color = App.fn.GetRarityColor(c.rarity);

        int card_lv = c.level;

        UILabel lbl_level = this.FGetComp<UILabel>("grp_card_state_box/lbl_level");
        lbl_level.SetText("Lv." + card_lv);

        UISprite dspr_power = this.FGetComp<UISprite>("grp_card_state_box/dspr_power");
        dspr_power.spriteName = App.fn.GetPowerSpriteName(c.power, c.rank);

        // Japan and Taiwan both hide the power sprite after its name is set.
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan) {
            dspr_power.SetActiveR(false);
        } else if (App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {
            dspr_power.SetActiveR(false);
        }

        UISprite dspr_rank = this.FGetComp<UISprite>("grp_card_state_box/dspr_rank");
        AppTools.ChangeUISpriteAtlas(dspr_rank, "Gstar/UI/mini_star", "icon_mini_star_" + c.rank);

        UISprite dspr_rarity = this.FGetComp<UISprite>("grp_card_state_box/dspr_rarity");
        dspr_rarity.spriteName = App.fn.GetRarityMiniSpriteName(c.rarity);

        UILabel lbl_ap = this.FGetComp<UILabel>("grp_card_state_box/lbl_ap");
        UILabel lbl_dp = this.FGetComp<UILabel>("grp_card_state_box/lbl_dp");
        UILabel lbl_hp = this.FGetComp<UILabel>("grp_card_state_box/lbl_hp");

        // Values above 999999 show as "????" instead of the number.
        lbl_ap.SetText(bc.AP > 999999f ? "????" : bc.AP.ToString());
        lbl_dp.SetText(bc.DP > 999999f ? "????" : bc.DP.ToString());
        lbl_hp.SetText(bc.HP > 999999f ? "????" : bc.HP.ToString());

        lbl_ap.color = Color.white;
        lbl_dp.color = Color.white;
        lbl_hp.color = Color.white;

        var op_lst = bc.GetPassiveItmOptions();
        DebugEmptyLogger.Log("op_lst : " + op_lst);

        // Each passive item option may recolor the three stat labels, which start from white just
        // above.
        foreach (int op_id in op_lst) App.fn.ApplyStatusColor(op_id, ref lbl_ap, ref lbl_dp, ref lbl_hp);

        UISprite dspr_icon_ap = this.FGetComp<UISprite>("grp_card_state_box/dspr_icon_ap");
        UISprite dspr_icon_dp = this.FGetComp<UISprite>("grp_card_state_box/dspr_icon_dp");
        UISprite dspr_icon_hp = this.FGetComp<UISprite>("grp_card_state_box/dspr_icon_hp");

        var icon_rank = App.fn.GetIconRank(c.rank);

        AppTools.ChangeUISpriteAtlas(dspr_icon_ap, "Gstar/text_image/text_dspr_image_text", "text_image_ap_" + icon_rank);
        AppTools.ChangeUISpriteAtlas(dspr_icon_dp, "Gstar/text_image/text_dspr_image_text", "text_image_dp_" + icon_rank);
        AppTools.ChangeUISpriteAtlas(dspr_icon_hp, "Gstar/text_image/text_dspr_image_text", "text_image_hp_" + icon_rank);

        UISprite dspr_element = this.FGetComp<UISprite>("grp_card_state_box/dspr_element");
        UILabel lbl_element_name = this.FGetComp<UILabel>("grp_card_state_box/lbl_element_name");

        AppTools.ChangeCardSimbol(dspr_element, lbl_element_name, c.kind);

    }

    /// <summary>
    /// Fills the skill box under mb (also the card list's detail panel, which has the same box).
    /// </summary>
    public static void UpdateSkills(MonoBehaviour mb, int[] skill_ids)
    {
        UILabel lbl_skill_1 = mb.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_1");
        UILabel lbl_skill_2 = mb.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_2");
        UILabel lbl_skill_3 = mb.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_3");

        lbl_skill_1.SetText(string.Empty);
        lbl_skill_2.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LEVEL_10_OPEN_SKILL));
        lbl_skill_3.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LEVEL_20_OPEN_SKILL));

        int i = 0;

        foreach (int skill_id in skill_ids)
        {
            i++;
            UISprite dspr_skill_icon = mb.FGetComp<UISprite>("grp_card_skill_box/dspr_skill_icon_" + i);
            AppTools.ChangeSkillIconAtlas(dspr_skill_icon, skill_id, true);


            UILabel lbl_skill = mb.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_" + i);
            UILabel lbl_skill_name = mb.FGetComp<UILabel>("grp_card_skill_box/lbl_skill_name_" + i);

            // 스킬 기본값은 스킬 잠김 표시
            lbl_skill_name.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.LOCK_SKILL));
            lbl_skill_name.color = Color.red;

            if (skill_id == 0 ) continue;

            // 오픈된 스킬 텍스트 변경
            var msg =  App.db.GetLocale(LOCALE_DB.LT.SKILL_DESC_LOCALE, skill_id );
            lbl_skill.SetText(msg);

            var skill_name = App.db.GetLocale(LOCALE_DB.LT.SKILL_NAME_LOCALE, skill_id);
            lbl_skill_name.SetText(skill_name);

            var rarity = App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.rarity, skill_id);
            lbl_skill_name.color = App.fn.GetRarityColor((Def.RARITY)rarity);
        }
    }

    void UpdateOptions(int[] options)
    {
        // Options fill lbl_option_1, lbl_option_2 and so on in array order.
        int i = 0;

        foreach (int o in options)
        {
            i ++;

            UILabel lbl_op = transform.FindChild("grp_card_option_info_box/lbl_option_" + i).GetComponent<UILabel>();

            // A 0 option id blanks its line and leaves the previous color.
            if (o == 0 ) {
                lbl_op.SetText(string.Empty);
                continue;
            }

            // The option's opt_desc value is itself a locale id. The text's {0} placeholder is
            // then filled with 999.
            string msg = App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, o));
            msg = string.Format(msg, 999);
            lbl_op.SetText(msg);

            int rarity = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.rarity, o);
            Color color = App.fn.GetRarityColor((Def.RARITY)rarity);
            lbl_op.color = color;
        }
    }

    void OnItm(GameObject obj)
    {
        // 카드 상세 보기에서만 실행 가능
        if (App.sm.Peek().pnl_name != "pnl_edit_party" 
            && App.sm.Peek().pnl_name != "pnl_main_management"
            )  
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_EQUIP_HERE), -40);
            return;
        }

        // 카드 상세 목록에서 카드 리스트 보기 하는 경우에는, 장비 장착 버튼 못누르게
        if (App.sm.Peek().pnl_name == "pnl_own_card_list" 
            && App.sm.PeekComp<ScPnlOwnCardList>().enable_equip_item == false )
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_EQUIP_HERE), -40);
            return;
        }

        // 던전 풀림 일때 장착 못하게
        if (App.my.dungeon != null)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANNOT_EQUIP_HERE), -40);
            return;
        }

        // 페이지 진입 후 , 선택 카드가 보유 카드가 아니면 리턴 (예 : 교환소에서 카드 뽑혔을 때)
        if (!App.my.cardlist.Any(c => c.carduid == this.card.carduid))
        {
            return;
        }

        // 편성 하는 경우, 변경 사항 있으면 리턴
        if (App.sm.Peek().pnl_name == "pnl_edit_party" && App.sm.PeekComp<ScEditParty>().CheckChangePartyInfo())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_SAVE_PARTY), -40);
            return;
        }

        string obj_name = obj.name;
        string search_key = "grp_card_itm_equip_";

        if (!obj_name.Contains(search_key)) return;

        // The slot number is parsed from the object name; for example, grp_card_itm_equip_2 gives
        // 2, which is index 1 in equiped_item.
        int itm_idx = Convert.ToInt32(obj_name.Replace(search_key, string.Empty));

        // 장비 하지 않은 슬롯인 경우에만 목록을 보여주고 장착한다
        if (card.equiped_item[itm_idx - 1].id == 0)
        {
            // 착용 가능 목록 구함
            // 1. 출전 카드 제거
            // 2. 유니크가 아닌 카드와 현재 카드 제거
            // 3. 현재 카드에 이미 착용하고 있는 아이템 제거
            var variable_list = App.my.cardlist.FindAll(c =>
                c.status == Def.CARD_STATE.IN_PARTY
                || c.rarity != Def.RARITY.unique
                || c.carduid == this.card.carduid
                || this.card.equiped_item[0].id == c.own_item.id
                || this.card.equiped_item[1].id == c.own_item.id
                || this.card.equiped_item[2].id == c.own_item.id).ConvertAll(c => c.carduid);

            if (variable_list.Count == App.my.GetCardCountWithoutTrade())
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY), -40);
                return;
            }
            

            var dic = new Dictionary<string, object>
                {
                    { "layout", ScPnlOwnCardList.LAYOUT.ITEM },
                    { "except_uids", variable_list },
                    { "base_card", this.card } ,
                    { "itm_idx", itm_idx },
                    { "itm_btn", "equip" },
                    { "enable_equip_item", false }
                };

            // All dialogs are closed before pushing the card list in item layout; it gets the base
            // card and slot number, with equipping from inside it turned off.
            App.mdm.PopAll();
            App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", dic);
        }
        else  // 이미 장착해서 사용중인 경우에는 장착해제 팝업 띄움
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("itm_idx", itm_idx);
            dic.Add("card", this.card);

            // The dlg_item_equip dialog gets the slot number from 1 and the card itself.
            App.mdm.Push("dlg_item_equip", dic, -40);
        }

    }

    /// <summary>
    /// Applies a server response after an item change. The new card data is copied into the
    /// existing App.my.cardlist entry with init, so other holders of that Card see the change.
    /// Party rank changes only when a non-empty value is sent, while party points and wallet are
    /// always set. mailcount is read by position: 0 gift, 1 fp, 2 inbox, 3 invite, 4 kakao gift.
    /// </summary>
    public void ItemDelete(Dictionary<string, object> dic)
    {
        // 새로 할당된 basecard를 받는다
        List<object> basecard_packet = dic.Get<List<object>>("basecard");
        Card new_card = App.fn.GetCard(basecard_packet);

        // 보유 카드중 인덱스에 해당하는 카드 새로 할당
        Card find_card = App.my.cardlist.Find(c => c.carduid  == new_card.carduid);
        find_card.init(new_card);

        /* 편성 포인트 , 경험치 자동 반영 확인하기 */
        var partyrank = dic.Get<string>("partyrank");
        if (!string .IsNullOrEmpty(partyrank)) {
            App.my.user_info.Set_party_rank(partyrank);
        }

        int partypoint = dic.Get<int>("partypoint");
        App.my.asset_info.Set_pp(partypoint);

        // cash 갱신
        var wallet = dic.Get<Dictionary<string, object>>("wallet");
        App.my.SetWallet(wallet);

        App.my.InvalidateInfoPanel();

        var mailcount = dic.Get<List<object>>("mailcount");

        int gift = mailcount.Get<int>(0);
        int fp = mailcount.Get<int>(1);
        int inbox = mailcount.Get<int>(2);
        int invitebox = mailcount.Get<int>(3);
        int kakao_gift = mailcount.Get<int>(4);

        App.my.com_info.gift_cnt = gift;
        App.my.com_info.fp_cnt = fp;
        App.my.com_info.inbox_new_cnt = inbox;
        App.my.com_info.invitebox_new_cnt = invitebox;
        App.my.com_info.kakao_gift_cnt = kakao_gift;

        // exchange 창에서 할당 하고 , 끝냈으니까 DlgCardDetail 의 기존 캐릭터 정보도 갱신이 필요함
        card = find_card;

        // The top dialog must be a DlgCardDetail, since its front face is redrawn from here.
        GoCardFront front = App.mdm.PeekComp<DlgCardDetail>().m_dlg_card_front;

        front.FGetComp<GoCard>().SetCard(find_card);
        UpdateState(find_card);     // GoCardBack


        // Main 창이면 탭 UI 가 갱신 필요한 경우 , 즉시 갱신 한다.
        if (App.sm.Peek().pnl_name.StartsWith("pnl_main_"))
        {
            GuiMainExplore gui_main_explore = App.sm.PeekComp<ScMainSlide>().pnl_main_explore;

            gui_main_explore.InvalidateScrGiftLabel(
                    App.my.com_info.GetInboxCnt(),
                    App.my.com_info.GetGiftCnt(),
                    App.my.com_info.GetKakaoGiftCnt());

            gui_main_explore.InvalidateScrGiftIcon();

            GuiMainManagement gui_main_management = App.sm.PeekComp<ScMainSlide>().pnl_main_management;

            gui_main_management.UpdateCardCnt();
            gui_main_management.UpdatePartyStatus();
            gui_main_management.UpdatePPCnt();
        }
        else
        {
            string prev_comp = App.sm.Peek().comp_name;
            Dictionary<string, object> prev_replace_dic = App.sm.PeekCTX();
            App.sm.Replace(App.sm.Peek().pnl_name, prev_replace_dic);

            // Replace may leave the panel without the component it had. If so, the component is
            // added back by name and recorded as the entry's comp_name.
            if (prev_comp != string.Empty && App.sm.Peek().pnl_main.GetComponent(prev_comp) == null)
            {
                App.sm.PeekGobj().AddComponent(prev_comp);

                // pop과 다르게, replace시에는 스택에서 항목이 pop되는게 아니므로, 스택의 comp순서는 바뀌지 않는다. 컴퍼넌트명만 변경.
                App.sm.Peek().comp_name = prev_comp;
            }
        }


    }

    void OnBtnSkill2()
    {
        // The preview is offered only below the level that opens the skill; at or above it, the
        // tap does nothing. skills[1] is the second skill.
        if (card.level < Def.SKILL_2_LEVEL_LIMIT)
        {
            selected_skill_id = card.skills[1];

            int skill_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.SKILL_PREVIEW);

            App.mdm.SelectDlg(
                string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USE_SKILL_PREVIEW_QUESTION), skill_cost),
                ReqShowSkillPreview, null, -40 );
        }
    }

    void OnBtnSkill3()
    {
        // Same as skill 2, using skills[2] and the skill 3 level limit.
        if (card.level < Def.SKILL_3_LEVEL_LIMIT)
        {
           selected_skill_id = card.skills[2];

           int skill_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.SKILL_PREVIEW);

           App.mdm.SelectDlg(
               string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USE_SKILL_PREVIEW_QUESTION), skill_cost),
               ReqShowSkillPreview, null, -40 );
        }
    }

    void ReqShowSkillPreview() {
        // The cost is read again rather than passed from the tap handler, so the cash check uses
        // the current value.
        int skill_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.SKILL_PREVIEW);

        //cash 부족시 , 교환소로 갈지 선택하는 팝업
        if ( App.my.wallet_info.Get_cash() < skill_cost ) {
            // Both branches pop the confirm dialog first. With too little cash, a notice replaces
            // it and no request is sent.
            App.mdm.Pop();
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), -40);
            return;
        }

        App.mdm.Pop();

        App.lp.ReqSkillPreview(selected_skill_id);
    }

    public void ShowSkillPreview(int skill_id)
    {
        // cancel_btn_on 1 makes DlgSkillInfo show its cancel button and one-time notice, and close
        // only through that button.
        Dictionary<string, object> dic = new Dictionary<string, object>(){
            {"skill_id", skill_id},
            {"cancel_btn_on", 1} // 상대 선택 할때는 , 0, 무조건 표시 1, preview 과금일때는 ok버튼만 표시
        };

        App.mdm.PreviewSkillInfo(dic, -40);
    }
}
