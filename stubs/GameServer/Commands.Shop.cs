// Stand-in for the game's server, written for this project: the shop (items for cash, today's energy
// potion, the coin lottery) and the cash shop (the balance, the cash of a product paid in the store).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// The client's GameDefine codes of the shop; Rsilvergacha and Rbuyshopcash read their own.
		const int RESULT_SHOP_ERROR_BAD_PARAMETER = -2301;
		const int RESULT_SHOP_ERROR_DAY_LIMIT = -10096;
		const int RESULT_SHOP_ERROR_FULL_ITEM = -10097;
		const int SILVER_NOT_ENOUGH = -502;
		/// <summary>Rbuyshopcash: the purchase or its receipt is not registered.</summary>
		const int BUY_CASH_FAILED = 1;

		// Columns of the tables (the client's DATA_DB.SHOP_ITEM and CASH_CHARGE).
		const int SHOP_ITEM_type = 2, SHOP_ITEM_amount_item = 3, SHOP_ITEM_amount_cash = 4;
		const int CASH_CHARGE_gold = 0, CASH_CHARGE_cash_ios = 1, CASH_CHARGE_cash_aos = 2;

		/// <summary>The most of one item a player holds (the client's ScShop checks the same).</summary>
		const int SHOP_STACK_MAX = 99;
		/// <summary>The shop item of today's energy potion: once a day, it gives an energy potion.</summary>
		const string TODAY_ENERGY_POTION = "depo";
		const int LOTTERY_SEED = 1;

		Dictionary<string, List<object>> shop_item;
		Dictionary<string, List<object>> cash_charge;
		/// <summary>The coin lottery's prizes of each gacha id: [item key, count, weight] each.</summary>
		Dictionary<string, List<object>> silver_gacha;
		readonly Random lottery = new Random(LOTTERY_SEED);
		/// <summary>The store orders whose cash was given.</summary>
		readonly HashSet<string> cash_orders = new HashSet<string>();

		/// <summary>Registers the shop's commands and reads its tables.</summary>
		void InitShopHandlers()
		{
			handlers["Qshoplist"] = Qshoplist;
			handlers["Qbuyshopitem"] = Qbuyshopitem;
			handlers["Qsilvergacha"] = Qsilvergacha;
			handlers["Qcashbalance"] = Qcashbalance;
			handlers["Qbuyshopcash"] = Qbuyshopcash;

			string dir = Path.Combine(data_dir, "patch", "client_data");
			shop_item = Json.LoadTable(Path.Combine(dir, "SHOP_ITEM.txt"));
			cash_charge = Json.LoadTable(Path.Combine(dir, "CASH_CHARGE.txt"));
			silver_gacha = Json.LoadTable(Path.Combine(data_dir, "server", "silver_gacha.json"));
		}

		/// <summary>The wallet's cash and coins, and the count of each item key given.</summary>
		Dictionary<string, object> ShopWallet(params string[] items)
		{
			var wallet = new Dictionary<string, object> { { "cash", player.Wallet("cash") }, { "coin", player.Wallet("coin") } };
			foreach (string key in items)
				wallet[key] = player.Item(key);
			return wallet;
		}

		static int ShopCost(JsonElement req, string key)
		{
			JsonElement cost;
			return req.TryGetProperty("cost", out cost) ? Int(cost, key, -1) : -1;
		}

		static string ShopText(JsonElement req, string key)
		{
			JsonElement value;
			return req.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;
		}

		void Qshoplist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rshoplist");
			packet["wallet"] = ShopWallet(player.items.Keys.ToArray());
			packet["shopitems"] = shop_item.Values.ToList();
			reply.Add(packet);
		}

		/// <summary>
		/// Sells a SHOP_ITEM row for its price in cash: the pack goes into the items (today's
		/// energy potion gives an energy potion, once a day), the stack cap kept.
		/// </summary>
		void Qbuyshopitem(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("Rbuyshopitem");
			reply.Add(packet);

			List<object> row;
			int price = ShopCost(req, "cash");
			if (!shop_item.TryGetValue(Int(req, "shopitemid", 0).ToString(), out row) || price != (int)row[SHOP_ITEM_amount_cash])
			{
				packet["res"] = RESULT_SHOP_ERROR_BAD_PARAMETER;
				return;
			}
			string type = (string)row[SHOP_ITEM_type];
			bool today_potion = type == TODAY_ENERGY_POTION;
			string item = today_potion ? "epo" : type;
			int amount = (int)row[SHOP_ITEM_amount_item];

			if (today_potion && p.today_energy_potion != 1)
				packet["res"] = RESULT_SHOP_ERROR_DAY_LIMIT;
			else if (p.Wallet("cash") < price)
				packet["res"] = RESULT_SHOP_PRICE_ERROR;
			else if (p.Item(item) + amount > SHOP_STACK_MAX)
				packet["res"] = RESULT_SHOP_ERROR_FULL_ITEM;
			if ((int)packet["res"] != 0)
				return;

			p.AddWallet("cash", -price);
			p.items[item] = p.Item(item) + amount;
			if (today_potion)
			{
				p.today_energy_potion = 0;
				packet["today_energy_potion"] = 0;
			}
			packet["wallet"] = ShopWallet(item);
			packet["reward"] = new Dictionary<string, object> { { item, amount } };
		}

		/// <summary>The coin lottery: its price in coins, then one prize picked by weight from its table.</summary>
		void Qsilvergacha(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("Rsilvergacha");
			reply.Add(packet);

			List<object> prizes;
			int price = settings.gachacost["coin"];
			if (!silver_gacha.TryGetValue(ShopText(req, "gachaid") ?? "", out prizes) || ShopCost(req, "coin") != price)
			{
				packet["res"] = RESULT_SHOP_ERROR_BAD_PARAMETER;
				return;
			}
			if (p.Wallet("coin") < price)
			{
				packet["res"] = SILVER_NOT_ENOUGH;
				return;
			}

			List<List<object>> rows = prizes.Cast<List<object>>().ToList();
			int pick = lottery.Next(rows.Sum(r => (int)r[2]));
			List<object> prize = rows.First(r => (pick -= (int)r[2]) < 0);
			string item = (string)prize[0];
			int amount = (int)prize[1];

			p.AddWallet("coin", -price);
			p.items[item] = Math.Min(p.Item(item) + amount, SHOP_STACK_MAX);
			packet["wallet"] = ShopWallet(item);
			packet["reward"] = new Dictionary<string, object> { { item, amount } };
		}

		void Qcashbalance(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rcashbalance");
			packet["balance"] = player.Wallet("cash");
			reply.Add(packet);
		}

		/// <summary>
		/// A product paid in the store: its order id (once only), CASH_CHARGE row and price give the
		/// product's cash.
		/// </summary>
		void Qbuyshopcash(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rbuyshopcash");
			reply.Add(packet);

			List<object> row;
			string order_id = ShopText(req, "orderID");
			string price = ShopText(req, "price");
			if (string.IsNullOrEmpty(order_id) || cash_orders.Contains(order_id)
				|| !cash_charge.TryGetValue(ShopText(req, "ItemID") ?? "", out row)
				|| (price != row[CASH_CHARGE_cash_ios].ToString() && price != row[CASH_CHARGE_cash_aos].ToString()))
			{
				packet["res"] = BUY_CASH_FAILED;
				return;
			}

			cash_orders.Add(order_id);
			player.AddWallet("cash", (int)row[CASH_CHARGE_gold]);
			packet["wallet"] = ShopWallet();
		}
	}
}
