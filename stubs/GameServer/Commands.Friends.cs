// Stand-in for the game's server, written for this project: friends (the search by nickname, the
// friend list, removing a friend) and trades between friends (an offer, the answer, the accept that
// hands the card and the coins over, calling a trade off), each reply worked out from the player's
// state and the other players of data/server/others/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Result codes the client knows (GameDefine and Define).
		const int RESULT_MENU_NOT_MY_FRIENDER = -10033;
		const int RESULT_FRIEND_ERROR_NOT_FRIEND = -805;
		const int RESULT_TRADE_NOT_EXIST = -2601;
		const int RESULT_TRADE_TOKEN_ERROR = -2604;
		const int RESULT_TRADE_NO_NORMAL_STATUS = -2612;
		const int RESULT_TRADE_MAX_EXCESS = -2631;
		const int RESULT_TRADE_RECEIVER_MAX_EXCESS = -2632;
		const int RESULT_TRADE_NOT_ENOUGH_COIN = -2641;
		const int RESULT_TRADE_NOT_ENOUGH_CASH = -2642;
		const int RESULT_TRADE_CARD_SETTING_ERROR = -2682;

		/// <summary>Open trades a player may have (the client's Def.MAX_TRADE_CNT).</summary>
		const int MAX_TRADE_CNT = 5;
		/// <summary>The cash an accept costs (the client's ReqTradeAccept sends it).</summary>
		const int TRADE_ACCEPT_CASH = 10;
		const int CARD_STATE_IN_TRADE = 2;

		void InitFriendsHandlers()
		{
			handlers["Qwho"] = Qwho;
			handlers["Qfriendlist"] = Qfriendlist;
			handlers["Qremovefriend"] = Qremovefriend;
			handlers["QtradeApply"] = QtradeApply;
			handlers["QtradeReply"] = QtradeReply;
			handlers["QtradeAccept"] = QtradeAccept;
			handlers["QtradeCancel"] = QtradeCancel;
		}

		/// <summary>The player or one of the others, by useruid; null when there is none.</summary>
		PlayerState Anyone(string useruid)
		{
			return useruid == player.useruid ? player : Other(useruid);
		}

		#region friends
		/// <summary>
		/// A player as the friend list reads it: useruid, nickname, party leader, party rank, level,
		/// friends, trades, last login, heart sent to it and heart from it (within the heart
		/// cooldown), and two wish slots (none here).
		/// </summary>
		List<object> UserRow(PlayerState o)
		{
			long now = Now();
			return new List<object> {
				o.useruid, o.nickname, PartyLeader(o), PartyRank(o), o.level, o.friends.Count, o.trades.Count,
				o == player ? now : o.login_time, player.HeartCooling(o.useruid, now) ? 1 : 0, o.HeartCooling(player.useruid, now) ? 1 : 0, 0, 0,
			};
		}

		/// <summary>Everyone whose nickname holds the "nickname" sent (any case); a blank one finds nobody.</summary>
		void Qwho(JsonElement req, List<Dictionary<string, object>> reply)
		{
			string nickname = Str(req, "nickname").Trim();
			Dictionary<string, object> packet = Packet("Rwho");
			packet["users"] = nickname.Length == 0 ? new List<List<object>>() : others.Concat(new[] { player })
				.Where(o => o.nickname.IndexOf(nickname, StringComparison.OrdinalIgnoreCase) >= 0).Select(UserRow).ToList();
			reply.Add(packet);
		}

		void Qfriendlist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rfriendlist");
			packet["friends"] = player.friends.Select(Other).Where(o => o != null).Select(UserRow).ToList();
			reply.Add(packet);
		}

		/// <summary>The friendship ends on both sides.</summary>
		void Qremovefriend(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rremovefriend");
			string uid = Str(req, "useruid");
			if (!player.friends.Remove(uid))
				packet["res"] = RESULT_MENU_NOT_MY_FRIENDER;
			else if (Other(uid) != null)
				Other(uid).friends.Remove(player.useruid);
			reply.Add(packet);
		}
		#endregion

		#region trades
		/// <summary>
		/// The client's trade tuple: uid, then each side (the one who offered first, then the one
		/// asked) as useruid, nickname, level, party leader, item type, quantity, the card's record
		/// (a card offered) and message; then the status (0, open) and the useruid whose turn it is.
		/// </summary>
		List<object> TradeRow(PlayerState.Trade t)
		{
			var row = new List<object> { t.uid };
			foreach (PlayerState.TradeSide side in t.sides)
			{
				PlayerState p = Anyone(side.useruid);
				PlayerState.PlayerCard card = side.type == "card" && p != null ? p.FindCard(side.qty) : null;
				row.AddRange(new object[] {
					side.useruid, p == null ? "" : p.nickname, p == null ? 0 : p.level, p == null ? 0 : PartyLeader(p),
					side.type, side.qty, card == null ? new List<object>() : CardRecord(card), side.msg,
				});
			}
			row.Add(0);
			row.Add(t.token);
			return row;
		}

		/// <summary>
		/// Whether `who` can give this item: a card of its own outside its party and outside other
		/// trades (`card` is the one it may already offer here), or coins it holds. 0 or the error.
		/// </summary>
		static int CanGive(PlayerState who, string type, int qty, int card = 0)
		{
			if (type == "coin")
				return qty > 0 && who.Wallet("coin") >= qty ? 0 : RESULT_TRADE_NOT_ENOUGH_COIN;
			PlayerState.PlayerCard c = type == "card" ? who.FindCard(qty) : null;
			return c != null && !who.InParty(qty) && (c.status != CARD_STATE_IN_TRADE || qty == card) ? 0 : RESULT_TRADE_CARD_SETTING_ERROR;
		}

		/// <summary>`who` puts this item and message on its side of the trade (a card offered before is free again); the turn passes to the other side.</summary>
		int Offer(PlayerState who, PlayerState.Trade t, string type, int qty, string msg)
		{
			PlayerState.TradeSide side = t.sides.First(s => s.useruid == who.useruid);
			int res = CanGive(who, type, qty, side.type == "card" ? side.qty : 0);
			if (res != 0)
				return res;
			SetCardState(who, side, 0);
			side.type = type;
			side.qty = qty;
			side.msg = msg;
			SetCardState(who, side, CARD_STATE_IN_TRADE);
			t.token = t.sides.First(s => s != side).useruid;
			return 0;
		}

		static void SetCardState(PlayerState who, PlayerState.TradeSide side, int state)
		{
			PlayerState.PlayerCard card = side.type == "card" ? who.FindCard(side.qty) : null;
			if (card != null)
				card.status = state;
		}

		/// <summary>Both players' trade boxes: the trade is added to (or taken off) each side's list, and each "tradebox" counts its list.</summary>
		void FileTrade(PlayerState.Trade t, bool add)
		{
			foreach (PlayerState p in t.sides.Select(s => Anyone(s.useruid)).Where(p => p != null))
			{
				if (add)
					p.trades.Add(t);
				else
					p.trades.Remove(t);
				p.wallet["tradebox"] = p.trades.Count;
			}
		}

		/// <summary>The "tradeitem" sent, {type: qty}; ("", 0) when there is none.</summary>
		static KeyValuePair<string, int> TradeItem(JsonElement req)
		{
			JsonElement item;
			if (req.TryGetProperty("tradeitem", out item) && item.ValueKind == JsonValueKind.Object)
				foreach (JsonProperty pair in item.EnumerateObject())
					return new KeyValuePair<string, int>(pair.Name, Int(item, pair.Name, 0));
			return new KeyValuePair<string, int>("", 0);
		}

		/// <summary>The player's trade of "tradeid", or null.</summary>
		PlayerState.Trade FindTrade(JsonElement req)
		{
			int uid = Int(req, "tradeid", 0);
			return player.trades.Find(t => t.uid == uid);
		}

		Dictionary<string, object> TradePacket(string cmd, int res, PlayerState.Trade t)
		{
			Dictionary<string, object> packet = Packet(cmd);
			packet["res"] = res;
			if (res == 0)
				packet["trade"] = TradeRow(t);
			return packet;
		}

		/// <summary>
		/// A new trade with a friend ("ruseruid"), the player's item offered. A friend with a
		/// trade_answer answers at once with it (as its own QtradeReply would), so the turn comes back.
		/// </summary>
		void QtradeApply(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState other = Other(Str(req, "ruseruid"));
			KeyValuePair<string, int> item = TradeItem(req);
			var t = new PlayerState.Trade { uid = 1 + others.Concat(new[] { player }).SelectMany(p => p.trades).Select(x => x.uid).DefaultIfEmpty(0).Max() };
			t.sides[0].useruid = player.useruid;
			int res;
			if (other == null || !player.friends.Contains(other.useruid))
				res = RESULT_FRIEND_ERROR_NOT_FRIEND;
			else if (player.trades.Count >= MAX_TRADE_CNT)
				res = RESULT_TRADE_MAX_EXCESS;
			else if (other.trades.Count >= MAX_TRADE_CNT)
				res = RESULT_TRADE_RECEIVER_MAX_EXCESS;
			else
			{
				t.sides[1].useruid = other.useruid;
				res = Offer(player, t, item.Key, item.Value, Str(req, "msg"));
			}
			if (res == 0)
			{
				FileTrade(t, true);
				KeyValuePair<string, int> answer = other.trade_answer.FirstOrDefault();
				if (answer.Key != null)
					Offer(other, t, answer.Key, answer.Value, other.trade_answer_msg);
			}
			reply.Add(TradePacket("RtradeApply", res, t));
		}

		/// <summary>The player answers a trade whose turn is the player's with an item of its own.</summary>
		void QtradeReply(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState.Trade t = FindTrade(req);
			KeyValuePair<string, int> item = TradeItem(req);
			int res = t == null ? RESULT_TRADE_NOT_EXIST
				: t.token != player.useruid ? RESULT_TRADE_NO_NORMAL_STATUS
				: Offer(player, t, item.Key, item.Value, Str(req, "msg"));
			reply.Add(TradePacket("RtradeReply", res, t));
		}

		/// <summary>
		/// The player takes the other side's offer for its own, for TRADE_ACCEPT_CASH: both items
		/// change owner and the trade is closed. Both sides must have offered and still hold what
		/// they offered.
		/// </summary>
		void QtradeAccept(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState.Trade t = FindTrade(req);
			PlayerState.TradeSide[] sides = t == null ? null : t.sides.OrderBy(s => s.useruid != player.useruid).ToArray();
			PlayerState other = t == null ? null : Other(sides[1].useruid);
			int res = t == null ? RESULT_TRADE_NOT_EXIST
				: t.token != player.useruid ? RESULT_TRADE_TOKEN_ERROR
				: other == null || sides.Any(s => s.type.Length == 0) ? RESULT_TRADE_CARD_SETTING_ERROR
				: new[] { CanGive(player, sides[0].type, sides[0].qty, sides[0].qty), CanGive(other, sides[1].type, sides[1].qty, sides[1].qty) }.FirstOrDefault(r => r != 0);
			if (res == 0 && player.Wallet("cash") < TRADE_ACCEPT_CASH)
				res = RESULT_TRADE_NOT_ENOUGH_CASH;
			Dictionary<string, object> packet = TradePacket("RtradeAccept", res, t);
			reply.Add(packet);
			if (res != 0)
				return;
			t.token = "";
			packet["trade"] = TradeRow(t);
			player.AddWallet("cash", -TRADE_ACCEPT_CASH);
			Give(player, other, sides[0]);
			Give(other, player, sides[1]);
			FileTrade(t, false);
			packet["wallet"] = new Dictionary<string, object> { { "coin", player.Wallet("coin") }, { "cash", player.Wallet("cash") } };
			packet["tokenuseruid"] = t.token;
		}

		/// <summary>The side's item goes from `from` to `to`.</summary>
		static void Give(PlayerState from, PlayerState to, PlayerState.TradeSide side)
		{
			if (side.type == "coin")
			{
				from.AddWallet("coin", -side.qty);
				to.AddWallet("coin", side.qty);
				return;
			}
			PlayerState.PlayerCard card = from.FindCard(side.qty);
			card.status = 0;
			from.cards.Remove(card);
			to.cards.Add(card);
			if (!to.collections.Contains(card.card_id))
				to.collections.Add(card.card_id);
		}

		/// <summary>Calls a trade of the player's off: the cards offered are free again.</summary>
		void QtradeCancel(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState.Trade t = FindTrade(req);
			Dictionary<string, object> packet = Packet("RtradeCancel");
			if (t == null)
				packet["res"] = RESULT_TRADE_NOT_EXIST;
			else
			{
				foreach (PlayerState.TradeSide side in t.sides)
					if (Anyone(side.useruid) != null)
						SetCardState(Anyone(side.useruid), side, 0);
				FileTrade(t, false);
			}
			reply.Add(packet);
		}
		#endregion
	}
}
