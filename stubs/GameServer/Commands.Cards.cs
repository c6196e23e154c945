// Stand-in for the game's server, written for this project: the commands of the party edit, the card
// list and the card detail (deck slots, the party, items, skill previews) and of the card box, each
// reply worked out from the player's cards, decks and wallet.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// The client's GameDefine codes of these replies (CheckError shows their message).
		const int RESULT_ATT_CARD_CHK_ERROR = -10011;	// a card that isn't the player's or can't be used so
		const int RESULT_RSTONE_NO_MONEY = -10095;		// too few coins

		// Columns and rows of the tables read here (the client's DATA_DB enums and Def.CASH_COST_TYPE).
		const int CARD_ITEM_LIST_cost = 17;
		const int EQUIP_COIN_COST_cost = 1;
		const int LIMIT_ITEM_amount_item = 2, LIMIT_ITEM_amount_cash = 3;
		const int CASH_COST_PULL_OUT = 46, CASH_COST_DECK = 48, CASH_COST_SKILL_PREVIEW = 219;
		const int DECK_SLOTS = 5;

		Dictionary<string, List<object>> card_item_list, equip_coin_cost, limit_item;

		void InitCardsHandlers()
		{
			string dir = Path.Combine(data_dir, "patch", "client_data");
			card_item_list = Json.LoadTable(Path.Combine(dir, "CARD_ITEM_LIST.txt"));
			equip_coin_cost = Json.LoadTable(Path.Combine(dir, "EQUIP_COIN_COST.txt"));
			limit_item = Json.LoadTable(Path.Combine(dir, "LIMIT_ITEM.txt"));

			handlers["Qselectparty"] = Qselectparty;
			handlers["Qsetparty"] = Qsetparty;
			handlers["Qbuyshopitempartyslot"] = Qbuyshopitempartyslot;
			handlers["Qitemequip"] = Qitemequip;
			handlers["Qitemcancel"] = Qitemcancel;
			handlers["Qskillpreview"] = Qskillpreview;
			handlers["Qbuyshopitemcardnum"] = Qbuyshopitemcardnum;
		}

		/// <summary>A card's party points: its CARD_BIRTH cost and the cost of each item it wears.</summary>
		int CardCost(PlayerState.PlayerCard c)
		{
			return Json.Cell(card_birth, c.card_id, CARD_BIRTH_card_cost)
				+ c.items.Sum(item => At(item, 0) == 0 ? 0 : Json.Cell(card_item_list, item[0], CARD_ITEM_LIST_cost));
		}

		/// <summary>The packet with an error result.</summary>
		static Dictionary<string, object> Result(string cmd, int res)
		{
			var packet = Packet(cmd);
			packet["res"] = res;
			return packet;
		}

		/// <summary>The wallet value a reply carries after a price is paid in it.</summary>
		Dictionary<string, object> WalletOf(string key)
		{
			return new Dictionary<string, object> { { key, player.Wallet(key) } };
		}

		/// <summary>Cost paid in `key` as the request's "cost" names it (-1 when it doesn't).</summary>
		static int Cost(JsonElement req, string key)
		{
			JsonElement cost;
			return req.TryGetProperty("cost", out cost) ? Int(cost, key, -1) : -1;
		}

		/// <summary>
		/// Takes the price from the wallet when the wallet holds it and the request offers exactly it
		/// (where its "cost" names an amount); else the error result to answer with.
		/// </summary>
		int Pay(JsonElement req, string key, int price)
		{
			int offered = Cost(req, key);
			if (offered != -1 && offered != price)
				return RESULT_SHOP_PRICE_ERROR;
			if (player.Wallet(key) < price)
				return key == "coin" ? RESULT_RSTONE_NO_MONEY : RESULT_SHOP_PRICE_ERROR;
			player.AddWallet(key, -price);
			return 0;
		}

		#region party
		/// <summary>The deck slot (an opened one) becomes the party in use.</summary>
		void Qselectparty(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			int slot = Int(req, "partyslot", -1);
			if (slot < 0 || slot >= p.party_slots.Count)
			{
				reply.Add(Result("Rselectparty", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			p.party_slot = slot;
			p.party = (int[])p.party_slots[slot].Clone();

			Dictionary<string, object> packet = Packet("Rselectparty");
			packet["partyslot"] = slot;
			packet["echo"] = req.TryGetProperty("echo", out JsonElement echo) && echo.ValueKind == JsonValueKind.True;
			reply.Add(packet);
		}

		/// <summary>
		/// Keeps six party members in an opened deck slot and makes it the party in use: a leader, and
		/// each other position empty (0) or a card of the player's that no other position holds.
		/// </summary>
		void Qsetparty(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			int slot = Int(req, "partyslot", -1);
			int[] members = req.TryGetProperty("members", out JsonElement list) && list.ValueKind == JsonValueKind.Array
				? list.EnumerateArray().Select(m => m.ValueKind == JsonValueKind.Number && m.TryGetInt32(out int uid) ? uid : -1).ToArray()
				: new int[0];
			int[] cards = members.Where(uid => uid != 0).ToArray();
			if (slot < 0 || slot >= p.party_slots.Count || members.Length != PlayerState.PARTY_MEMBERS || members[0] == 0
				|| cards.Distinct().Count() != cards.Length || cards.Any(uid => p.FindCard(uid) == null))
			{
				reply.Add(Result("Rsetparty", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			p.party_slots[slot] = members;
			p.party_slot = slot;
			p.party = (int[])members.Clone();

			Dictionary<string, object> packet = Packet("Rsetparty");
			packet["partyrank"] = PartyRank();
			packet["partypoint"] = PartyPoints();
			packet["members"] = p.party;
			packet["selectpartyslot"] = p.party_slot;
			packet["partyslotlist"] = p.party_slots;
			reply.Add(packet);
		}

		/// <summary>Opens the deck slots up to `itemid` (empty) for the DECK_COST cash price.</summary>
		void Qbuyshopitempartyslot(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			int slot = Int(req, "itemid", -1);
			if (slot < p.party_slots.Count || slot >= DECK_SLOTS)
			{
				reply.Add(Result("Rbuyshopitempartyslot", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			int res = Pay(req, "cash", Json.Cell(cash_cost, CASH_COST_DECK, CASH_COST_cost));
			if (res != 0)
			{
				reply.Add(Result("Rbuyshopitempartyslot", res));
				return;
			}
			while (p.party_slots.Count <= slot)
				p.party_slots.Add(new int[PlayerState.PARTY_MEMBERS]);

			Dictionary<string, object> packet = Packet("Rbuyshopitempartyslot");
			packet["itemid"] = slot;
			packet["wallet"] = WalletOf("cash");
			reply.Add(packet);
		}
		#endregion

		#region items and skills
		/// <summary>The reply of an item change: the card after it, the party's rank and points, a wallet value.</summary>
		Dictionary<string, object> ItemReply(string cmd, PlayerState.PlayerCard card, string wallet_key)
		{
			Dictionary<string, object> packet = Packet(cmd);
			packet["basecard"] = CardRecord(card);
			packet["partyrank"] = PartyRank();
			packet["partypoint"] = PartyPoints();
			packet["wallet"] = WalletOf(wallet_key);
			return packet;
		}

		/// <summary>
		/// Puts the item of the offered card (a unique card outside the party) into slot 1-3 of the base
		/// card, and the offered card is used up. The same item as the slot holds raises its upgrade
		/// by one. The coin price is EQUIP_COIN_COST row rank * 100 of the offered card, plus the slot's
		/// upgrade for the same item (the client's Fomula.GetCardItemEquipCost).
		/// </summary>
		void Qitemequip(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.PlayerCard card = p.FindCard(Int(req, "basecarduid", 0));
			PlayerState.PlayerCard offer = p.FindCard(Int(req, "offercarduid", 0));
			int slot = Int(req, "slot", 0);
			if (card == null || offer == null || card == offer || slot < 1 || slot > card.items.Count
				|| At(offer.own_item, 0) == 0 || p.InParty(offer.carduid))
			{
				reply.Add(Result("Ritemequip", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			int[] item = card.items[slot - 1];
			bool same = At(item, 0) == offer.own_item[0];
			int key = Json.Cell(card_birth, offer.card_id, CARD_BIRTH_card_rank) * 100 + (same ? At(item, 1) : 0);
			int res = Pay(req, "coin", Json.Cell(equip_coin_cost, key, EQUIP_COIN_COST_cost));
			if (res != 0)
			{
				reply.Add(Result("Ritemequip", res));
				return;
			}
			card.items[slot - 1] = same ? new[] { item[0], At(item, 1) + 1 } : (int[])offer.own_item.Clone();
			p.cards.Remove(offer);
			reply.Add(ItemReply("Ritemequip", card, "coin"));
		}

		/// <summary>Throws the item of slot 1-3 away for the PULL_OUT cash price.</summary>
		void Qitemcancel(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState.PlayerCard card = player.FindCard(Int(req, "basecarduid", 0));
			int slot = Int(req, "slot", 0);
			if (card == null || slot < 1 || slot > card.items.Count || At(card.items[slot - 1], 0) == 0)
			{
				reply.Add(Result("Ritemcancel", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			int res = Pay(req, "cash", Json.Cell(cash_cost, CASH_COST_PULL_OUT, CASH_COST_cost));
			if (res != 0)
			{
				reply.Add(Result("Ritemcancel", res));
				return;
			}
			card.items[slot - 1] = new int[2];
			Dictionary<string, object> packet = ItemReply("Ritemcancel", card, "cash");
			packet["mailcount"] = MailCount();
			reply.Add(packet);
		}

		/// <summary>A look at a skill not yet opened, for the SKILL_PREVIEW cash price; the skill id comes back in echo.</summary>
		void Qskillpreview(JsonElement req, List<Dictionary<string, object>> reply)
		{
			int skill_id = Int(req, "echo", 0);
			if (!player.cards.Any(c => c.skills.Contains(skill_id)) || skill_id == 0)
			{
				reply.Add(Result("Rskillpreview", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			int res = Pay(req, "cash", Json.Cell(cash_cost, CASH_COST_SKILL_PREVIEW, CASH_COST_cost));
			if (res != 0)
			{
				reply.Add(Result("Rskillpreview", res));
				return;
			}
			Dictionary<string, object> packet = Packet("Rskillpreview");
			packet["echo"] = skill_id;
			packet["wallet"] = WalletOf("cash");
			reply.Add(packet);
		}
		#endregion

		#region card box
		/// <summary>
		/// Sells a card-box expansion still on sale (item_cardnum): its LIMIT_ITEM amount is added to
		/// the bought part of the card cap, for the CASH_COST price the item names.
		/// </summary>
		void Qbuyshopitemcardnum(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			int item_id = Int(req, "itemid", 0);
			if (!p.item_cardnum.Contains(item_id))
			{
				reply.Add(Result("Rbuyshopitemcardnum", RESULT_ATT_CARD_CHK_ERROR));
				return;
			}
			int res = Pay(req, "cash", Json.Cell(cash_cost, Json.Cell(limit_item, item_id, LIMIT_ITEM_amount_cash), CASH_COST_cost));
			if (res != 0)
			{
				reply.Add(Result("Rbuyshopitemcardnum", res));
				return;
			}
			p.maxcardnum[2] += Json.Cell(limit_item, item_id, LIMIT_ITEM_amount_item);
			p.item_cardnum.Remove(item_id);

			Dictionary<string, object> packet = Packet("Rbuyshopitemcardnum");
			packet["wallet"] = WalletOf("cash");
			packet["maxcardnum"] = p.maxcardnum;
			packet["item_cardnum"] = p.item_cardnum;
			reply.Add(packet);
		}
		#endregion
	}
}
