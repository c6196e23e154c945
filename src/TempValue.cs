using UnityEngine;

/// <summary>
/// Values kept between a request and its reply (App.tv): the cash item being bought and its price,
/// echoed back with the purchase.
/// </summary>
public class TempValue
{
	public string buy_cash_id;
	public string buy_cash_price;
}
