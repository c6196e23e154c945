// Stand-in for the game's server, written for this project: the login and the commands of the way from
// the title to the main screen, each reply worked out from the player's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		/// <summary>The client's GameDefine.USERDB_WRONG_MEMBERNO: the member number is not known here.</summary>
		const int USERDB_WRONG_MEMBERNO = -10106;
		/// <summary>Too little cash, or not the table's price: the client offers the cash shop.</summary>
		const int RESULT_SHOP_PRICE_ERROR = -10099;
		/// <summary>The other player named is not known.</summary>
		const int RESULT_HELPDB_TARGET_ERROR = -10024;

		// Columns of the game data tables read here (the client's DATA_DB column enums).
		const int CARD_BIRTH_card_rank = 1, CARD_BIRTH_card_cost = 4;
		const int CARD_BIRTH_ap_min = 5, CARD_BIRTH_dp_min = 7, CARD_BIRTH_hp_min = 9;
		/// <summary>CARD_BIRTH's class column: "B" marks a boss (the client's Fn.IsBossCard), never summoned.</summary>
		const int CARD_BIRTH_card_classfiy = 11;
		/// <summary>Reward keys that are items (counted in PlayerState.items); the others go to the wallet.</summary>
		static readonly string[] ITEM_KEYS = { "hpo", "phpo", "rpo", "epo", "wppo", "lpo", "gti", "rti" };

		/// <summary>Adds a reward key's amount to the player's items (ITEM_KEYS) or else to the wallet; gives what is held now.</summary>
		static int AddTo(PlayerState p, string key, int amount)
		{
			if (ITEM_KEYS.Contains(key))
				p.AddItem(key, amount);
			else
				p.AddWallet(key, amount);
			return p.Have(key);
		}
		const int CASH_COST_cost = 1;
		const int DAILY_REWARD_coin = 0, DAILY_REWARD_card = 1, DAILY_REWARD_item = 2, DAILY_REWARD_fp = 3, DAILY_REWARD_eventcoin = 4;

		/// <summary>Party strength limits of the ranks D, C, B, A, S, SS, SSS, X; XD above (the client's Fn.GetPartyRank).</summary>
		static readonly int[] PARTY_RANK_LIMITS = { 40000, 80000, 130000, 180000, 220000, 270000, 320000, 380000 };
		static readonly string[] PARTY_RANKS = { "d", "c", "b", "a", "s", "ss", "sss", "x", "xd" };

		Dictionary<string, List<object>> card_birth;
		Dictionary<string, List<object>> daily_reward;
		Dictionary<string, List<object>> cash_cost;

		void InitHandlers()
		{
			handlers["Qmyinfo"] = Qmyinfo;
			handlers["Qgachacost"] = Qgachacost;
			handlers["Qstorylist"] = Qstorylist;
			handlers["Qmainexplore"] = Qmainexplore;
			handlers["Qcheckattendance"] = Qcheckattendance;
			handlers["Qnavigation"] = Qnavigation;
			handlers["Qservertime"] = Qservertime;
			handlers["Qenergy"] = Qenergy;
			handlers["Qreturnenergy"] = Qreturnenergy;
			InitMyInfoHandlers();
			InitGachaHandlers();
			InitDungeonHandlers();
			InitArenaHandlers();
			InitCardsHandlers();
			InitShopHandlers();
			InitMailHandlers();
			InitSocialHandlers();
			InitDevilWorkHandlers();
			InitBattleHandlers();
			InitFriendsHandlers();
			InitRaidHandlers();
			InitStoryHandlers();
		}

		/// <summary>The tables of the patch the server reads too (card costs, attendance rewards).</summary>
		void LoadGameData()
		{
			string dir = Path.Combine(data_dir, "patch", "client_data");
			card_birth = Json.LoadTable(Path.Combine(dir, "CARD_BIRTH.txt"));
			daily_reward = Json.LoadTable(Path.Combine(dir, "DAILY_REWARD.txt"));
			cash_cost = Json.LoadTable(Path.Combine(dir, "CASH_COST.txt"));
		}

		static Dictionary<string, object> Packet(string cmd)
		{
			return new Dictionary<string, object> { { "cmd", cmd }, { "res", 0 } };
		}

		#region dispatch and login
		void Qdispatch(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rdispatch");
			packet["patch"] = url + "/patch";
			packet["http"] = url;
			packet["https"] = url;
			packet["log_flag"] = settings.log_flag;
			packet["log"] = url + "/log";
			reply.Add(packet);
		}

		/// <summary>
		/// /loginPalmple (member number in "memberNo") and /login (in "loginid", as text): a member
		/// of the settings gets a new session (cookie and enckey) and its user uid, and is the player
		/// served from then on; any other member, or one withdrawn, USERDB_WRONG_MEMBERNO.
		/// </summary>
		string Login(HttpListenerContext ctx, JsonElement req, string member_key)
		{
			var reply = new List<Dictionary<string, object>>();
			Dictionary<string, object> packet = new Dictionary<string, object> { { "cmd", "login" } };
			reply.Add(packet);

			PlayerState member;
			if (!members.TryGetValue(MemberNum(req, member_key), out member) || member.withdrawn)
			{
				packet["res"] = USERDB_WRONG_MEMBERNO;
				return JsonSerializer.Serialize(reply);
			}
			player = member;

			session_id = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
			enckey = Convert.ToHexString(RandomNumberGenerator.GetBytes(12)).ToLowerInvariant();
			ctx.Response.AppendHeader("Set-Cookie", SESSION_COOKIE + "=" + session_id + "; Path=/; HttpOnly");

			packet["res"] = 0;
			packet["useruid"] = player.useruid;
			packet["serveruid"] = "1";
			packet["server_version"] = "1.0.0";
			packet["enckey"] = enckey;

			string json = JsonSerializer.Serialize(reply);
			last_seq = Int(req, "seq", 0);
			last_reply = json;
			return json;
		}

		static long MemberNum(JsonElement req, string key)
		{
			JsonElement value;
			long num;
			if (req.ValueKind != JsonValueKind.Object || !req.TryGetProperty(key, out value))
				return -1;
			if (value.ValueKind == JsonValueKind.Number && value.TryGetInt64(out num))
				return num;
			if (value.ValueKind == JsonValueKind.String && long.TryParse(value.GetString(), out num))
				return num;
			return -1;
		}
		#endregion

		#region my info
		/// <summary>
		/// Rmyinfo: the whole player. The client reads the gacha prices (Rgachacost) and the stories
		/// (Rstorylist) from this same packet.
		/// </summary>
		void Qmyinfo(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			PlayerState p = player;
			p.RegenEnergy(now);

			Dictionary<string, object> packet = Packet("Rmyinfo");
			packet["userinfo"] = UserInfo();
			packet["firstgacha"] = p.firstgacha;
			packet["first_cash"] = p.first_cash;
			packet["today_energy_potion"] = p.today_energy_potion;
			packet["firstdarkness"] = p.firstdarkness;
			packet["root_of_darkness"] = p.root_of_darkness;
			packet["server_time"] = now;
			packet["timezone"] = settings.timezone;
			packet["maxcardnum"] = p.maxcardnum;
			packet["item_cardnum"] = p.item_cardnum;
			packet["jackpot_time"] = p.jackpot_time;
			packet["title"] = p.title;
			packet["title_list"] = p.titles;
			packet["event"] = settings.events;
			packet["achieve"] = Achieve();
			packet["rnoticetime"] = settings.rnoticetime;
			packet["cardlist"] = p.cards.Select(CardRecord).ToList();
			packet["members"] = p.party;
			packet["selectpartyslot"] = p.party_slot;
			packet["partyslotlist"] = p.party_slots;
			packet["friendsuidlist"] = p.friends;
			packet["collections"] = p.collections;
			packet["albumlist"] = p.albums;
			packet["dailycount"] = p.dailycount;
			packet["gachacost"] = settings.gachacost;
			packet["storys"] = p.stories;
			reply.Add(packet);
		}

		/// <summary>
		/// The "userinfo" list, by position: nickname, greeting, party leader card id, party rank,
		/// party points, level, exp, coin, cash, upgrade points, stickers, friend points, event coins,
		/// event coin max, option points, energy, energy count time, trade boxes, friends, cards,
		/// mileage, arena class, rank, rating, wins, losses, items hpo, phpo, rpo, epo, wppo, rti, lpo,
		/// gti, then seven unused zeros.
		/// </summary>
		List<object> UserInfo()
		{
			PlayerState p = player;
			var info = new List<object> {
				p.nickname, p.greeting, PartyLeader(), PartyRank(), PartyPoints(), p.level, p.exp,
				p.Wallet("coin"), p.Wallet("cash"), p.Wallet("up"), p.Wallet("sticker"), p.Wallet("fp"),
				p.Wallet("ec"), p.Wallet("ec_max"), p.Wallet("orp"),
				p.energy, p.energy_time, p.Wallet("tradebox"), p.friends.Count, p.cards.Count, p.Wallet("mileage"),
				p.arena.@class, p.arena.rank, p.arena.rating, p.arena.win, p.arena.lose,
				p.Item("hpo"), p.Item("phpo"), p.Item("rpo"), p.Item("epo"), p.Item("wppo"), p.Item("rti"), p.Item("lpo"), p.Item("gti"),
			};
			for (int i = 0; i < 7; i++)
				info.Add(0);
			return info;
		}

		/// <summary>
		/// A card as the client reads it: carduid, card id, exp, ap, dp, hp, 3 skills, 4 options, own
		/// item (id, upgrade), 3 equipped items (id, upgrade), status, get time, power, locked.
		/// </summary>
		List<object> CardRecord(PlayerState.PlayerCard c)
		{
			var record = new List<object> { c.carduid, c.card_id, c.exp, c.ap, c.dp, c.hp };
			for (int i = 0; i < 3; i++)
				record.Add(At(c.skills, i));
			for (int i = 0; i < 4; i++)
				record.Add(At(c.options, i));
			record.Add(At(c.own_item, 0));
			record.Add(At(c.own_item, 1));
			for (int i = 0; i < 3; i++)
			{
				int[] item = i < c.items.Count ? c.items[i] : null;
				record.Add(At(item, 0));
				record.Add(At(item, 1));
			}
			record.Add(CardStatus(c));
			record.Add(c.utime);
			record.Add(c.power);
			record.Add(c.locked);
			return record;
		}

		static int At(int[] values, int i)
		{
			return values != null && i < values.Length ? values[i] : 0;
		}

		/// <summary>Def.CARD_STATE: the party's cards are IN_PARTY (1); the others keep their stored state, but never IN_PARTY.</summary>
		int CardStatus(PlayerState.PlayerCard c)
		{
			if (player.InParty(c.carduid))
				return 1;
			return c.status == 1 ? 0 : c.status;
		}

		int PartyLeader(PlayerState p = null)
		{
			p = p ?? player;
			PlayerState.PlayerCard leader = p.FindCard(p.party[0]);
			return leader == null ? 0 : leader.card_id;
		}

		/// <summary>Party points in use: the cost of each party card with its items.</summary>
		int PartyPoints(PlayerState p = null)
		{
			return (p ?? player).PartyCards().Sum(CardCost);
		}

		/// <summary>The party's rank (the player's, or p's) from its strength (2 ap + 5 dp + hp of each card), in lower case.</summary>
		string PartyRank(PlayerState p = null)
		{
			long strength = (p ?? player).PartyCards().Sum(c => 2L * c.ap + 5L * c.dp + c.hp);
			int rank = 0;
			while (rank < PARTY_RANK_LIMITS.Length && strength >= PARTY_RANK_LIMITS[rank])
				rank++;
			return PARTY_RANKS[rank];
		}

		Dictionary<string, object> Achieve()
		{
			return new Dictionary<string, object> {
				{ "doings", player.achieve.doings },
				{ "dones", player.achieve.dones },
			};
		}

		void Qgachacost(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rgachacost");
			packet["gachacost"] = settings.gachacost;
			reply.Add(packet);
		}

		void Qstorylist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rstorylist");
			packet["storys"] = player.stories;
			JsonElement echo;
			if (req.TryGetProperty("echo", out echo))
				packet["echo"] = Json.ToObject(echo);
			reply.Add(packet);
		}
		#endregion

		#region main screen
		/// <summary>The badges' counts: [gifts, friend point gifts, new mails, new friend requests, messenger gifts].</summary>
		List<int> MailCount()
		{
			PlayerState p = player;
			return new List<int> {
				p.CountGifts(0), p.CountGifts(1), p.mails.Count(m => !m.read), p.invites.Count(m => !m.read), p.CountGifts(2),
			};
		}

		void Qmainexplore(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("Rmainexplore");
			packet["mailcount"] = MailCount();
			packet["tradecount"] = p.trades.Count;
			packet["raidbosscount"] = RaidBossCount();
			packet["jackpot"] = p.jackpot;
			packet["root_of_darkness"] = p.root_of_darkness;
			packet["server_time"] = Now();
			packet["globalraid"] = GlobalRaidState();
			packet["grb_season_id"] = settings.grb_season_id;
			packet["control_flag"] = settings.control_flag;
			packet["event"] = settings.events;
			reply.Add(packet);
		}

		/// <summary>
		/// The first call of a server-local day counts one more day attended this month (the count
		/// starts again in a new month), resets today's counts and puts that day's DAILY_REWARD row
		/// into the gift box (and today's energy potion on sale); later calls of the same day only report.
		/// </summary>
		void Qcheckattendance(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			PlayerState p = player;
			DateTime today = LocalTime(now).Date;
			string day = today.ToString("yyyy-MM-dd");
			if (p.attendance_day != day)
			{
				DateTime last;
				if (!DateTime.TryParseExact(p.attendance_day, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out last)
					|| last.Year != today.Year || last.Month != today.Month)
					p.attendance = 0;
				p.attendance++;
				p.attendance_day = day;
				p.dailycount = new Dictionary<string, int> { { "point", 0 }, { "cash", 0 } };
				p.today_energy_potion = 1;

				Dictionary<string, object> reward = DailyReward(p.attendance);
				if (reward.Count > 0)
					p.AddGift(0, "attendance " + p.attendance, reward, now);
			}

			Dictionary<string, object> packet = Packet("Rcheckattendance");
			packet["attendance"] = p.attendance;
			packet["firstdarkness"] = p.firstdarkness;
			packet["sticker"] = p.Wallet("sticker");
			packet["dailycount"] = p.dailycount;
			packet["achieve"] = Achieve();
			reply.Add(packet);
		}

		/// <summary>The reward of the n-th day attended (DAILY_REWARD row n), in the client's reward form.</summary>
		Dictionary<string, object> DailyReward(int n)
		{
			var reward = new Dictionary<string, object>();
			List<object> row;
			if (!daily_reward.TryGetValue(n.ToString(), out row))
				return reward;
			int card_id = Json.Cell(daily_reward, n, DAILY_REWARD_card);
			if (card_id != 0)
				reward["card"] = new List<object> { 0, card_id };
			var item = DAILY_REWARD_item < row.Count ? row[DAILY_REWARD_item] as Dictionary<string, object> : null;
			if (item != null)
				foreach (KeyValuePair<string, object> pair in item)
					reward[pair.Key] = pair.Value;
			AddReward(reward, "coin", Json.Cell(daily_reward, n, DAILY_REWARD_coin));
			AddReward(reward, "fp", Json.Cell(daily_reward, n, DAILY_REWARD_fp));
			AddReward(reward, "ec", Json.Cell(daily_reward, n, DAILY_REWARD_eventcoin));
			return reward;
		}

		static void AddReward(Dictionary<string, object> reward, string key, int amount)
		{
			if (amount != 0)
				reward[key] = amount;
		}

		/// <summary>Server-local time of a unix time.</summary>
		DateTime LocalTime(long unix_time)
		{
			return DateTimeOffset.FromUnixTimeSeconds(unix_time + settings.timezone).UtcDateTime;
		}

		void Qnavigation(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("Rnavigation");
			packet["resulttime"] = p.arena.result_time;
			packet["wday"] = (int)LocalTime(Now()).DayOfWeek;
			packet["newbie_package"] = p.newbie_package;
			packet["time_dungeon_flag"] = settings.time_dungeon;
			packet["mailcount"] = MailCount();
			reply.Add(packet);
		}

		void Qservertime(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rservertime");
			packet["server_time"] = Now();
			packet["timezone"] = settings.timezone;
			reply.Add(packet);
		}

		/// <summary>Energy now: [energy, unix time it was counted at] (the refill since then is the client's to add).</summary>
		List<long> Energy()
		{
			player.RegenEnergy(Now());
			return new List<long> { player.energy, player.energy_time };
		}

		void Qenergy(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Renergy");
			packet["energy"] = Energy();
			reply.Add(packet);
		}

		/// <summary>Sent after an empty reply, before the client goes back to the title: nothing was spent, so it only reports the energy.</summary>
		void Qreturnenergy(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rreturnenergy");
			packet["energy"] = Energy();
			reply.Add(packet);
		}
		#endregion

		#region rolling notice and last packet
		void Qrollingnotice(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rrollingnotice");
			packet["msg"] = settings.notices;
			reply.Add(packet);
		}

		/// <summary>
		/// The seq the server takes next: one over the last login or action handled. The client asks
		/// after an action got no answer: the seq of that action means it was not handled (the player
		/// may send it again), a higher one that it was (its reply is fetched with Qlast_packet, which
		/// gives the kept reply whatever seq it names). The question takes that seq itself: the client
		/// goes on at the one after it.
		/// </summary>
		void Qlast_packet_seq(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rlast_packet_seq");
			packet["seq"] = ++last_seq;
			reply.Add(packet);
		}
		#endregion
	}
}
