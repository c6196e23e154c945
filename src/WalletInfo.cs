/*
 * Holds the player's currency counts as plain ints. Init overwrites all seven at once, and each
 * Set_ replaces one value exactly as given, with no clamping or range check.
 */
using UnityEngine;

/// <summary>
/// The player's currencies (App.my.wallet_info): coins, cash (gems), event coins, option
/// recontract points, upgrade points and mail stickers.
/// </summary>
public class WalletInfo
{
	int coin;
	int cash;
	int event_coin;
	/// <summary>
	/// Stored beside event_coin, but nothing here keeps event_coin at or below it, so any caller
	/// that needs that limit must check it itself.
	/// </summary>
	int event_coin_max;
	int op;				// option recontract points
	int upgradepoint;
	int sticker;

	/// <summary>
	/// Every parameter is an int, so two arguments swapped in a call still compile and land in the
	/// wrong fields.
	/// </summary>
	public void Init(int coin, int cash, int event_coin, int event_coin_max, int op, int upgradepoint, int sticker)
	{
		this.coin = coin;
		this.cash = cash;
		this.event_coin = event_coin;
		this.event_coin_max = event_coin_max;
		this.op = op;
		this.upgradepoint = upgradepoint;
		this.sticker = sticker;
	}

	public int Get_coin() { return coin; }
	public int Get_cash() { return cash; }
	public int Get_event_coin() { return event_coin; }
	public int Get_event_coin_max() { return event_coin_max; }
	public int Get_op() { return op; }
	public int Get_upgradepoint() { return upgradepoint; }

	public void Set_coin(int coin) { this.coin = coin; }
	public void Set_cash(int cash) { this.cash = cash; }
	public void Set_event_coin(int event_coin) { this.event_coin = event_coin; }
	public void Set_event_coin_max(int event_coin_max) { this.event_coin_max = event_coin_max; }
	public void Set_op(int op) { this.op = op; }
	public void Set_upgradepoint(int upgradepoint) { this.upgradepoint = upgradepoint; }
	public void Set_sticker(int sticker) { this.sticker = sticker; }
}
