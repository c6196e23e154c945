/*
 * Computes card and user economy values: equip cost, merge price and exp, sell price, upgrade
 * exchange points and cost, and mercenary cost. It also finds levels from exp tables, scores an
 * arena party, auto-selects a party under a cost budget, and provides the comparers used to sort
 * cards and titles. Static rank and rarity tables are indexed directly by card rank and rarity,
 * and most other values come from App.db tables keyed by card id or by a key derived from rank and
 * rarity. A few specific card ids bypass the formulas and read fixed rows from exception tables
 * instead. The card comparers break ties field by field down to carduid, so sorting distinct cards
 * gives a fixed order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class Fomula
{
    /// <summary>
    /// GetArenaMatchPoint counts valid bonuses through App.fm.party_bonus_cond rather than through
    /// this field directly.
    /// </summary>
    public PartyBonusCond party_bonus_cond;

    public PartyBonusEffect party_bonus_effect;

    /// <summary>
    /// Indexed by card rank, with 7 entries, so any rank above 6 throws. It is squared in the sell
    /// price and summed per card in the arena score.
    /// </summary>
    private static float[] rank_table;

    /// <summary>
    /// Indexed by rank like rank_table. Its squared value drives the merge exp formula.
    /// </summary>
    private static float[] merge_rank_table;

    /// <summary>
    /// Indexed by rank. It divides party strength in the auto-select comparer, so cards of
    /// different ranks are compared on a normalised strength.
    /// </summary>
    private static float[] party_rank_table;

    /// <summary>
    /// Indexed by rarity, with 4 entries covering rarity 0 to 3. Used in the sell price, the merge
    /// exp and the arena score.
    /// </summary>
    private static float[] devil_grow_exp_rarity_table;

    public Fomula()
    {
        party_bonus_cond = new PartyBonusCond();
        party_bonus_effect = new PartyBonusEffect();
    }

    static Fomula()
    {
        rank_table = new float[] { -99f, 1f, 1.5f, 2.5f, 4f, 6f, 7f };
        merge_rank_table = new float[] { -99f, 0.6f, 1f, 1.5f, 3f, 5f, 6f };
        party_rank_table = new float[] { -99f, 1f, 1.4f, 1.9f, 2.8f, 3.5f, 5.5f };
        devil_grow_exp_rarity_table = new float[] { 1f, 1.1f, 1.2f, 1.5f };
    }

    /// <summary>
    /// The key adds the upgrade level only when the item is the card's own item. Example: a rank 3
    /// card with its own item at upgrade 2 gives key 302; any other item gives 300.
    /// </summary>
    public int GetCardItemEquipCost(Card.CardItem item, Card c)
    {
        int own_item_id = c.own_item.id;
        int upgrade = item.upgrade;
        int key = c.rank * 100 + ((item.id != own_item_id) ? 0 : upgrade);
        return App.db.Get<int>(DATA_DB.DT.EQUIP_COIN_COST, DATA_DB.EQUIP_COIN_COST.cost, key);
    }

    /// <summary>
    /// Adds half the card's exp to the base merge coin and truncates. Example: base 100 and exp 35
    /// give 117.5, returned as 117.
    /// </summary>
    public int GetCardMergePrice(Card c)
    {
        return (int)(App.ci.GetCoinDevilMerge() + c.exp * 0.5f);
    }

    /// <summary>
    /// Three specific card ids read a fixed reward from EXCEPTION_COIN, keyed by the id itself.
    /// Every other card is priced by rank and rarity.
    /// </summary>
    public int GetCardSellPrice(Card c)
    {
        int result;
        if (c.id == 10003)
        {
            result = App.db.Get<int>(DATA_DB.DT.EXCEPTION_COIN, DATA_DB.EXCEPTION_COIN.reward_coin, 10003);
        }
        else
        {
            if (c.id == 10004)
            {
                result = App.db.Get<int>(DATA_DB.DT.EXCEPTION_COIN, DATA_DB.EXCEPTION_COIN.reward_coin, 10004);
            }
            else
            {
                if (c.id == 10005)
                {
                    result = App.db.Get<int>(DATA_DB.DT.EXCEPTION_COIN, DATA_DB.EXCEPTION_COIN.reward_coin, 10005);
                }
                else
                {
                    result = this.GetCardSellPrice(c.rank, (int)c.rarity);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// base + base*(rate*1.5-1) equals base*rate*1.5. Example: rank 2 (1.5) and rarity 0 (1.0) give
    /// base 50*2.25 = 112.5, then 112.5*1.5 = 168.75, truncated to 168.
    /// </summary>
    private int GetCardSellPrice(int rank, int rarity)
    {
        float rank_rate = Fomula.rank_table[rank];
        float rarity_rate = Fomula.devil_grow_exp_rarity_table[rarity];
        float base_price = 50f * rank_rate * rank_rate;
        return (int)(base_price + base_price * (rarity_rate * 1.5f - 1f));
    }

    public int GetCardMergeResultExp(Card c)
    {
        // With no exp event running, the rate is 100%. Otherwise the value from
        // Get_CardExpEvent_id is read as a percentage, so 150 multiplies the exp by 1.5.
        int exp_event_perc = (!App.em.Is_CardExp_Event()) ? 100 : App.em.Get_CardExpEvent_id();
        float exp_event_rate = exp_event_perc / 100f;
        int result;
        if (c.id == 10000)
        {
            result = (int)(App.db.Get<int>(DATA_DB.DT.EXCEPTION_EXP, DATA_DB.EXCEPTION_EXP.reward_exp, 10000) * exp_event_rate);
        }
        else
        {
            if (c.id == 10001)
            {
                result = (int)(App.db.Get<int>(DATA_DB.DT.EXCEPTION_EXP, DATA_DB.EXCEPTION_EXP.reward_exp, 10001) * exp_event_rate);
            }
            else
            {
                if (c.id == 10002)
                {
                    result = (int)(App.db.Get<int>(DATA_DB.DT.EXCEPTION_EXP, DATA_DB.EXCEPTION_EXP.reward_exp, 10002) * exp_event_rate);
                }
                else
                {
                    // The exp keeps 60% of the card's own exp plus the squared merge rank rate
                    // scaled by rarity. Example: rank 2 (1.0), rarity 1 (1.1) and exp 50 with no
                    // event give 100 + 65 + 30 = 195.
                    float rank_rate = Fomula.merge_rank_table[c.rank];
                    float rarity_rate = Fomula.devil_grow_exp_rarity_table[(int)c.rarity];
                    int exp = c.exp;
                    result = (int)((100f * (rank_rate * rank_rate) + 100f * (rank_rate * rank_rate) * (rarity_rate * 1.5 - 1.0) + exp * 0.6) * exp_event_rate);
                }
            }
        }
        return result;
    }

    public int GetCardUpgradeExchangePoint(Card c)
    {
        // A daily value of -1 means no modifier. Any other value is a percentage, so 120 gives a
        // rate of 1.2.
        float devilpoint_rate = (App.em.Get_Daily_Devilpoint() == -1) ? 1f : (App.em.Get_Daily_Devilpoint() / 100f);
        int result;
        if (c.id == 10021)
        {
            result = (int)Math.Truncate(App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.reward_point, 10021) * devilpoint_rate);
        }
        else
        {
            if (c.id == 10022)
            {
                result = (int)Math.Truncate(App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.reward_point, 10022) * devilpoint_rate);
            }
            else
            {
                if (c.id == 10023)
                {
                    result = (int)Math.Truncate(App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.reward_point, 10023) * devilpoint_rate);
                }
                else
                {
                    // Non-exception cards look up their base points by the rank and rarity row id,
                    // then scale them by the daily rate and truncate toward zero.
                    int cardUpgradeExchangeId = this.GetCardUpgradeExchangeId(c);
                    int base_point = App.db.Get<int>(DATA_DB.DT.UPGRADE_EXCHANGE_POINT, DATA_DB.UPGRADE_EXCHANGE_POINT.get_point, cardUpgradeExchangeId);
                    result = (int)Math.Truncate(base_point * devilpoint_rate);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Uses the same exception ids as the point lookup but reads need_coin, and no daily rate is
    /// applied to the cost.
    /// </summary>
    public int GetCardUpgradeExchangeCost(Card c)
    {
        int result;
        if (c.id == 10021)
        {
            result = App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.need_coin, 10021);
        }
        else if (c.id == 10022)
        {
            result = App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.need_coin, 10022);
        }
        else
        {
            if (c.id == 10023)
            {
                result = App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.need_coin, 10023);
            }
            else
            {
                int cardUpgradeExchangeId = this.GetCardUpgradeExchangeId(c);
                result = App.db.Get<int>(DATA_DB.DT.UPGRADE_EXCHANGE_POINT, DATA_DB.UPGRADE_EXCHANGE_POINT.cost, cardUpgradeExchangeId);
            }
        }
        return result;
    }

    /// <summary>
    /// Maps rank 1..6 and rarity 0..3 to rows 1..24, four rows per rank. Example: rank 2 and rarity
    /// 3 give 4 + 4 = 8.
    /// </summary>
    private int GetCardUpgradeExchangeId(Card c)
    {
        return (c.rank - 1) * 4 + ((int)c.rarity + 1);
    }

    /// <summary>
    /// Works on a copy, so the caller's list order is untouched. Cards in trade are dropped, and
    /// the rest are sorted best first by negating CmpAutoSelectDelta before the greedy pick.
    /// </summary>
    public List<Card> GetAutoSelectCards(List<Card> cards, int max_pp)
    {
        List<Card> candidates = new List<Card>(cards);
        candidates = candidates.FindAll(c => c.status != Def.CARD_STATE.IN_TARDE);
        candidates.Sort((x, y) => -this.CmpAutoSelectDelta(x, y));
        return this.TakePPCards(candidates, max_pp);
    }

    /// <summary>
    /// Orders ascending by classfiy group, rank, level, strength normalised by party_rank_table, id
    /// and finally carduid. The caller negates the result, so higher values come first.
    /// </summary>
    private int CmpAutoSelectDelta(Card x, Card y)
    {
        int diff = this.AutoSortSub(x.classfiy, y.classfiy);
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = x.rank - y.rank;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                diff = x.level - y.level;
                if (diff != 0)
                {
                    result = diff;
                }
                else
                {
                    // Strength is divided by the rank factor and floored, so a rank 2 card with
                    // strength 140 scores floor(140/1.4) = 100.
                    diff = App.math.FloorToInt(this.GetPartyStrength(x) / Fomula.party_rank_table[x.rank]) - App.math.FloorToInt(this.GetPartyStrength(y) / Fomula.party_rank_table[y.rank]);
                    if (diff != 0)
                    {
                        result = diff;
                    }
                    else
                    {
                        diff = x.id - y.id;
                        if (diff != 0)
                        {
                            result = diff;
                        }
                        else
                        {
                            result = x.carduid - y.carduid;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Classify values 0, 1 and 3 form group 2 and every other value forms group 1. Example: x=3
    /// and y=2 return 1, so after negation the card with classify 3 is picked ahead.
    /// </summary>
    private int AutoSortSub(int x, int y)
    {
        int x_group = (x != 0 && x != 1 && x != 3) ? 1 : 2;
        int y_group = (y != 0 && y != 1 && y != 3) ? 1 : 2;
        return x_group - y_group;
    }

    /// <summary>
    /// Weights dp five times and ap twice against hp. Example: ap 10, dp 4 and hp 100 give 20 + 20
    /// + 100 = 140.
    /// </summary>
    public int GetPartyStrength(Card c)
    {
        return App.math.FloorToInt(2f * c.ap + 5f * c.dp + c.hp);
    }

    /// <summary>
    /// Greedy pick in list order. The loop stops once the budget is exactly 0, skips cards costing
    /// more than what is left, and skips any card whose id is already in the party. The result is
    /// cut to the first six picked. Example: budget 10 with costs 4, 7 and 3 takes 4 (6 left),
    /// skips 7 and takes 3.
    /// </summary>
    private List<Card> TakePPCards(List<Card> cs, int max_pp)
    {
        List<Card> party = new List<Card>();
        foreach (Card card in cs)
        {
            if (max_pp == 0)
            {
                break;
            }
            int cost = card.cost;
            if (max_pp < cost)
            {
                continue;
            }
            if (party.Any(t => t.id == card.id))
            {
                continue;
            }
            max_pp -= cost;
            party.Add(card);
        }
        return party.Take(6).ToList<Card>();
    }

    /// <summary>
    /// Ascending by rank, then id, then carduid.
    /// </summary>
    private int CmpAutoPartySort(Card x, Card y)
    {
        int diff = x.rank - y.rank;
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = x.id - y.id;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                result = x.carduid - y.carduid;
            }
        }
        return result;
    }

    /// <summary>
    /// The list is sorted by level descending, so the first threshold not above exp is the highest
    /// level reached. It returns 1 when exp is below every threshold, and the table is rebuilt on
    /// each call.
    /// </summary>
    public int GetCardLevel(int rank, int exp)
    {
        List<Pair<int,int>> cardExpList = this.GetCardExpList(rank);
        using (List<Pair<int,int>>.Enumerator threshold_iter = cardExpList.GetEnumerator())
        {
            while (threshold_iter.MoveNext())
            {
                Pair<int,int> threshold = threshold_iter.Current;
                if (exp >= threshold.v)
                {
                    return threshold.k;
                }
            }
        }
        return 1;
    }

    /// <summary>
    /// Each row key is a level written as a string. The column is rank-1, so rank 3 reads the third
    /// rank column of CARD_EXP.
    /// </summary>
    private List<Pair<int,int>> GetCardExpList(int rank)
    {
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.CARD_EXP);
        List<Pair<int,int>> exp_list = new List<Pair<int, int>>();
        foreach (KeyValuePair<string, object> row in table)
        {
            exp_list.Add(new Pair<int,int>(System.Convert.ToInt32(row.Key), (row.Value as List<object>).Get<int>((DATA_DB.CARD_EXP)(rank - 1))));
        }
        exp_list.Sort(Fomula.CmpCardExpKeyDesc);
        return exp_list;
    }

    /// <summary>
    /// Gives the fraction of the way from this level's threshold to the next one. Example:
    /// thresholds 100 and 200 with exp 150 give 0.5. Equal thresholds make the float division yield
    /// infinity or NaN instead of throwing.
    /// </summary>
    public float GetExpPerc(int lvl, int rank, int exp)
    {
        int lvl_exp = App.db.Get<int>(DATA_DB.DT.CARD_EXP, (DATA_DB.CARD_EXP)(rank - 1), lvl);
        int next_lvl_exp = App.db.Get<int>(DATA_DB.DT.CARD_EXP, (DATA_DB.CARD_EXP)(rank - 1), lvl + 1);
        return (float)(exp - lvl_exp) / (float)(next_lvl_exp - lvl_exp);
    }

    /// <summary>
    /// Same descending threshold search as GetCardLevel, but over USER_EXP, and it falls back to
    /// level 1.
    /// </summary>
    public int GetUserLevel(int exp)
    {
        List<Pair<int,int>> userExpList = this.GetUserExpList();
        using (List<Pair<int,int>>.Enumerator threshold_iter = userExpList.GetEnumerator())
        {
            while (threshold_iter.MoveNext())
            {
                Pair<int,int> threshold = threshold_iter.Current;
                if (exp >= threshold.v)
                {
                    return threshold.k;
                }
            }
        }
        return 1;
    }

    private List<Pair<int,int>> GetUserExpList()
    {
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.USER_EXP);
        List<Pair<int,int>> exp_list = new List<Pair<int, int>>();
        foreach (KeyValuePair<string, object> row in table)
        {
            exp_list.Add(new Pair<int,int>(System.Convert.ToInt32(row.Key), (row.Value as List<object>).Get<int>(DATA_DB.USER_EXP.user_exp)));
        }
        exp_list.Sort(Fomula.CmpUserExpKeyDesc);
        return exp_list;
    }

    /// <summary>
    /// Rarity adds 50% per step over rank*10. Example: rank 3 and rarity 1 give 30*1.5 = 45, and
    /// rank 3 with rarity 3 gives 75.
    /// </summary>
    public int GetMercenaryCost(int rank, Def.RARITY rarity)
    {
        return (int)Math.Round(rank * 10 * (1f + (int)rarity * 0.5f));
    }

    /// <summary>
    /// The score sums twice the total ap, total hp, 1000 per unit of rarity rate, twice the total
    /// level, 5000 times the average rank rate, and 500 per valid party bonus. Example: two cards
    /// of rank 1 and 2 have an average rank rate of 1.25, which contributes 6250.
    /// </summary>
    public int GetArenaMatchPoint(List<Card> cards)
    {
        int total_ap = 0;
        long total_hp = 0L;
        float rarity_rate_sum = 0f;
        int total_level = 0;
        float rank_rate_sum = 0f;
        int card_count = cards.Count;
        BattleLogic.BATTLE_USER_INFO user_info;
        // Cards are wrapped as BattleCard together with the player's title so the bonus condition
        // can count which bonuses this party would trigger.
        user_info.cards = cards.ConvertAll<BattleCard>(c => new BattleCard(c));
        user_info.title_id = App.my.user_info.Get_Title();
        int bonus_count = App.fm.party_bonus_cond.GetValidBattleBonus(user_info, true, false).Count;
        foreach (Card card in cards)
        {
            total_ap += card.ap;
            total_hp += card.hp;
            rarity_rate_sum += Fomula.devil_grow_exp_rarity_table[(int)card.rarity];
            total_level += card.level;
            rank_rate_sum += Fomula.rank_table[card.rank];
        }
        float score = total_ap * 2 + total_hp + rarity_rate_sum * 1000f + total_level * 2 + rank_rate_sum / card_count * 5000f + bonus_count * 500;
        return Mathf.RoundToInt(score);
    }

    /// <summary>
    /// Ascending by update time, then rank, rarity, id, level, power and carduid. The utime
    /// difference is cast to int before its sign is used.
    /// </summary>
    public int CmpTimeSort(Card x, Card y)
    {
        int diff = (int)(x.utime - y.utime);
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = x.rank - y.rank;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                diff = x.rarity - y.rarity;
                if (diff != 0)
                {
                    result = diff;
                }
                else
                {
                    diff = x.id - y.id;
                    if (diff != 0)
                    {
                        result = diff;
                    }
                    else
                    {
                        diff = x.level - y.level;
                        if (diff != 0)
                        {
                            result = diff;
                        }
                        else
                        {
                            diff = (int)x.power - (int)y.power;
                            if (diff != 0)
                            {
                                result = diff;
                            }
                            else
                            {
                                result = x.carduid - y.carduid;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Ascending by rank, then rarity, id, level, power and carduid.
    /// </summary>
    public int CmpRankSort(Card x, Card y)
    {
        int diff = x.rank - y.rank;
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = x.rarity - y.rarity;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                diff = x.id - y.id;
                if (diff != 0)
                {
                    result = diff;
                }
                else
                {
                    diff = x.level - y.level;
                    if (diff != 0)
                    {
                        result = diff;
                    }
                    else
                    {
                        diff = (int)x.power - (int)y.power;
                        if (diff != 0)
                        {
                            result = diff;
                        }
                        else
                        {
                            result = x.carduid - y.carduid;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Ascending by level first, then rank, rarity, id, power and carduid.
    /// </summary>
    public int CmpLevelSort(Card x, Card y)
    {
        int diff = x.level - y.level;
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = x.rank - y.rank;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                diff = x.rarity - y.rarity;
                if (diff != 0)
                {
                    result = diff;
                }
                else
                {
                    diff = x.id - y.id;
                    if (diff != 0)
                    {
                        result = diff;
                    }
                    else
                    {
                        diff = (int)x.power - (int)y.power;
                        if (diff != 0)
                        {
                            result = diff;
                        }
                        else
                        {
                            result = x.carduid - y.carduid;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Ascending by cost first, then the same tie-breaks as CmpRankSort.
    /// </summary>
    public int CmpCostSort(Card x, Card y)
    {
        int diff = x.cost - y.cost;
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = x.rank - y.rank;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                diff = x.rarity - y.rarity;
                if (diff != 0)
                {
                    result = diff;
                }
                else
                {
                    diff = x.id - y.id;
                    if (diff != 0)
                    {
                        result = diff;
                    }
                    else
                    {
                        diff = x.level - y.level;
                        if (diff != 0)
                        {
                            result = diff;
                        }
                        else
                        {
                            diff = (int)x.power - (int)y.power;
                            if (diff != 0)
                            {
                                result = diff;
                            }
                            else
                            {
                                result = x.carduid - y.carduid;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Kind ascending, then every later key is negated, so rank, rarity, id, level, power and
    /// carduid all sort descending.
    /// </summary>
    public int CmpOuterSort(Card x, Card y)
    {
        int diff = x.kind - y.kind;
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = (x.rank - y.rank) * -1;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                diff = (x.rarity - y.rarity) * -1;
                if (diff != 0)
                {
                    result = diff;
                }
                else
                {
                    diff = (x.id - y.id) * -1;
                    if (diff != 0)
                    {
                        result = diff;
                    }
                    else
                    {
                        diff = (x.level - y.level) * -1;
                        if (diff != 0)
                        {
                            result = diff;
                        }
                        else
                        {
                            diff = ((int)x.power - (int)y.power) * -1;
                            if (diff != 0)
                            {
                                result = diff;
                            }
                            else
                            {
                                result = (x.carduid - y.carduid) * -1;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Kind order comes from HevenSortSub, and the remaining keys are descending as in
    /// CmpOuterSort.
    /// </summary>
    public int CmpHeavenSort(Card x, Card y)
    {
        int diff = this.HevenSortSub((int)x.kind, (int)y.kind);
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = (x.rank - y.rank) * -1;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                diff = (x.rarity - y.rarity) * -1;
                if (diff != 0)
                {
                    result = diff;
                }
                else
                {
                    diff = (x.id - y.id) * -1;
                    if (diff != 0)
                    {
                        result = diff;
                    }
                    else
                    {
                        diff = (x.level - y.level) * -1;
                        if (diff != 0)
                        {
                            result = diff;
                        }
                        else
                        {
                            diff = ((int)x.power - (int)y.power) * -1;
                            if (diff != 0)
                            {
                                result = diff;
                            }
                            else
                            {
                                result = (x.carduid - y.carduid) * -1;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// For kinds 0, 1 and 2 this orders kind 1 first, then 2, then 0.
    /// </summary>
    private int HevenSortSub(int x, int y)
    {
        int result;
        if ((x == 1 && y == 2) || ((x == 2 && y == 0) || (x == 1 && y == 0)))
        {
            result = -1;
        }
        else
        {
            if (x == y)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }
        }
        return result;
    }

    public int CmpDevildomSort(Card x, Card y)
    {
        int diff = this.DevildomSortSub((int)x.kind, (int)y.kind);
        int result;
        if (diff != 0)
        {
            result = diff;
        }
        else
        {
            diff = (x.rank - y.rank) * -1;
            if (diff != 0)
            {
                result = diff;
            }
            else
            {
                diff = (x.rarity - y.rarity) * -1;
                if (diff != 0)
                {
                    result = diff;
                }
                else
                {
                    diff = (x.id - y.id) * -1;
                    if (diff != 0)
                    {
                        result = diff;
                    }
                    else
                    {
                        diff = (x.level - y.level) * -1;
                        if (diff != 0)
                        {
                            result = diff;
                        }
                        else
                        {
                            diff = ((int)x.power - (int)y.power) * -1;
                            if (diff != 0)
                            {
                                result = diff;
                            }
                            else
                            {
                                result = (x.carduid - y.carduid) * -1;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// For kinds 0, 1 and 2 this orders kind 2 first, then 0, then 1.
    /// </summary>
    private int DevildomSortSub(int x, int y)
    {
        int result;
        if ((x == 2 && y == 0) || ((x == 0 && y == 1) || (x == 2 && y == 1)))
        {
            result = -1;
        }
        else
        {
            if (x == y)
            {
                result = 0;
            }
            else
            {
                result = 1;
            }
        }
        return result;
    }

    /// <summary>
    /// Three skills from SKILL_3_LEVEL_LIMIT upward, two from SKILL_2_LEVEL_LIMIT, otherwise one.
    /// </summary>
    public int GetCardSkillCnt(int lvl)
    {
        int result;
        if (lvl >= Def.SKILL_3_LEVEL_LIMIT)
        {
            result = 3;
        }
        else
        {
            if (lvl >= Def.SKILL_2_LEVEL_LIMIT)
            {
                result = 2;
            }
            else
            {
                result = 1;
            }
        }
        return result;
    }

    public int CmpTitleOwnSort(Title x, Title y)
    {
        return x.m_id - y.m_id;
    }

    /// <summary>
    /// POSSESSION places owned titles after unowned ones. The rank options place titles of the
    /// chosen rank after the others, and any other option leaves filter_rank at 0 like COMMON. Ties
    /// then go by rank ascending, then id descending.
    /// </summary>
    public int CmpTitleRankSort(Title x, Title y, Def.OWN_TITLE_LIST_SORT_OPT opt)
    {
        int result;
        if (Def.OWN_TITLE_LIST_SORT_OPT.POSSESSION == opt)
        {
            if (x.m_own && !y.m_own)
            {
                result = 1;
                return result;
            }
            if (y.m_own && !x.m_own)
            {
                result = -1;
                return result;
            }
        }
        else
        {
            int filter_rank = 0;
            switch (opt)
            {
                case Def.OWN_TITLE_LIST_SORT_OPT.COMMON:
                {
                    filter_rank = 0;
                    break;
                }
                case Def.OWN_TITLE_LIST_SORT_OPT.UNCOMMON:
                {
                    filter_rank = 1;
                    break;
                }
                case Def.OWN_TITLE_LIST_SORT_OPT.RARE:
                {
                    filter_rank = 2;
                    break;
                }
                case Def.OWN_TITLE_LIST_SORT_OPT.EPIC:
                {
                    filter_rank = 3;
                    break;
                }
            }
            if (x.m_rank == filter_rank && y.m_rank != filter_rank)
            {
                result = 1;
                return result;
            }
            if (y.m_rank == filter_rank && x.m_rank != filter_rank)
            {
                result = -1;
                return result;
            }
        }
        int rank_diff = x.m_rank - y.m_rank;
        if (rank_diff != 0)
        {
            result = rank_diff;
        }
        else
        {
            result = y.m_id - x.m_id;
        }
        return result;
    }

    /// <summary>
    /// Sorts by level key descending, which lets GetCardLevel return at the first threshold met.
    /// </summary>
    private static int CmpCardExpKeyDesc(Pair<int, int> x, Pair<int, int> y)
    {
        return y.k - x.k;
    }

    private static int CmpUserExpKeyDesc(Pair<int, int> x, Pair<int, int> y)
    {
        return y.k - x.k;
    }
}
