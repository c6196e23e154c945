// Stand-in for the game's server, written for this project: the commands of my info, titles,
// achievements, the mini album, the options, sign-out and withdrawal, each reply worked out from the
// player's state.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Result codes the client knows (GameDefine, GS).
		const int RESULT_ACHIEVE_UNQUALIFIED = -10003;
		const int RESULT_COMPANION_TITLE_NON_EXIST = -10013;
		const int RESULT_MINIALBUM_ERROR_CLEARED = -702;

		const int CARD_STATE_NORMAL = 0, CARD_STATE_IN_WISH = 3;
		const int ACHIEVE_CLEAR_START = 13, ACHIEVE_CLEAR_LV = 24;
		// Columns of the tables read here (the client's DATA_DB column enums).
		const int ACHIEVEMENT_type = 1, ACHIEVEMENT_clear_type = 2, ACHIEVEMENT_value_count = 4, ACHIEVEMENT_normal_reward = 5,
			ACHIEVEMENT_card_reward = 6, ACHIEVEMENT_card_cnt = 7, ACHIEVEMENT_title_reward = 9;
		const int MINI_ALBUM_terms_id = 0, MINI_ALBUM_coin = 1, MINI_ALBUM_card = 2, MINI_ALBUM_item = 3, MINI_ALBUM_fp = 4, MINI_ALBUM_eventcoin = 5;

		Dictionary<string, List<object>> achievement_list;
		Dictionary<string, List<object>> mini_album;

		void InitMyInfoHandlers()
		{
			string dir = Path.Combine(data_dir, "patch", "client_data");
			achievement_list = Json.LoadTable(Path.Combine(dir, "ACHIEVEMENT_LIST.txt"));
			mini_album = Json.LoadTable(Path.Combine(dir, "MINI_ALBUM.txt"));

			handlers["Qsetuserinfo"] = Qsetuserinfo;
			handlers["Qset_title"] = Qset_title;
			handlers["Qachievereward"] = Qachievereward;
			handlers["Qminialbumlist"] = Qminialbumlist;
			handlers["Qalbumreward"] = Qalbumreward;
			handlers["Qsetpush"] = Qsetpush;
			handlers["Qdeletepushid"] = Qdeletepushid;
			handlers["Qwithdraw"] = Qwithdraw;
		}

		#region my info and titles
		/// <summary>
		/// {info: {greeting, nickname, wishlist: [carduid, carduid]}}: the greeting as sent, the
		/// nickname unless it is blank, and the wish list (-1 = an empty slot). Replies with the
		/// nickname now in force.
		/// </summary>
		void Qsetuserinfo(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			JsonElement info, value;
			if (req.TryGetProperty("info", out info))
			{
				if (info.TryGetProperty("greeting", out value) && value.ValueKind == JsonValueKind.String)
					p.greeting = value.GetString();
				if (info.TryGetProperty("nickname", out value) && value.ValueKind == JsonValueKind.String && value.GetString().Trim().Length > 0)
					p.nickname = value.GetString().Trim();
				if (info.TryGetProperty("wishlist", out value) && value.ValueKind == JsonValueKind.Array)
				{
					var wishes = value.EnumerateArray().Where(w => w.ValueKind == JsonValueKind.Number).Select(w => w.GetInt32()).ToList();
					foreach (PlayerState.PlayerCard c in p.cards)
						if (wishes.Contains(c.carduid))
							c.status = CARD_STATE_IN_WISH;
						else if (c.status == CARD_STATE_IN_WISH)
							c.status = CARD_STATE_NORMAL;
				}
			}

			Dictionary<string, object> packet = Packet("Rsetuserinfo");
			packet["userinfo"] = new Dictionary<string, object> { { "nickname", p.nickname } };
			reply.Add(packet);
		}

		/// <summary>{titleid}: wears an owned title, or none with 0.</summary>
		void Qset_title(JsonElement req, List<Dictionary<string, object>> reply)
		{
			int title = Int(req, "titleid", -1);
			Dictionary<string, object> packet = Packet("Rset_title");
			if (title == 0 || player.titles.Contains(title))
				player.title = title;
			else
				packet["res"] = RESULT_COMPANION_TITLE_NON_EXIST;
			reply.Add(packet);
		}
		#endregion

		#region achievements
		/// <summary>
		/// {done: id}: an achievement under way whose counts reach the table's value_count (level
		/// achievements count the level, start achievements are cleared at once) becomes done. Its
		/// items and cards go into the gift box, its title to the titles; the next achievement of
		/// the same type and clear type in the table starts.
		/// </summary>
		void Qachievereward(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			int id = Int(req, "done", 0);
			Dictionary<string, object> packet = Packet("Rachievereward");
			int idx = p.achieve.doings.FindIndex(d => d[0].GetInt32() == id);
			if (idx < 0 || !IsCleared(id, p.achieve.doings[idx][1].EnumerateArray().Select(c => c.GetInt32()).ToList()))
			{
				packet["res"] = RESULT_ACHIEVE_UNQUALIFIED;
				reply.Add(packet);
				return;
			}
			p.achieve.doings.RemoveAt(idx);
			p.achieve.dones.Add(id);

			List<object> row = achievement_list[id.ToString()];
			var reward = new Dictionary<string, object>(row[ACHIEVEMENT_normal_reward] as Dictionary<string, object> ?? new Dictionary<string, object>());
			if (reward.Count > 0)
				p.AddGift(0, "achievement " + id, reward, Now());
			var cards = new List<int>();
			int card_id = Json.Cell(achievement_list, id, ACHIEVEMENT_card_reward);
			for (int i = 0; card_id != 0 && i < Json.Cell(achievement_list, id, ACHIEVEMENT_card_cnt); i++)
			{
				p.AddGift(0, "achievement " + id, new Dictionary<string, object> { { "card", new List<object> { 0, card_id } } }, Now());
				cards.Add(card_id);
			}
			var title_reward = new Dictionary<string, object>();
			int title = Json.Cell(achievement_list, id, ACHIEVEMENT_title_reward);
			if (title != 0)
			{
				if (!p.titles.Contains(title))
					p.titles.Add(title);
				title_reward["title"] = title;
			}

			var next = new List<int>();
			int type = Json.Cell(achievement_list, id, ACHIEVEMENT_type), clear_type = Json.Cell(achievement_list, id, ACHIEVEMENT_clear_type);
			int next_id = achievement_list.Keys.Select(int.Parse).Where(n => n > id && Json.Cell(achievement_list, n, ACHIEVEMENT_type) == type
				&& Json.Cell(achievement_list, n, ACHIEVEMENT_clear_type) == clear_type).DefaultIfEmpty(0).Min();
			if (next_id != 0 && !p.achieve.dones.Contains(next_id) && p.achieve.doings.All(d => d[0].GetInt32() != next_id))
			{
				var counts = ((List<object>)achievement_list[next_id.ToString()][ACHIEVEMENT_value_count]).Select(c => 0).ToList();
				p.achieve.doings.Add(JsonSerializer.SerializeToElement(new object[] { next_id, counts }));
				next.Add(next_id);
			}

			packet["new"] = next;
			packet["card_reward"] = cards;
			packet["reward"] = reward;
			packet["title_reward"] = title_reward;
			packet["echo"] = id;
			reply.Add(packet);
		}

		/// <summary>Has an achievement with these counts reached every target of its table row?</summary>
		bool IsCleared(int id, List<int> counts)
		{
			List<object> row;
			if (!achievement_list.TryGetValue(id.ToString(), out row))
				return false;
			int clear_type = Json.Cell(achievement_list, id, ACHIEVEMENT_clear_type);
			if (clear_type == ACHIEVE_CLEAR_START)
				return true;
			var targets = (row[ACHIEVEMENT_value_count] as List<object> ?? new List<object>()).Cast<int>().ToList();
			for (int i = 0; i < targets.Count; i++)
				if ((clear_type == ACHIEVE_CLEAR_LV ? player.level : i < counts.Count ? counts[i] : 0) < targets[i])
					return false;
			return true;
		}
		#endregion

		#region mini album
		void Qminialbumlist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rminialbumlist");
			packet["albumlist"] = player.albums;
			reply.Add(packet);
		}

		/// <summary>
		/// {albumid, echo}: an album whose cards have all been owned (the collections), rewarded
		/// once: its coins, friend points and event coins into the wallet, its card and items into
		/// the gift box.
		/// </summary>
		void Qalbumreward(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			int id = Int(req, "albumid", 0);
			Dictionary<string, object> packet = Packet("Ralbumreward");
			List<object> row;
			if (!mini_album.TryGetValue(id.ToString(), out row) || p.albums.Contains(id)
				|| !(row[MINI_ALBUM_terms_id] as List<object> ?? new List<object>()).Cast<int>().All(p.collections.Contains))
			{
				packet["res"] = RESULT_MINIALBUM_ERROR_CLEARED;
				reply.Add(packet);
				return;
			}
			p.albums.Add(id);
			p.AddWallet("coin", Json.Cell(mini_album, id, MINI_ALBUM_coin));
			p.AddWallet("fp", Json.Cell(mini_album, id, MINI_ALBUM_fp));
			p.AddWallet("ec", Json.Cell(mini_album, id, MINI_ALBUM_eventcoin));
			var gift = new Dictionary<string, object>(row[MINI_ALBUM_item] as Dictionary<string, object> ?? new Dictionary<string, object>());
			int card_id = Json.Cell(mini_album, id, MINI_ALBUM_card);
			if (card_id != 0)
				gift["card"] = new List<object> { 0, card_id };
			if (gift.Count > 0)
				p.AddGift(0, "album " + id, gift, Now());

			packet["wallet"] = p.wallet;
			packet["echo"] = Int(req, "echo", id);
			reply.Add(packet);
		}
		#endregion

		#region options and account
		/// <summary>{push_id, push: 0/1}: the push setting, kept and sent back.</summary>
		void Qsetpush(JsonElement req, List<Dictionary<string, object>> reply)
		{
			JsonElement push_id;
			if (req.TryGetProperty("push_id", out push_id) && push_id.ValueKind == JsonValueKind.String)
				player.push_id = push_id.GetString();
			player.push_on = Int(req, "push", 1) != 0;
			Dictionary<string, object> packet = Packet("Rsetpush");
			packet["push"] = player.push_on ? 1 : 0;
			reply.Add(packet);
		}

		/// <summary>Sign-out: the device no longer gets the player's pushes.</summary>
		void Qdeletepushid(JsonElement req, List<Dictionary<string, object>> reply)
		{
			player.push_id = "";
			reply.Add(Packet("Rdeletepushid"));
		}

		/// <summary>Withdrawal: the member is gone; its next login is refused as an unknown member's.</summary>
		void Qwithdraw(JsonElement req, List<Dictionary<string, object>> reply)
		{
			player.withdrawn = true;
			reply.Add(Packet("Rwithdraw"));
		}
		#endregion
	}
}
