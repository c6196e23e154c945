using UnityEngine;

/// <summary>
/// Prices from the data tables (App.ci): a CASH_COST_TYPE is the id of its CASH_COST row, a
/// COIN_COST_TYPE the id of its COIN_COST row.
/// </summary>
public class CostInfo
{
	public int GetCashCost(Def.CASH_COST_TYPE type)
	{
		return App.db.Get<int>(DATA_DB.DT.CASH_COST, DATA_DB.CASH_COST.cost, (int)type);
	}

	public int GetCoinCost(Def.COIN_COST_TYPE type)
	{
		return App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, (int)type);
	}

	/// <summary>
	/// The base coin price of a devil merge.
	/// </summary>
	public int GetCoinDevilMerge()
	{
		return GetCoinCost(Def.COIN_COST_TYPE.DEVIL_MERGE);
	}
}
