/*
 * Column layouts for data tables. DT gives each table a number starting at 1. Every other enum in
 * DATA_DB lists one table's columns in order, so a member's ordinal is its column position. When a
 * column member is passed to Extensions.Get<T>(List<object>, Enum), it is converted to its int
 * value and used as the list index, so CARD_BIRTH.rarity reads element 2 of a row. Inserting or
 * reordering members therefore shifts every later column read. The DUNGEON namespace adds a
 * mission progress struct and the step kinds of a dungeon run.
 */
namespace DATA_DB
{
    public enum DT
    {
        /// <summary>
        /// Only CARD_BIRTH is pinned to 1, so each later member is one above the previous:
        /// DUNGEON_DATA is 4 and AREA_POSITION is 57. Inserting a member renumbers everything after
        /// it.
        /// </summary>
        CARD_BIRTH = 1,
        DYNAMIC_TEXT,// = 2
        USER_EXP,// = 3
        DUNGEON_DATA,// = 4
        CARD_OPTION,// = 5
        CARD_SKILL,// = 6
        CARD_EXP,
        PARTY_BONUS,
        CHARACTER_FACE,
        STORY_INFO,
        STORY_SEQ,
        /// <summary>
        /// Only one DUNGEON_MISSION column enum is declared in this namespace, not one per numbered
        /// mission table.
        /// </summary>
        DUNGEON_MISSION_1,
        DUNGEON_MISSION_2,
        DUNGEON_MISSION_3,
        DUNGEON_MISSION_4,
        DUNGEON_MISSION_5,
        DUNGEON_MISSION_6,
        MINI_ALBUM,
        ALBUM_STORY,
        DAILY_REWARD,
        TODAY_CARD_REWARD,
        ARENA_RANK_REWARD,
        ARENA_CLASS_REWARD,
        ABYSS_RECORD_REWARD,
        SHOP_ITEM,
        SOUND_TABLE,
        SOUND_SITUATION,
        EVENT_RESOURCE,
        CLEAR_CNT_REWARD,
        CASH_CHARGE,
        RAID_BOSS_DATA,
        CARD_UPGRADE,
        UPGRADE_EXCHANGE_POINT,
        MIRROR,
        DUNGEON_ANOTHER_EVENTVIEW,
        LIMIT_ITEM,
        CASH_COST,
        FP_COST,
        COIN_COST,
        EXCEPTION_EXP,
        EXCEPTION_POINT,
        EXCEPTION_COIN,
        KAKAO_REWARD,
        MILEAGE_REWARD,
        CARD_ITEM_LIST,
        OPTION_POINT_COST,
        EQUIP_COIN_COST,
        RAID_DAMAGE_REWARD,
        RAID_RANK_REWARD,
        RAID_SEASONRANK_REWARD,
        WR_BOSS_SEASON_ENTER,
        WR_BOSS_SEASON_REWARD,
        PACKAGE_IMAGE,
        TITLE_LIST,
        ACHIEVEMENT_LIST,
        NAVI_INFO,
        AREA_POSITION,
    }

    /// <summary>
    /// There are thirteen columns, card_name at 0 through illust_name at 12. The ap, dp and hp
    /// stats each occupy adjacent min-then-max slots: 5 and 6, 7 and 8, 9 and 10.
    /// </summary>
    public enum CARD_BIRTH
    {
        card_name,
        card_rank,
        rarity,
        card_kind,
        card_cost,
        ap_min,
        ap_max,
        dp_min,
        dp_max,
        hp_min,
        hp_max,
        card_classfiy,
        illust_name
    }

    public enum DYNAMIC_TEXT
    {
        seqs
    }

    public enum USER_EXP
    {
        user_exp
    }

    public enum DUNGEON_DATA
    {
        world_id,
        area_id,
        dungeon_name,
        area_name,
        length,
        energy,
        min_user_level,
        m_group,
        enter_condition,
        bg_id,
    }

    public enum CARD_OPTION
    {
        rarity,
        chance_act,
        opt_trigger_type,
        target_status,
        opt_dmg_base,
        target,
        condition,
        remarkable,
        require,
        opt_work,
        dp_ignore,
        dp_ignore_amount,
        effect_type,
        opt_desc,
        target_card,
    }

    /// <summary>
    /// The same column name can sit at different indices in different tables. Rarity is 2 here
    /// because skill_id takes 0, but rarity is 0 in CARD_OPTION, so a row must be read with the
    /// enum of its own table.
    /// </summary>
    public enum CARD_SKILL
    {
        skill_id,
        atlas_name,
        rarity,
        chance_act,
        target,
        effect_pos,
        difficulty,
        damage_base,
        damage_amount,
        req_specialize,
        req_specialize_sub,
        special_damage,
        ignore_dp,
        ignore_amount,
        exception,
        exception_dmg_per,
        benefit_type,
        benefit_dmg_base,
        benefit_amount,
        benefit_target,
        sound_name
    }

    /// <summary>
    /// card_exp_1 to card_exp_6 map to indices 0 to 5, so the column for number n is n - 1.
    /// </summary>
    public enum CARD_EXP
    {
        card_exp_1,
        card_exp_2,
        card_exp_3,
        card_exp_4,
        card_exp_5,
        card_exp_6
    }

    /// <summary>
    /// Two parallel groups of seven columns follow the first three: target1 to special_ids1 at 3 to
    /// 9, and target2 to special_ids2 at 10 to 16. A group-2 column is therefore its group-1
    /// counterpart plus 7.
    /// </summary>
    public enum PARTY_BONUS
    {
        cond_type,
        cond_val,
        party_bonus_desc,
        target1,
        ap1,
        dp1,
        hp1,
        skill_rate1,
        critical_rate1,
        special_ids1,
        target2,
        ap2,
        dp2,
        hp2,
        skill_rate2,
        critical_rate2,
        special_ids2,
    }

    public enum CHARACTER_FACE
    {
        CHARACTER_SEQ
    }

    /// <summary>
    /// Rewards run coin, fp, card, item here, unlike the coin, card, item, fp order of the album,
    /// daily and arena reward enums.
    /// </summary>
    public enum STORY_INFO
    {
        registrict_level,
        start_terms,
        complete_reward_coin,
        complete_reward_fp,
        complete_reward_card,
        complete_reward_item,
    }

    public enum STORY_SEQ
    {
        subject,
        op,
        target_id,
        target_pos,
        talk_id,
        args,
    }

    /// <summary>
    /// mission_desc takes index 0, so args0 through args2 sit at 1 to 3, one above their suffix,
    /// and the rewards follow at 4 to 7.
    /// </summary>
    public enum DUNGEON_MISSION
    {
        mission_desc,
        args0,
        args1,
        args2,
        reward_coin,
        reward_getcard,
        reward_item,
        reward_eventcoin
    }

    public enum MINI_ALBUM
    {
        terms_id,
        album_reward_coin,
        album_reward_card,
        album_reward_item,
        album_reward_fp,
        album_reward_eventcoin
    }

    public enum ALBUM_STORY
    {
        album_id,
        location,
        card_id,
        talk_id,
    }

    /// <summary>
    /// The reward sequence coin, card, item, fp, eventcoin recurs in MINI_ALBUM, DAILY_REWARD,
    /// TODAY_CARD_REWARD and both arena enums. It starts at index 1, 0, 2, 1 and 1 respectively, so
    /// the coin column has no fixed position across these tables.
    /// </summary>
    public enum DAILY_REWARD
    {
        daily_reward_coin,
        daily_reward_card,
        daily_reward_item,
        daily_reward_fp,
        daily_reward_eventcoin,
        rotation_skill,
    }

    public enum TODAY_CARD_REWARD
    {
        today_card_id,
        today_card_cnt,
        today_reward_coin,
        today_reward_card,
        today_reward_item,
        today_reward_fp,
        today_reward_eventcoin,
    }

    public enum ARENA_RANK_REWARD
    {
        arena_rank_range,
        arena_rank_reward_coin,
        arena_rank_reward_card,
        arena_rank_reward_item,
        arena_rank_reward_fp,
        arena_rank_reward_eventcoin,
    }

    public enum ARENA_CLASS_REWARD
    {
        arene_cnt,
        arena_class_reward_coin,
        arena_class_reward_card,
        arena_class_reward_item,
        arena_class_reward_fp,
        arena_class_reward_eventcoin,
    }

    public enum ABYSS_RECORD_REWARD
    {
        abyss_record_id,
        abyss_record_cnt,
        abyss_record_reward,
    }

    public enum SHOP_ITEM
    {
        item_seq,
        item_desc_seq,
        type,
        amount_item,
        amount_cash,
    }

    public enum SOUND_TABLE
    {
        sound_name
    }

    public enum SOUND_SITUATION
    {
        sound_ids
    }

    public enum EVENT_RESOURCE
    {
        event_id,
        dungeon_type,
        gacha_btn_locale,
        looting_loacale,
        gacha_retry_locale,
        bg_dungeon,
        icon_name,
        battle_result_icon,
        explore_icon,
        gacha_icon,
        gacha_banner_top,
        gacha_banner_bottom,
        main_slide_banner,
        dungeon_mission_icon,
        looting_icon,
        looting_img,
        dungeon_cardbtn,
        event_dungeon_btn,
    }

    /// <summary>
    /// Three coin, card, item triples follow dungeon_id, starting at indices 1, 4 and 7.
    /// </summary>
    public enum CLEAR_CNT_REWARD
    {
        dungeon_id,
        reward_coin_1,
        reward_card_1,
        reward_item_1,
        reward_coin_5,
        reward_card_5,
        reward_item_5,
        reward_coin_10,
        reward_card_10,
        reward_item_10,
    }

    public enum CASH_CHARGE
    {
        gold,
        cash_ios,
        cash_aos,
        state,

    }

    public enum RAID_BOSS_DATA
    {
        raid_boss_id,
        atlas_name,
        sprite_name,
    }

    /// <summary>
    /// Both upgrade enums start with id, card_rank and card_rarity at 0 to 2, but cost is at 6 here
    /// and at 3 in UPGRADE_EXCHANGE_POINT.
    /// </summary>
    public enum CARD_UPGRADE
    {
        id,
        card_rank,
        card_rarity,
        card_kind,
        meterial_id,
        meterial_cnt,
        cost,
        need_point,
    }

    public enum UPGRADE_EXCHANGE_POINT
    {
        id,
        card_rank,
        card_rarity,
        cost,
        get_point,
    }

    public enum MIRROR
    {
        major,
        minor
    }

    public enum DUNGEON_ANOTHER_EVENTVIEW
    {
        dungeon_id,
        fruitless,
        looting_coin,
        looting_exp,
        looting_hpo,
        looting_phpo,
        looting_wppo,
        looting_epo,
        looting_lpo,
        looting_cash,
        looting_card,
        looting_event_coin,
        discovery_heal,
        discovery_watch,
        discovery_pos,
        normal_battle,
        rare_battle,
        boss_battle,
        corp_battle,
        fruitless_friend,
        outer,
        heaven,
        devildom,
    }

    public enum LIMIT_ITEM
    {
        list_id,
        pre_item,
        amount_item,
        amount_cash,
    }

    /// <summary>
    /// CASH_COST, FP_COST, COIN_COST and EQUIP_COIN_COST share the layout id at 0 and cost at 1.
    /// The order in which these enums are declared has no effect; only member order within each
    /// enum sets the indices.
    /// </summary>
    public enum CASH_COST
    {
        id,
        cost,
    }

    public enum FP_COST
    {
        id,
        cost,
    }

    public enum COIN_COST
    {
        id,
        cost,
    }

    public enum EQUIP_COIN_COST
    {
        id,
        cost,
    }

    public enum EXCEPTION_EXP
    {
        card_id,
        reward_exp,
    }

    public enum EXCEPTION_POINT
    {
        card_id,
        reward_point,
        need_coin,
    }

    public enum EXCEPTION_COIN
    {
        card_id,
        reward_coin,
    }

    public enum KAKAO_REWARD
    {
        id,
        yuki_send,
        yuki_receive,
        yuki_10,
        yuki_20,
        yuki_30,
        invite_10,
        invite_20,
        invite_30,
        invite_random_1,
        invite_random_2,
        invite_random_3,
        invite_random_4,
        heart_limit,
        invite_limit,
    }

    public enum MILEAGE_REWARD
    {
        id,
        point,
        mile_reward_item,
    }

    /// <summary>
    /// amount_1 to amount_10 occupy indices 3 to 12, so amount_n is at n + 2. The option ids follow
    /// at 13 to 15, amount_type at 16 and cost at 17.
    /// </summary>
    public enum CARD_ITEM_LIST
    {
        id,
        couple_itms,
        set_itms,
        amount_1,
        amount_2,
        amount_3,
        amount_4,
        amount_5,
        amount_6,
        amount_7,
        amount_8,
        amount_9,
        amount_10,
        couple_opt_id,
        set_opt_id,
        itm_opt_id,
        amount_type,
        cost,
    }

    public enum OPTION_POINT_COST
    {
        id,
        cost,
        reward,
    }

    /// <summary>
    /// The three raid reward enums have identical member order, so the same member name yields the
    /// same index in each: type at 0 through eventcoin at 5.
    /// </summary>
    public enum RAID_DAMAGE_REWARD
    {
        type,
        range,
        reward_card,
        card_cnt,
        reward_item,
        eventcoin,
    }

    public enum RAID_RANK_REWARD
    {
        type,
        range,
        reward_card,
        card_cnt,
        reward_item,
        eventcoin,
    }

    public enum RAID_SEASONRANK_REWARD
    {
        type,
        range,
        reward_card,
        card_cnt,
        reward_item,
        eventcoin,
    }

    public enum WR_BOSS_SEASON_ENTER
    {
        wr_cost_type,
        wr_count,
        wr_coin,
    }

    /// <summary>
    /// p1_arg to p9_arg sit at indices 0 to 8, so pn_arg is at n - 1. The five reward columns
    /// follow at 9 to 13.
    /// </summary>
    public enum WR_BOSS_SEASON_REWARD
    {
        p1_arg,
        p2_arg,
        p3_arg,
        p4_arg,
        p5_arg,
        p6_arg,
        p7_arg,
        p8_arg,
        p9_arg,
        wr_reward_item,
        wr_reward_card,
        wr_reward_eventcoin,
        wr_reward_coin,
        wr_reward_cash,
    }

    public enum PACKAGE_IMAGE
    {
        package_image,
    }

    public enum TITLE_LIST
    {
        id,
        rarity,
        color,
        bonus_id
    }

    public enum ACHIEVEMENT_LIST
    {
        id,
        type,
        clear_type,
        value,
        value_count,
        normal_reward,
        card_reward,
        card_cnt,
        boost_reward,
        title_reward,
        desc_locale,
        condition_locale,
        clear_locale,
    }

    public enum NAVI_INFO
    {
        id,
        sort_num,
        state,
        title_desc,
        info_desc,
        icon_name,
    }

    public enum AREA_POSITION
    {
        area_id,
        area_kor_xyz,
        area_eng_xyz,
        area_jap_xyz,
        area_chn_xyz,
        area_twn_xyz,
    }
}

namespace DUNGEON
{
    /// <summary>
    /// Because Mission is a struct, it is copied on assignment. Changing is_clear or is_checked on
    /// a copy taken from a list or array does not change the stored element until the copy is
    /// written back.
    /// </summary>
    public struct Mission
    {
        public int colum;
        public int id;
        public bool is_clear;
        public bool is_checked;
    }

    /// <summary>
    /// Values are unnumbered, so BATTLE is 0 and REVENGE is 7, and default(DUNGEON_STEP_TYPE) is
    /// BATTLE.
    /// </summary>
    public enum DUNGEON_STEP_TYPE
    {
        BATTLE, //전투 (일반 전투)
        NOTHING,    //이벤트 없음
        FRIEND, //지원 전투
        DISCOVER,   //발견 (폭력) 돈 +경험치
        LOOTING,    //발견 (비폭력) 노드 밸류
        BOSS_BATTLE,    //보스 전투
        COP_BATTLE, //기업 전투
        REVENGE,    //복수 전투
    }
}
