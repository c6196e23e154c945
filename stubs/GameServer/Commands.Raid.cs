// Stand-in for the game's server, written for this project: the raid bosses and the global boss raid.
//
// A raid boss is found by a player (its file's "raid_bosses", or met in a dungeon's "RB" cell); the raid
// list shows the player's and the friends' bosses with their hp and the time they leave. Joining one costs
// energy; the client fights it and reports the boss's hp left (a win: none), and the fight gives
// data/server/raid.json's reward for each level of the boss (a quarter of it when lost).
// The global boss (raid.json "global") is one for every player, up from the server's start for its time.
// A try costs WR_BOSS_SEASON_ENTER's coins for the day's try number; the damage the client reports comes
// off the boss's hp and counts for the player's season; each try gives the fight's reward and one of the
// nine pieces of the season's reward card (a seeded pick), whose WR_BOSS_SEASON_REWARD reward goes into the
// gift box once every piece has its count. Players rank by season damage.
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
		const int RESULT_RESULTFP_RAIDBOSS_ALREADY_DISAPPEARED = -10055;
		const int RESULT_RESULTFP_RAIDBOSS_INVALID_DEADLINE = -10057;
		const int RESULT_RESULTRAIDBOSS_NOT_ENOUGH_COST = -10077;
		const int RESULT_RESULTRAIDBOSS_RAID_NEED_ENERGY = -10080;
		const int RESULT_RESULTRAIDBOSS_RAID_NOT_ATTACKABLE = -10081;
		const int RESULT_RESULTRAIDBOSS_RAID_UNEXIST = -10082;
		const int RESULT_RESULTRAIDBOSS_RESULT_UNEXCEPTABLE = -10083;

		/// <summary>Energy to join a raid boss (the client's ScRaidMainList.ENTER_ENERGY).</summary>
		const int RAID_ENERGY = 1;
		/// <summary>The last try row of WR_BOSS_SEASON_ENTER (later tries cost as much).</summary>
		const int MAX_TRY_ROW = 15;
		const int WR_BOSS_SEASON_ENTER_wr_coin = 2;
		const int WR_BOSS_SEASON_REWARD_wr_reward_item = 9, WR_BOSS_SEASON_REWARD_wr_reward_card = 10;
		const int WR_BOSS_SEASON_REWARD_wr_reward_eventcoin = 11, WR_BOSS_SEASON_REWARD_wr_reward_coin = 12, WR_BOSS_SEASON_REWARD_wr_reward_cash = 13;
		/// <summary>Finder.status of a raid boss: up, beaten, gone.</summary>
		const int RAID_UP = 0, RAID_BEATEN = 1, RAID_GONE = 2;
		const int PIECES = 9;

		Dictionary<string, object> raid_table;
		Dictionary<string, List<object>> wr_boss_season_enter, wr_boss_season_reward;
		/// <summary>The global boss's hp left and the unix time it leaves (0: not yet counted from the server's start).</summary>
		long grb_hp, grb_end;

		void InitRaidHandlers()
		{
			string dir = Path.Combine(data_dir, "patch", "client_data");
			wr_boss_season_enter = Json.LoadTable(Path.Combine(dir, "WR_BOSS_SEASON_ENTER.txt"));
			wr_boss_season_reward = Json.LoadTable(Path.Combine(dir, "WR_BOSS_SEASON_REWARD.txt"));
			string path = Path.Combine(data_dir, "server", "raid.json");
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (var doc = JsonDocument.Parse(File.Exists(path) ? File.ReadAllText(path) : "{}", options))
				raid_table = (Dictionary<string, object>)Json.ToObject(doc.RootElement);
			grb_hp = IntOf(Grb(), "hp");

			handlers["QraidBosslist"] = QraidBosslist;
			handlers["QentraidBoss"] = QentraidBoss;
			handlers["QselectraidBoss"] = QselectraidBoss;
			handlers["QresultraidBoss"] = QresultraidBoss;
			handlers["Qglobalraidinfo"] = Qglobalraidinfo;
			handlers["Qglobalranker"] = Qglobalranker;
			handlers["Qentglobalraid"] = Qentglobalraid;
			handlers["Qresultglobalraid"] = Qresultglobalraid;
		}

		#region raid bosses
		/// <summary>The raid bosses of the player and the friends, with their finder; a boss read from a file leaves `time` seconds from now.</summary>
		List<KeyValuePair<PlayerState, PlayerState.RaidBoss>> RaidBosses()
		{
			var list = new List<KeyValuePair<PlayerState, PlayerState.RaidBoss>>();
			foreach (PlayerState o in new[] { player }.Concat(others.Where(o => player.friends.Contains(o.useruid))))
				foreach (PlayerState.RaidBoss boss in o.raid_bosses)
				{
					if (boss.end == 0)
						boss.end = Now() + boss.time;
					list.Add(new KeyValuePair<PlayerState, PlayerState.RaidBoss>(o, boss));
				}
			return list;
		}

		int RaidStatus(PlayerState.RaidBoss boss)
		{
			return boss.hp <= 0 ? RAID_BEATEN : boss.end <= Now() ? RAID_GONE : RAID_UP;
		}

		/// <summary>The raid bosses that can be joined (the main screen's count).</summary>
		int RaidBossCount()
		{
			return RaidBosses().Count(b => RaidStatus(b.Value) == RAID_UP);
		}

		/// <summary>
		/// The raid list (echo: back from a fight): [finder's useruid, nickname, leader card id, the unix
		/// time the boss leaves, boss uid, card id, level, max hp, hp, players joined, finder's level,
		/// status, reward cards], the bosses up first.
		/// </summary>
		void QraidBosslist(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("RraidBosslist");
			reply.Add(packet);
			packet["echo"] = req.TryGetProperty("echo", out JsonElement echo) && echo.ValueKind == JsonValueKind.True;
			packet["boss_list"] = RaidBosses().OrderBy(b => RaidStatus(b.Value)).Select(b => (object)new List<object> {
				int.Parse(b.Key.useruid), b.Key.nickname, PartyLeader(b.Key), b.Value.end, b.Value.uid, b.Value.card_id, b.Value.level,
				b.Value.hp_max, b.Value.hp, b.Value.joined.Count, b.Key.level, RaidStatus(b.Value), new List<object>(),
			}).ToList();
		}

		/// <summary>Joins a raid boss of the list ("raidbossuid") for RAID_ENERGY: the cell of its battle.</summary>
		void QentraidBoss(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("RentraidBoss");
			reply.Add(packet);
			PlayerState.RaidBoss boss = RaidBosses().Select(b => b.Value).FirstOrDefault(b => b.uid == Int(req, "raidbossuid", -1));
			p.RegenEnergy(Now());
			if (boss == null)
				packet["res"] = RESULT_RESULTRAIDBOSS_RAID_UNEXIST;
			else if (RaidStatus(boss) != RAID_UP)
				packet["res"] = RaidStatus(boss) == RAID_BEATEN ? RESULT_RESULTFP_RAIDBOSS_ALREADY_DISAPPEARED : RESULT_RESULTFP_RAIDBOSS_INVALID_DEADLINE;
			else if (p.energy < RAID_ENERGY)
				packet["res"] = RESULT_RESULTRAIDBOSS_RAID_NEED_ENERGY;
			if (packet["res"] is int res && res != 0)
				return;

			p.energy -= RAID_ENERGY;
			if (!boss.joined.Contains(p.useruid))
				boss.joined.Add(p.useruid);
			p.raid_fight = boss.uid;
			packet["wallet"] = Wallet(new[] { "en" });
			packet["cell"] = RaidCell(boss);
		}

		/// <summary>A raid boss's battle: the party, the boss [card id, level, ap, dp, hp left, 4 options] and the rewards of a win and of a loss.</summary>
		Dictionary<string, object> RaidCell(PlayerState.RaidBoss boss)
		{
			return new Dictionary<string, object> {
				{ "src_party", PartySix() },
				{ "dst_party", new List<object> { new List<object> {
					boss.card_id, boss.level, Json.Cell(card_birth, boss.card_id, CARD_BIRTH_ap_min), Json.Cell(card_birth, boss.card_id, CARD_BIRTH_dp_min), boss.hp, 0, 0, 0, 0,
				} } },
				{ "reward", RaidReward(boss, 1) }, { "l_reward", RaidReward(boss, 4) },
			};
		}

		/// <summary>raid.json's reward for each level of the boss, divided by `part`.</summary>
		Dictionary<string, object> RaidReward(PlayerState.RaidBoss boss, int part)
		{
			return DicOf((Dictionary<string, object>)raid_table["raid"], "reward").ToDictionary(r => r.Key, r => (object)((int)r.Value * boss.level / part));
		}

		/// <summary>
		/// A raid boss met in a dungeon (an "RB" row: info [[card id]], its level): the player has found
		/// it (it stays on the raid list), at its CARD_BIRTH minimum hp; the cell offers its fight, with
		/// the rewards of a win and a loss and [card id, boss uid].
		/// </summary>
		void RaidBossCell(PlayerState.DungeonRun run, Dictionary<string, object> row, Dictionary<string, object> cell)
		{
			int card_id = EnemyId(((List<object>)row["info"])[0]);
			var boss = new PlayerState.RaidBoss {
				uid = new[] { player }.Concat(others).SelectMany(o => o.raid_bosses).Select(b => b.uid).DefaultIfEmpty(0).Max() + 1,
				card_id = card_id, level = IntOf(row, "level"), hp_max = Json.Cell(card_birth, card_id, CARD_BIRTH_hp_min),
			};
			boss.hp = boss.hp_max;
			boss.end = Now() + boss.time;
			player.raid_bosses.Add(boss);
			run.raid_boss = boss.uid;
			cell["w_reward"] = RaidReward(boss, 1);
			cell["l_reward"] = RaidReward(boss, 4);
			cell["rewardcardlist"] = new List<object> { card_id, boss.uid };
		}

		/// <summary>The raid boss met on the dungeon's cell is fought ("select" true: the cell of its battle) or left (the run goes on).</summary>
		void QselectraidBoss(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState.DungeonRun run = player.run;
			Dictionary<string, object> packet = Packet("RselectraidBoss");
			reply.Add(packet);
			PlayerState.RaidBoss boss = run == null || run.row == -1 ? null : player.raid_bosses.Find(b => b.uid == run.raid_boss);
			if (boss == null)
			{
				packet["res"] = RESULT_RESULTADVENTUREDUNGEON_IMPROPER_STEP;
				return;
			}
			bool select = req.TryGetProperty("select", out JsonElement e) && e.ValueKind == JsonValueKind.True;
			packet["select"] = select;
			if (select)
			{
				boss.joined.Add(player.useruid);
				packet["cell"] = RaidCell(boss);
			}
			else
				run.row = -1;
		}

		/// <summary>
		/// The result of the raid boss fought (cres.bres; a loss's cres.dst_party: [[card id, hp left]]):
		/// the boss's hp goes down to what is left (a win beats it), the reward is given (a quarter of it
		/// for a loss). echo: joined from the raid list (otherwise the dungeon's raid cell, which it resolves).
		/// </summary>
		void QresultraidBoss(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("RresultraidBoss");
			reply.Add(packet);
			bool echo = req.TryGetProperty("echo", out JsonElement e) && e.ValueKind == JsonValueKind.True;
			int uid = echo ? p.raid_fight : p.run != null && p.run.row != -1 ? p.run.raid_boss : 0;
			PlayerState.RaidBoss boss = RaidBosses().Select(b => b.Value).FirstOrDefault(b => b.uid == uid && uid != 0);
			if (boss == null || !req.TryGetProperty("cres", out JsonElement cres))
			{
				packet["res"] = RESULT_RESULTRAIDBOSS_RESULT_UNEXCEPTABLE;
				return;
			}
			bool win = Str(cres, "bres") == "win";
			boss.hp = win ? 0 : cres.TryGetProperty("dst_party", out JsonElement dst) && dst.GetArrayLength() > 0
				? Math.Clamp(dst[0][1].GetInt32(), 0, boss.hp) : boss.hp;
			if (echo)
				p.raid_fight = 0;
			else
				p.run.row = -1;
			var changed = new HashSet<string>();
			Give(RaidReward(boss, win ? 1 : 4), changed);
			packet["levelup"] = LevelUp(changed);
			packet["wallet"] = Wallet(changed);
			packet["echo"] = echo;
		}
		#endregion

		#region global boss raid
		Dictionary<string, object> Grb()
		{
			return DicOf(raid_table, "global");
		}

		/// <summary>Whether the global boss is up: it has hp left and its time has not run out (counted from the first ask).</summary>
		bool GrbUp()
		{
			if (grb_end == 0)
				grb_end = Now() + IntOf(Grb(), "time");
			return settings.globalraid != 0 && grb_hp > 0 && grb_end > Now();
		}

		/// <summary>The main screen's global raid state: the settings' kind while the boss is up, else none.</summary>
		int GlobalRaidState()
		{
			return GrbUp() ? settings.globalraid : 0;
		}

		/// <summary>A player's global raid part, today's damage and tries started again on a new day.</summary>
		PlayerState.GlobalRaid GrbOf(PlayerState p)
		{
			string today = LocalTime(Now()).ToString("yyyy-MM-dd");
			if (p == player && p.grb.day != today)
			{
				p.grb.day = today;
				p.grb.dmg_daily = 0;
				p.grb.try_count = 0;
			}
			return p.grb;
		}

		/// <summary>The players with season damage, the most first.</summary>
		List<PlayerState> GrbRankers()
		{
			return new[] { player }.Concat(others).Where(o => o.grb.season_dmg > 0)
				.OrderByDescending(o => o.grb.season_dmg).ThenBy(o => o.useruid, StringComparer.Ordinal).ToList();
		}

		/// <summary>Rankers from place `start` (1 first) on, `count` of them: [useruid, nickname, level, leader card id, party rank, season damage].</summary>
		List<object> GrbRankerList(int start, int count)
		{
			return GrbRankers().Skip(Math.Max(start, 1) - 1).Take(count).Select(o => (object)new List<object> {
				int.Parse(o.useruid), o.nickname, o.level, PartyLeader(o), PartyRank(o), (int)o.grb.season_dmg,
			}).ToList();
		}

		/// <summary>
		/// The global raid: "grb" [boss uid, card id, hp left, max hp, the unix time it leaves, state]
		/// (empty while no raid runs), "my_rank" [season damage, place (0 none), today's damage, the
		/// running combo's hits, the season's best hits, the season place in percent (-1 none), the
		/// combo's end, today's tries], the first `ranker_count` rankers ("next" 1: more follow), the
		/// pieces, and the friends' [useruid, nickname, hits, party rank, leader card id].
		/// </summary>
		void Qglobalraidinfo(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.GlobalRaid g = GrbOf(p);
			Dictionary<string, object> packet = Packet("Rglobalraidinfo");
			reply.Add(packet);
			GrbUp();
			packet["grb"] = settings.globalraid == 0 ? new List<object>() : new List<object> {
				IntOf(Grb(), "uid"), IntOf(Grb(), "card_id"), grb_hp, (long)IntOf(Grb(), "hp"), grb_end, GlobalRaidState(),
			};
			List<PlayerState> rankers = GrbRankers();
			int place = rankers.IndexOf(p) + 1;
			packet["my_rank"] = new List<object> {
				g.season_dmg, place, g.dmg_daily, g.combo_time > Now() ? g.last_hit : 0, g.season_hit,
				place == 0 ? -1 : (int)Math.Ceiling(100.0 * place / rankers.Count), g.combo_time, g.try_count,
			};
			int count = Int(req, "ranker_count", 20);
			packet["ranker_list"] = GrbRankerList(1, count);
			packet["next"] = rankers.Count > count ? 1 : 0;
			packet["piece"] = g.pieces;
			packet["friend_rank"] = others.Where(o => p.friends.Contains(o.useruid)).Select(o => (object)new List<object> {
				int.Parse(o.useruid), o.nickname, o.grb.last_hit, PartyRank(o), PartyLeader(o),
			}).ToList();
		}

		/// <summary>A page of the ranking: places "start" to "end"; "echo" comes back.</summary>
		void Qglobalranker(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rglobalranker");
			reply.Add(packet);
			int start = Int(req, "start", 1), end = Int(req, "end", start);
			packet["echo"] = Int(req, "echo", start);
			packet["ranker_list"] = GrbRankerList(start, end - start + 1);
			packet["next"] = GrbRankers().Count > end ? 1 : 0;
		}

		/// <summary>
		/// A try at the global boss ("grb_uid") for WR_BOSS_SEASON_ENTER's coins ("cost": {"coin": n}):
		/// the running combo's hits, the reward, the party and the boss [uid, state 1 (2 beaten), its card
		/// ids, ap, dp, max hp, hp left, 3 skills, 4 options] with no parts destroyed.
		/// </summary>
		void Qentglobalraid(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.GlobalRaid g = GrbOf(p);
			Dictionary<string, object> packet = Packet("Rentglobalraid");
			reply.Add(packet);
			int price = Json.Cell(wr_boss_season_enter, Math.Min(g.try_count + 1, MAX_TRY_ROW), WR_BOSS_SEASON_ENTER_wr_coin);
			int cost = req.TryGetProperty("cost", out JsonElement c) ? Int(c, "coin", -1) : -1;
			if (!GrbUp() || Int(req, "grb_uid", -1) != IntOf(Grb(), "uid"))
				packet["res"] = RESULT_RESULTRAIDBOSS_RAID_NOT_ATTACKABLE;
			else if (cost != price || p.Wallet("coin") < price)
				packet["res"] = RESULT_RESULTRAIDBOSS_NOT_ENOUGH_COST;
			if (packet["res"] is int res && res != 0)
				return;

			p.AddWallet("coin", -price);
			g.try_count++;
			g.fighting = true;
			if (g.combo_time <= Now())
				g.last_hit = 0;
			int card_id = IntOf(Grb(), "card_id");
			packet["hit"] = g.last_hit;
			packet["wallet"] = Wallet(new[] { "coin" });
			packet["w_reward"] = DicOf(Grb(), "reward");
			packet["l_reward"] = DicOf(Grb(), "reward");
			packet["src_party"] = p.PartyCards().Select(CardRecord).ToList();
			packet["part_d1"] = new List<object> { 0, 0 };
			packet["part_d2"] = new List<object> { 0, 0 };
			var grb = new List<object> {
				IntOf(Grb(), "uid"), 1, Enumerable.Repeat((object)card_id, 4).ToList(), Json.Cell(card_birth, card_id, CARD_BIRTH_ap_min),
				Json.Cell(card_birth, card_id, CARD_BIRTH_dp_min), (long)IntOf(Grb(), "hp"), grb_hp,
			};
			grb.AddRange(Enumerable.Repeat((object)0, 7));
			packet["grb"] = grb;
		}

		/// <summary>
		/// The try's result: "grb" [boss card uid, damage] comes off the boss's hp (no more than it has
		/// left) and adds to the player's damage, "combo_hits" are the running combo's hits (it runs
		/// raid.json's combo_time more). The reward, a piece (1 to 9) and, with every piece counted, the
		/// season reward into the gift box ("complete_piece" 1). "echo": [damage, combo hits].
		/// </summary>
		void Qresultglobalraid(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.GlobalRaid g = GrbOf(p);
			Dictionary<string, object> packet = Packet("Rresultglobalraid");
			reply.Add(packet);
			if (!g.fighting || !req.TryGetProperty("grb", out JsonElement grb) || grb.GetArrayLength() < 2)
			{
				packet["res"] = RESULT_RESULTRAIDBOSS_RESULT_UNEXCEPTABLE;
				return;
			}
			g.fighting = false;
			int damage = (int)Math.Clamp(grb[1].GetInt64(), 0, grb_hp);
			grb_hp -= damage;
			g.season_dmg += damage;
			g.dmg_daily += damage;
			g.last_hit = Math.Max(0, Int(req, "combo_hits", 0));
			g.season_hit = Math.Max(g.season_hit, g.last_hit);
			g.combo_time = Now() + IntOf(Grb(), "combo_time");

			var changed = new HashSet<string>();
			Give(DicOf(Grb(), "reward"), changed);
			int piece = 1 + new Random(settings.grb_season_id * 7919 + (int)g.season_dmg + g.try_count).Next(PIECES);
			g.pieces[piece]++;
			bool complete = !g.rewarded && Enumerable.Range(0, PIECES).All(i => g.pieces[i + 1] >= Json.Cell(wr_boss_season_reward, settings.grb_season_id, i));
			if (complete)
			{
				g.rewarded = true;
				p.AddGift(0, "season reward", SeasonReward(), Now());
			}
			packet["echo"] = new List<object> { damage, g.last_hit };
			packet["levelup"] = LevelUp(changed);
			packet["wallet"] = Wallet(changed);
			packet["complete_piece"] = complete ? 1 : 0;
			packet["piece_id"] = piece;
		}

		/// <summary>The season's WR_BOSS_SEASON_REWARD reward in the gift's form, the card first (the gift box's row shows it).</summary>
		Dictionary<string, object> SeasonReward()
		{
			int season = settings.grb_season_id;
			var reward = new Dictionary<string, object>();
			// The card cell is {"card": [0, card id]}, as the client's piece collection reads it.
			var card = wr_boss_season_reward[season.ToString()][WR_BOSS_SEASON_REWARD_wr_reward_card] as Dictionary<string, object>;
			if (card != null && card.ContainsKey("card"))
				reward["card"] = card["card"];
			foreach (KeyValuePair<string, object> r in RewardOf(wr_boss_season_reward, season, WR_BOSS_SEASON_REWARD_wr_reward_coin, WR_BOSS_SEASON_REWARD_wr_reward_card,
				WR_BOSS_SEASON_REWARD_wr_reward_item, Json.Cell(wr_boss_season_reward, season, WR_BOSS_SEASON_REWARD_wr_reward_eventcoin)))
				reward[r.Key] = r.Value;
			AddReward(reward, "cash", Json.Cell(wr_boss_season_reward, season, WR_BOSS_SEASON_REWARD_wr_reward_cash));
			return reward;
		}
		#endregion
	}
}
