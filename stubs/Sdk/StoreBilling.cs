// Stand-in for the platform store's in-app billing, written for this project. The store is not here,
// so every purchase is answered unpaid: no order id, nothing charged, and the store's message. No key,
// setting or start option changes that; only a test's own call may set it paid (paid, seen by the tests
// assembly alone), and then a purchase is answered with a new order id.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

public static class StoreBilling
{
	/// <summary>The store's answer: the order id of a paid purchase (null when unpaid) and its message.</summary>
	public delegate void PurchaseFn(string order_id, string msg);

	internal static bool paid;

	public static void Purchase(string product_id, string price, PurchaseFn answer)
	{
		if (!paid)
		{
			answer(null, "The store did not take the payment for " + product_id + " (" + price + "): nothing was charged.");
			return;
		}
		answer("order-" + Guid.NewGuid().ToString("N"), string.Empty);
	}
}
