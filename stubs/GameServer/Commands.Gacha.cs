// Stand-in for the game's server, written for this project: the gacha (summons, the jackpot), each reply worked out from the player's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Rgacha errors the client handles: the price is not the current one (it asks the prices again),
		// the wallet is short, the card box is full, the summon is not open.
		const int GACHA_WRONG_COST = -501, GACHA_SHORT = -502, GACHA_CARD_FULL = -503, GACHA_CLOSED = -506;

		const int MILEAGE_REWARD_point = 1, MILEAGE_REWARD_mile_reward_item = 2;

		/// <summary>Mileage a premium or ticket card adds; the gauge is full at MILEAGE_MAX and starts again.</summary>
		const int MILEAGE_PER_CARD = 10, MILEAGE_MAX = 500;

		/// <summary>The card ranks each summon draws from (CARD_BIRTH rows of a rank in [low, high]).</summary>
		static readonly Dictionary<string, int[]> GACHA_RANKS = new Dictionary<string, int[]> {
			{ "fp", new[] { 1, 3 } }, { "premium", new[] { 3, 5 } }, { "ticket", new[] { 3, 5 } }, { "event_gacha", new[] { 3, 5 } },
		};

		Dictionary<string, List<object>> mileage_reward;
		readonly Random gacha_random = new Random(8);

		void InitGachaHandlers()
		{
			handlers["Qgacha"] = Qgacha;
			handlers["Qjackpot"] = Qjackpot;
			mileage_reward = Json.LoadTable(Path.Combine(data_dir, "patch", "client_data", "MILEAGE_REWARD.txt"));
		}

		/// <summary>The price key and amount of a summon now: friend points a card, cash for one or the group, one ticket, the event's price.</summary>
		KeyValuePair<string, int> GachaPrice(string gachaid, int cnt)
		{
			switch (gachaid)
			{
			case "fp": return new KeyValuePair<string, int>("fp", settings.gachacost["fp"]);
			case "premium": return new KeyValuePair<string, int>("cash", settings.gachacost[cnt == 1 ? "premium_solo" : "premium_group"]);
			case "ticket": return new KeyValuePair<string, int>("gti", 1);
			case "event_gacha":
				var cost = settings.events.GetValueOrDefault("event_gacha_cost") as Dictionary<string, object>;
				if (Convert.ToInt32(settings.events.GetValueOrDefault("gacha") ?? 0) != 0 && cost != null && cost.Count > 0)
					return new KeyValuePair<string, int>(cost.Keys.First(), Convert.ToInt32(cost.Values.First()));
				break;
			}
			return new KeyValuePair<string, int>(null, 0);
		}

		/// <summary>
		/// Qgacha {gachaid, cost: {key: price}, cnt}: draws cnt cards with a seeded pick from the
		/// CARD_BIRTH rows of the summon's ranks but the bosses (stats between the row's min and max), takes the
		/// price (friend points a card, else once), adds the mileage of premium and ticket cards
		/// and gives the mileage rewards passed into the gift box.
		/// </summary>
		void Qgacha(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			PlayerState p = player;
			string gachaid = req.TryGetProperty("gachaid", out JsonElement id) ? id.GetString() : "";
			int cnt = Math.Max(Int(req, "cnt", 1), 1);
			Dictionary<string, object> packet = Packet("Rgacha");
			reply.Add(packet);

			KeyValuePair<string, int> price = GachaPrice(gachaid, cnt);
			int[] ranks;
			if (price.Key == null || !GACHA_RANKS.TryGetValue(gachaid, out ranks))
			{
				packet["res"] = GACHA_CLOSED;
				return;
			}
			req.TryGetProperty("cost", out JsonElement cost);
			if (cost.ValueKind != JsonValueKind.Object || Int(cost, price.Key, -1) != price.Value)
			{
				packet["res"] = GACHA_WRONG_COST;
				return;
			}
			int total = gachaid == "fp" ? price.Value * cnt : price.Value;
			if (p.Have(price.Key) < total)
			{
				packet["res"] = GACHA_SHORT;
				return;
			}
			if (p.cards.Count + cnt > p.MaxCards())
			{
				packet["res"] = GACHA_CARD_FULL;
				return;
			}

			p.Take(price.Key, total);
			List<string> pool = card_birth.Keys.Where(k => {
				int rank = Json.Cell(card_birth, int.Parse(k), CARD_BIRTH_card_rank);
				return rank >= ranks[0] && rank <= ranks[1] && !"B".Equals(card_birth[k][CARD_BIRTH_card_classfiy]);
			}).OrderBy(k => int.Parse(k)).ToList();
			var cards = new List<object>();
			for (int i = 0; i < cnt; i++)
			{
				int card_id = int.Parse(pool[gacha_random.Next(pool.Count)]);
				cards.Add(CardRecord(p.AddNewCard(card_id, Stat(card_id, CARD_BIRTH_ap_min), Stat(card_id, CARD_BIRTH_dp_min), Stat(card_id, CARD_BIRTH_hp_min), now)));
			}
			if (gachaid == "premium")
				p.firstgacha = 0;
			if (gachaid == "premium" || gachaid == "ticket")
				AddMileage(MILEAGE_PER_CARD * cnt, now);

			packet["reward"] = new Dictionary<string, object> { { "card", cards } };
			packet["gachaid"] = gachaid;
			packet["wallet"] = new Dictionary<string, object> { { price.Key, p.Have(price.Key) }, { "mileage", p.Wallet("mileage") } };
			packet["mileage"] = p.Wallet("mileage");
		}

		/// <summary>A stat between the card's min (column col) and max (the next column).</summary>
		int Stat(int card_id, int col)
		{
			int min = Json.Cell(card_birth, card_id, col);
			return gacha_random.Next(min, Math.Max(min, Json.Cell(card_birth, card_id, col + 1)) + 1);
		}

		/// <summary>Adds mileage: each MILEAGE_REWARD point passed puts its reward into the gift box; a full gauge starts again.</summary>
		void AddMileage(int amount, long now)
		{
			int from = player.Wallet("mileage");
			foreach (List<object> row in mileage_reward.Values)
			{
				int point = row.Count > MILEAGE_REWARD_point && row[MILEAGE_REWARD_point] is int ? (int)row[MILEAGE_REWARD_point] : 0;
				var item = row.Count > MILEAGE_REWARD_mile_reward_item ? row[MILEAGE_REWARD_mile_reward_item] as Dictionary<string, object> : null;
				for (int m = point; m > 0 && m <= from + amount; m += MILEAGE_MAX)
					if (m > from && item != null)
						player.AddGift(0, "mileage " + point, new Dictionary<string, object>(item), now);
			}
			player.wallet["mileage"] = (from + amount) % MILEAGE_MAX;
		}

		/// <summary>Rjackpot: the jackpot, the end of its period (the next one of the player's schedule, else the next server-local midnight) and the wallet.</summary>
		void Qjackpot(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			PlayerState p = player;
			long local = now + settings.timezone;
			long end = p.jackpot_time.Where(t => t > now).DefaultIfEmpty(local - local % 86400 + 86400 - settings.timezone).Min();
			Dictionary<string, object> packet = Packet("Rjackpot");
			packet["jackpot"] = p.jackpot;
			packet["jackpot_time"] = end;
			packet["wallet"] = new Dictionary<string, object> { { "jackpot", p.jackpot }, { "mileage", p.Wallet("mileage") } };
			reply.Add(packet);
		}
	}
}
