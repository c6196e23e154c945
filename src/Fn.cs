/*
 * Collects stateless helpers that turn server codes and game-data rows into enums, sprite names,
 * colours, locale text and sorted lists, plus routines that fill NGUI widgets and send social
 * feeds. Most lookups go through App.db tables keyed by numeric strings, so the table helpers
 * parse keys with Convert.ToInt32 and sort them as numbers. The UI routines read player state from
 * App.my and write straight into labels and sprites found by child name, destroying unused child
 * groups where needed. The dialog helpers chain: SetDlg_NotEnoughFP can run FacebookFeed_ReqFP,
 * which builds eight locale ids in the order SendFaceBookFeed reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds no fields of its own; every method works from its arguments or from shared App services
/// such as App.db, App.my and App.mdm.
/// </summary>
public class Fn
{
    /// <summary>
    /// Sorts a party total into a rank by half-open ranges checked from low to high, so each
    /// boundary belongs to the higher rank: 39999 gives D, 40000 gives C, 130000 gives A, and
    /// anything from 380000 up gives XD. Negative totals fall into D.
    /// </summary>
    public Def.PARTY_RANK GetPartyRank(int ts)
    {
        if (ts < 40000)
        {
            return Def.PARTY_RANK.D;
        }
        else if (ts < 80000)
        {
            return Def.PARTY_RANK.C;
        }
        else if (ts < 130000)
        {
            return Def.PARTY_RANK.B;
        }
        else if (ts < 180000)
        {
            return Def.PARTY_RANK.A;
        }
        else if (ts < 220000)
        {
            return Def.PARTY_RANK.S;
        }
        else if (ts < 270000)
        {
            return Def.PARTY_RANK.SS;
        }
        else if (ts < 320000)
        {
            return Def.PARTY_RANK.SSS;
        }
        else if (ts < 380000)
        {
            return Def.PARTY_RANK.X;
        }
        else
        {
            return Def.PARTY_RANK.XD;
        }
    }

    /// <summary>
    /// Maps each of the four handled rarities to a fixed opaque RGB colour; any other enum value
    /// yields opaque black.
    /// </summary>
    public Color32 GetRarityColor(Def.RARITY rarity)
    {
        switch (rarity)
        {
            case Def.RARITY.common:
                return new Color32(191, 174, 174, 255);
                
            case Def.RARITY.uncommon:
                return new Color32(238, 238, 238, 255);
                
            case Def.RARITY.rare:
                return new Color32(242, 183, 82, 255);
                
            case Def.RARITY.unique:
                return new Color32(255, 77, 6, 255);
                
            default:
                return new Color32(0, 0, 0, 255);
        }
    }

    /// <summary>
    /// Builds the atlas sprite name from the enum member's name, so RARITY.rare gives
    /// text_image_rare; renaming an enum member changes the sprite it looks up.
    /// </summary>
    public string GetRaritySpriteName(Def.RARITY rarity)
    {
        return string.Format("text_image_{0}", rarity.ToString());
    }

    /// <summary>
    /// Same pattern with a rare_ prefix, so RARITY.unique gives rare_unique.
    /// </summary>
    public string GetCardRaritySpriteName(Def.RARITY rarity)
    {
        return string.Format("rare_{0}", rarity.ToString());
    }

    /// <summary>
    /// Parses a class code with exact, case-sensitive matching; any unlisted code, such as a
    /// lowercase n or a null string, falls back to CLASSIFY.N.
    /// </summary>
    public Def.CLASSIFY GetStringToClassify(string c)
    {
        switch (c)
        {
            case "N":
                return Def.CLASSIFY.N;
                
            case "B":
                return Def.CLASSIFY.B;
                
            case "R":
                return Def.CLASSIFY.R;
                
            case "S":
                return Def.CLASSIFY.S;
                
            case "M":
                return Def.CLASSIFY.M;
                
            case "U":
                return Def.CLASSIFY.U;
                
            case "E":
                return Def.CLASSIFY.E;
                
            case "RD":
                return Def.CLASSIFY.RD;
                
            default:
                return Def.CLASSIFY.N;
        }
    }

    /// <summary>
    /// Turns a short item code into its item id; any code outside the eight listed, including coin,
    /// cash and the others ConvertStringToIconID knows, gives _ITEM_NONE.
    /// </summary>
    public Def.ITEM_ID ConvertStringToItemID(string str)
    {
        switch (str)
        {
            case "hpo":
                return Def.ITEM_ID._HEALTH_POTION;
                
            case "phpo":
                return Def.ITEM_ID._P_HEALTH_POTION;
                
            case "epo":
                return Def.ITEM_ID._ENERGY_POTION;

            case "wppo":
                return Def.ITEM_ID._WATCH_POTION;
                
            case "rpo":
                return Def.ITEM_ID._REVIVE_POTION;
                
            case "lpo":
                return Def.ITEM_ID._FORTUNE_POTION;
                
            case "gti":
                return Def.ITEM_ID._GACHA_TICKET;
                
            case "rti":
                return Def.ITEM_ID._RECONTRACT_TICKET;
                
            default:
                return Def.ITEM_ID._ITEM_NONE;
        }
    }

    /// <summary>
    /// Picks the icon for an item or currency code. The codes mepo, sepo and depo all share the
    /// today-energy icon, and an unknown code shows the help icon rather than failing.
    /// </summary>
    public Def.ITEM_ICON_FILE_NAME ConvertStringToIconID(string str)
    {
        switch (str)
        {
            case "hpo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_health_potion;
                
            case "phpo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_party_health_potion;
                
            case "epo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_energy_potion;
                
            case "mepo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_today_energy_potion;
                
            case "sepo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_today_energy_potion;
                
            case "wppo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_watch_point_potion;
                
            case "rpo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_revive_potion;
                
            case "lpo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_lucky_potion;
                
            case "gti":
                return Def.ITEM_ICON_FILE_NAME.icon_item_gacha_ticket;
                
            case "rti":
                return Def.ITEM_ICON_FILE_NAME.icon_item_recontract_ticket;
                
            case "coin":
                return Def.ITEM_ICON_FILE_NAME.icon_coin;
                
            case "cash":
                return Def.ITEM_ICON_FILE_NAME.icon_Cash;
                
            case "depo":
                return Def.ITEM_ICON_FILE_NAME.icon_item_today_energy_potion;
                
            case "fp":
                return Def.ITEM_ICON_FILE_NAME.icon_friend_point;
                
            case "kit":
                return Def.ITEM_ICON_FILE_NAME.icon_item_newbie_pack;
                
            default:
                return Def.ITEM_ICON_FILE_NAME.icon_menu_help;
        }
    }

    /// <summary>
    /// Looks the key up in the item-name locale table; when the result is the empty string it only
    /// writes a debug log and still returns that empty string, so callers show blank text instead
    /// of getting an error.
    /// </summary>
    public string GetItemLocale(string itm_str)
    {
        string item_s = App.db.GetLocale(LOCALE_DB.LT.ITEM_NAME_LOCALE, itm_str);

        if (item_s.Equals(string.Empty))
        {
            DebugEmptyLogger.Log(itm_str + " 에 해당하는 로케일이 없습니다.");
        }

        return item_s;
    }

    /// <summary>
    /// Scans item keys 1 through 11 and, for each key present in the dictionary, updates the
    /// optional count and name labels and the sprite. When several keys are present the widgets are
    /// rewritten each time, so the highest matching index wins.
    /// </summary>
    public void InvalidateItemIcon(Dictionary<string, object> item, UISprite sprite, UILabel cnt = null, UILabel name = null, bool thumnail_image = false)
    {
        for (int idx = 1; idx < 12; ++idx)
        {
            // The same index is later cast to ITEM_ICON_FILE_NAME, so the first eleven members of
            // ITEM_KEYS and ITEM_ICON_FILE_NAME must stay in matching positions.
            string s = ((Def.ITEM_KEYS)idx).ToString();

            if (item.ContainsKey(s))
            {
                if (cnt != null)
                {
                    // Unboxing with (int) needs the stored value to be a boxed int; a boxed long
                    // or other type here throws InvalidCastException.
                    int i = (int)item[s];
                    cnt.SetText("x" + i);
                }

                if (name != null)
                {
                    string item_name = App.fn.GetItemLocale(s);
                    name.SetText(item_name);
                }

                Def.ITEM_ICON_FILE_NAME file_name = (Def.ITEM_ICON_FILE_NAME)idx;

                // Without the thumbnail flag the icon comes from the ui_2 atlas by enum name; with
                // it, the item key string itself selects the thumbnail.
                if (!thumnail_image)
                {
                    AppTools.ChangeUISpriteAtlas(sprite, "Gstar/UI/ui_2", file_name.ToString());
                }
                else
                {
					AppTools.ChangeUIThumnail(sprite, s);
                }
            }
        }
    }

    /// <summary>
    /// Two-step lookup: the card's CARD_BIRTH row gives a name id, which is then resolved in the
    /// card-name locale table.
    /// </summary>
    public string GetCardName(int card_id)
    {
        int nameID = (int)App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, card_id);
        return App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, nameID);
    }

    public string GetRarityLocale(Def.RARITY rarity)
    {
        // RARITY_TABLE is indexed by the rarity's integer value, so it needs an entry for every
        // rarity passed in; the stored number is treated as a UI_LOCALE member.
        int locale_id = Def.RARITY_TABLE[(int)rarity];
        return App.db.GetLocale((LOCALE_DB.UI_LOCALE)locale_id);
    }

    /// <summary>
    /// Decodes one card record from a flat list in which position fixes each field: 25 values, read
    /// from index 0 to 24 in the order the locals appear.
    /// </summary>
    public Card GetCard(List<object> cl)
    {
        // loop is the shared read cursor. C# evaluates array initialisers and constructor
        // arguments left to right, so each loop++ takes the next slot in order. Inserting or
        // removing a read shifts every later field.
        int loop = 0;
        int carduid = cl.Get<int>(loop++);
        int uid = cl.Get<int>(loop++);
        int id = cl.Get<int>(loop++);
        int level = cl.Get<int>(loop++);
        int ap = cl.Get<int>(loop++);
        int hp = cl.Get<int>(loop++);
        // Indices 6 to 8 are the genes and 9 to 12 the target enemies.
        int[] genes = { cl.Get<int>(loop++), cl.Get<int>(loop++), cl.Get<int>(loop++) };
        int[] target_enemys = { (int)cl.Get<int>(loop++), (int)cl.Get<int>(loop++), (int)cl.Get<int>(loop++), (int)cl.Get<int>(loop++) };
        // The boost takes indices 13 and 14, and the three item slots take the pairs 15-16, 17-18
        // and 19-20.
        Card.CardItem boost = new Card.CardItem((int)cl.Get<int>(loop++),(int)cl.Get<int>(loop++));
        Card.CardItem[] items = {
        new Card.CardItem((int)cl.Get<int>(loop++), (int)cl.Get<int>(loop++)),
        new Card.CardItem((int)cl.Get<int>(loop++), (int)cl.Get<int>(loop++)),
        new Card.CardItem((int)cl.Get<int>(loop++), (int)cl.Get<int>(loop++))
        };
        // Index 21 is the state and index 22 an unsigned epoch time read as UInt32; power and
        // locked close the record at 23 and 24.
        int state = (int)cl.Get<int>(loop++);
        UInt32 epoch_time = (UInt32)cl.Get<UInt32>(loop++);
        int power = (int)cl.Get<int>(loop++);
        int locked = (int)cl.Get<int>(loop++);

        // hp is widened to long for the constructor, and state and power are cast to their enums
        // without range checks, so unknown numbers pass through as unnamed enum values.
        return new Card(
            carduid,
            uid,
            id,
            level,
            ap,
            (long)hp, 
            genes,
            target_enemys,
            (Def.CARD_STATE)state,
            (Def.POWER)power, 
            items, boost, locked, epoch_time);
    }

    /// <summary>
    /// Returns a quarter of the win value rounded with Mathf.RoundToInt, which sends exact halves
    /// to the even neighbour: 100 gives 25, 10 gives 2.5 and so 2, 14 gives 3.5 and so 4.
    /// </summary>
    public int GetLost(int win_val)
    {
        return Mathf.RoundToInt(win_val * 0.25f);
    }

    /// <summary>
    /// Maps a dungeon step code to its step type. n and r both become an ordinary BATTLE here,
    /// while ConvertStringToBattleType keeps them apart as NORMAL and RARE. RB is the only
    /// two-letter code, and anything unknown becomes NOTHING.
    /// </summary>
    public DUNGEON.DUNGEON_STEP_TYPE ConvertStringToStepType(string str)
    {
        switch (str)
        {
            case "v":
                return DUNGEON.DUNGEON_STEP_TYPE.REVENGE;
                
            case "n":
            case "r":
                return DUNGEON.DUNGEON_STEP_TYPE.BATTLE;
                
            case "b":
                return DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE;
                
            case "f":
                return DUNGEON.DUNGEON_STEP_TYPE.FRIEND;
                
            case "l":
                return DUNGEON.DUNGEON_STEP_TYPE.LOOTING;
                
            case "d":
                return DUNGEON.DUNGEON_STEP_TYPE.DISCOVER;
                
            case "RB":
                return DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE;
                
            default:
                return DUNGEON.DUNGEON_STEP_TYPE.NOTHING;
        }
    }

    /// <summary>
    /// Only battle codes are recognised: b and RB map to BOSS and RAID, and step codes such as v, f
    /// or l give NONE.
    /// </summary>
    public Def.BATTLE_TYPE ConvertStringToBattleType(string str)
    {
        switch (str)
        {
            case "n":
                return Def.BATTLE_TYPE.NORMAL;
                
            case "r":
                return Def.BATTLE_TYPE.RARE;
                
            case "b":
                return Def.BATTLE_TYPE.BOSS;

            case "RB":
                return Def.BATTLE_TYPE.RAID;

            default:
                return Def.BATTLE_TYPE.NONE;
        }
    }

    /// <summary>
    /// Flattens any data table into (numeric key, row) pairs sorted by key value. Keys must parse
    /// as Int32 or Convert.ToInt32 throws FormatException; rows that are not List&lt;object&gt; are
    /// stored as null values.
    /// </summary>
    public List<Pair<int, List<object>>> GetSortTable(DATA_DB.DT dt)
    {
        List<Pair<int, List<object>>> list = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(dt);

        foreach (KeyValuePair<string, object> elem in table)
        {
            list.Add(new Pair<int, List<object>>(Convert.ToInt32(elem.Key), elem.Value as List<object>));
        }

        // Sorting on the parsed int rather than the string key puts 10 after 9, so keys 2, 10 and
        // 1 come out as 1, 2, 10.
        list.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
        {
            return x.k - y.k;
        });

        return list;
    }

    /// <summary>
    /// Same conversion as GetSortTable, fixed to the ARENA_RANK_REWARD table.
    /// </summary>
    public List<Pair<int, List<object>>> GetArenaRankRewardTable()
    {
        List<Pair<int, List<object>>> list = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.ARENA_RANK_REWARD);

        foreach (KeyValuePair<string, object> elem in table)
        {
            list.Add(new Pair<int, List<object>>(Convert.ToInt32(elem.Key), elem.Value as List<object>));
        }

        list.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
        {
            return x.k - y.k;
        });

        return list;
    }

    /// <summary>
    /// Same conversion, fixed to the ARENA_CLASS_REWARD table.
    /// </summary>
    public List<Pair<int, List<object>>> GetArenaClassRewardTable()
    {
        List<Pair<int, List<object>>> list = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.ARENA_CLASS_REWARD);

        foreach (KeyValuePair<string, object> elem in table)
        {
            list.Add(new Pair<int, List<object>>(Convert.ToInt32(elem.Key), elem.Value as List<object>));
        }

        list.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
        {
            return x.k - y.k;
        });

        return list;
    }

    /// <summary>
    /// Same conversion, reading the RAID_DAMAGE_REWARD table.
    /// </summary>
    public List<Pair<int, List<object>>> GetRaidTryRewardTable()
    {
        List<Pair<int, List<object>>> list = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.RAID_DAMAGE_REWARD);

        foreach (KeyValuePair<string, object> elem in table)
        {
            list.Add(new Pair<int, List<object>>(Convert.ToInt32(elem.Key), elem.Value as List<object>));
        }

        list.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
        {
            return x.k - y.k;
        });

        return list;
    }

    /// <summary>
    /// Same conversion, reading the RAID_RANK_REWARD table.
    /// </summary>
    public List<Pair<int, List<object>>> GetRaidDamageRewardTable()
    {
        List<Pair<int, List<object>>> list = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.RAID_RANK_REWARD);

        foreach (KeyValuePair<string, object> elem in table)
        {
            list.Add(new Pair<int, List<object>>(Convert.ToInt32(elem.Key), elem.Value as List<object>));
        }

        list.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
        {
            return x.k - y.k;
        });

        return list;
    }

    /// <summary>
    /// Same conversion, reading the RAID_SEASONRANK_REWARD table.
    /// </summary>
    public List<Pair<int, List<object>>> GetRaidSeasonRewardTable()
    {
        List<Pair<int, List<object>>> list = new List<Pair<int, List<object>>>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.RAID_SEASONRANK_REWARD);

        foreach (KeyValuePair<string, object> elem in table)
        {
            list.Add(new Pair<int, List<object>>(Convert.ToInt32(elem.Key), elem.Value as List<object>));
        }

        list.Sort(delegate (Pair<int, List<object>> x, Pair<int, List<object>> y)
        {
            return x.k - y.k;
        });

        return list;
    }

    /// <summary>
    /// Chooses the gacha movie. A friend-point draw always plays the normal movie and never reads
    /// card, so card may be null only in that case. Other draws play the alpha premium movie for
    /// rank 5, or for rank 4 when rare or unique, and the plain premium movie otherwise; a rank 4
    /// common card, for example, gets premium_gacha.
    /// </summary>
    public Def.MOVIE GetGachaAniFname(string boost_id, Card card)
    {
        if (boost_id == "fp")
        {
            return Def.MOVIE.normal_gacha;
        }
        else
        {
            if ((card.rank == 4 && (card.rarity == Def.RARITY.rare || card.rarity == Def.RARITY.unique)) || (card.rank == 5))
            {
                return Def.MOVIE.premium_gacha_alpha;
            }
        }

        return Def.MOVIE.premium_gacha;
    }

    /// <summary>
    /// Draw count for an event gacha type: 0 is a single draw, 1 an eight-draw, and any other type
    /// returns -1.
    /// </summary>
    public int GetEventGachaCnt(int type)
    {
        if (type == 0)
        {
            return 1;
        }
        else if (type == 1)
        {
            return 8;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Returns the localised label for a card-list sort option; any option without a case returns
    /// the empty string and makes no locale lookup.
    /// </summary>
    public string GetSortOptLocale(Def.OWN_CARD_LIST_SORT_OPT opt)
    {
        switch (opt)
        {
            case Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_OWNED_DATE);

            case Def.OWN_CARD_LIST_SORT_OPT.RANK_ASCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_RANK_ASCENDING);

            case Def.OWN_CARD_LIST_SORT_OPT.RANK_DESCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_RANK_DESCENDING);

            case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_ASCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_LEVEL_ASCENDING);

            case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_DESCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_LEVEL_DESCENDING);

            case Def.OWN_CARD_LIST_SORT_OPT.COST_DESCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_COST_DESCENDING);

            case Def.OWN_CARD_LIST_SORT_OPT.COST_ASCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_COST_ASCENDING);

            case Def.OWN_CARD_LIST_SORT_OPT.OUTER:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.OUTER_SORT);
                
            case Def.OWN_CARD_LIST_SORT_OPT.HEAVEN:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.HEAVEN_SORT);
                
            case Def.OWN_CARD_LIST_SORT_OPT.DEVILDOM:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEVILDOM_SORT);
                
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Same mapping for title-list sort options, with the empty string for any option not listed.
    /// </summary>
    public string GetSortTitleOptLocale(Def.OWN_TITLE_LIST_SORT_OPT opt)
    {
        switch (opt)
        {
            case Def.OWN_TITLE_LIST_SORT_OPT.ID_ASCENDING:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_ID);
                
            case Def.OWN_TITLE_LIST_SORT_OPT.POSSESSION:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_OWN);

            case Def.OWN_TITLE_LIST_SORT_OPT.EPIC:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_EPIC);

            case Def.OWN_TITLE_LIST_SORT_OPT.RARE:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_RARE);

            case Def.OWN_TITLE_LIST_SORT_OPT.UNCOMMON:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_UNCOMMON);

            case Def.OWN_TITLE_LIST_SORT_OPT.COMMON:
                return App.db.GetLocale(LOCALE_DB.UI_LOCALE.ORDER_TITLE_COMMON);
                
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Builds one entry for each mini album in which the player owns at least one card, sorted by
    /// album id. Each album's terms_id list gives its card ids, which are intersected with the
    /// owned set to find the matchers.
    /// </summary>
    public List<MiniAlbumInfo> GetMiniAlbumInfos(HashSet<int> owned_card_ids, List<int> rewarded_album_ids)
    {
        List<MiniAlbumInfo> info_list = new List<MiniAlbumInfo>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.MINI_ALBUM);

        foreach (KeyValuePair<string, object> pair in table)
        {
            List<object> data = pair.Value as List<object>;
            // ConvertAll unboxes every element with (int), so the terms list must hold boxed ints.
            List<int> all_card_ids = data.Get<List<object>>(DATA_DB.MINI_ALBUM.terms_id).ConvertAll((l) => (int)l);

            // Both lists are sorted ascending so that SequenceEqual below can compare them element
            // by element.
            all_card_ids.Sort((x, y) => x - y);

            // Intersect returns distinct ids in the order of owned_card_ids, whose hash-set order
            // is arbitrary; hence the sort that follows.
            List<int> matchers = owned_card_ids.Intersect(all_card_ids).ToList();

            matchers.Sort((x, y) => x - y);

            // Albums with no owned card are left out of the result entirely.
            if (matchers.Count == 0)
            {
                continue;
            }

            int album_id = Convert.ToInt32(pair.Key);
            // Complete means the sorted matchers equal the album's full list. Album cards 3, 7, 9
            // with 3 and 7 owned give matchers 3, 7 and an incomplete album; owning 3, 7, 9 and 12
            // gives matchers 3, 7, 9 and a complete one. Because Intersect drops repeats, a
            // repeated id in terms_id keeps the lists unequal.
            bool is_complete = all_card_ids.SequenceEqual(matchers);
            // A reward is pending only when the album is complete and its id is not yet in
            // rewarded_album_ids.
            bool has_reward = is_complete && !rewarded_album_ids.Contains(album_id);

            info_list.Add(new MiniAlbumInfo()
            {
                album_id = album_id,
                is_complete = is_complete,
                album_card_ids = all_card_ids,
                matchers = matchers,
                has_reward = has_reward
            });
        }

        // Final order is by album id ascending, whatever order the table was enumerated in.
        info_list.Sort((x, y) => x.album_id - y.album_id);

        return info_list;
    }

    /// <summary>
    /// Scans the whole ALBUM_STORY table for rows whose album_id column equals the argument and
    /// returns their story ids ascending; an album with no stories gives an empty list.
    /// </summary>
    public List<int> GetAlbumStoryIds(int album_id)
    {
        List<int> ids = new List<int>();

        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.ALBUM_STORY);
        foreach (KeyValuePair<string, object> entry in table)
        {
            int story_id = Convert.ToInt32(entry.Key);
            List<object> data = entry.Value as List<object>;

            if (album_id == data.Get<int>(DATA_DB.ALBUM_STORY.album_id))
            {
                ids.Add(story_id);
            }
        }

        ids.Sort((x, y) => x - y);

        return ids;
    }

    /// <summary>
    /// Lists every CARD_BIRTH card except classes B and R, marking which ones the player holds,
    /// then orders them through GetSortedCardList.
    /// </summary>
    public List<CardListInfo> GetAllCardListInfo()
    {
        List<CardListInfo> info_list = new List<CardListInfo>();
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.CARD_BIRTH);

        foreach (KeyValuePair<string, object> pair in table)
        {
            int card_id = Convert.ToInt32(pair.Key);
            int rarity = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.rarity, card_id);
            string clasfy = App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id);
            int take_key = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, card_id);
            string name = App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, take_key);
            int card_rank = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_rank, card_id);

            // The class string is compared with the enum member names, so this relies on
            // CLASSIFY.B and CLASSIFY.R printing as B and R, the same codes GetStringToClassify
            // reads.
            if (clasfy == Def.CLASSIFY.B.ToString() || clasfy == Def.CLASSIFY.R.ToString())
            {
                continue;
            }

            // Obtained status is whether the card id is in App.my.collections.
            bool is_obtained = App.my.collections.Contains(card_id);
            info_list.Add(new CardListInfo()
            {
                card_id = card_id,
                rarity = rarity,
                is_obtained = is_obtained,
                card_name = name,
                card_rank = card_rank
            });
        }

        // GetSortedCardList sorts info_list in place and returns it, so both variables refer to
        // the same list.
        List<CardListInfo> sorted_info_list = GetSortedCardList(info_list);
        return sorted_info_list;
    }

    /// <summary>
    /// Sorts the given list in place and returns that same list: first a full sort by card name
    /// with string.CompareTo, then a bubble sort by rank ascending.
    /// </summary>
    public List<CardListInfo> GetSortedCardList(List<CardListInfo> c_infos)
    {
        c_infos.Sort(
            (x, y) => x.card_name.CompareTo(y.card_name)
            );

        // The bubble pass swaps only when the earlier rank is strictly greater, so cards of equal
        // rank keep their name order. A(3), B(2), C(1) after the name sort become C(1), B(2),
        // A(3); A(2), B(1), C(2) become B(1), A(2), C(2).
        for (int i = c_infos.Count; i >= 1; --i)
        {
            for (int j = 1; j < i; ++j)
            {
                if (c_infos[j - 1].card_rank > c_infos[j].card_rank)
				{
					c_infos.Swap(j - 1, j);
                }
            }
        }

        return c_infos;
    }

    /// <summary>
    /// RARITY.rare, for example, gives text_image_mini_rare.
    /// </summary>
    public string GetRarityMiniSpriteName(Def.RARITY rarity)
    {
        return "text_image_mini_" + rarity.ToString();
    }

    /// <summary>
    /// Combines the lowercased power name with the tier letter from GetIconRank(int); rank 4 yields
    /// a name ending in _g, rank 6 or more one ending in _u.
    /// </summary>
    public string GetPowerSpriteName(Def.POWER power, int rank)
    {
		string r = GetIconRank(rank);
        return "text_image_rank_" + power.ToString().ToLower() + "_" + r;
    }

    /// <summary>
    /// Party ranks map directly to lowercased names, so PARTY_RANK.SS gives text_image_rank_ss.
    /// </summary>
    public string GetPowerSpriteName(Def.PARTY_RANK rank)
    {
        return "text_image_rank_" + rank.ToString().ToLower();
    }

    /// <summary>
    /// Produces the same names as the PARTY_RANK overload when given a party rank's text in either
    /// case.
    /// </summary>
    public string GetPowerSpriteName(string rank)
    {
        //! "ss" 등이 대문자로 들어가있는 곳이 있어서 고침
        return "text_image_rank_" + rank.ToLower();
    }

    /// <summary>
    /// Fixed opaque green, used by ApplyStatusColor to mark boosted stats.
    /// </summary>
    public Color32 GetGoodColor()
    {
        return new Color32(0, 228, 99, 255);
    }

    /// <summary>
    /// Colours the AP, DP or HP label green for each stat that card option opt_id targets, covering
    /// both flat and percentage benefits. Labels it does not touch keep their current colour, so a
    /// reused label is not reset here, and other benefit types are ignored.
    /// </summary>
    public void ApplyStatusColor(int opt_id, ref UILabel lbl_ap, ref UILabel lbl_dp, ref UILabel lbl_hp)
    {
        Color color = (Color)App.fn.GetGoodColor();

        // target_status holds boxed ints; each is unboxed and then cast to _BENEFIT_TYPE.
        List<Def._BENEFIT_TYPE> benefits = App.db.Get<List<object>>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_status, opt_id).ConvertAll((o) => (Def._BENEFIT_TYPE)(int)o);

        foreach (Def._BENEFIT_TYPE benefit in benefits)
        {
            DebugEmptyLogger.Log("opt_id:" + opt_id);
            DebugEmptyLogger.Log("benefit:" + benefit);

            switch (benefit)
            {
				case Def._BENEFIT_TYPE.AP:
                case Def._BENEFIT_TYPE.AP_PER:
                    lbl_ap.color = color;
                    break;
                    
				case Def._BENEFIT_TYPE.DP:
                case Def._BENEFIT_TYPE.DP_PER:
                    lbl_dp.color = color;
                    break;
                    
				case Def._BENEFIT_TYPE.HP:
                case Def._BENEFIT_TYPE.HP_PER:
                    lbl_hp.color = color;
                    break;
            }
        }
    }

    /// <summary>
    /// Maps a card rank to an icon tier letter by upper bounds: ranks up to 2, including 0 and
    /// negatives, give b; 3 gives s; 4 and 5 give g; 6 or more give u.
    /// </summary>
    public string GetIconRank(int rank)
    {
        //! card_rank에 대한 아이콘 rank
        if (rank <= 2)
            return "b";
        
        if (rank <= 3)
            return "s";

        if (rank <= 5)
            return "g";

        return "u";
    }

    /// <summary>
    /// Tier letters for party ranks: X and XD give x, S through SSS give u, A gives g, B gives s, C
    /// and D give b. A value with no case returns the empty string set at the start.
    /// </summary>
    public string GetIconRank(Def.PARTY_RANK pr)
    {
        //! party_rank에 대한 아이콘 rank
        string rs = string.Empty;

        switch (pr)
        {
            case Def.PARTY_RANK.XD:
            case Def.PARTY_RANK.X:
                rs = "x";
                break;

            case Def.PARTY_RANK.SSS:
            case Def.PARTY_RANK.SS:
            case Def.PARTY_RANK.S:
                rs = "u";
                break;
                
            case Def.PARTY_RANK.A:
                rs = "g";
                break;
                
            case Def.PARTY_RANK.B:
                rs = "s";
                break;
                
            case Def.PARTY_RANK.C:
            case Def.PARTY_RANK.D:
                rs = "b";
                break;
        }

        return rs;
    }

    /// <summary>
    /// Picks the day text: 0 shows the today message, more than 30 the month message, and any other
    /// value, including 1 to 30 and negatives, is formatted into the days-ago template. 31 already
    /// counts as a month.
    /// </summary>
    public string GetDaysAgoMsg(int days)
    {
        if (days == 0)
        {
            return App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_TODAY);
        }

        if (days > 30)
        {
            return App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_AMONTH);
        }

        return string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DAYS_XAGO), days);
    }

    /// <summary>
    /// Chooses one sound id at random from the situation's list and plays its named sound.
    /// UnityEngine.Random.Range with int bounds excludes the upper bound, so every index from 0 to
    /// Count-1 is equally likely.
    /// </summary>
    public void PlaySoundSituation(Def.SOUND_SITUATION situation, bool is_ignore_clear = false)
    {
        List<object> sound_ids = App.db.Get<List<object>>(DATA_DB.DT.SOUND_SITUATION, DATA_DB.SOUND_SITUATION.sound_ids, (int)situation);
        int idx = UnityEngine.Random.Range(0, sound_ids.Count);
        int id = (int)sound_ids[idx];
        string sound_name = App.db.Get<string>(DATA_DB.DT.SOUND_TABLE, DATA_DB.SOUND_TABLE.sound_name, id);

        // The flag only changes the channel argument passed to PlayChannel: -1 when set, 0
        // otherwise.
        if (is_ignore_clear)
        {
            App.sound.PlayChannel(sound_name, -1);
        }
        else
        {
            App.sound.PlayChannel(sound_name, 0);
        }
    }

    /// <summary>
    /// Event dungeon ids sit at 100000 plus the main event id times 100, so event 3 gives 100300.
    /// GetBgDungeonID treats every id from 100000 upward as an event.
    /// </summary>
    public int GetEventDungeonID()
    {
        return 100000 + (App.em.Get_MainEvent_id() * 100);
    }

    /// <summary>
    /// Friend slots equal the level up to a cap of 30: level 12 allows 12, level 45 allows 30.
    /// </summary>
    public int GetMaxFriendCnt(int _lvl)
    {
        return Math.Min(_lvl, 30);
    }

    /// <summary>
    /// Collects card uids to leave out of a selection, adding one group for each flag that is set.
    /// Deck slots are added as they are, skipping empty slots stored as 0; later groups add only
    /// uids not already present, checked with a linear Any scan.
    /// </summary>
    public List<int> GetExceptUid(bool member, bool wishlist, bool locked, bool upgrade, bool party_edit)
    {
        List<int> except_uids = new List<int>();

        if (member)
        {
            //멤버
            except_uids.AddRange(App.my.deck_info.in_my_deck.ToList().FindAll((m) => m != 0));
        }

        if (locked)
        {
            //잠금
            List<int> loveds = App.my.cardlist.FindAll((c) => c.locked == 1).Select((c) => c.carduid).ToList();

            foreach (int uid in loveds)
            {
                if (!except_uids.Any((uid_) => uid_ == uid))
                {
                    except_uids.Add(uid);
                }
            }
        }

        if (upgrade)
        {
            //업그레이드
            List<int> upgradable = App.my.cardlist.FindAll((c) => ExceptUpgradeFromControlFlag(c) || c.rarity == Def.RARITY.unique || c.classfiy != 0).Select((c) => c.carduid).ToList();

            foreach (int uid in upgradable)
            {
                if (!except_uids.Any((uid_) => uid_ == uid))
                {
                    except_uids.Add(uid);
                }
            }
        }

        if (party_edit)
        {
            // Party editing leaves out cards whose class value is 2, 4, 5 or 6.
            List<int> party_edit_uids = App.my.cardlist.FindAll((c) => c.classfiy == 2 || c.classfiy == 4 || c.classfiy == 5 || c.classfiy == 6).Select((c) => c.carduid).ToList();

            foreach (int uid in party_edit_uids)
            {
                if (!except_uids.Any((uid_) => uid_ == uid))
                {
                    except_uids.Add(uid);
                }
            }
        }

        return except_uids;
    }

    /// <summary>
    /// Excludes rare cards of one rank chosen by the sixstarupgrade flag: with the flag at 0, rare
    /// rank 5 cards; with any other value, rare rank 6 cards. Rare cards of other ranks and all
    /// non-rare cards pass.
    /// </summary>
    bool ExceptUpgradeFromControlFlag(Card c)
    {
        if (App.sv.control_flag.sixstarupgrade == 0)
        {
            return c.rank == 5 && c.rarity == Def.RARITY.rare;
        }

        return c.rank == 6 && c.rarity == Def.RARITY.rare;
    }

    /// <summary>
    /// Builds the atlas path from the background id chosen by GetBgDungeonID; dungeon 2500, for
    /// example, maps to Gstar/bg/bg_dungeon_1000.
    /// </summary>
    public string GetBgDungeonAtlasName(int dungeon_id)
    {
        return "Gstar/bg/bg_dungeon_" + GetBgDungeonID(dungeon_id);
    }

    /// <summary>
    /// Maps a dungeon id range to a background id: ids below 1000 and from 20000 to 29999 keep
    /// their own id, 1000-9999 share 1000, 10000-19999 share 10000, 30000-99999 share 30000, and
    /// 100000 and above ask the event manager. Each upper bound is exclusive, so 10000 maps to
    /// 10000 and 30000 to 30000.
    /// </summary>
    int GetBgDungeonID(int dungeon_id)
    {
        if (dungeon_id < 1000)
        {
            return dungeon_id;//! stage
        }
        else if(dungeon_id < 10000)
        {
            return 1000;//! 야전 - local atlas
        }
        else if(dungeon_id < 20000)
        {
            return 10000;//! hell - local atlas
        }
        else if(dungeon_id < 30000)
        {
            return dungeon_id;//! battle_war
        }
        else if (dungeon_id < 100000)
        {
            return 30000;//! 현재 일반 스테이지 수는 서버에서 30 미만으로 들어옴 - 그외는 스테이지로 판단
        }
        else
        {
            return App.em.GetEventDungeonBG_ID();//! event_main
        }
    }

    /// <summary>
    /// Pops the top modal dialog first, then shows the cash shop panel through the scene manager's
    /// Hover call.
    /// </summary>
    public void CashCharge()
    {
        App.mdm.Pop();
        App.sm.Hover("pnl_cash_shop");
    }

    /// <summary>
    /// Opens a confirm dialog with the message and moves it to local z -165, with x and y at 0.
    /// </summary>
    public void ConfirmForPnlCash(string msg)
    {
        DlgConfirm dlg = App.mdm.Confirm(msg);
        dlg.transform.localPosition = new Vector3(0, 0, -165f);
    }

    /// <summary>
    /// 가급적이면 콜하지 말것.
    /// </summary>
    public void GcLoop()
    {
        // Forces a full garbage collection eight times in a row; each GC.Collect call blocks the
        // calling thread until that collection finishes.
        for (int i = 0; i < 8; ++i)
        {
            GC.Collect();
        }
    }

    /// <summary>
    /// Shows a rank number by keeping one child group and destroying the others: ranks 1-3 keep
    /// their own group, 4-9 keep grp_rank_n with one digit sprite, 10-99 keep grp_rank_nn with two,
    /// and 100-999 keep grp_rank_nnn with three. Ranks of 1000 or more remove only grp_rank_nnnn
    /// and set no digits.
    /// </summary>
    public void SetRankNum(GameObject base_go, int rank)
    {
        //base 객체, 짧은 이름 위해서 현환
        GameObject m_base = base_go;
        GameObject m_rank_1 = m_base.GetGobj("grp_rank_1");
        GameObject m_rank_2 = m_base.GetGobj("grp_rank_2");
        GameObject m_rank_3 = m_base.GetGobj("grp_rank_3");

        GameObject m_rank_n = m_base.GetGobj("grp_rank_n");
        GameObject m_rank_nn = m_base.GetGobj("grp_rank_nn");
        GameObject m_rank_nnn = m_base.GetGobj("grp_rank_nnn");
        GameObject m_rank_nnnn = m_base.GetGobj("grp_rank_nnnn");




        // grp_rank_nnnn is removed for every rank, before a branch is chosen.
        if (m_rank_nnnn != null)
            UnityEngine.Object.Destroy(m_rank_nnnn);

        // Object.Destroy takes effect at the end of the frame, so the references found above stay
        // usable within this call.
        if (rank == 1)
        {

            if (m_rank_2 != null)
                UnityEngine.Object.Destroy(m_rank_2);
            if (m_rank_3 != null)
                UnityEngine.Object.Destroy(m_rank_3);

            if (m_rank_n != null)
                UnityEngine.Object.Destroy(m_rank_n);
            if (m_rank_nn != null)
                UnityEngine.Object.Destroy(m_rank_nn);
            if (m_rank_nnn != null)
                UnityEngine.Object.Destroy(m_rank_nnn);

        }
        else if (rank == 2)
        {
            if (m_rank_1 != null)
                UnityEngine.Object.Destroy(m_rank_1);
            if (m_rank_3 != null)
                UnityEngine.Object.Destroy(m_rank_3);

            if (m_rank_n != null)
                UnityEngine.Object.Destroy(m_rank_n);
            if (m_rank_nn != null)
                UnityEngine.Object.Destroy(m_rank_nn);
            if (m_rank_nnn != null)
                UnityEngine.Object.Destroy(m_rank_nnn);
        }
        else if (rank == 3)
        {
            if (m_rank_1 != null)
                UnityEngine.Object.Destroy(m_rank_1);
            if (m_rank_2 != null)
                UnityEngine.Object.Destroy(m_rank_2);

            if (m_rank_n != null)
                UnityEngine.Object.Destroy(m_rank_n);
            if (m_rank_nn != null)
                UnityEngine.Object.Destroy(m_rank_nn);
            if (m_rank_nnn != null)
                UnityEngine.Object.Destroy(m_rank_nnn);
        }
        else if (rank < 10)
        {
            if (m_rank_1 != null)
                UnityEngine.Object.Destroy(m_rank_1);
            if (m_rank_2 != null)
                UnityEngine.Object.Destroy(m_rank_2);
            if (m_rank_3 != null)
                UnityEngine.Object.Destroy(m_rank_3);

            if (m_rank_nn != null)
                UnityEngine.Object.Destroy(m_rank_nn);
            if (m_rank_nnn != null)
                UnityEngine.Object.Destroy(m_rank_nnn);
            //그려질 이미지 분리해주기
            UISprite dspr_white_number_n = m_rank_n.FGetComp<UISprite>("dspr_white_number_n");
            // Ranks 4-9 set the single digit sprite, so rank 7 gives white_number_7; rank 0 also
            // lands in this branch and shows white_number_0.
            dspr_white_number_n.spriteName = string.Format("white_number_{0}", rank);

        }
        else if (rank < 100)
        {
            if (m_rank_1 != null)
                UnityEngine.Object.Destroy(m_rank_1);
            if (m_rank_2 != null)
                UnityEngine.Object.Destroy(m_rank_2);
            if (m_rank_3 != null)
                UnityEngine.Object.Destroy(m_rank_3);
            if (m_rank_n != null)
                UnityEngine.Object.Destroy(m_rank_n);

            if (m_rank_nnn != null)
                UnityEngine.Object.Destroy(m_rank_nnn);
            //그려질 이미지 분리해주기
            UISlicedSprite dspr_white_number_nn_1 = m_rank_nn.FGetComp<UISlicedSprite>("dspr_white_number_nn_1");
            UISprite dspr_white_number_nn_2 = m_rank_nn.FGetComp<UISprite>("dspr_white_number_nn_2");


            // Tens and units digits: rank 47 gives white_number_4 and white_number_7.
            dspr_white_number_nn_1.spriteName = string.Format("white_number_{0}", rank / 10);
            dspr_white_number_nn_2.spriteName = string.Format("white_number_{0}", rank % 10);


        }
        else if (rank < 1000)
        {
            if (m_rank_1 != null)
                UnityEngine.Object.Destroy(m_rank_1);
            if (m_rank_2 != null)
                UnityEngine.Object.Destroy(m_rank_2);
            if (m_rank_3 != null)
                UnityEngine.Object.Destroy(m_rank_3);
            if (m_rank_n != null)
                UnityEngine.Object.Destroy(m_rank_n);
            if (m_rank_nn != null)
                UnityEngine.Object.Destroy(m_rank_nn);

            //그려질 이미지 분리해주기
            UISprite dspr_white_number_nnn_1 = m_rank_nnn.FGetComp<UISprite>("dspr_white_number_nnn_1");
            UISprite dspr_white_number_nnn_2 = m_rank_nnn.FGetComp<UISprite>("dspr_white_number_nnn_2");
            UISprite dspr_white_number_nnn_3 = m_rank_nnn.FGetComp<UISprite>("dspr_white_number_nnn_3");


            // Hundreds, tens and units: rank 305 gives 3, then (305 % 100) / 10 = 0, then 5.
            dspr_white_number_nnn_1.spriteName = string.Format("white_number_{0}", rank / 100);
            dspr_white_number_nnn_2.spriteName = string.Format("white_number_{0}", (rank % 100) / 10);
            dspr_white_number_nnn_3.spriteName = string.Format("white_number_{0}", rank % 10);


        }
    }

    /// <summary>
    /// Fills the player's own row in the Facebook panels according to stat. Both ranking states
    /// also read labels from heart_go, so they need a non-null heart object; only the invite state
    /// works with heart_go left null. States without a case change nothing.
    /// </summary>
    public void UpdateFacebookMyInfo(GameObject base_go, Def.FACEBOOK_UI_STATE stat, GameObject heart_go = null)
    {
        switch (stat)
        {
            case Def.FACEBOOK_UI_STATE.FRIEND_RANKING:
                {
                    UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                    UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                    UILabel lbl_score = base_go.FGetComp<UILabel>("lbl_score");
                    UILabel lbl_date = base_go.FGetComp<UILabel>("lbl_date");
                    UILabel lbl_heart_now = heart_go.FGetComp<UILabel>("lbl_heart_now");
                    UILabel lbl_heart_total = heart_go.FGetComp<UILabel>("lbl_heart_total");

                    UserInfo info = App.my.user_info;
                    UISprite temp = base_go.FGetComp<UISprite>("dspr_my_kakao_profile");
                    // The profile sprite shows the thumbnail of the party leader card, not a
                    // social profile picture.
                    AppTools.ChangeCardSpriteAtlas(temp, info.Get_party_leader(), Def.SPRITE_SUBSET._thumbnail_image);


                    lbl_name.SetTextWithDots(260, info.Get_nickname());
                    ScFacebook scFacebook = App.sm.PeekComp<ScFacebook>();
                    // The friend rank is read from the ScFacebook instance returned by
                    // App.sm.PeekComp, followed by the localised rank suffix.
                    lbl_rank.SetText(scFacebook.grp_friends_rank.my_rank + App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK));
                    lbl_score.SetText(string.Format("{0}M", App.my.user_info.Get_dungeon_record().ToString()));
                    // Days left is the day count that GetBetweenDays gives for the season end,
                    // multiplied by -1 before it is formatted into the template.
                    lbl_date.SetText(String.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_FEW_DAYS_LEFT), App.clock.GetBetweenDays(App.my.facebook_info.season_over_time) * -1));
                    lbl_heart_now.SetText(App.my.facebook_info.heart_cnt);
                    lbl_heart_total.SetText("/" + App.my.facebook_info.heart_max);
                }
                break;
            // Total ranking matches friend ranking except that the rank comes from the user's
            // record rank.
            case Def.FACEBOOK_UI_STATE.TOTAL_RANKING:
                {
                    UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                    UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                    UILabel lbl_score = base_go.FGetComp<UILabel>("lbl_score");
                    UILabel lbl_date = base_go.FGetComp<UILabel>("lbl_date");
                    UILabel lbl_heart_now = heart_go.FGetComp<UILabel>("lbl_heart_now");
                    UILabel lbl_heart_total = heart_go.FGetComp<UILabel>("lbl_heart_total");

                    UserInfo info = App.my.user_info;
                    UISprite temp = base_go.FGetComp<UISprite>("dspr_my_kakao_profile");
                    AppTools.ChangeCardSpriteAtlas(temp, info.Get_party_leader(), Def.SPRITE_SUBSET._thumbnail_image);
                    lbl_name.SetTextWithDots(260, info.Get_nickname());

                    //0일 경우 순위권밖 처리
                    if (App.my.user_info.Get_record_rank() == 0)
                    {
                        // A record rank of 0 shows the out-of-rank text instead of a number.
                        lbl_rank.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
                    }
                    else
                    {
                        lbl_rank.SetText(App.my.user_info.Get_record_rank() + App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK));
                    }

                    lbl_score.SetText(string.Format("{0}M", App.my.user_info.Get_dungeon_record().ToString()));
                    lbl_date.SetText(String.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_FEW_DAYS_LEFT), App.clock.GetBetweenDays(App.my.facebook_info.season_over_time) * -1));
                    lbl_heart_now.SetText(App.my.facebook_info.heart_cnt);
                    lbl_heart_total.SetText("/" + App.my.facebook_info.heart_max);


                }
                break;
            case Def.FACEBOOK_UI_STATE.FACEBOOK_INVITE:
                {
                    UILabel lbl_invite_now = base_go.FGetComp<UILabel>("lbl_invite_now");
                    UILabel lbl_invite_total = base_go.FGetComp<UILabel>("lbl_invite_total");
                    UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");

                    UserInfo info = App.my.user_info;
                    UISprite temp = base_go.FGetComp<UISprite>("dspr_my_kakao_profile");
					AppTools.ChangeCardSpriteAtlas(temp, info.Get_party_leader(), Def.SPRITE_SUBSET._thumbnail_image);
                    lbl_name.SetTextWithDots(260, info.Get_nickname());
                    // Shows invites sent against the maximum, split over two labels as now and
                    // /total.
                    lbl_invite_now.SetText(App.my.facebook_info.total_invite_count);
                    lbl_invite_total.SetText("/" + App.my.facebook_info.invite_count_max);
                }
                break;
        }
    }

    /// <summary>
    /// Fills the player's own row for the Kakao panels. The friend ranking, invite and raid states
    /// load the Kakao profile image from its URL into a UITexture, while total ranking puts the
    /// party leader thumbnail into a UISprite under the same child name, so each state's widget
    /// must carry the matching component type.
    /// </summary>
    public void UpdateKakaoMyInfo(GameObject base_go, Def.KAKAO_STATE kkstat)
    {
        switch (kkstat)
        {
            case Def.KAKAO_STATE.FRIEND_RANKING:
                {
                    UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                    UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                    UILabel lbl_score = base_go.FGetComp<UILabel>("lbl_score");
                    UILabel lbl_date = base_go.FGetComp<UILabel>("lbl_date");
                    UILabel lbl_kakao_nick = base_go.FGetComp<UILabel>("lbl_kakao_nick");
                    UITexture dspr_my_kakao_profile = base_go.FGetComp<UITexture>("dspr_my_kakao_profile");

                    GoTextureLinker.Inst.KKLinkImage(dspr_my_kakao_profile, App.my.kakao_info.mykko.kk_URL);
                    lbl_name.SetText(App.my.user_info.Get_nickname());
                    lbl_kakao_nick.SetTextWithDots(240, App.my.kakao_info.mykko.kknick);
                    // The rank text uses a fixed Korean suffix written in code rather than a
                    // locale entry, unlike the Facebook version.
                    lbl_rank.SetText(string.Format("{0}위", App.my.kakao_info.mykko.fri_rank));
                    lbl_score.SetText(string.Format("{0}M", App.my.user_info.Get_dungeon_record().ToString()));
                    lbl_date.SetText(String.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_FEW_DAYS_LEFT), App.clock.GetBetweenDays(App.my.kakao_info.seasonovertime) * -1));
                }
                break;
            case Def.KAKAO_STATE.TOTAL_RANKING:
                {
                    UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                    UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                    UILabel lbl_score = base_go.FGetComp<UILabel>("lbl_score");
                    UILabel lbl_date = base_go.FGetComp<UILabel>("lbl_date");

                    UserInfo info = App.my.user_info;
                    UISprite temp = base_go.FGetComp<UISprite>("dspr_my_kakao_profile");
                    AppTools.ChangeCardSpriteAtlas(temp, info.Get_party_leader(), Def.SPRITE_SUBSET._thumbnail_image);

                    lbl_name.SetText(info.Get_nickname());
                    // Rank 0 shows fixed Korean out-of-rank text; any other rank shows the number
                    // with the fixed suffix.
                    if (App.my.kakao_info.mykko.rank == 0)
                    {
                        lbl_rank.SetText("순위권 밖");
                    }
                    else
                    {
                        lbl_rank.SetText(App.my.kakao_info.mykko.rank + "위");
                    }

                    lbl_score.SetText(string.Format("{0}M", App.my.user_info.Get_dungeon_record().ToString()));
                    lbl_date.SetText(String.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_FEW_DAYS_LEFT), App.clock.GetBetweenDays(App.my.kakao_info.seasonovertime) * -1));

                }
                break;
            case Def.KAKAO_STATE.KAKAO_INVITE: //친구 초대
                {
                    UITexture temp = base_go.FGetComp<UITexture>("dspr_my_kakao_profile");
                    UILabel lbl_invite_num = base_go.FGetComp<UILabel>("lbl_invite_num");
                    UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                    UILabel lbl_kakao_nick = base_go.FGetComp<UILabel>("lbl_kakao_nick");

                    GoTextureLinker.Inst.KKLinkImage(temp, App.my.kakao_info.mykko.kk_URL);
                    lbl_name.SetText(App.my.user_info.Get_nickname());
                    lbl_kakao_nick.SetTextWithDots(260, App.my.kakao_info.mykko.kknick);
                    // Shows how many invites were sent, with a fixed Korean count suffix.
                    lbl_invite_num.SetText(string.Format("{0}회", App.my.kakao_info.total_invite_send_cnt));
                }
                break;
            case Def.KAKAO_STATE.RAID_RANK://레이드 순위

                {
                    UILabel lbl_name = base_go.FGetComp<UILabel>("lbl_name");
                    UILabel lbl_rank = base_go.FGetComp<UILabel>("lbl_rank");
                    UILabel lbl_my_damage = base_go.FGetComp<UILabel>("lbl_my_damage");

                    UILabel lbl_kakao_nick = base_go.FGetComp<UILabel>("lbl_kakao_nick");
                    UITexture dspr_my_kakao_profile = base_go.FGetComp<UITexture>("dspr_my_kakao_profile");

                    GoTextureLinker.Inst.KKLinkImage(dspr_my_kakao_profile, App.my.kakao_info.mykko.kk_URL);
                    lbl_name.SetText(App.my.user_info.Get_nickname());
                    lbl_kakao_nick.SetTextWithDots(240, App.my.kakao_info.mykko.kknick);
                    // The raid row reuses the friend rank value and shows the raid record as plain
                    // digits.
                    lbl_rank.SetText(string.Format("{0}위", App.my.kakao_info.mykko.fri_rank));
                    lbl_my_damage.SetText(string.Format("{0}", App.my.user_info.Get_raid_record().ToString()));
                }
                break;
        }
    }

    /// <summary>
    /// Renders one reward entry described by its first dictionary key only; further keys are
    /// ignored. A card entry holds a list whose element 1 is the card id, and any other key is an
    /// item code whose value is its count.
    /// </summary>
    public void UpdateItemInfo(Dictionary<string, object> info, UISprite spr_image, UILabel lbl_name, UILabel lbl_cnt = null)
    {
        // Keys.First throws InvalidOperationException on an empty dictionary.
        string key = info.Keys.First();

        if(key.Equals("card"))
        {
            // The card value is expected to be a List<object>; element 1, not element 0, carries
            // the card id.
            List<object> item_info = info["card"] as List<object>;
            int id = item_info.Get<int>(1);
            string name = App.fn.GetCardName(id);

            AppTools.ChangeCardSpriteAtlas(spr_image, id, Def.SPRITE_SUBSET._thumbnail_image);
            lbl_name.SetText(name);
        }
        else
        {
			AppTools.ChangeUIThumnail(spr_image, key);

            // The count is read from the value stored under the same item key.
            int itm_cnt = info.Get<int>(key);
            string itm_name;

            // Without a separate count label the count is appended to the name, as in name X3;
            // with one, the name and X3 go to separate labels.
            if (lbl_cnt == null)
            {
                itm_name = App.fn.GetItemLocale(key) + " X" + itm_cnt;
                lbl_name.SetText(itm_name);
            }
            else
            {
                string cnt = "X" + itm_cnt;
                itm_name = App.fn.GetItemLocale(key);

                lbl_name.SetText(itm_name);
                lbl_cnt.SetText(cnt);
            }
        }
    }

    /// <summary>
    /// SpBar 관련 함수
    /// </summary>
    public int GetLevelFromExp(int cur_lvl, int cur_exp)
    {
        // Climbs one level at a time while the experience reaches the next level's threshold,
        // stopping at 60. With thresholds of 100 for level 2 and 250 for level 3, and level 4
        // above 260, level 1 with 260 exp becomes level 3. The level never goes down, and a level
        // already at 60 or above is returned unchanged.
        for (;cur_lvl < 60 &&
              cur_exp >= App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, cur_lvl + 1)
               ; cur_lvl++)
        {
            
        }
        return cur_lvl;
    }

    /// <summary>
    /// Experience threshold stored for lvl itself, the lower edge of that level's bar.
    /// </summary>
    public int GetMinExp(int lvl)
    {
        return App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, lvl);
    }

    public int GetMaxExp(int lvl)
    {
		// Below level 60 the upper edge is the next level's threshold.
		if (lvl < 60)
		{
			return App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, (lvl + 1));
		}
		
		// At level 60 no next row is read, so the level's own threshold plus 1 is returned, which
		// keeps the maximum above the minimum from GetMinExp.
		return App.db.Get<int>(DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, 60) + 1;
	}

	/// <summary>
	/// 총 보유 카드 수에서 가챠까지 한 카드 숫자가 기존 수용량을 넘기게 되는가
	/// </summary>
	public bool IsGachaOverMax(int gacha_cnt)
	{
		//! 가챠까지 한 카드 수
		int to_gacha_card_cnt = App.my.GetCardCountWithoutTrade() + gacha_cnt;
		
		//! 기존 수용량
		int cur_cnt = App.my.user_info.GetMaxOwnCardCnt();
		
		//! 기존 수용량을 넘기면 true
		return to_gacha_card_cnt > cur_cnt;
	}


    /// <summary>
    /// Closes every dialog with PopAll and writes a debug log line.
    /// </summary>
    public void WriteFeed()
    {
        App.mdm.PopAll();
        DebugEmptyLogger.Log("Write Feed");
    }

    /// <summary>
    /// Chained lookup: the item's amount_cash value in LIMIT_ITEM becomes the key into CASH_COST,
    /// whose cost column is returned.
    /// </summary>
    public int GetCardNumPlusCost(int item_id)
    {
        int limit_n = App.db.Get<int>(DATA_DB.DT.LIMIT_ITEM, DATA_DB.LIMIT_ITEM.amount_cash, item_id);
        int buy_n = App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, limit_n);
        return buy_n;
    }


    /// <summary>
    /// 카드 클래스가 보스인지 아닌지 판단하여 리턴, 혹시나 해서 만듬
    /// </summary>
    public bool IsBossCard(String card_id)
    {
        // Compares the card's class string with the literal B, the code GetStringToClassify maps
        // to CLASSIFY.B; the id is passed as a string key.
        return "B" == App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id);
    }



	/// <summary>
	/// 펠로우쉽 공유하기(친구 포인트 요청)
	/// </summary>
	public void FacebookFeed_ReqFP()
    {
        // The eight locale ids must stay in this order, because SendFaceBookFeed reads them by
        // index 0 to 7 as message, name, link, caption, description, picture, propertiesTitle and
        // propertiesLink.
        List<object> locales = new List<object>();
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_MSG);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_NAME);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_LINK);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_CAPTION);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQFP_DESCRIPTION);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_PICTURE);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
        locales.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_INVITE_PROPERTIESLINK);
        SendFaceBookFeed(PalmpleSDK.PalmpleFeedType.None, Def.FEED_TYPE.REQ_FP, locales);

        // After the feed call, the top dialog is popped.
        App.mdm.Pop();
    }

    /// <summary>
    /// For the Korean country code only the not-enough-points confirm appears. English, Japan and
    /// Taiwan ask whether to share a feed, running FacebookFeed_ReqFP on yes and nothing on no.
    /// Other country codes show no dialog.
    /// </summary>
    public void SetDlg_NotEnoughFP()
    {
        switch (App.conf.country_code)
        {
            case Conf.LOCALE_COUNTRY.Korean:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_FP));
                break;
            case Conf.LOCALE_COUNTRY.English:
                {
                    DlgSelect.VoidFn Ja = FacebookFeed_ReqFP;
                    DlgSelect.CancelFn Neen = null;

                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQUEST_FP), Ja, Neen);
                }
                break;
            case Conf.LOCALE_COUNTRY.Japan:
                {
                    DlgSelect.VoidFn Ja = FacebookFeed_ReqFP;
                    DlgSelect.CancelFn Neen = null;

                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQUEST_FP), Ja, Neen);
                }
                break;
            case Conf.LOCALE_COUNTRY.Taiwan:
                {
                    DlgSelect.VoidFn Ja = FacebookFeed_ReqFP;
                    DlgSelect.CancelFn Neen = null;


                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_REQUEST_FP), Ja, Neen);
                }
                break;
        }
    }


    /// <summary>
    /// Instantiates the prefab, then links missing particle textures before returning it.
    /// </summary>
    public GameObject ParticleInstance(string path)
    {
        GameObject p = App.prefab.InstantiatePrefab(path);
        ParticleLink(p);
        return p;
    }

    /// <summary>
    /// Same as the overload above, instantiating at the given position.
    /// </summary>
    public GameObject ParticleInstance(string path, Vector3 p)
    {
        GameObject pt = App.prefab.InstantiatePrefab(path, p);

        ParticleLink(pt);
        return pt;
    }

    //! 파티클 텍스쳐 링크
    void ParticleLink(GameObject particle)
    {
        // Covers ParticleSystem renderers and legacy ParticleRenderer components in the whole
        // hierarchy; GetComponentsInChildren without arguments skips inactive objects.
        ParticleSystem[] ps = particle.GetComponentsInChildren<ParticleSystem>();
        ParticleRenderer[] pr = particle.GetComponentsInChildren<ParticleRenderer>();
        for (int i = 0, imax = ps.Length; i < imax;++i)
        {
            // Only materials without a main texture are passed to GoTextureLinker; ones that
            // already have a texture are left alone.
            if(ps[i].renderer.material.mainTexture == null)
                GoTextureLinker.Inst.LinkTexture(ps[i].renderer.material);
        }
        for (int i = 0, imax = pr.Length; i < imax; ++i)
        {
            if (pr[i].material.mainTexture == null)
                GoTextureLinker.Inst.LinkTexture(pr[i].material);
        }
    }

    /// <summary>
    /// Builds the eight feed fields for the feed type from the given locale ids, filling templates
    /// with player or card data, and sends them through App.pc. CARD_GET reads the card's id, rank
    /// and rarity, so card must be set for it. Any other feed type leaves the dictionary empty and
    /// nothing is sent.
    /// </summary>
    public void SendFaceBookFeed(PalmpleSDK.PalmpleFeedType pp_feed_type, Def.FEED_TYPE type, List<object> locales, Card card = null, int record = 0)
    {
        Dictionary<string, string> cnt = new Dictionary<string, string>();

        switch (type)
        {
            case Def.FEED_TYPE.RANK_INFO:
                // Rank feeds put the dungeon record into message and caption and the nickname into
                // name and propertiesLink.
                cnt.Add("message", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(0)), App.my.user_info.Get_dungeon_record().ToString()));
                cnt.Add("name", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(1)), App.my.user_info.Get_nickname()));
                cnt.Add("link", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(2)));
                cnt.Add("caption", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(3)), App.my.user_info.Get_dungeon_record().ToString()));
                cnt.Add("description", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(4)));
                cnt.Add("picture", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(5)));
                cnt.Add("propertiesTitle", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(6)));
                cnt.Add("propertiesLink", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(7)),App.my.user_info.Get_nickname()));

                break;
            case Def.FEED_TYPE.FRIEND_INVITE:
                cnt.Add("message", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(0)));
                cnt.Add("name", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(1)),App.my.user_info.Get_nickname()));
                cnt.Add("link", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(2)));
                cnt.Add("caption", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(3)));
                cnt.Add("description", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(4)));
                // The picture template takes the party leader value as its argument.
                cnt.Add("picture", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(5)), App.my.user_info.Get_party_leader()));
                cnt.Add("propertiesTitle", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(6)));
                cnt.Add("propertiesLink", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(7)), App.my.user_info.Get_nickname()));
                break;
            case Def.FEED_TYPE.CARD_GET:
                cnt.Add("message", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(0)));
                cnt.Add("name", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(1)), App.my.user_info.Get_nickname()));
                cnt.Add("link", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(2)), card.id));
                // The caption template takes three arguments in order: rank, localised rarity and
                // card name.
                cnt.Add("caption", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(3)), card.rank, App.fn.GetRarityLocale(card.rarity), App.fn.GetCardName(card.id)));
                cnt.Add("description", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(4)));
                cnt.Add("picture", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(5)), card.id));
                cnt.Add("propertiesTitle", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(6)));
                cnt.Add("propertiesLink", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(7)), App.my.user_info.Get_nickname()));
                break;
            case Def.FEED_TYPE.REQ_FP:
                cnt.Add("message", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(0)), App.my.user_info.Get_nickname()));
                cnt.Add("name", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(1)), App.my.user_info.Get_nickname()));
                cnt.Add("link", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(2)));
                cnt.Add("caption", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(3)));
                cnt.Add("description", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(4)));
                cnt.Add("picture", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(5)), App.my.user_info.Get_party_leader()));
                cnt.Add("propertiesTitle", App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(6)));
                cnt.Add("propertiesLink", string.Format(App.db.GetLocale((LOCALE_DB.UI_LOCALE)locales.Get<int>(7)), App.my.user_info.Get_nickname()));
                break;

        }

        if (cnt.Count != 0)
        {
            App.pc.SendFecebookFeed(pp_feed_type, cnt);
        }
    }
}
