using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Decides which PARTY_BONUS rows a party earns (App.fm.party_bonus_cond). Each row names its
/// condition in cond_type (a COND_TYPE value) with cond_val as its argument (card ids, a kind, a hit
/// count). The title the player wears adds the row named by TITLE_LIST.bonus_id. PartyBonusEffect
/// then applies the earned rows in battle.
/// </summary>
public class PartyBonusCond
{
	public enum COND_TYPE
	{
		NONE		= 0,	// never earned
		MEMBER_ALL	= 1,	// every card id of cond_val is in the party
		MEMBER_ANY	= 2,	// at least one card id of cond_val is in the party
		LEADER		= 3,	// the leader (front card, alive) is one of cond_val: the leader bonus
		TITLE		= 4,	// earned through the worn title only (TITLE_LIST.bonus_id)
		KIND_ALL	= 5,	// every card of the party is of kind cond_val[0] (Def.KIND)
		RAID_HIT	= 6,	// a raid boss battle where the raid's hits (all_hits) reach cond_val[0]
	}

	/// <summary>
	/// Hits the raid party has landed so far, as the raid reply counts them.
	/// </summary>
	public int all_hits = 0;

	/// <summary>
	/// The leader bonus found by the last check, 0 = none.
	/// </summary>
	int leader_bonus_id = 0;

	/// <summary>
	/// Ids (PARTY_BONUS keys, ascending) of the bonuses the party earns. info.cards is the party in
	/// position order; dead cards count as absent. front_alive tells whether the front card (the
	/// leader) is alive, since callers may have dropped dead cards from the list already.
	/// </summary>
	public List<string> GetValidBattleBonus(BattleLogic.BATTLE_USER_INFO info, bool front_alive, bool is_raid_boss)
	{
		List<BattleCard> party = (info.cards != null) ? info.cards.FindAll(c => c != null && !c.isDeath) : new List<BattleCard>();
		BattleCard leader = (front_alive && party.Count > 0) ? party[0] : null;
		string title_bonus_id = GetTitleBonusID(info.title_id);

		List<string> valid = new List<string>();
		leader_bonus_id = 0;

		foreach (string id in GetBonusIDs()) {
			COND_TYPE cond = GetCondType(id);
			List<int> cond_val = GetCondVal(id);
			bool is_valid = false;

			switch (cond) {
			case COND_TYPE.MEMBER_ALL:
				is_valid = cond_val.Count > 0 && cond_val.All(cid => party.Exists(c => c.id == cid));
				break;
			case COND_TYPE.MEMBER_ANY:
				is_valid = cond_val.Any(cid => party.Exists(c => c.id == cid));
				break;
			case COND_TYPE.LEADER:
				is_valid = leader != null && cond_val.Contains(leader.id);
				if (is_valid && leader_bonus_id == 0) {
					leader_bonus_id = Convert.ToInt32(id);
				}
				break;
			case COND_TYPE.TITLE:
				is_valid = id == title_bonus_id;
				break;
			case COND_TYPE.KIND_ALL:
				is_valid = party.Count > 0 && cond_val.Count > 0 && party.All(c => (int)c.kind == cond_val[0]);
				break;
			case COND_TYPE.RAID_HIT:
				is_valid = is_raid_boss && cond_val.Count > 0 && all_hits >= cond_val[0];
				break;
			}

			if (is_valid) {
				valid.Add(id);
			}
		}

		return valid;
	}

	/// <summary>
	/// The leader bonus the last checked party earned (0 = none).
	/// </summary>
	public int GetLeaderBonusID()
	{
		return leader_bonus_id;
	}

	/// <summary>
	/// The cards of the party that make the bonus: those named by its condition, the leader for the
	/// leader bonus, the whole party for a kind bonus. Title and raid bonuses name no card.
	/// </summary>
	public List<BattleCard> GetMatchers(string bonus_id, List<BattleCard> cards)
	{
		List<BattleCard> party = (cards != null) ? cards.FindAll(c => c != null) : new List<BattleCard>();
		List<int> cond_val = GetCondVal(bonus_id);

		switch (GetCondType(bonus_id)) {
		case COND_TYPE.MEMBER_ALL:
		case COND_TYPE.MEMBER_ANY:
			return party.FindAll(c => cond_val.Contains(c.id));
		case COND_TYPE.LEADER:
			return party.Take(1).Where(c => cond_val.Contains(c.id)).ToList();
		case COND_TYPE.KIND_ALL:
			return party.FindAll(c => cond_val.Count > 0 && (int)c.kind == cond_val[0]);
		default:
			return new List<BattleCard>();
		}
	}

	#region table
	List<string> GetBonusIDs()
	{
		List<string> ids = App.db.GetKeys(DATA_DB.DT.PARTY_BONUS);
		if (ids == null) return new List<string>();
		ids = new List<string>(ids);
		ids.Sort((x, y) => Convert.ToInt32(x).CompareTo(Convert.ToInt32(y)));
		return ids;
	}

	COND_TYPE GetCondType(string bonus_id)
	{
		return (COND_TYPE)App.db.Get<int>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.cond_type, bonus_id);
	}

	List<int> GetCondVal(string bonus_id)
	{
		List<object> val = App.db.Get<List<object>>(DATA_DB.DT.PARTY_BONUS, DATA_DB.PARTY_BONUS.cond_val, bonus_id);
		return (val != null) ? val.ConvertAll(o => Convert.ToInt32(o)) : new List<int>();
	}

	/// <summary>
	/// The PARTY_BONUS id the worn title gives, null for no title or a title without a bonus.
	/// </summary>
	string GetTitleBonusID(int title_id)
	{
		if (title_id == 0) return null;
		int bonus_id = App.db.Get<int>(DATA_DB.DT.TITLE_LIST, DATA_DB.TITLE_LIST.bonus_id, title_id);
		return (bonus_id != 0) ? bonus_id.ToString() : null;
	}
	#endregion
}
