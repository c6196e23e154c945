// Stand-in for the game's server, written for this project: the gift box and the mail box (gifts
// received one by one or all at once, letters, friend requests, the trade box's list), each reply
// worked out from the player's state and the other players of data/server/others/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Result codes the client knows (GS and GameDefine).
		const int RESULT_GIFTMAIL_ERROR_BAD_PARAMETER = -601;
		const int RESULT_GIFTMAIL_ERROR_BAD_MAIL_ID = -602;
		const int RESULT_GIFTMAIL_TAKE_ALL_ERROR_ITEM_FULL = -604;
		const int RESULT_MAIL_ERROR_NOT_ENOUGH_STICKER = -402;
		const int ERROR_CODE_NOT_FIND_DATA = -10001;
		const int RESULT_HELPDB_WRITE_TO_MYSELF = -10026;
		const int RESULT_MENU_ALREADY_FRIEND = -10030;

		void InitMailHandlers()
		{
			handlers["Qgiftlist"] = Qgiftlist;
			handlers["QfpGiftlist"] = QfpGiftlist;
			handlers["Qreceivegift"] = Qreceivegift;
			handlers["QreceivegiftAll"] = QreceivegiftAll;
			handlers["Qmaillist"] = Qmaillist;
			handlers["Qfriendmaillist"] = Qfriendmaillist;
			handlers["Qacceptfriend"] = Qacceptfriend;
			handlers["Qrefusefriend"] = Qrefusefriend;
			handlers["Qwritemail"] = Qwritemail;
			handlers["Qtradelist"] = Qtradelist;
		}

		/// <summary>The other player of that useruid, or null.</summary>
		PlayerState Other(string useruid)
		{
			return others.Find(o => o.useruid == useruid);
		}

		static string Str(JsonElement obj, string key)
		{
			JsonElement value;
			return obj.ValueKind == JsonValueKind.Object && obj.TryGetProperty(key, out value)
				&& value.ValueKind == JsonValueKind.String ? value.GetString() : "";
		}

		#region gift box
		/// <summary>
		/// A gift as the client reads it: mail uid, sender uid, nickname, level, message, reward kind,
		/// amount, card id, status, time. The row shows the reward's first kind.
		/// </summary>
		List<object> GiftRow(PlayerState.Gift gift)
		{
			PlayerState from = Other(gift.sender);
			int from_uid;
			int.TryParse(gift.sender, out from_uid);
			string kind = gift.reward.Keys.FirstOrDefault() ?? "";
			object value = Value(kind.Length == 0 ? null : gift.reward[kind]);
			int card_id = kind == "card" ? CardId(value) : 0;
			int amount = kind == "card" ? 1 : Convert.ToInt32(value);
			return new List<object> {
				gift.uid, from_uid, from == null ? "" : from.nickname, from == null ? 0 : from.level,
				new List<object>(), kind, amount, card_id, 0, gift.time,
			};
		}

		/// <summary>The gifts of one box (Def.GIFT_TYPE), in the order they came.</summary>
		List<List<object>> GiftRows(int type)
		{
			return player.gifts.Where(g => g.type == type).OrderBy(g => g.uid).Select(GiftRow).ToList();
		}

		/// <summary>A reward value as a plain object (the file's values are JsonElements).</summary>
		static object Value(object value)
		{
			return value is JsonElement ? Json.ToObject((JsonElement)value) : value;
		}

		/// <summary>The card id of a reward's "card": [0, card id].</summary>
		static int CardId(object card)
		{
			var list = card as List<object>;
			return list != null && list.Count > 1 ? Convert.ToInt32(list[1]) : 0;
		}

		void Qgiftlist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rgiftlist");
			packet["giftlist"] = GiftRows(0);
			packet["fpgiftlist"] = GiftRows(1);
			packet["kakaogiftlist"] = GiftRows(2);
			reply.Add(packet);
		}

		void QfpGiftlist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("RfpGiftlist");
			packet["maillist"] = GiftRows(1);
			reply.Add(packet);
		}

		/// <summary>A new card of the CARD_BIRTH row, at its lowest values.</summary>
		PlayerState.PlayerCard GiveCard(int card_id)
		{
			return player.AddNewCard(card_id, Json.Cell(card_birth, card_id, CARD_BIRTH_ap_min),
				Json.Cell(card_birth, card_id, CARD_BIRTH_dp_min), Json.Cell(card_birth, card_id, CARD_BIRTH_hp_min), Now());
		}

		/// <summary>
		/// Gives the gifts of `ids` in turn: its reward goes to the cards, items or wallet and the gift
		/// leaves the box. A card gift waits while the card box is full. rewards gets what each gift
		/// gave (a card as its record), wallet the new totals. Returns 0, or the error of the last gift
		/// left: -602 not there, -604 card box full.
		/// </summary>
		int ReceiveGifts(IEnumerable<int> ids, Dictionary<string, object> rewards, Dictionary<string, object> wallet)
		{
			PlayerState p = player;
			int res = 0;
			foreach (int uid in ids)
			{
				PlayerState.Gift gift = p.gifts.Find(g => g.uid == uid);
				if (gift == null)
				{
					res = RESULT_GIFTMAIL_ERROR_BAD_MAIL_ID;
					continue;
				}
				if (gift.reward.ContainsKey("card") && p.cards.Count >= p.MaxCards())
				{
					res = RESULT_GIFTMAIL_TAKE_ALL_ERROR_ITEM_FULL;
					continue;
				}
				var given = new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> pair in gift.reward)
				{
					object value = Value(pair.Value);
					if (pair.Key == "card")
					{
						given["card"] = CardRecord(GiveCard(CardId(value)));
						continue;
					}
					wallet[pair.Key] = AddTo(p, pair.Key, Convert.ToInt32(value));
					given[pair.Key] = value;
				}
				p.gifts.Remove(gift);
				rewards[uid.ToString()] = given;
			}
			return res;
		}

		void ReplyGifts(string cmd, int res, Dictionary<string, object> rewards, Dictionary<string, object> wallet, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet(cmd);
			packet["res"] = res;
			packet["reward"] = rewards;
			packet["wallet"] = wallet;
			reply.Add(packet);
		}

		/// <summary>Receives the gifts of the "mailuid" list.</summary>
		void Qreceivegift(JsonElement req, List<Dictionary<string, object>> reply)
		{
			var ids = new List<int>();
			JsonElement list;
			if (req.TryGetProperty("mailuid", out list) && list.ValueKind == JsonValueKind.Array)
				foreach (JsonElement id in list.EnumerateArray())
					if (id.ValueKind == JsonValueKind.Number)
						ids.Add(id.GetInt32());
			var rewards = new Dictionary<string, object>();
			var wallet = new Dictionary<string, object>();
			int res = ids.Count == 0 ? RESULT_GIFTMAIL_ERROR_BAD_PARAMETER : ReceiveGifts(ids, rewards, wallet);
			ReplyGifts("Rreceivegift", res, rewards, wallet, reply);
		}

		/// <summary>Receives every gift of one box: "type" 2 gifts, 4 friend points, 5 messenger gifts.</summary>
		void QreceivegiftAll(JsonElement req, List<Dictionary<string, object>> reply)
		{
			int type = Array.IndexOf(new[] { 2, 4, 5 }, Int(req, "type", 0));
			var rewards = new Dictionary<string, object>();
			var wallet = new Dictionary<string, object>();
			int res = type < 0 ? RESULT_GIFTMAIL_ERROR_BAD_PARAMETER
				: ReceiveGifts(player.gifts.Where(g => g.type == type).Select(g => g.uid).ToList(), rewards, wallet);
			ReplyGifts("RreceivegiftAll", res, rewards, wallet, reply);
		}
		#endregion

		#region mail box
		/// <summary>
		/// A letter or friend request as the client reads it: uid, sender uid, nickname, level,
		/// message, kind, date, 0, the sender's party leader card id, time sent, read, then the two
		/// heart flags (none here).
		/// </summary>
		List<object> MailRow(PlayerState.Mail mail)
		{
			PlayerState from = Other(mail.sender);
			int from_uid;
			int.TryParse(mail.sender, out from_uid);
			PlayerState.PlayerCard leader = from == null ? null : from.FindCard(from.party[0]);
			return new List<object> {
				mail.uid, from_uid, from == null ? "" : from.nickname, from == null ? 0 : from.level,
				mail.text, "letter", mail.time, 0, leader == null ? 0 : leader.card_id, mail.time, mail.read ? 1 : 0, 0, 0,
			};
		}

		/// <summary>The unread first (the client marks that many rows new), each part newest first; all are read after.</summary>
		List<List<object>> MailRows(List<PlayerState.Mail> mails)
		{
			List<List<object>> rows = mails.OrderBy(m => m.read).ThenByDescending(m => m.time).Select(MailRow).ToList();
			mails.ForEach(m => m.read = true);
			return rows;
		}

		void Qmaillist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rmaillist");
			packet["maillist"] = MailRows(player.mails);
			reply.Add(packet);
		}

		void Qfriendmaillist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rfriendmaillist");
			packet["maillist"] = MailRows(player.invites);
			reply.Add(packet);
		}

		/// <summary>Takes the friend request of "useruid" out of the requests; null when there is none.</summary>
		PlayerState.Mail TakeInvite(JsonElement req)
		{
			string uid = Str(req, "useruid");
			PlayerState.Mail invite = player.invites.Find(m => m.sender == uid);
			player.invites.Remove(invite);
			return invite;
		}

		/// <summary>An accepted request makes a friend on both sides.</summary>
		void Qacceptfriend(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Racceptfriend");
			PlayerState.Mail invite = TakeInvite(req);
			PlayerState from = invite == null ? null : Other(invite.sender);
			if (from == null)
				packet["res"] = ERROR_CODE_NOT_FIND_DATA;
			else if (player.friends.Contains(from.useruid))
				packet["res"] = RESULT_MENU_ALREADY_FRIEND;
			else
			{
				player.friends.Add(from.useruid);
				if (!from.friends.Contains(player.useruid))
					from.friends.Add(player.useruid);
			}
			reply.Add(packet);
		}

		void Qrefusefriend(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rrefusefriend");
			if (TakeInvite(req) == null)
				packet["res"] = ERROR_CODE_NOT_FIND_DATA;
			reply.Add(packet);
		}

		/// <summary>
		/// The letter lands in the other player's mail. A sticker sent with it costs one of the
		/// player's; the wallet then comes back.
		/// </summary>
		void Qwritemail(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rwritemail");
			string to = Str(req, "ruseruid");
			PlayerState other = Other(to);
			JsonElement sticker;
			bool with_sticker = req.TryGetProperty("sticker", out sticker) && sticker.ValueKind == JsonValueKind.True;
			if (to == player.useruid)
				packet["res"] = RESULT_HELPDB_WRITE_TO_MYSELF;
			else if (other == null)
				packet["res"] = RESULT_HELPDB_TARGET_ERROR;
			else if (with_sticker && player.Wallet("sticker") <= 0)
				packet["res"] = RESULT_MAIL_ERROR_NOT_ENOUGH_STICKER;
			else
			{
				other.mails.Add(new PlayerState.Mail {
					uid = other.mails.Count == 0 ? 1 : other.mails.Max(m => m.uid) + 1,
					sender = player.useruid, text = Str(req, "msg"), time = Now(),
				});
				if (with_sticker)
				{
					player.AddWallet("sticker", -1);
					packet["wallet"] = new Dictionary<string, object> { { "sticker", player.Wallet("sticker") } };
				}
			}
			reply.Add(packet);
		}

		/// <summary>The player's trades, each in the client's trade tuple.</summary>
		void Qtradelist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rtradelist");
			packet["trade"] = player.trades.Select(TradeRow).ToList();
			reply.Add(packet);
		}
		#endregion
	}
}
