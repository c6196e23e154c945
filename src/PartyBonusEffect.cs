/*
 * Applies party-bonus table entries to battle cards. EffectOn drops dead cards from the user's
 * side and asks the condition checker which bonus ids currently hold. For each id it applies two
 * stat sets, order 1 and order 2, each to the cards that its own target column selects.
 * GetTargetType reads that column and parses it into TARGET, and GetTargets turns the type into a
 * card list taken from the living party or the enemies. A stat set whose target column is empty
 * gets no targets and is skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PartyBonusEffect
{
    /// <summary>
    /// Enemy targets use negative values and party targets use positive ones from 1 upward.
    /// GetTargetType parses table text by member name, so the table strings must match these names
    /// exactly, and Enum.Parse throws on any other text.
    /// </summary>
    public enum TARGET
    {
        none        = 0 ,
        enemy_one   = -1,
        enemy_all   = -2,
        enemy_heaven = -3,
        enemy_devildom = -4,
        enemy_outer = -5,
        enemy_special = -6,


        party_one   = 1 ,
        party_all      ,
        party_cond     ,
        party_without_cond,
        party_special  ,
        party_deaths   ,
        party_heaven   ,
        party_devildom ,
        party_outer    ,
    }

    public  void EffectOn(BattleLogic.BATTLE_USER_INFO src_battle_info, List<BattleCard> enemys, bool is_raid_boss_battle = false)
    {
        // Counted before the dead are filtered out: with 5 cards of which 2 are dead, dead_cnt is
        // 2 and party keeps 3.
        int dead_cnt = src_battle_info.cards.Count( p => p.isDeath);

        List<BattleCard> party = src_battle_info.cards.FindAll(p => p.isDeath == false);
        bool is_front_death = src_battle_info.cards[0].isDeath == false; //클라이언트에서 인원을 빼서 순서가 바뀌기 때문에 전장에 인원이 이상함으로 조건에 문제가 생김으로 거꾸로 처리
        // From here src_battle_info.cards holds new BattleCard instances built from the living
        // cards, while the bonuses below go to the objects in party, the list those were built
        // from.
        src_battle_info.cards = party.ConvertAll(c =>new BattleCard(c));
        // Set before GetValidBattleBonus, which receives src_battle_info.
        src_battle_info.title_id        = App.my.user_info.Get_Title();


        List<string> bonus_ids = App.fm.party_bonus_cond.GetValidBattleBonus(src_battle_info, is_front_death, is_raid_boss_battle);
    
        bool is_df_card = false;
        foreach(string id in bonus_ids)
        {
            // Order 1 pairs the target1 column with the first stat set (ap1, dp1, hp1,
            // skill_rate1, critical_rate1). A null list means the target is none, and that set is
            // skipped for this id.
            List<BattleCard> bet_targets = GetTargets(1, id, party, enemys);
            if ( bet_targets != null){

                List<object> row = App.db.GetRow(DATA_DB.DT.PARTY_BONUS, id);

                object ap1           = row.Get<object>(DATA_DB.PARTY_BONUS.ap1);
                object dp1           = row.Get<object>(DATA_DB.PARTY_BONUS.dp1);
                object hp1           = row.Get<object>(DATA_DB.PARTY_BONUS.hp1);
                float skill_rate_1   = row.Get<float> (DATA_DB.PARTY_BONUS.skill_rate1);
                float critical_rate1 = row.Get<float> (DATA_DB.PARTY_BONUS.critical_rate1);

                TARGET target_type = GetTargetType(1, id);
                // Only party_deaths passes dead_cnt, the count of fallen cards taken before
                // filtering, to the card's update.
                if ( target_type != TARGET.party_deaths )
                {
                    foreach( BattleCard card in bet_targets)
                    {
                        // Recomputed from each card's own classfiy, so the flag never carries over
                        // from an earlier card.
                        is_df_card = (card.classfiy == 7);
                        card.UpdatePartyBonus(ap1, dp1,  hp1, skill_rate_1, critical_rate1, is_df_card);
                    }

                }else{
                    foreach( BattleCard card in bet_targets)
                    {
                        is_df_card = (card.classfiy == 7);
                        card.UpdatePartyBonusWithDeathCnt(ap1, dp1,  hp1, skill_rate_1, critical_rate1, dead_cnt, is_df_card);
                    }
                }
            }
            
            // Same flow with target2 and the second stat set, so the two sets of one bonus id can
            // land on different cards.
            List<BattleCard> ap_targets = GetTargets(2, id, party, enemys);
            if ( ap_targets != null)
            {
                List<object> row = App.db.GetRow(DATA_DB.DT.PARTY_BONUS, id);

                object ap2            = row.Get<object>(DATA_DB.PARTY_BONUS.ap2);
                object dp2           = row.Get<object>(DATA_DB.PARTY_BONUS.dp2);
                object hp2            = row.Get<object>(DATA_DB.PARTY_BONUS.hp2);
                float skill_rate_2    = row.Get<float> (DATA_DB.PARTY_BONUS.skill_rate2);
                float critical_rate_2 = row.Get<float> (DATA_DB.PARTY_BONUS.critical_rate2);

                TARGET target_type    = GetTargetType(2, id);
                if ( target_type != TARGET.party_deaths )
                {
                    foreach( BattleCard card in ap_targets)
                    {
                        is_df_card = (card.classfiy == 7);

                        card.UpdatePartyBonus(ap2, dp2,  hp2, skill_rate_2, critical_rate_2, is_df_card);
                    }

                }else{
                    foreach( BattleCard card in ap_targets)
                    {
                        is_df_card = (card.classfiy == 7);
                        card.UpdatePartyBonusWithDeathCnt(ap2, dp2,  hp2, skill_rate_2, critical_rate_2, dead_cnt, is_df_card);
                    }
                }
            }
        }

    }
    
    //order 1:bet , 2: attack

    private TARGET GetTargetType(int order, string bonus_id)
    {
        bool is_bet = (order == 1);

        DATA_DB.PARTY_BONUS bet_target = (is_bet) ? DATA_DB.PARTY_BONUS.target1 : DATA_DB.PARTY_BONUS.target2;

        string bet_target_type   = App.db.Get<string>(DATA_DB.DT.PARTY_BONUS, bet_target, bonus_id);

        // An empty target column maps to none, which GetTargets turns into a null list.
        if (bet_target_type == null) return TARGET.none;

        return (TARGET)System.Enum.Parse(typeof(TARGET),bet_target_type );
    }

    private List<BattleCard> GetTargets(int order, string bonus_id, List<BattleCard> party, List<BattleCard> enemys)//유저, 몬스터
    {
        bool is_bet = (order == 1);
        TARGET target_type = GetTargetType(order, bonus_id);

        int target_index;
        List<BattleCard> targets;

        switch(target_type)
        {
        case TARGET.enemy_one:
            // Integer Random.Range excludes the upper bound: with 3 enemies the index is 0 to 2.
            // The list needs at least one entry.
            target_index    = UnityEngine.Random.Range(0, enemys.Count);
            targets = new List<BattleCard>();
            targets.Add(enemys[target_index]);
            return targets;

        case TARGET.enemy_all:
            // Returns the caller's list itself rather than a filtered copy, as party_all does with
            // party.
            return enemys;

        case TARGET.enemy_heaven:
            return enemys.FindAll(e => e.kind == Def.KIND.heaven);
        
        case TARGET.enemy_devildom:
            return enemys.FindAll(e => e.kind == Def.KIND.devildom);

        case TARGET.enemy_outer:
            return enemys.FindAll(e => e.kind == Def.KIND.outer);

        case TARGET.party_outer:
            return party.FindAll(p => p.kind == Def.KIND.outer);
        
        case TARGET.party_heaven:
            return party.FindAll(p => p.kind == Def.KIND.heaven);

        case TARGET.party_devildom:
            return party.FindAll(p => p.kind == Def.KIND.devildom);

        case TARGET.enemy_special:
            DATA_DB.PARTY_BONUS bet_special_type = (is_bet) ? DATA_DB.PARTY_BONUS.special_ids1 : DATA_DB.PARTY_BONUS.special_ids2;
            // The special_ids column matching the order holds boxed values; each is cast to int
            // and compared with card ids.
            List<int> enemy_special_ids = App.db.Get< List<object> >(DATA_DB.DT.PARTY_BONUS, bet_special_type, bonus_id).ConvertAll(o=>(int)o);
            return enemys.FindAll(p => enemy_special_ids.Contains(p.id));

        case TARGET.party_one:
            target_index    = UnityEngine.Random.Range(0, party.Count);
            targets = new List<BattleCard>();
            targets.Add(party[target_index]);
            return targets;

        case TARGET.party_all:
            return party;
        
        case TARGET.party_cond:
            // Both cond cases read the single cond_val column whatever the order. party_cond keeps
            // the listed ids and party_without_cond keeps every other card.
            List<int> party_cond = App.db.Get< List<object> >(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.cond_val, bonus_id).ConvertAll(o=>(int)o);
            return party.FindAll(p => party_cond.Contains(p.id));
        
        case TARGET.party_without_cond:
            List<int> party_without_cond = App.db.Get< List<object> >(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.cond_val, bonus_id).ConvertAll(o=>(int)o);
            return party.FindAll(p => (party_without_cond.Contains(p.id) == false));
    
        case TARGET.party_special:
            DATA_DB.PARTY_BONUS try_change_satte_type = (is_bet) ? DATA_DB.PARTY_BONUS.special_ids1 : DATA_DB.PARTY_BONUS.special_ids2;
            List<int> party_special_ids = App.db.Get< List<object> >(DATA_DB.DT.PARTY_BONUS, try_change_satte_type, bonus_id).ConvertAll(o=>(int)o);
            return party.FindAll(p => party_special_ids.Contains(p.id));
            
        case TARGET.party_deaths:
            // party already holds only living cards, so this returns all of them in a new list.
            return party.FindAll(p => p.isDeath == false);
       
        default:
            // Only TARGET.none reaches here, since every other member has its own case.
            return null;
        }
	}
}
