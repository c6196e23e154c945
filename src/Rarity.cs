using UnityEngine;

/// <summary>
/// Rarity grades by their gacha names, as Def.RARITY values (N common, R uncommon, SR rare,
/// UR unique).
/// </summary>
public static class Rarity
{
	public const Def.RARITY SR = Def.RARITY.rare;
}
