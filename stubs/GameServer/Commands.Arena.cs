// Stand-in for the game's server, written for this project: the arena (standing, the timed duel and
// its result, the ranking) and the profile of a player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// The client's GameDefine codes its arena screen answers, and GS codes it only resets on.
		const int RESULT_ARENA_ENEMY_NULL = -10006;		// the client: "a duel is under way"
		const int RESULT_ARENA_ERROR = -10007;
		const int USERDB_UNEXIST_ID = -10104;
		const int RESULT_ARENA_ERROR_NOT_A_ARENA_TIME = -2503;
		const int RESULT_ARENA_ERROR_ARENA_IS_NONE = -2521;

		const int ARENA_SEASON = 5;
		/// <summary>Per duel type (0 fifteen minutes, 1 sixty): its length, its COIN_COST row (Def.COIN_COST_TYPE ARENA_1, ARENA_2), the enemies fought.</summary>
		static readonly int[] DUEL_SECONDS = { 15 * 60, 60 * 60 };
		static readonly int[] DUEL_COST_ID = { 3, 8 };
		static readonly int[] DUEL_ENEMIES = { 3, 5 };
		/// <summary>Won a fight: rating, friend points and energy gained.</summary>
		const int WIN_RATING = 20, WIN_FP = 10, WIN_EN = 1;
		const int COIN_COST_cost = 1;

		Dictionary<string, List<object>> coin_cost;

		void InitArenaHandlers()
		{
			coin_cost = Json.LoadTable(Path.Combine(data_dir, "patch", "client_data", "COIN_COST.txt"));
			handlers["QarenaMyinfo"] = QarenaMyinfo;
			handlers["QarenaDuel"] = QarenaDuel;
			handlers["QarenaResult"] = QarenaResult;
			handlers["QarenaRanker"] = QarenaRanker;
			handlers["Quserinfo"] = Quserinfo;
		}

		/// <summary>The others who play the arena: those with a class (class 0 never entered it).</summary>
		IEnumerable<PlayerState> Rivals()
		{
			return others.Where(o => o.arena.@class > 0);
		}

		/// <summary>Everyone in the arena by rating, highest first (equal ratings by useruid); a rank is the place here.</summary>
		List<PlayerState> Ranking()
		{
			return Rivals().Concat(new[] { player }).OrderByDescending(p => p.arena.rating)
				.ThenBy(p => p.useruid, StringComparer.Ordinal).ToList();
		}

		int ArenaRank(PlayerState p)
		{
			return Ranking().IndexOf(p) + 1;
		}

		/// <summary>Class 1 up to a rating of 1099, one more each hundred above.</summary>
		static int ArenaClass(int rating)
		{
			return Math.Max(1, 1 + (rating - 1000) / 100);
		}

		/// <summary>Rarenamyinfo "myinfo": slots 0 to 3 unread by the client, then class, rating, rank, wins, losses, season.</summary>
		void QarenaMyinfo(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState.Arena a = player.arena;
			a.rank = ArenaRank(player);
			Dictionary<string, object> packet = Packet("RarenaMyinfo");
			packet["myinfo"] = new List<object> { player.useruid, player.nickname, player.level, PartyPoints(),
				a.@class, a.rating, a.rank, a.win, a.lose, ARENA_SEASON };
			packet["resulttime"] = (int)a.result_time;
			reply.Add(packet);
		}

		/// <summary>
		/// A duel of request "type": its COIN_COST is taken and its end kept as the result time. One
		/// duel at a time.
		/// </summary>
		void QarenaDuel(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("RarenaDuel");
			reply.Add(packet);
			int type = Int(req, "type", -1);
			if (type < 0 || type >= DUEL_SECONDS.Length)
			{
				packet["res"] = RESULT_ARENA_ERROR;
				return;
			}
			int cost = Json.Cell(coin_cost, DUEL_COST_ID[type], COIN_COST_cost);
			if (player.arena.result_time != 0)
			{
				packet["res"] = RESULT_ARENA_ENEMY_NULL;
				return;
			}
			if (player.Wallet("coin") < cost)
			{
				packet["res"] = RESULT_ARENA_ERROR;
				return;
			}
			player.AddWallet("coin", -cost);
			player.arena.result_time = Now() + DUEL_SECONDS[type];
			player.arena_duel_type = type;
			packet["wallet"] = new Dictionary<string, object> { { "coin", player.Wallet("coin") } };
			packet["resulttime"] = (int)player.arena.result_time;
		}

		/// <summary>
		/// Once the duel's time has passed: a fight against each of the players nearest in rating,
		/// won when the party points are not below theirs. Each win gives rating, friend points and
		/// energy; the class follows the rating.
		/// </summary>
		void QarenaResult(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("RarenaResult");
			reply.Add(packet);
			PlayerState p = player;
			PlayerState.Arena a = p.arena;
			long now = Now();
			if (a.result_time == 0 || now < a.result_time)
			{
				packet["res"] = a.result_time == 0 ? RESULT_ARENA_ERROR_ARENA_IS_NONE : RESULT_ARENA_ERROR_NOT_A_ARENA_TIME;
				return;
			}

			int points = PartyPoints();
			var enemies = Rivals().OrderBy(o => Math.Abs(o.arena.rating - a.rating)).ThenBy(o => o.useruid, StringComparer.Ordinal)
				.Take(DUEL_ENEMIES[p.arena_duel_type]).ToList();
			var enemylist = new List<object>();
			int win = 0;
			foreach (PlayerState e in enemies)
			{
				int e_points = PartyPoints(e);
				int won = points >= e_points ? 1 : 0;
				win += won;
				enemylist.Add(new List<object> { won, int.Parse(e.useruid), e_points, e.nickname, PartyLeader(e),
					e.level, e.arena.@class, e.arena.rating });
			}
			int lose = enemies.Count - win;

			a.result_time = 0;
			a.win += win;
			a.lose += lose;
			a.rating += win * WIN_RATING;
			a.@class = ArenaClass(a.rating);
			a.rank = ArenaRank(p);
			p.AddWallet("fp", win * WIN_FP);
			p.RegenEnergy(now);
			p.energy += win * WIN_EN;

			packet["wallet"] = new Dictionary<string, object> {
				{ "coin", p.Wallet("coin") }, { "fp", p.Wallet("fp") }, { "en", p.energy }, { "arep", a.rating },
			};
			packet["arenarank"] = a.rank;
			packet["arenaclass"] = a.@class;
			packet["reward"] = new Dictionary<string, object> { { "arep", win * WIN_RATING }, { "en", win * WIN_EN }, { "fp", win * WIN_FP } };
			packet["result"] = new Dictionary<string, object> { { "win", win }, { "lose", lose }, { "enemylist", enemylist } };
		}

		/// <summary>Ranks "start" to "end" (from 1) of the ranking; "next" 1 when more follow.</summary>
		void QarenaRanker(JsonElement req, List<Dictionary<string, object>> reply)
		{
			List<PlayerState> ranking = Ranking();
			int start = Math.Max(1, Int(req, "start", 1));
			int end = Math.Min(ranking.Count, Int(req, "end", start));
			var rows = new List<object>();
			for (int rank = start; rank <= end; rank++)
			{
				PlayerState p = ranking[rank - 1];
				rows.Add(new List<object> { rank, int.Parse(p.useruid), p.arena.rating, p.nickname, PartyLeader(p),
					PartyRank(p), p.level, p.arena.@class, p.arena.win, p.arena.lose });
			}
			Dictionary<string, object> packet = Packet("RarenaRanker");
			packet["ranker"] = rows;
			packet["next"] = end < ranking.Count ? 1 : 0;
			reply.Add(packet);
		}

		/// <summary>
		/// A player's profile (the player or one of the others) by "useruid", at the "verbosity" asked
		/// for; "userinfo" by position: nickname, level, exp, friend points, friends, cards, card
		/// limit, party points, trade boxes, class, rating, rank, wins, losses, greeting, dungeon
		/// record, party leader, party rank.
		/// </summary>
		void Quserinfo(JsonElement req, List<Dictionary<string, object>> reply)
		{
			JsonElement value;
			string useruid = req.TryGetProperty("useruid", out value) && value.ValueKind == JsonValueKind.String ? value.GetString() : "";
			PlayerState p = others.Concat(new[] { player }).FirstOrDefault(o => o.useruid == useruid);
			Dictionary<string, object> packet = Packet("Ruserinfo");
			reply.Add(packet);
			if (p == null)
			{
				packet["res"] = USERDB_UNEXIST_ID;
				return;
			}
			packet["useruid"] = useruid;
			packet["verbosity"] = Int(req, "verbosity", 1);
			packet["userinfo"] = new List<object> {
				p.nickname, p.level, p.exp, p.Wallet("fp"), p.friends.Count, p.cards.Count, p.maxcardnum, PartyPoints(p),
				p.Wallet("tradebox"), p.arena.@class, p.arena.rating, ArenaRank(p), p.arena.win, p.arena.lose,
				p.greeting, 0, PartyLeader(p), PartyRank(p),
			};
			packet["title"] = p.title;
		}
	}
}
