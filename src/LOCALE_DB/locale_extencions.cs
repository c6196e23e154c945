/*
 * Locale enums: LT numbers the locale tables from 0 in declaration order, PT has a single member
 * at 0, and ITEM_NAME_LOCALE gives items fixed ids 1 to 14.
 */
namespace LOCALE_DB
{
    public enum LT
    {
        CARD_NAME_LOCALE = 0,
        CARD_DESC_LOCALE,
        CARD_STORY_LOCALE,
        OPTION_LOCALE,
        SKILL_NAME_LOCALE,
        SKILL_DESC_LOCALE,
        DUNGEON_NAME_LOCALE,
        AREA_LOCALE,
        AREA_DESC_LOCALE,
        MISSION_LOCALE,
        STORY_TITLE_LOCALE,
        STORY_NAME_LOCALE,
        STORY_DESC_LOCALE,
        STORY_LOCALE,
        UI_LOCALE,
        CHARACTER_NAME_LOCALE,
        ITEM_NAME_LOCALE,
        ITEM_DESC_LOCALE,
        PARTY_BNAME_LOCALE,
        PARTY_BDESC_LOCALE,
        ILLUST_NAME_LOCALE,
        ALBUM_NAME,
        ALBUM_TALK_LOCALE,
        MESSAGE_LOCALE,
        CARDITEM_NAME_LOCALE,
        ACHIEVEMENT_CLEAR_LOCALE,
        ACHIEVEMENT_CONDITION_LOCALE,
        ACHIEVEMENT_DESC_LOCALE,
        TITLE_NAME_LOCALE,
        TITLE_DESC_LOCALE,
        TITLE_OBTAIN_LOCALE,
    }

    public enum PT
    {
        PATCH_TIP_LOCALE,
    }

    public enum ITEM_NAME_LOCALE
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their ids. No member is 0; casting 0
        /// yields an unnamed value whose ToString is "0".
        /// </summary>
        HEALTH_POTION = 1,
        P_HEALTH_POTION = 2,
        REVIVE_POTION = 3,
        ENERGY_POTION = 4,
        WATCH_POTION = 5,
        FORTUNE_POTION = 6,
        GACHA_TICKET = 7,
        RECONTRACT_TICKET = 8,
        DAILY_EVENT_POTION = 9,
        SILVER = 10,
        GOLD = 11,
        ENERGY_POTION_S = 12,
        ENERGY_POTION_M = 13,
        NEWBIE_KIT = 14,
    }
}
