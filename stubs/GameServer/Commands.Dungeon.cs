// Stand-in for the game's server, written for this project: dungeon exploring (the dungeon list, entering,
// the cells step by step and their results, the items used in a dungeon, leaving, the darkness ranking).
//
// A dungeon is the client's DUNGEON_DATA row (area, length, energy, level, mission group) and the server's
// data/server/dungeons.json entry (other costs, entries a day, event flag, clear points, mission, cells).
// Each step draws one row of the dungeon's cell table by weight, with a random seeded by the run and the
// cell's number; the last step takes the "last" row when there is one. The cell is sent as the client's
// CELL dict by Cell(); its reward is given when Qresultcell resolves it. A battle cell ("n", "r", "b")
// adds its parties in Cell() and is resolved by Qresultcell's "bres" (Commands.Battle.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Result codes (the client's GameDefine).
		const int RESULT_ENTDUN_CLA_SRV_NOT_MATCH = -1711;
		const int RESULT_ENTDUN_INSUFFICIENT_LEVEL = -1712;
		const int RESULT_ENTDUN_WRONG_TIME_DUNGEON = -1720;
		const int RESULT_USEITEM_WRONG_PACKET = -1800;
		const int RESULT_ENTDUN_INSUFFICIENT_ENERGY = -10016;
		const int RESULT_ENTDUN_INSUFFICIENT_LIMIT = -10019;
		const int RESULT_RESULTADVENTUREDUNGEON_IMPROPER_STEP = -10041;
		const int RESULT_RESULTJOIN_CASH_NOT_ENOUGH = -10068;
		const int RESULT_RESULTJOIN_SILVER_NOT_ENOUGH = -10070;

		// Columns of the client tables read here (DATA_DB enums).
		const int DUNGEON_DATA_area_id = 1, DUNGEON_DATA_length = 4, DUNGEON_DATA_energy = 5, DUNGEON_DATA_min_user_level = 6, DUNGEON_DATA_m_group = 7;
		const int DUNGEON_MISSION_args0 = 1, DUNGEON_MISSION_reward_coin = 4, DUNGEON_MISSION_reward_getcard = 5, DUNGEON_MISSION_reward_item = 6, DUNGEON_MISSION_reward_eventcoin = 7;
		const int CLEAR_CNT_REWARD_dungeon_id = 0, CLEAR_CNT_REWARD_reward_coin_1 = 1;
		const int CASH_COST_CARD_PREVIEW = 45;

		const int DARKNESS_DUNGEON = 10000, TIME_AREA = 30000, EVENT_AREA = 100000;
		const int METERS_PER_CELL = 10;
		const int MAX_USER_LEVEL = 60;
		/// <summary>The clear counts that bring a CLEAR_CNT_REWARD reward, in its column order.</summary>
		static readonly int[] REWARD_CLEAR_CNTS = { 1, 5, 10 };

		Dictionary<string, List<object>> dungeon_data, user_exp, clear_cnt_reward;
		Dictionary<string, object> dungeons;

		void InitDungeonHandlers()
		{
			string dir = Path.Combine(data_dir, "patch", "client_data");
			dungeon_data = Json.LoadTable(Path.Combine(dir, "DUNGEON_DATA.txt"));
			user_exp = Json.LoadTable(Path.Combine(dir, "USER_EXP.txt"));
			clear_cnt_reward = Json.LoadTable(Path.Combine(dir, "CLEAR_CNT_REWARD.txt"));
			string path = Path.Combine(data_dir, "server", "dungeons.json");
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (var doc = JsonDocument.Parse(File.Exists(path) ? File.ReadAllText(path) : "{}", options))
				dungeons = (Dictionary<string, object>)Json.ToObject(doc.RootElement);

			handlers["Qdunlist"] = Qdunlist;
			handlers["Qentdun"] = Qentdun;
			handlers["Qnextcell"] = Qnextcell;
			handlers["Qresultcell"] = Qresultcell;
			handlers["Quseitem"] = Quseitem;
			handlers["QexploreCardpreview"] = QexploreCardpreview;
			handlers["Qwritefriendmail"] = Qwritefriendmail;
			handlers["Qexitdun"] = Qexitdun;
			handlers["QreviewReward"] = QreviewReward;
		}

		#region tables
		Dictionary<string, object> Dungeon(int id)
		{
			object d;
			return dungeon_data.ContainsKey(id.ToString()) && dungeons.TryGetValue(id.ToString(), out d) ? d as Dictionary<string, object> : null;
		}

		static int IntOf(Dictionary<string, object> dic, string key)
		{
			object v;
			return dic != null && dic.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		static Dictionary<string, object> DicOf(Dictionary<string, object> dic, string key)
		{
			object v;
			return dic != null && dic.TryGetValue(key, out v) ? v as Dictionary<string, object> ?? new Dictionary<string, object>() : new Dictionary<string, object>();
		}

		List<Dictionary<string, object>> CellRows(int dungeon_id)
		{
			object rows;
			Dungeon(dungeon_id).TryGetValue("cells", out rows);
			return ((List<object>)rows).Cast<Dictionary<string, object>>().ToList();
		}

		/// <summary>The dungeon's mission table (DUNGEON_MISSION_n, n the last digit of its group).</summary>
		Dictionary<string, List<object>> MissionTable(int dungeon_id)
		{
			string group = dungeon_data[dungeon_id.ToString()][DUNGEON_DATA_m_group] as string ?? "1";
			return Json.LoadTable(Path.Combine(data_dir, "patch", "client_data", "DUNGEON_MISSION_" + group[group.Length - 1] + ".txt"));
		}

		/// <summary>The event dungeon of the running main event (0 = none), as the client's Fn.GetEventDungeonID.</summary>
		int EventDungeon()
		{
			object main;
			return settings.events.TryGetValue("main", out main) && main is int && (int)main != 0 ? EVENT_AREA + (int)main * 100 : 0;
		}

		/// <summary>Unix time of the next server-local midnight: the time dungeon is open for the day.</summary>
		long TimeDungeonEnd()
		{
			return new DateTimeOffset(LocalTime(Now()).Date.AddDays(1)).ToUnixTimeSeconds() - settings.timezone;
		}

		int EntriesToday(int dungeon_id)
		{
			PlayerState p = player;
			string day = LocalTime(Now()).ToString("yyyy-MM-dd");
			if (p.entry_day != day)
			{
				p.entry_day = day;
				p.dungeon_entries.Clear();
			}
			int n;
			return p.dungeon_entries.TryGetValue(dungeon_id.ToString(), out n) ? n : 0;
		}

		int Clears(int dungeon_id)
		{
			int n;
			return player.dungeon_clears.TryGetValue(dungeon_id.ToString(), out n) ? n : 0;
		}
		#endregion

		#region dungeon list
		/// <summary>
		/// Every dungeon of the tables (of the event area only the running event's), a row each: id, name
		/// id, area, cleared, event, energy, fp, event coins, coins, level, clears, entries today, entries
		/// a day, clear points.
		/// </summary>
		void Qdunlist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			var rows = new List<object>();
			foreach (int id in dungeon_data.Keys.Select(int.Parse).OrderBy(i => i))
			{
				Dictionary<string, object> d = Dungeon(id);
				int area = Json.Cell(dungeon_data, id, DUNGEON_DATA_area_id);
				if (d == null || area == EVENT_AREA && id != EventDungeon())
					continue;
				Dictionary<string, object> cost = DicOf(d, "cost");
				rows.Add(new List<object> {
					id, id, area, Clears(id) > 0 ? 1 : 0, IntOf(d, "event"), Json.Cell(dungeon_data, id, DUNGEON_DATA_energy),
					IntOf(cost, "fp"), IntOf(cost, "ec"), IntOf(cost, "coin"), Json.Cell(dungeon_data, id, DUNGEON_DATA_min_user_level),
					Clears(id), EntriesToday(id), IntOf(d, "limit"), DicOf(d, "clear_point"),
				});
			}

			Dictionary<string, object> packet = Packet("Rdunlist");
			packet["dungeon"] = rows;
			packet["echo"] = Int(req, "echo", 0);
			packet["relay_cost"] = new Dictionary<string, object> { { DARKNESS_DUNGEON.ToString(), IntOf(Dungeon(DARKNESS_DUNGEON), "relay_cost") } };
			packet["root_of_darkness"] = p.root_of_darkness;
			packet["root_of_darkness_relay"] = p.root_of_darkness_relay;
			packet["time_dungeon_flag"] = settings.time_dungeon != 0;
			if (settings.time_dungeon != 0)
				packet["time_dungeon_end_time"] = TimeDungeonEnd();
			reply.Add(packet);
		}
		#endregion

		#region enter and leave
		/// <summary>
		/// Enters dungeonid: the level, the entries a day and the costs (energy from DUNGEON_DATA, the
		/// others from dungeons.json; a darkness relay, "relay_cost", also pays the relay cost in coins and
		/// starts where the last run ended) are checked and taken, and a new run starts.
		/// </summary>
		void Qentdun(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("Rentdun");
			reply.Add(packet);
			int id = Int(req, "dungeonid", 0);
			Dictionary<string, object> d = Dungeon(id);
			int area = d == null ? 0 : Json.Cell(dungeon_data, id, DUNGEON_DATA_area_id);
			bool relay = id == DARKNESS_DUNGEON && req.TryGetProperty("relay_cost", out _);

			Dictionary<string, int> cost = DicOf(d, "cost").ToDictionary(c => c.Key, c => (int)c.Value);
			if (relay)
				cost["coin"] = cost.GetValueOrDefault("coin") + IntOf(d, "relay_cost");
			p.RegenEnergy(Now());
			int res = EnterCheck(d, id, area, relay, cost);
			if (res != 0)
			{
				packet["res"] = res;
				return;
			}

			p.energy -= Json.Cell(dungeon_data, id, DUNGEON_DATA_energy);
			foreach (KeyValuePair<string, int> c in cost)
				p.AddWallet(c.Key, -c.Value);
			p.dungeon_entries[id.ToString()] = EntriesToday(id) + 1;
			if (id == DARKNESS_DUNGEON)
				p.firstdarkness = 0;
			p.run = new PlayerState.DungeonRun {
				dungeon_id = id, length = Json.Cell(dungeon_data, id, DUNGEON_DATA_length), seed = ++p.dungeon_runs,
				cell = relay ? p.root_of_darkness_relay / METERS_PER_CELL : 0, mission_id = IntOf(DicOf(d, "mission"), "id"),
			};
			if (relay)
				p.root_of_darkness_relay = 0;

			packet["echo"] = Json.ToObject(req.GetProperty("echo"));
			packet["wallet"] = Wallet(cost.Keys.Concat(new[] { "en" }));
			packet["cellnum"] = p.run.cell;
			packet["cellmeter"] = p.run.cell * METERS_PER_CELL;
			packet["missionid"] = p.run.mission_id;
		}

		/// <summary>0 when the player may enter the dungeon paying cost (energy counted up to now), else the result code.</summary>
		int EnterCheck(Dictionary<string, object> d, int id, int area, bool relay, Dictionary<string, int> cost)
		{
			PlayerState p = player;
			if (d == null || area == EVENT_AREA && id != EventDungeon() || relay && p.root_of_darkness_relay <= 0)
				return RESULT_ENTDUN_CLA_SRV_NOT_MATCH;
			if (area == TIME_AREA && settings.time_dungeon == 0)
				return RESULT_ENTDUN_WRONG_TIME_DUNGEON;
			if (p.level < Json.Cell(dungeon_data, id, DUNGEON_DATA_min_user_level))
				return RESULT_ENTDUN_INSUFFICIENT_LEVEL;
			if (IntOf(d, "limit") != 0 && EntriesToday(id) >= IntOf(d, "limit"))
				return RESULT_ENTDUN_INSUFFICIENT_LIMIT;
			if (p.energy < Json.Cell(dungeon_data, id, DUNGEON_DATA_energy))
				return RESULT_ENTDUN_INSUFFICIENT_ENERGY;
			if (cost.Any(c => p.Wallet(c.Key) < c.Value))
				return RESULT_RESULTJOIN_SILVER_NOT_ENOUGH;
			return 0;
		}

		/// <summary>Ends the run; a darkness run keeps its depth as the record (when deeper) and as the relay point.</summary>
		void Qexitdun(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			if (p.run != null && p.run.dungeon_id == DARKNESS_DUNGEON)
			{
				p.root_of_darkness = Math.Max(p.root_of_darkness, p.run.cell * METERS_PER_CELL);
				p.root_of_darkness_relay = p.run.cell * METERS_PER_CELL;
			}
			p.run = null;
			reply.Add(Packet("Rexitdun"));
		}
		#endregion

		#region cells
		/// <summary>
		/// The next cell: the row drawn for it (or the one of the explore card picked after a preview,
		/// "previewtype": [type, index]), as the client's CELL dict.
		/// </summary>
		void Qnextcell(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState.DungeonRun run = player.run;
			Dictionary<string, object> packet = Packet("Rnextcell");
			reply.Add(packet);
			if (run == null || run.row != -1 || run.cell >= run.length)
			{
				packet["res"] = RESULT_RESULTADVENTUREDUNGEON_IMPROPER_STEP;
				return;
			}

			JsonElement preview;
			int pick = req.TryGetProperty("previewtype", out preview) && preview.ValueKind == JsonValueKind.Array ? preview[1].GetInt32() : -1;
			run.cell++;
			run.row = run.preview != null && pick >= 0 && pick < run.preview.Count ? run.preview[pick] : DrawRow(run, 0);
			run.preview = null;

			packet["cellnum"] = run.cell;
			packet["cellmeter"] = run.cell * METERS_PER_CELL;
			packet["cell"] = Cell(run, CellRows(run.dungeon_id)[run.row]);
		}

		/// <summary>
		/// Draws the row of the run's next cell by the rows' weights; pick 0 is the cell met without a
		/// preview, picks 1 and 2 the other explore cards a preview turns over.
		/// </summary>
		int DrawRow(PlayerState.DungeonRun run, int pick)
		{
			int next = run.cell + (pick == 0 ? 0 : 1);
			int last = IntOf(Dungeon(run.dungeon_id), "last");
			if (pick == 0 && next == run.length && Dungeon(run.dungeon_id).ContainsKey("last"))
				return last;
			List<Dictionary<string, object>> rows = CellRows(run.dungeon_id);
			var random = new Random(unchecked(run.seed * 7919 + next * 3 + pick));
			int roll = random.Next(rows.Sum(r => IntOf(r, "weight")));
			for (int i = 0; i < rows.Count; i++)
			{
				roll -= IntOf(rows[i], "weight");
				if (roll < 0)
					return i;
			}
			return 0;
		}

		/// <summary>
		/// A cell row as the client's CELL dict: type, reward and the type's own part (l_info, d_info,
		/// or the friend met as user: uid, nickname, greeting, leader card, level, 0, friends).
		/// </summary>
		Dictionary<string, object> Cell(PlayerState.DungeonRun run, Dictionary<string, object> row)
		{
			string type = (string)row["type"];
			var cell = new Dictionary<string, object> { { "type", type }, { "reward", DicOf(row, "reward") } };
			switch (type)
			{
			case "l":
				cell["l_info"] = row["info"];
				break;
			case "d":
				cell["d_info"] = row["info"];
				break;
			case "n":
			case "r":
			case "b":
				BattleCell(run, row, cell);
				break;
			case "RB":
				RaidBossCell(run, row, cell);
				break;
			case "f":
				PlayerState friend = MetFriend(run);
				PlayerState.PlayerCard leader = friend.FindCard(friend.party[0]);
				cell["user"] = new List<object> {
					friend.useruid, friend.nickname, friend.greeting, leader == null ? 0 : leader.card_id, friend.level, 0, friend.friends.Count,
				};
				break;
			}
			return cell;
		}

		/// <summary>The other player met on the run's current cell (seeded pick among those not yet friends, else any).</summary>
		PlayerState MetFriend(PlayerState.DungeonRun run)
		{
			List<PlayerState> strangers = others.Where(o => !player.friends.Contains(o.useruid)).ToList();
			if (strangers.Count == 0)
				strangers = others;
			return strangers[new Random(unchecked(run.seed * 7919 + run.cell)).Next(strangers.Count)];
		}

		/// <summary>
		/// Resolves the current cell ("cres": {type}): its reward and effect, the mission, the clear on
		/// the last cell (clear points; the 1st, 5th and 10th clears' CLEAR_CNT_REWARD, the 1st shown as
		/// first_clear) and the level up.
		/// </summary>
		void Qresultcell(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.DungeonRun run = p.run;
			Dictionary<string, object> packet = Packet("Rresultcell");
			reply.Add(packet);
			JsonElement cres;
			Dictionary<string, object> row = run == null || run.row == -1 ? null : CellRows(run.dungeon_id)[run.row];
			if (row == null || !req.TryGetProperty("cres", out cres) || cres.GetProperty("type").GetString() != (string)row["type"])
			{
				packet["res"] = RESULT_RESULTADVENTUREDUNGEON_IMPROPER_STEP;
				return;
			}
			if (IsBattle(row) && !BattleResult(run, row, cres, packet))
				return;
			run.row = -1;
			ResolveCell(run, row, packet);
			if (IsBattle(row))
				packet["src_party"] = PartySix(true);
		}

		/// <summary>A resolved cell's reward and effect, the mission, the clear and the level up, into the reply.</summary>
		void ResolveCell(PlayerState.DungeonRun run, Dictionary<string, object> row, Dictionary<string, object> packet)
		{
			PlayerState p = player;
			var changed = new HashSet<string> { "exp" };
			Give(DicOf(row, "reward"), changed);
			if ((string)row["type"] == "d")
				Discover(run, (List<object>)row["info"], changed);

			Dictionary<string, object> mission = DicOf(Dungeon(run.dungeon_id), "mission");
			Dictionary<string, List<object>> missions = MissionTable(run.dungeon_id);
			if (!run.mission_clear && (string)row["type"] == mission.GetValueOrDefault("cell") as string
				&& ++run.mission_count >= Json.Cell(missions, run.mission_id, DUNGEON_MISSION_args0))
			{
				run.mission_clear = true;
				Give(RewardOf(missions, run.mission_id, DUNGEON_MISSION_reward_coin, DUNGEON_MISSION_reward_getcard,
					DUNGEON_MISSION_reward_item, Json.Cell(missions, run.mission_id, DUNGEON_MISSION_reward_eventcoin)), changed);
			}

			bool clear = run.cell >= run.length;
			if (clear)
			{
				int clears = Clears(run.dungeon_id) + 1;
				p.dungeon_clears[run.dungeon_id.ToString()] = clears;
				Dictionary<string, object> clear_point = DicOf(Dungeon(run.dungeon_id), "clear_point");
				Give(clear_point, changed);
				packet["clear_point"] = clear_point;
				int idx = Array.IndexOf(REWARD_CLEAR_CNTS, clears);
				KeyValuePair<string, List<object>> reward_row = clear_cnt_reward.FirstOrDefault(r => r.Value[CLEAR_CNT_REWARD_dungeon_id] as int? == run.dungeon_id);
				if (idx >= 0 && reward_row.Value != null)
				{
					int col = CLEAR_CNT_REWARD_reward_coin_1 + idx * 3;
					Dictionary<string, object> reward = RewardOf(clear_cnt_reward, int.Parse(reward_row.Key), col, col + 1, col + 2, 0);
					Give(reward, changed);
					packet["first_clear"] = clears == 1;
					packet["clear_reward"] = reward.Select(r => (object)new Dictionary<string, object> { { r.Key, r.Value } }).ToList();
				}
			}

			packet["levelup"] = LevelUp(changed);
			packet["wallet"] = Wallet(changed);
			packet["missionclear"] = run.mission_clear;
			packet["clear"] = clear;
		}

		/// <summary>A discovery's effect: d_info = [DISCOVERY_TYPE, amount] (heals in percent of each card's HP, as the client's BattleCard.hp_heal_perc).</summary>
		void Discover(PlayerState.DungeonRun run, List<object> info, HashSet<string> changed)
		{
			int type = (int)info[0], amount = (int)info[1];
			switch (type)
			{
			case 1: // hp_heal_without_death
			case 2: // hp_heal_all
			case 3: // hp_heal_all_max
				foreach (PlayerState.PlayerCard c in player.PartyCards())
					if (type != 1 || player.Hp(c) > 0)
						run.hp[c.carduid.ToString()] = Math.Min(c.hp, player.Hp(c) + c.hp * amount / 100);
				break;
			case 4: // watchpoint
			case 5: // watchpoint_max
				Give(new Dictionary<string, object> { { "wp", amount } }, changed);
				break;
			case 6: // pos: a shortcut of amount cells, the last cell still ahead
				run.cell = Math.Max(run.cell, Math.Min(run.cell + amount, run.length - 1));
				break;
			}
		}

		/// <summary>A table row's reward columns as a reward: coins, card (kept as [0, card id]), item dict, event coins.</summary>
		static Dictionary<string, object> RewardOf(Dictionary<string, List<object>> table, int id, int coin_col, int card_col, int item_col, int ec)
		{
			var reward = new Dictionary<string, object>();
			AddReward(reward, "coin", Json.Cell(table, id, coin_col));
			AddReward(reward, "ec", ec);
			if (Json.Cell(table, id, card_col) != 0)
				reward["card"] = new List<object> { 0, Json.Cell(table, id, card_col) };
			List<object> row = table[id.ToString()];
			if (item_col < row.Count && row[item_col] is Dictionary<string, object>)
				foreach (KeyValuePair<string, object> item in (Dictionary<string, object>)row[item_col])
					reward[item.Key] = item.Value;
			return reward;
		}

		/// <summary>Gives a reward (wallet keys, items, exp, en, wp; a card goes to the gift box) and notes the keys changed.</summary>
		void Give(Dictionary<string, object> reward, HashSet<string> changed)
		{
			PlayerState p = player;
			foreach (KeyValuePair<string, object> r in reward)
			{
				int amount = r.Value as int? ?? 0;
				if (r.Key == "card")
				{
					p.AddGift(0, "dungeon", new Dictionary<string, object> { { "card", r.Value } }, Now());
					continue;
				}
				if (r.Key == "exp")
					p.exp += amount;
				else if (r.Key == "en")
				{
					p.RegenEnergy(Now());
					p.energy += amount;
				}
				else if (r.Key == "wp" && p.run != null)
					p.run.watch_point = Math.Min(100, p.run.watch_point + amount);
				else
					AddTo(p, r.Key, amount);
				changed.Add(r.Key);
			}
		}

		/// <summary>Levels reached with the exp (USER_EXP); a level up fills the energy to the new cap.</summary>
		bool LevelUp(HashSet<string> changed)
		{
			PlayerState p = player;
			int level = p.level;
			while (p.level < MAX_USER_LEVEL && user_exp.ContainsKey((p.level + 1).ToString()) && p.exp >= Json.Cell(user_exp, p.level + 1, 0))
				p.level++;
			if (p.level == level)
				return false;
			p.RegenEnergy(Now());
			p.energy = Math.Max(p.energy, p.MaxEnergy());
			changed.Add("en");
			return true;
		}

		/// <summary>The wallet reply of these keys: item counts, wallet values, exp, en (energy now), wp (the run's watch point).</summary>
		Dictionary<string, object> Wallet(IEnumerable<string> keys)
		{
			PlayerState p = player;
			var wallet = new Dictionary<string, object>();
			foreach (string key in keys)
			{
				if (key == "exp")
					wallet[key] = p.exp;
				else if (key == "en")
				{
					p.RegenEnergy(Now());
					wallet[key] = p.energy;
				}
				else if (key == "wp")
					wallet[key] = p.run == null ? 0 : p.run.watch_point;
				else
					wallet[key] = ITEM_KEYS.Contains(key) ? p.Item(key) : p.Wallet(key);
			}
			return wallet;
		}

		/// <summary>The party's positions as the client's PARTY6 rows: [slot, carduid, hp, exp, level, status]; level 0 (without with_level) leaves the card's exp and level alone.</summary>
		List<object> PartySix(bool with_level = false)
		{
			var party = new List<object>();
			for (int i = 0; i < player.party.Length; i++)
			{
				PlayerState.PlayerCard c = player.FindCard(player.party[i]);
				if (c != null)
					party.Add(new List<object> { i, c.carduid, player.Hp(c), c.exp, with_level ? CardLevel(c) : 0, 1 });
			}
			return party;
		}
		#endregion

		#region items and preview
		/// <summary>
		/// Uses one item ("cost": {key: count}): hpo / rpo heal the target card (uid) to full, phpo the
		/// living party, wppo fills the watch point (those need a run); epo adds a full level's energy;
		/// lpo lets the target card's next skill swap name the skill it replaces.
		/// </summary>
		void Quseitem(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("Ruseitem");
			reply.Add(packet);
			JsonProperty cost = req.GetProperty("cost").EnumerateObject().FirstOrDefault();
			string key = cost.Name;
			int count = cost.Value.ValueKind == JsonValueKind.Number ? cost.Value.GetInt32() : 0;
			int target = Int(req, "target", 0);
			PlayerState.PlayerCard card = p.InParty(target) ? p.FindCard(target) : null;
			bool in_run = key == "hpo" || key == "rpo" || key == "phpo" || key == "wppo";
			if (count <= 0 || p.Item(key) < count || key != "epo" && key != "lpo" && !in_run || in_run && p.run == null
				|| (key == "hpo" || key == "rpo") && card == null || key == "lpo" && p.FindCard(target) == null)
			{
				packet["res"] = RESULT_USEITEM_WRONG_PACKET;
				return;
			}

			p.AddItem(key, -count);
			var changed = new List<string> { key };
			switch (key)
			{
			case "hpo":
			case "rpo":
				p.run.hp[target.ToString()] = card.hp;
				break;
			case "phpo":
				foreach (PlayerState.PlayerCard c in p.PartyCards())
					if (p.Hp(c) > 0)
						p.run.hp[c.carduid.ToString()] = c.hp;
				break;
			case "wppo":
				p.run.watch_point = 100;
				break;
			case "lpo":
				p.luck_card = target;
				break;
			case "epo":
				p.RegenEnergy(Now());
				p.energy += p.MaxEnergy() * count;
				changed.Add("en");
				break;
			}
			packet["wallet"] = Wallet(changed);
			packet["cell"] = new Dictionary<string, object> { { "src_party", PartySix() } };
			packet["target"] = target;
		}

		/// <summary>
		/// The preview item: for CASH_COST's price it turns over the three explore cards of the next
		/// cell (their types and LOOTING_TYPE / DISCOVERY_TYPE ids); the card picked is the next cell.
		/// </summary>
		void QexploreCardpreview(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.DungeonRun run = p.run;
			Dictionary<string, object> packet = Packet("RexploreCardpreview");
			reply.Add(packet);
			int price = Json.Cell(cash_cost, CASH_COST_CARD_PREVIEW, CASH_COST_cost);
			if (run == null || run.row != -1 || run.cell >= run.length)
			{
				packet["res"] = RESULT_RESULTADVENTUREDUNGEON_IMPROPER_STEP;
				return;
			}
			if (p.Wallet("cash") < price)
			{
				packet["res"] = RESULT_RESULTJOIN_CASH_NOT_ENOUGH;
				return;
			}

			p.AddWallet("cash", -price);
			run.preview = new List<int> { DrawRow(run, 0), DrawRow(run, 1), DrawRow(run, 2) };
			List<Dictionary<string, object>> rows = run.preview.Select(i => CellRows(run.dungeon_id)[i]).ToList();
			packet["wallet"] = Wallet(new[] { "cash" });
			packet["type_lst"] = rows.Select(r => r["type"]).ToList();
			packet["typeid_lst"] = rows.Select(r => r.ContainsKey("info") ? ((List<object>)r["info"])[0] : 0).ToList();
		}
		#endregion

		#region friend met, review, darkness ranking
		/// <summary>A friend request to another player: refused to oneself, an unknown player, a friend or one already asked.</summary>
		void Qwritefriendmail(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("Rwritefriendmail");
			reply.Add(packet);
			JsonElement echo;
			packet["echo"] = req.TryGetProperty("echo", out echo) && echo.ValueKind == JsonValueKind.True;
			string uid = req.GetProperty("ruseruid").GetString();
			PlayerState other = Other(uid);
			if (uid == p.useruid)
				packet["res"] = -806;
			else if (other == null)
				packet["res"] = -850;
			else if (p.friends.Contains(uid))
				packet["res"] = -802;
			else if (other.invites.Any(m => m.sender == p.useruid))
				packet["res"] = -803;
			else
				other.invites.Add(new PlayerState.Mail { uid = other.invites.Count + 1, sender = p.useruid, text = p.greeting, time = Now() });
		}

		/// <summary>The review reward: a gift of cash the first time.</summary>
		void QreviewReward(JsonElement req, List<Dictionary<string, object>> reply)
		{
			if (!player.review_rewarded)
				player.AddGift(0, "review", new Dictionary<string, object> { { "cash", 10 } }, Now());
			player.review_rewarded = true;
			reply.Add(Packet("RreviewReward"));
		}
		#endregion
	}
}
