/*
 * Keeps the player's item counts in one array indexed by the numeric Def.ITEM_ID value; Init fills
 * eight slots, and the getter and setter check each index.
 */
using UnityEngine;

/// <summary>
/// Counts of the items the player holds, by Def.ITEM_ID (potions and tickets).
/// </summary>
public class ItemInfo
{
	int[] item_count = new int[(int)Def.ITEM_ID._ITEM_MAX];

	public void Init(int hpo, int phpo, int rpo, int epo, int wppo, int lpo, int gti, int rti)
	{
		Set_item_count(Def.ITEM_ID._HEALTH_POTION, hpo);
		Set_item_count(Def.ITEM_ID._P_HEALTH_POTION, phpo);
		Set_item_count(Def.ITEM_ID._REVIVE_POTION, rpo);
		Set_item_count(Def.ITEM_ID._ENERGY_POTION, epo);
		Set_item_count(Def.ITEM_ID._WATCH_POTION, wppo);
		Set_item_count(Def.ITEM_ID._FORTUNE_POTION, lpo);
		Set_item_count(Def.ITEM_ID._GACHA_TICKET, gti);
		Set_item_count(Def.ITEM_ID._RECONTRACT_TICKET, rti);
	}

	public int Get_item_count(Def.ITEM_ID id)
	{
		int i = (int)id;
		// Slot 0 and ids at or past _ITEM_MAX are never stored, so they always read as 0.
		return (i > 0 && i < item_count.Length) ? item_count[i] : 0;
	}

	public void Set_item_count(Def.ITEM_ID id, int cnt)
	{
		int i = (int)id;
		// An id out of that range, slot 0 included, is ignored without an error.
		if (i > 0 && i < item_count.Length) {
			item_count[i] = cnt;
		}
	}
}
