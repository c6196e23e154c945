using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class Fomula
{
    public PartyBonusCond party_bonus_cond;

    public PartyBonusEffect party_bonus_effect;

    private static float[] rank_table;

    private static float[] merge_rank_table;

    private static float[] party_rank_table;

    private static float[] devil_grow_exp_rarity_table;

    public Fomula()
    {
        party_bonus_cond = new PartyBonusCond();
        party_bonus_effect = new PartyBonusEffect();
    }

    static Fomula()
    {
        // Index 0 is a placeholder so ranks index directly from 1 to 6; a rank of 0 would read -99
        // and give a negative or nonsense result.
        rank_table = new float[] { -99f, 1f, 1.5f, 2.5f, 4f, 6f, 7f };
        merge_rank_table = new float[] { -99f, 0.6f, 1f, 1.5f, 3f, 5f, 6f };
        party_rank_table = new float[] { -99f, 1f, 1.4f, 1.9f, 2.8f, 3.5f, 5.5f };
        // Indexed by the integer value of the rarity, so rarity must stay within 0 to 3 or lookups
        // throw.
        devil_grow_exp_rarity_table = new float[] { 1f, 1.1f, 1.2f, 1.5f };
    }

    /// <summary>
    /// Equip cost key is rank * 100 plus the item's upgrade, but only when the item is the card's
    /// own item. Example: rank 3 with its own item at upgrade 2 gives key 302; any other item gives
    /// 300.
    /// </summary>
    public int GetCardItemEquipCost(Card.CardItem item, Card c)
    {
        int own_item_id = c.own_item.id;
        int upgrade = item.upgrade;
        int key = c.rank * 100 + ((item.id != own_item_id) ? 0 : upgrade);
        return App.db.Get<int>(DATA_DB.DT.EQUIP_COIN_COST, DATA_DB.EQUIP_COIN_COST.cost, key);
    }

    public int GetCardMergePrice(Card c)
    {
        // Merge price is the base merge coin plus half the card's exp, truncated toward zero.
        // Example: base 100 and exp 35 gives 117.
        return (int)(App.ci.GetCoinDevilMerge() + (float)c.exp * 0.5f);
    }

    public int GetCardSellPrice(Card c)
    {
        // Card ids 10003 to 10005 take fixed sell prices from the exception table instead of the
        // rank and rarity formula.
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
    /// Price is 50 * r^2 * (1.5 * m), where r is the rank factor and m the rarity factor. Example:
    /// rank 2 (1.5) and rarity 1 (1.1) give 112.5 * 1.65 = 185.6, truncated to 185.
    /// </summary>
    private int GetCardSellPrice(int rank, int rarity)
    {
        float num = Fomula.rank_table[rank];
        float num2 = Fomula.devil_grow_exp_rarity_table[rarity];
        float num3 = 50f * num * num;
        return (int)(num3 + num3 * (num2 * 1.5f - 1f));
    }

    public int GetCardMergeResultExp(Card c)
    {
        // An active card exp event supplies a percentage id, otherwise 100 percent is used. The
        // event multiplier also applies to the exception cards.
        int num = (!App.em.Is_CardExp_Event()) ? 100 : App.em.Get_CardExpEvent_id();
        float num2 = (float)num / 100f;
        int result;
        if (c.id == 10000)
        {
            result = (int)(App.db.Get<int>(DATA_DB.DT.EXCEPTION_EXP, DATA_DB.EXCEPTION_EXP.reward_exp, 10000) * num2);
        }
        else
        {
            if (c.id == 10001)
            {
                result = (int)(App.db.Get<int>(DATA_DB.DT.EXCEPTION_EXP, DATA_DB.EXCEPTION_EXP.reward_exp, 10001) * num2);
            }
            else
            {
                if (c.id == 10002)
                {
                    result = (int)(App.db.Get<int>(DATA_DB.DT.EXCEPTION_EXP, DATA_DB.EXCEPTION_EXP.reward_exp, 10002) * num2);
                }
                else
                {
                    // Merge exp is 100 * r^2 * (1.5 * m) plus 0.6 of the card's own exp, then
                    // scaled by the event rate. Example: rank 1 (0.6), rarity 0 (1.0), exp 0 gives
                    // 36 * 1.5 = 54.
                    float num3 = Fomula.merge_rank_table[c.rank];
                    float num4 = Fomula.devil_grow_exp_rarity_table[(int)c.rarity];
                    int exp = c.exp;
                    result = (int)((100f * (num3 * num3) + 100f * (num3 * num3) * (num4 * 1.5 - 1.0) + exp * 0.6) * (double)num2);
                }
            }
        }
        return result;
    }

    public int GetCardUpgradeExchangePoint(Card c)
    {
        // A daily value of -1 means no bonus, so the multiplier is 1.0. Any other value is read as
        // a percentage.
        float num = (App.em.Get_Daily_Devilpoint() == -1) ? 1f : ((float)App.em.Get_Daily_Devilpoint() / 100f);
        int result;
        if (c.id == 10021)
        {
            result = (int)Math.Truncate((double)((float)App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.reward_point, 10021) * num));
        }
        else
        {
            if (c.id == 10022)
            {
                result = (int)Math.Truncate((double)((float)App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.reward_point, 10022) * num));
            }
            else
            {
                if (c.id == 10023)
                {
                    result = (int)Math.Truncate((double)((float)App.db.Get<int>(DATA_DB.DT.EXCEPTION_POINT, DATA_DB.EXCEPTION_POINT.reward_point, 10023) * num));
                }
                else
                {
                    int cardUpgradeExchangeId = this.GetCardUpgradeExchangeId(c);
                    int key = App.db.Get<int>(DATA_DB.DT.UPGRADE_EXCHANGE_POINT, DATA_DB.UPGRADE_EXCHANGE_POINT.get_point, cardUpgradeExchangeId);
                    // Truncation drops any fraction from the bonus. Example: 15 points at 150
                    // percent gives 22.5, which becomes 22.
                    result = (int)Math.Truncate((double)((float)key * num));
                }
            }
        }
        return result;
    }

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
    /// Each rank occupies 4 consecutive rows, one per rarity, starting at 1. Example: rank 2 with
    /// rarity 3 gives row 8. Rarities beyond 3 would spill into the next rank's rows.
    /// </summary>
    private int GetCardUpgradeExchangeId(Card c)
    {
        return (c.rank - 1) * 4 + ((int)c.rarity + 1);
    }

    /// <summary>
    /// The input list is copied, so the caller's list is never reordered. Cards in trade are
    /// excluded before sorting.
    /// </summary>
    public List<Card> GetAutoSelectCards(List<Card> cards, int max_pp)
    {
        List<Card> list = new List<Card>(cards);
        list = list.FindAll(c => c.status != Def.CARD_STATE.IN_TARDE);
        // The comparer is negated, so the sort runs in descending order and the strongest
        // candidates come first.
        list.Sort((x, y) => -this.CmpAutoSelectDelta(x, y));
        List<Card> result = this.TakePPCards(list, max_pp);
        return result;
    }

    /// <summary>
    /// Ties are broken in this order: class group, rank, level, strength per rank factor, id, then
    /// carduid.
    /// </summary>
    private int CmpAutoSelectDelta(Card x, Card y)
    {
        int num = this.AutoSortSub(x.classfiy, y.classfiy) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            num = (x.rank - y.rank) * 1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                num = (x.level - y.level) * 1;
                if (num != 0)
                {
                    result = num;
                }
                else
                {
                    // Strength is divided by the party rank factor so that the comparison is fair
                    // across ranks.
                    num = (App.math.FloorToInt((float)this.GetPartyStrength(x) / Fomula.party_rank_table[x.rank]) - App.math.FloorToInt((float)this.GetPartyStrength(y) / Fomula.party_rank_table[y.rank])) * 1;
                    if (num != 0)
                    {
                        result = num;
                    }
                    else
                    {
                        num = (x.id - y.id) * 1;
                        if (num != 0)
                        {
                            result = num;
                        }
                        else
                        {
                            result = (x.carduid - y.carduid) * 1;
                        }
                    }
                }
            }
        }
        return result;
    }

    private int AutoSortSub(int x, int y)
    {
        // Classes 0, 1 and 3 form group 2. Every other class forms group 1, so under the
        // descending sort classes 0, 1 and 3 are picked first.
        int x_group = (x != 0 && x != 1 && x != 3) ? 1 : 2;
        int y_group = (y != 0 && y != 1 && y != 3) ? 1 : 2;
        return x_group - y_group;
    }

    public int GetPartyStrength(Card c)
    {
        return App.math.FloorToInt(2f * c.ap + 5f * c.dp + (float)c.hp);
    }

    /// <summary>
    /// This is a greedy pass in the given order. A card that does not fit in the remaining budget
    /// is skipped, and later cheaper cards can still be taken.
    /// </summary>
    private List<Card> TakePPCards(List<Card> cs, int max_pp)
    {
        List<Card> list = new List<Card>();
        foreach (Card card in cs)
        {
            // Stops early once the budget is exactly used up.
            if (max_pp == 0)
            {
                break;
            }
            int cost = card.cost;
            if (max_pp < cost)
            {
                continue;
            }
            // Only one copy of each card id may join the party.
            if (list.Any(t => t.id == card.id))
            {
                continue;
            }
            max_pp -= cost;
            list.Add(card);
        }
        // The party is capped at 6 cards after picking. Cards beyond the sixth still took budget
        // during the pass but are dropped here.
        return list.Take(6).ToList<Card>();
    }

    private int CmpAutoPartySort(Card x, Card y)
    {
        int num = (x.rank - y.rank) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            num = (x.id - y.id) * 1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                result = (x.carduid - y.carduid) * 1;
            }
        }
        return result;
    }

    /// <summary>
    /// The list is in descending level order, so the first threshold the exp reaches is the highest
    /// level earned. Exp below every threshold returns level 1.
    /// </summary>
    public int GetCardLevel(int rank, int exp)
    {
        List<Pair<int,int>> cardExpList = this.GetCardExpList(rank);
        using (List<Pair<int,int>>.Enumerator enumerator = cardExpList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Pair<int,int> current = enumerator.Current;
                if (exp >= current.v)
                {
                    return current.k;
                }
            }
        }
        return 1;
    }

    private List<Pair<int,int>> GetCardExpList(int rank)
    {
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.CARD_EXP);
        List<Pair<int,int>> list = new List<Pair<int, int>>();
        foreach (KeyValuePair<string, object> current in table)
        {
            // The column for a rank is rank - 1, so rank must be 1 or higher.
            list.Add(new Pair<int,int>(System.Convert.ToInt32(current.Key), (current.Value as List<object>).Get<int>((DATA_DB.CARD_EXP)(rank - 1))));
        }
        // The level-descending order is required by the first-match lookup in GetCardLevel.
        list.Sort(Fomula.CmpCardExpKeyDesc);
        return list;
    }

    public float GetExpPerc(int lvl, int rank, int exp)
    {
        int key = App.db.Get<int>(DATA_DB.DT.CARD_EXP, (DATA_DB.CARD_EXP)(rank - 1), lvl);
        int key2 = App.db.Get<int>(DATA_DB.DT.CARD_EXP, (DATA_DB.CARD_EXP)(rank - 1), lvl + 1);
        // The result is the fraction of progress from lvl toward lvl + 1. If both thresholds are
        // equal, the division yields infinity or NaN.
        return (float)(exp - key) / (float)(key2 - key);
    }

    public int GetUserLevel(int exp)
    {
        List<Pair<int,int>> userExpList = this.GetUserExpList();
        using (List<Pair<int,int>>.Enumerator enumerator = userExpList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Pair<int,int> current = enumerator.Current;
                if (exp >= current.v)
                {
                    return current.k;
                }
            }
        }
        return 1;
    }

    private List<Pair<int,int>> GetUserExpList()
    {
        Dictionary<string, object> table = App.db.GetTable(DATA_DB.DT.USER_EXP);
        List<Pair<int,int>> list = new List<Pair<int, int>>();
        foreach (KeyValuePair<string, object> current in table)
        {
            list.Add(new Pair<int,int>(System.Convert.ToInt32(current.Key), (current.Value as List<object>).Get<int>(DATA_DB.USER_EXP.user_exp)));
        }
        list.Sort(Fomula.CmpUserExpKeyDesc);
        return list;
    }

    public int GetMercenaryCost(int rank, Def.RARITY rarity)
    {
        // Cost is rank * 10 * (1 + 0.5 * rarity), rounded. Example: rank 3 with rarity 2 gives 60.
        return (int)Math.Round((double)(rank * 10 * (1f + (int)rarity * 0.5f)));
    }

    public int GetArenaMatchPoint(List<Card> cards)
    {
        int num = 0;
        long num2 = 0L;
        float num3 = 0f;
        int num4 = 0;
        float num5 = 0f;
        int count = cards.Count;
        BattleLogic.BATTLE_USER_INFO user_info;
        // Titles and cards are bundled so that party bonuses count toward the score. Each valid
        // bonus adds 500.
        user_info.cards = cards.ConvertAll<BattleCard>(c => new BattleCard(c));
        user_info.title_id = App.my.user_info.Get_Title();
        int count2 = App.fm.party_bonus_cond.GetValidBattleBonus(user_info, true, false).Count;
        foreach (Card current in cards)
        {
            num += current.ap;
            num2 += (long)current.hp;
            num3 += Fomula.devil_grow_exp_rarity_table[(int)current.rarity];
            num4 += current.level;
            num5 += Fomula.rank_table[current.rank];
        }
        // Score is 2 * ap + hp + 1000 * sum of rarity factors + 2 * sum of levels + 5000 * average
        // rank factor + 500 * bonuses. An empty list divides by a zero count.
        float value = num * 2 + num2 + num3 * 1000f + num4 * 2 + num5 / (float)count * 5000f + count2 * 500;
        return Mathf.RoundToInt(value);
    }

    public int CmpTimeSort(Card x, Card y)
    {
        // The time difference is cast to int before comparison, so very large gaps can overflow
        // and reverse the order.
        int num = (int)(x.utime - y.utime) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            num = (x.rank - y.rank) * 1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                num = ((int)(x.rarity - y.rarity)) * 1;
                if (num != 0)
                {
                    result = num;
                }
                else
                {
                    num = (x.id - y.id) * 1;
                    if (num != 0)
                    {
                        result = num;
                    }
                    else
                    {
                        num = (x.level - y.level) * 1;
                        if (num != 0)
                        {
                            result = num;
                        }
                        else
                        {
                            num = ((int)x.power - (int)y.power) * 1;
                            if (num != 0)
                            {
                                result = num;
                            }
                            else
                            {
                                result = (x.carduid - y.carduid) * 1;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    public int CmpRankSort(Card x, Card y)
    {
        int num = (x.rank - y.rank) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            num = ((int)(x.rarity - y.rarity)) * 1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                num = (x.id - y.id) * 1;
                if (num != 0)
                {
                    result = num;
                }
                else
                {
                    num = (x.level - y.level) * 1;
                    if (num != 0)
                    {
                        result = num;
                    }
                    else
                    {
                        num = ((int)x.power - (int)y.power) * 1;
                        if (num != 0)
                        {
                            result = num;
                        }
                        else
                        {
                            result = (x.carduid - y.carduid) * 1;
                        }
                    }
                }
            }
        }
        return result;
    }

    public int CmpLevelSort(Card x, Card y)
    {
        int num = (x.level - y.level) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            num = (x.rank - y.rank) * 1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                num = ((int)(x.rarity - y.rarity)) * 1;
                if (num != 0)
                {
                    result = num;
                }
                else
                {
                    num = (x.id - y.id) * 1;
                    if (num != 0)
                    {
                        result = num;
                    }
                    else
                    {
                        num = ((int)x.power - (int)y.power) * 1;
                        if (num != 0)
                        {
                            result = num;
                        }
                        else
                        {
                            result = (x.carduid - y.carduid) * 1;
                        }
                    }
                }
            }
        }
        return result;
    }

    public int CmpCostSort(Card x, Card y)
    {
        int num = (x.cost - y.cost) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            num = (x.rank - y.rank) * 1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                num = ((int)(x.rarity - y.rarity)) * 1;
                if (num != 0)
                {
                    result = num;
                }
                else
                {
                    num = (x.id - y.id) * 1;
                    if (num != 0)
                    {
                        result = num;
                    }
                    else
                    {
                        num = (x.level - y.level) * 1;
                        if (num != 0)
                        {
                            result = num;
                        }
                        else
                        {
                            num = ((int)x.power - (int)y.power) * 1;
                            if (num != 0)
                            {
                                result = num;
                            }
                            else
                            {
                                result = (x.carduid - y.carduid) * 1;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    public int CmpOuterSort(Card x, Card y)
    {
        int num = ((int)(x.kind - y.kind)) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            // After kind, every key is negated, so higher rank, rarity, id, level and power come
            // first.
            num = (x.rank - y.rank) * -1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                num = ((int)(x.rarity - y.rarity)) * -1;
                if (num != 0)
                {
                    result = num;
                }
                else
                {
                    num = (x.id - y.id) * -1;
                    if (num != 0)
                    {
                        result = num;
                    }
                    else
                    {
                        num = (x.level - y.level) * -1;
                        if (num != 0)
                        {
                            result = num;
                        }
                        else
                        {
                            num = ((int)x.power - (int)y.power) * -1;
                            if (num != 0)
                            {
                                result = num;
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

    public int CmpHeavenSort(Card x, Card y)
    {
        int num = this.HevenSortSub((int)x.kind, (int)y.kind) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            num = (x.rank - y.rank) * -1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                num = ((int)(x.rarity - y.rarity)) * -1;
                if (num != 0)
                {
                    result = num;
                }
                else
                {
                    num = (x.id - y.id) * -1;
                    if (num != 0)
                    {
                        result = num;
                    }
                    else
                    {
                        num = (x.level - y.level) * -1;
                        if (num != 0)
                        {
                            result = num;
                        }
                        else
                        {
                            num = ((int)x.power - (int)y.power) * -1;
                            if (num != 0)
                            {
                                result = num;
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
    /// The kind order is 1, then 2, then 0. Pairs not listed return 1, which keeps the comparison
    /// antisymmetric for kinds 0 to 2.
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
        int num = this.DevildomSortSub((int)x.kind, (int)y.kind) * 1;
        int result;
        if (num != 0)
        {
            result = num;
        }
        else
        {
            num = (x.rank - y.rank) * -1;
            if (num != 0)
            {
                result = num;
            }
            else
            {
                num = ((int)(x.rarity - y.rarity)) * -1;
                if (num != 0)
                {
                    result = num;
                }
                else
                {
                    num = (x.id - y.id) * -1;
                    if (num != 0)
                    {
                        result = num;
                    }
                    else
                    {
                        num = (x.level - y.level) * -1;
                        if (num != 0)
                        {
                            result = num;
                        }
                        else
                        {
                            num = ((int)x.power - (int)y.power) * -1;
                            if (num != 0)
                            {
                                result = num;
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
    /// The kind order is 2, then 0, then 1.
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
    /// Skill slots open at levels 20 and 40, for a maximum of 3.
    /// </summary>
    public int GetCardSkillCnt(int lvl)
    {
        int result;
        if (lvl >= 40)
        {
            result = 3;
        }
        else
        {
            if (lvl >= 20)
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
    /// The chosen filter goes last in ascending order: owned titles, or titles of the selected
    /// rank. After that, titles sort by rank ascending, then by id descending.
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
            int num = 0;
            switch (opt)
            {
                case Def.OWN_TITLE_LIST_SORT_OPT.COMMON:
                {
                    num = 0;
                    break;
                }
                case Def.OWN_TITLE_LIST_SORT_OPT.UNCOMMON:
                {
                    num = 1;
                    break;
                }
                case Def.OWN_TITLE_LIST_SORT_OPT.RARE:
                {
                    num = 2;
                    break;
                }
                case Def.OWN_TITLE_LIST_SORT_OPT.EPIC:
                {
                    num = 3;
                    break;
                }
            }
            if (x.m_rank == num && y.m_rank != num)
            {
                result = 1;
                return result;
            }
            if (y.m_rank == num && x.m_rank != num)
            {
                result = -1;
                return result;
            }
        }
        int num2 = (x.m_rank - y.m_rank) * 1;
        if (num2 != 0)
        {
            result = num2;
        }
        else
        {
            result = (y.m_id - x.m_id) * 1;
        }
        return result;
    }

    private static int CmpCardExpKeyDesc(Pair<int, int> x, Pair<int, int> y)
    {
        return (y.k - x.k) * 1;
    }

    private static int CmpUserExpKeyDesc(Pair<int, int> x, Pair<int, int> y)
    {
        return (y.k - x.k) * 1;
    }
}
