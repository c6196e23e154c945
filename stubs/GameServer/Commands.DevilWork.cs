// Stand-in for the game's server, written for this project: devil work (merge, upgrade, recontract,
// option recontract, skill swap) and card selling, each reply worked out from the player's cards and
// wallet with the client's own price and exp formulas (Fomula) and a seeded random pick.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		const int RESULT_RDEVIL_1CARD_MAX_LEVEL = -10039;

		// Columns and rows of the tables read here (the client's DATA_DB enums, Def.COIN_COST_TYPE, Def.CASH_COST_TYPE).
		const int CARD_BIRTH_rarity = 2, CARD_BIRTH_card_kind = 3, CARD_BIRTH_ap_max = 6;
		const int CARD_UPGRADE_meterial_id = 4, CARD_UPGRADE_meterial_cnt = 5, CARD_UPGRADE_cost = 6, CARD_UPGRADE_need_point = 7;
		const int UPGRADE_EXCHANGE_POINT_cost = 3, UPGRADE_EXCHANGE_POINT_get_point = 4;
		const int OPTION_POINT_COST_cost = 1;
		const int COIN_COST_DEVIL_MERGE = 1, COIN_COST_SKILL_SWAP = 2;
		const int CASH_COST_RECONTRACT = 17, CASH_COST_OPTION_RECONTRACT = 47;
		const int CARD_MAX_LEVEL = 40, POWERS = 5, OPTION_SLOTS = 4, RARITY_UNIQUE = 3;

		// The client's Fomula factors: by rank for the sell price and the merge exp, by rarity for both.
		static readonly float[] SELL_RANK = { 0f, 1f, 1.5f, 2.5f, 4f, 6f, 7f };
		static readonly float[] MERGE_RANK = { 0f, 0.6f, 1f, 1.5f, 3f, 5f, 6f };
		static readonly float[] RARITY_RATE = { 1f, 1.1f, 1.2f, 1.5f };

		Dictionary<string, List<object>> card_exp, card_upgrade, upgrade_exchange_point, card_option, option_point_cost;
		readonly Random devil_random = new Random(9);

		void InitDevilWorkHandlers()
		{
			string dir = Path.Combine(data_dir, "patch", "client_data");
			card_exp = Json.LoadTable(Path.Combine(dir, "CARD_EXP.txt"));
			card_upgrade = Json.LoadTable(Path.Combine(dir, "CARD_UPGRADE.txt"));
			upgrade_exchange_point = Json.LoadTable(Path.Combine(dir, "UPGRADE_EXCHANGE_POINT.txt"));
			card_option = Json.LoadTable(Path.Combine(dir, "CARD_OPTION.txt"));
			option_point_cost = Json.LoadTable(Path.Combine(dir, "OPTION_POINT_COST.txt"));

			handlers["QcardCombine"] = QcardCombine;
			handlers["QdevilUpgrade"] = QdevilUpgrade;
			handlers["Qrecontract"] = Qrecontract;
			handlers["QoptionRecontract"] = QoptionRecontract;
			handlers["QpreSkillswap"] = QpreSkillswap;
			handlers["Qskillswap"] = Qskillswap;
			handlers["Qsellcard"] = Qsellcard;
			handlers["QsellCardForPoint"] = QsellCardForPoint;
		}

		#region formulas
		int Rank(PlayerState.PlayerCard c)
		{
			return Math.Clamp(Json.Cell(card_birth, c.card_id, CARD_BIRTH_card_rank), 1, SELL_RANK.Length - 1);
		}

		float RarityRate(PlayerState.PlayerCard c)
		{
			return RARITY_RATE[Math.Clamp(Json.Cell(card_birth, c.card_id, CARD_BIRTH_rarity), 0, RARITY_RATE.Length - 1)];
		}

		/// <summary>The card's level: the highest CARD_EXP row whose exp (the column of its rank) it has reached.</summary>
		int CardLevel(PlayerState.PlayerCard c)
		{
			int level = 1;
			foreach (string key in card_exp.Keys)
				if (c.exp >= Json.Cell(card_exp, int.Parse(key), Rank(c) - 1))
					level = Math.Max(level, int.Parse(key));
			return level;
		}

		/// <summary>Fomula.GetCardMergeResultExp: what a fed card adds to the base, times the day's card exp event (percent, 0 = none).</summary>
		int MergeExp(PlayerState.PlayerCard c)
		{
			object ev;
			int percent = settings.events.TryGetValue("daily_card_exp", out ev) && ev is int && (int)ev != 0 ? (int)ev : 100;
			float m = MERGE_RANK[Rank(c)];
			return (int)((100f * (m * m) + 100f * (m * m) * (RarityRate(c) * 1.5 - 1.0) + c.exp * 0.6) * (double)(percent / 100f));
		}

		/// <summary>Fomula.GetCardMergePrice: the DEVIL_MERGE coin cost and half the fed card's exp.</summary>
		int MergePrice(PlayerState.PlayerCard c)
		{
			return (int)(Json.Cell(coin_cost, COIN_COST_DEVIL_MERGE, COIN_COST_cost) + (float)c.exp * 0.5f);
		}

		/// <summary>Fomula.GetCardSellPrice: 50 r² (1.5 m), r and m the rank and rarity factors.</summary>
		int SellPrice(PlayerState.PlayerCard c)
		{
			float r = SELL_RANK[Rank(c)];
			float price = 50f * r * r;
			return (int)(price + price * (RarityRate(c) * 1.5f - 1f));
		}

		/// <summary>The UPGRADE_EXCHANGE_POINT row of a card: four a rank, one a rarity.</summary>
		int ExchangeRow(PlayerState.PlayerCard c)
		{
			return (Rank(c) - 1) * 4 + Json.Cell(card_birth, c.card_id, CARD_BIRTH_rarity) + 1;
		}

		/// <summary>Fomula.GetCardUpgradeExchangePoint: the row's points times the day's devil point event (percent, -1 = none).</summary>
		int ExchangePoints(PlayerState.PlayerCard c)
		{
			object ev;
			float rate = settings.events.TryGetValue("daily_devilpoint", out ev) && ev is int && (int)ev != -1 ? (int)ev / 100f : 1f;
			return (int)Math.Truncate((double)(Json.Cell(upgrade_exchange_point, ExchangeRow(c), UPGRADE_EXCHANGE_POINT_get_point) * rate));
		}
		#endregion

		/// <summary>
		/// The cards a request lists under key: the player's, each once, outside the party and other
		/// than `except`; null when one is not so, or none is listed.
		/// </summary>
		List<PlayerState.PlayerCard> Listed(JsonElement req, string key, PlayerState.PlayerCard except = null)
		{
			JsonElement list;
			if (!req.TryGetProperty(key, out list) || list.ValueKind != JsonValueKind.Array)
				return null;
			var cards = list.EnumerateArray().Select(e => e.ValueKind == JsonValueKind.Number ? player.FindCard(e.GetInt32()) : null).ToList();
			if (cards.Count == 0 || cards.Distinct().Count() != cards.Count || cards.Any(c => c == null || c == except || player.InParty(c.carduid)))
				return null;
			return cards;
		}

		/// <summary>The reply of a changed card: the card record under card_key, the party's rank, the wallet values named.</summary>
		Dictionary<string, object> CardReply(string cmd, string card_key, object card, params string[] wallet)
		{
			Dictionary<string, object> packet = Packet(cmd);
			packet[card_key] = card;
			packet["partyrank"] = PartyRank();
			packet["wallet"] = Wallet(wallet);
			return packet;
		}

		#region merge and upgrade
		/// <summary>
		/// QcardCombine {basecardid, offercards, cost: {coin}}: the fed cards are used up and their merge
		/// exp is added to the base card as a battle's exp (CardExp), for the merge price of each.
		/// </summary>
		void QcardCombine(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState.PlayerCard card = player.FindCard(Int(req, "basecardid", 0));
			List<PlayerState.PlayerCard> offers = Listed(req, "offercards", card);
			int res = card == null || offers == null ? RESULT_ATT_CARD_CHK_ERROR
				: CardLevel(card) >= CARD_MAX_LEVEL ? RESULT_RDEVIL_1CARD_MAX_LEVEL
				: Pay(req, "coin", offers.Sum(MergePrice));
			if (res != 0)
			{
				reply.Add(Result("RcardCombine", res));
				return;
			}
			CardExp(card, offers.Sum(MergeExp));
			player.cards.RemoveAll(offers.Contains);
			reply.Add(CardReply("RcardCombine", "basecard", CardRecord(card), "coin"));
		}

		/// <summary>
		/// QdevilUpgrade {basecarduids, offercardinfo: [material card id, count], cost: {coin, up}}: for the
		/// CARD_UPGRADE row of the card's rank, rarity and kind, the materials (the lowest of that id
		/// outside the party) are used up and the card becomes a card of the next rank and the same kind
		/// (a seeded pick), with new stats drawn in its range and no exp.
		/// </summary>
		void QdevilUpgrade(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.PlayerCard card = p.FindCard(Int(req, "basecarduids", 0));
			int row = card == null ? 0 : (Rank(card) - 1) * 9 + Json.Cell(card_birth, card.card_id, CARD_BIRTH_rarity) * 3
				+ Json.Cell(card_birth, card.card_id, CARD_BIRTH_card_kind) + 1;
			int material = Json.Cell(card_upgrade, row, CARD_UPGRADE_meterial_id);
			List<PlayerState.PlayerCard> materials = p.cards.Where(c => c.card_id == material && c != card && !p.InParty(c.carduid))
				.OrderBy(c => c.exp).Take(Json.Cell(card_upgrade, row, CARD_UPGRADE_meterial_cnt)).ToList();
			List<string> upgraded = card == null ? new List<string>() : card_birth.Keys.Where(id =>
				Json.Cell(card_birth, int.Parse(id), CARD_BIRTH_card_rank) == Rank(card) + 1
				&& Json.Cell(card_birth, int.Parse(id), CARD_BIRTH_card_kind) == Json.Cell(card_birth, card.card_id, CARD_BIRTH_card_kind)).ToList();
			int coin = Json.Cell(card_upgrade, row, CARD_UPGRADE_cost), points = Json.Cell(card_upgrade, row, CARD_UPGRADE_need_point);
			int res = card == null || material == 0 || upgraded.Count == 0 || materials.Count < Json.Cell(card_upgrade, row, CARD_UPGRADE_meterial_cnt)
				? RESULT_ATT_CARD_CHK_ERROR
				: Cost(req, "coin") != coin || Cost(req, "up") != points || p.Wallet("up") < points ? RESULT_SHOP_PRICE_ERROR
				: Pay(req, "coin", coin);
			if (res != 0)
			{
				reply.Add(Result("RdevilUpgrade", res));
				return;
			}
			p.AddWallet("up", -points);
			p.cards.RemoveAll(materials.Contains);
			card.card_id = int.Parse(upgraded[devil_random.Next(upgraded.Count)]);
			card.exp = 0;
			DrawStats(card);
			if (!p.collections.Contains(card.card_id))
				p.collections.Add(card.card_id);

			Dictionary<string, object> packet = CardReply("RdevilUpgrade", "reward", new Dictionary<string, object> { { "card", CardRecord(card) } }, "coin", "up");
			packet["offercarduids"] = materials.Select(c => c.carduid).ToList();
			reply.Add(packet);
		}

		/// <summary>Draws ap, dp and hp between the card's CARD_BIRTH min and max; its power (Def.POWER, S = 0 .. D = 4) follows from how high they fell.</summary>
		void DrawStats(PlayerState.PlayerCard card)
		{
			var stats = new int[3];
			double high = 0;
			for (int i = 0; i < 3; i++)
			{
				int min = Json.Cell(card_birth, card.card_id, CARD_BIRTH_ap_min + 2 * i);
				int max = Math.Max(min, Json.Cell(card_birth, card.card_id, CARD_BIRTH_ap_max + 2 * i));
				stats[i] = devil_random.Next(min, max + 1);
				high += max == min ? 1 : (double)(stats[i] - min) / (max - min) / 3;
			}
			card.ap = stats[0];
			card.dp = stats[1];
			card.hp = stats[2];
			card.power = Math.Min(POWERS - 1, (int)((1 - high) * POWERS));
		}
		#endregion

		#region recontract
		/// <summary>
		/// Qrecontract {basecardid, cost: {rti: 1} or {cash: RECONTRACT price}}: a new contract draws the
		/// card's stats and power anew. Unique cards (homunculi) have no contract.
		/// </summary>
		void Qrecontract(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.PlayerCard card = p.FindCard(Int(req, "basecardid", 0));
			string key = Cost(req, "rti") != -1 ? "rti" : "cash";
			int res = card == null || Json.Cell(card_birth, card.card_id, CARD_BIRTH_rarity) == RARITY_UNIQUE ? RESULT_ATT_CARD_CHK_ERROR
				: key == "cash" ? Pay(req, key, Json.Cell(cash_cost, CASH_COST_RECONTRACT, CASH_COST_cost))
				: Cost(req, key) != 1 || p.Item(key) < 1 ? RESULT_SHOP_PRICE_ERROR : 0;
			if (res != 0)
			{
				reply.Add(Result("Rrecontract", res));
				return;
			}
			if (key == "rti")
				p.Take(key, 1);
			DrawStats(card);
			Dictionary<string, object> packet = CardReply("Rrecontract", "card", new List<object> { card.carduid, card.ap, card.dp, card.hp, card.power }, key);
			packet["echo"] = key;
			reply.Add(packet);
		}

		/// <summary>
		/// QoptionRecontract {basecardid, type (0 points, 1 cash), cost: {orp: OPTION_POINT_COST} or {cash:
		/// OPTION_RECONTRACT price}}: the card's options are drawn anew from CARD_OPTION (seeded), as many
		/// as its rank (four at most); today's count of that kind goes up.
		/// </summary>
		void QoptionRecontract(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.PlayerCard card = p.FindCard(Int(req, "basecardid", 0));
			bool cash = Int(req, "type", 0) == 1;
			string key = cash ? "cash" : "orp";
			int price = cash ? Json.Cell(cash_cost, CASH_COST_OPTION_RECONTRACT, CASH_COST_cost) : Json.Cell(option_point_cost, 1, OPTION_POINT_COST_cost);
			int res = card == null || card_option.Count == 0 || Json.Cell(card_birth, card.card_id, CARD_BIRTH_rarity) == RARITY_UNIQUE
				? RESULT_ATT_CARD_CHK_ERROR : Pay(req, key, price);
			if (res != 0)
			{
				reply.Add(Result("RoptionRecontract", res));
				return;
			}
			List<string> ids = card_option.Keys.ToList();
			for (int i = 0; i < OPTION_SLOTS; i++)
				card.options[i] = i < Rank(card) ? int.Parse(ids[devil_random.Next(ids.Count)]) : 0;
			string count = cash ? "cash" : "point";
			p.dailycount[count] = p.dailycount.GetValueOrDefault(count) + 1;

			var record = new List<object> { card.carduid, card.ap, card.dp, card.hp };
			record.AddRange(card.options.Cast<object>());
			Dictionary<string, object> packet = CardReply("RoptionRecontract", "card", record, key);
			packet["count"] = p.dailycount;
			packet["echo"] = key;
			reply.Add(packet);
		}
		#endregion

		#region skill swap
		/// <summary>
		/// QpreSkillswap {basecardid, baseskill (slot 1..3, 0 = drawn), offercardid, offerskill (skill id),
		/// cost: {coin}}: takes the SKILL_SWAP price and keeps the swap until Qskillswap. A chosen slot
		/// needs a luck potion used on the base card; a drawn one is among the base card's opened slots
		/// (one, two from level 20, three from 40).
		/// </summary>
		void QpreSkillswap(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.PlayerCard card = p.FindCard(Int(req, "basecardid", 0));
			PlayerState.PlayerCard offer = p.FindCard(Int(req, "offercardid", 0));
			int slot = Int(req, "baseskill", 0), skill = Int(req, "offerskill", 0);
			int res = card == null || offer == null || card == offer || p.InParty(offer.carduid) || skill == 0 || !offer.skills.Contains(skill)
				|| slot < 0 || slot > 3 || slot > 0 && p.luck_card != card.carduid ? RESULT_ATT_CARD_CHK_ERROR
				: Pay(req, "coin", Json.Cell(coin_cost, COIN_COST_SKILL_SWAP, COIN_COST_cost));
			if (res != 0)
			{
				reply.Add(Result("RpreSkillswap", res));
				return;
			}
			int level = CardLevel(card);
			p.luck_card = 0;
			p.skill_swap = new[] { card.carduid, slot > 0 ? slot - 1 : devil_random.Next(level >= 40 ? 3 : level >= 20 ? 2 : 1), offer.carduid, skill };
			Dictionary<string, object> packet = Packet("RpreSkillswap");
			packet["wallet"] = WalletOf("coin");
			reply.Add(packet);
		}

		/// <summary>Qskillswap: the kept swap is made; the offer card is used up.</summary>
		void Qskillswap(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			int[] swap = p.skill_swap;
			PlayerState.PlayerCard card = swap == null ? null : p.FindCard(swap[0]);
			PlayerState.PlayerCard offer = swap == null ? null : p.FindCard(swap[2]);
			p.skill_swap = null;
			if (card == null || offer == null || p.InParty(offer.carduid))
			{
				reply.Add(Result("Rskillswap", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			card.skills[swap[1]] = swap[3];
			p.cards.Remove(offer);
			reply.Add(CardReply("Rskillswap", "basecard", CardRecord(card), "coin"));
		}
		#endregion

		#region selling
		/// <summary>Qsellcard {carduid}: the cards (not locked) are sold for their sell price in coins.</summary>
		void Qsellcard(JsonElement req, List<Dictionary<string, object>> reply)
		{
			List<PlayerState.PlayerCard> cards = Listed(req, "carduid");
			if (cards == null || cards.Any(c => c.locked != 0))
			{
				reply.Add(Result("Rsellcard", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			player.AddWallet("coin", cards.Sum(SellPrice));
			player.cards.RemoveAll(cards.Contains);
			Dictionary<string, object> packet = Packet("Rsellcard");
			packet["wallet"] = WalletOf("coin");
			reply.Add(packet);
		}

		/// <summary>
		/// QsellCardForPoint {carduid, cost: {coin}}: the cards (not locked or unique) give their
		/// UPGRADE_EXCHANGE_POINT points for the row's coin cost.
		/// </summary>
		void QsellCardForPoint(JsonElement req, List<Dictionary<string, object>> reply)
		{
			List<PlayerState.PlayerCard> cards = Listed(req, "carduid");
			int res = cards == null || cards.Any(c => c.locked != 0 || Json.Cell(card_birth, c.card_id, CARD_BIRTH_rarity) == RARITY_UNIQUE)
				? RESULT_ATT_CARD_CHK_ERROR
				: Pay(req, "coin", cards.Sum(c => Json.Cell(upgrade_exchange_point, ExchangeRow(c), UPGRADE_EXCHANGE_POINT_cost)));
			if (res != 0)
			{
				reply.Add(Result("RsellCardForPoint", res));
				return;
			}
			player.AddWallet("up", cards.Sum(ExchangePoints));
			player.cards.RemoveAll(cards.Contains);
			Dictionary<string, object> packet = Packet("RsellCardForPoint");
			packet["wallet"] = Wallet(new[] { "coin", "up" });
			reply.Add(packet);
		}
		#endregion
	}
}
