// Stand-in for the game's server, written for this project: the battles of dungeon cells ("n" normal, "r"
// rare, "b" boss) and what follows them.
//
// A battle cell's row lists its enemies ([card id, skill ids...], with the CARD_BIRTH minimum stats); the
// client fights the battle and sends the result with Qresultcell. A win sets the party's hp to the
// survivors', gives the row's reward and its exp to the surviving cards (CARD_EXP levels: ap and hp grow by
// 10 * rank a level, as the client's Card.ApplyExp). A loss gives a quarter of the exp and coins (the
// client's Fn.GetLost), keeps the enemies' hp and leaves the run on the cell until a retry for cash (the
// party back to full hp), a revenge (another player's party fights the enemies left) or the give-up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Result codes (the client's GS).
		const int RESULT_RESULTCELL_WRONG_FORMAT = -1741;
		const int RESULT_LOSEDUN_ACT_TYPE_ERROR = -1750;
		const int RESULT_LOSEDUN_NOT_RETRY_STEP = -1753;
		const int RESULT_SELECTSUPPORT_NOT_STEP = -1775;
		const int RESULT_SELECTSUPPORT_WRONG_PACKET = -1776;
		const int RESULT_SELECTSUPPORT_NOT_ENOUGH_FP = -1777;
		const int RESULT_SELECTREVENGE_NOT_STEP = -1784;
		const int RESULT_SELECTREVENGE_LIST_NOT_EXIST = -1786;
		const int RESULT_SELECTREVENGE_NOT_ENOUGH_FP = -1788;
		const int RESULT_RESULTREVENGE_NOT_THIS_STEP = -1792;

		// Rows of CASH_COST and FP_COST (the client's Def.CASH_COST_TYPE, Def.FP_COST_TYPE) and TODAY_CARD_REWARD's columns.
		const int CASH_COST_RETRY = 16;
		const int FP_COST_MERCANARY_REQ = 4, FP_COST_REVENGE_REQ_BASE = 6, FP_COST_RAID_BOSS_COST = 9;
		const int TODAY_CARD_REWARD_card_id = 0, TODAY_CARD_REWARD_cnt = 1, TODAY_CARD_REWARD_coin = 2, TODAY_CARD_REWARD_card = 3, TODAY_CARD_REWARD_item = 4;
		/// <summary>Seconds before the same player may be asked for a revenge again (the client's GoItmRevenge).</summary>
		const int REVENGE_COOLTIME = 1800;
		/// <summary>Rows of the revenge list, and candidates of each kind on a boss cell (the battle screen's supporter places).</summary>
		const int REVENGE_LIST = 5, SUPPORT_CANDIDATES = 2;

		Dictionary<string, List<object>> today_card_reward;

		void InitBattleHandlers()
		{
			string dir = Path.Combine(data_dir, "patch", "client_data");
			today_card_reward = Json.LoadTable(Path.Combine(dir, "TODAY_CARD_REWARD.txt"));

			handlers["Qloseaction"] = Qloseaction;
			handlers["Qselectrevenge"] = Qselectrevenge;
			handlers["Qresultrevenge"] = Qresultrevenge;
			handlers["Qresultfromlose"] = Qresultfromlose;
			handlers["Qselectsupport"] = Qselectsupport;
			handlers["QtodaycardReward"] = QtodaycardReward;
		}

		#region cells
		static bool IsBattle(Dictionary<string, object> row)
		{
			string type = (string)row["type"];
			return type == "n" || type == "r" || type == "b";
		}

		/// <summary>
		/// A battle cell's own part: its enemies at full hp; a normal or rare one sends the parties, a
		/// boss cell its id and the support candidates (friends' and, seeded by the run, other players'
		/// leaders: [[id, cost, nickname, level, time], card]).
		/// </summary>
		void BattleCell(PlayerState.DungeonRun run, Dictionary<string, object> row, Dictionary<string, object> cell)
		{
			run.enemy_hp = null;
			run.supporters.Clear();
			cell["reward"] = BattleReward(row);
			if ((string)row["type"] != "b")
			{
				cell["src_party"] = PartySix();
				cell["dst_party"] = Enemies(run, row);
				return;
			}
			var random = new Random(unchecked(run.seed * 7919 + run.cell));
			run.friend_support = others.Where(o => player.friends.Contains(o.useruid)).Take(SUPPORT_CANDIDATES).Select(o => o.useruid).ToList();
			run.mercenary = others.Where(o => !player.friends.Contains(o.useruid)).OrderBy(o => random.Next())
				.Take(SUPPORT_CANDIDATES).Select(o => o.useruid).ToList();
			cell["boss_id"] = EnemyId(((List<object>)row["info"])[0]);
			cell["friend_support"] = run.friend_support.Select(uid => Candidate(uid, FP_COST_RAID_BOSS_COST)).ToList();
			cell["mercenary"] = run.mercenary.Select(uid => Candidate(uid, FP_COST_MERCANARY_REQ)).ToList();
		}

		/// <summary>The row's reward, its card as a CARD record.</summary>
		Dictionary<string, object> BattleReward(Dictionary<string, object> row)
		{
			var reward = new Dictionary<string, object>(DicOf(row, "reward"));
			if (reward.ContainsKey("card"))
				reward["card"] = EnemyRecord(new List<object> { CardId(reward["card"]) }, -1);
			return reward;
		}

		List<object> Candidate(string useruid, int cost_row)
		{
			PlayerState o = Other(useruid);
			PlayerState.PlayerCard leader = o.FindCard(o.party[0]);
			return new List<object> {
				new List<object> { int.Parse(useruid), Json.Cell(fp_cost, cost_row, FP_COST_cost), o.nickname, o.level, leader.utime }, CardRecord(leader),
			};
		}

		/// <summary>The card id of an enemy: [card id, skill ids...].</summary>
		static int EnemyId(object enemy)
		{
			return (int)((List<object>)enemy)[0];
		}

		/// <summary>The row's enemies as CARD records; with hp_at_25 their hp left is added at index 25 (a retry's or revenge's).</summary>
		List<object> Enemies(PlayerState.DungeonRun run, Dictionary<string, object> row, bool hp_at_25 = false)
		{
			var enemies = (List<object>)row["info"];
			return enemies.Select((e, i) => (object)EnemyRecord((List<object>)e, hp_at_25 ? EnemyHp(run, enemies, i) : -1)).ToList();
		}

		int EnemyHp(PlayerState.DungeonRun run, List<object> enemies, int i)
		{
			return run.enemy_hp != null && i < run.enemy_hp.Count ? run.enemy_hp[i] : Json.Cell(card_birth, EnemyId(enemies[i]), CARD_BIRTH_hp_min);
		}

		/// <summary>An enemy ([card id, skill ids...]) as a CARD record of its CARD_BIRTH minimum stats; hp >= 0 is added at index 25.</summary>
		List<object> EnemyRecord(List<object> enemy, int hp)
		{
			int id = (int)enemy[0];
			var record = new List<object> { 0, id, 0, Json.Cell(card_birth, id, CARD_BIRTH_ap_min), Json.Cell(card_birth, id, CARD_BIRTH_dp_min), Json.Cell(card_birth, id, CARD_BIRTH_hp_min) };
			for (int i = 1; i <= 3; i++)
				record.Add(i < enemy.Count ? enemy[i] : 0);
			record.AddRange(Enumerable.Repeat((object)0, 16));
			if (hp >= 0)
				record.Add(hp);
			return record;
		}
		#endregion

		#region results
		/// <summary>
		/// A battle cell's result (cres.bres). "win": the party's hp from cres.src_party ([carduid, hp]
		/// each), the exp of the row's reward to the surviving cards, a win over today's wanted card
		/// counted; returns true and Qresultcell resolves the cell. Otherwise the loss: the enemies' hp
		/// from cres.dst_party ([card id, hp] each, in their order), the party at 0 hp, a quarter of the
		/// reward's exp and coins; the reply is made here and the run stays on the cell.
		/// </summary>
		bool BattleResult(PlayerState.DungeonRun run, Dictionary<string, object> row, JsonElement cres, Dictionary<string, object> packet)
		{
			PlayerState p = player;
			JsonElement bres, party;
			if (run.lost)
			{
				packet["res"] = RESULT_RESULTADVENTUREDUNGEON_IMPROPER_STEP;
				return false;
			}
			bool win = cres.TryGetProperty("bres", out bres) && bres.GetString() == "win";
			if (!cres.TryGetProperty(win ? "src_party" : "dst_party", out party) || party.ValueKind != JsonValueKind.Array)
			{
				packet["res"] = RESULT_RESULTCELL_WRONG_FORMAT;
				return false;
			}
			Dictionary<string, object> reward = DicOf(row, "reward");
			if (win)
			{
				foreach (JsonElement c in party.EnumerateArray())
				{
					PlayerState.PlayerCard card = p.InParty(c[0].GetInt32()) ? p.FindCard(c[0].GetInt32()) : null;
					if (card != null)
						run.hp[card.carduid.ToString()] = Math.Clamp(c[1].GetInt32(), 0, card.hp);
				}
				foreach (PlayerState.PlayerCard card in p.PartyCards().Where(c => p.Hp(c) > 0))
					CardExp(card, IntOf(reward, "exp"));
				if (reward.ContainsKey("card") && CardId(reward["card"]) == TodayCard(TODAY_CARD_REWARD_card_id))
					p.today_card_wins++;
				run.enemy_hp = null;
				return true;
			}

			run.enemy_hp = party.EnumerateArray().Select(e => Math.Max(0, e[1].GetInt32())).ToList();
			foreach (PlayerState.PlayerCard card in p.PartyCards())
				run.hp[card.carduid.ToString()] = 0;
			run.lost = true;
			var changed = new HashSet<string> { "exp", "coin" };
			Give(new Dictionary<string, object> { { "exp", Lost(IntOf(reward, "exp")) }, { "coin", Lost(IntOf(reward, "coin")) } }, changed);
			packet["levelup"] = LevelUp(changed);
			packet["wallet"] = Wallet(changed);
			packet["missionclear"] = run.mission_clear;
			packet["clear"] = false;
			packet["src_party"] = PartySix();
			return false;
		}

		/// <summary>What a lost battle still gives of a win's amount: a quarter, rounded half to even (the client's Fn.GetLost).</summary>
		static int Lost(int win_amount)
		{
			return (int)Math.Round(win_amount * 0.25);
		}

		/// <summary>Adds exp to a card: its level follows CARD_EXP (the column of its rank), ap and hp grow by 10 * rank a level.</summary>
		void CardExp(PlayerState.PlayerCard card, int exp)
		{
			int before = CardLevel(card);
			card.exp += exp;
			int rank = Json.Cell(card_birth, card.card_id, CARD_BIRTH_card_rank);
			card.ap += 10 * rank * (CardLevel(card) - before);
			card.hp += 10 * rank * (CardLevel(card) - before);
		}
		#endregion

		#region after a loss
		/// <summary>
		/// What the player does after a lost battle ("act"): "retry" pays CASH_COST's price and sends the
		/// cell again with the party at full hp and the enemies' hp left; "giveup" ends the waiting (the
		/// client then leaves the dungeon); "revenge" lists the players who may fight the enemies left.
		/// </summary>
		void Qloseaction(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.DungeonRun run = p.run;
			Dictionary<string, object> packet = Packet("Rloseaction");
			reply.Add(packet);
			string act = Str(req, "act");
			packet["act"] = act;
			if (run == null || !run.lost)
			{
				packet["res"] = RESULT_LOSEDUN_NOT_RETRY_STEP;
				return;
			}
			switch (act)
			{
			case "retry":
				int price = Json.Cell(cash_cost, CASH_COST_RETRY, CASH_COST_cost);
				if (p.Wallet("cash") < price)
				{
					packet["res"] = RESULT_RESULTJOIN_CASH_NOT_ENOUGH;
					return;
				}
				p.AddWallet("cash", -price);
				foreach (PlayerState.PlayerCard card in p.PartyCards())
					run.hp.Remove(card.carduid.ToString());
				run.lost = false;
				Dictionary<string, object> row = CellRows(run.dungeon_id)[run.row];
				packet["cell"] = new Dictionary<string, object> {
					{ "type", row["type"] }, { "reward", BattleReward(row) }, { "src_party", PartySix() }, { "dst_party", Enemies(run, row, true) },
					{ "support_party", run.supporters.Select(SupportCard).ToList() },
				};
				packet["wallet"] = Wallet(new[] { "cash" });
				break;
			case "giveup":
				run.lost = false;
				break;
			case "revenge":
				packet["revengelist"] = others.Where(o => o.PartyCards().Count > 0).OrderByDescending(o => p.friends.Contains(o.useruid))
					.ThenByDescending(o => PartyPoints(o)).Take(REVENGE_LIST).Select(RevengeRow).ToList();
				break;
			default:
				packet["res"] = RESULT_LOSEDUN_ACT_TYPE_ERROR;
				break;
			}
		}

		/// <summary>
		/// A revenge list row: useruid, nickname, level, party points, party cards, FP_COST's price, party
		/// rank, leader card id, the party's ap, dp and hp, when the player was last asked.
		/// </summary>
		List<object> RevengeRow(PlayerState o)
		{
			List<PlayerState.PlayerCard> party = o.PartyCards();
			long asked;
			player.revenge_times.TryGetValue(o.useruid, out asked);
			return new List<object> {
				int.Parse(o.useruid), o.nickname, o.level, PartyPoints(o), party.Count, Json.Cell(fp_cost, FP_COST_REVENGE_REQ_BASE, FP_COST_cost),
				PartyRank(o), PartyLeader(o), party.Sum(c => c.ap), party.Sum(c => c.dp), party.Sum(c => c.hp), asked,
			};
		}

		/// <summary>
		/// Asks another player ("seluseruid") to fight the lost battle, for FP_COST's friend points and once
		/// in REVENGE_COOLTIME: the revenge cell, that player's party against the enemies left.
		/// </summary>
		void Qselectrevenge(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.DungeonRun run = p.run;
			Dictionary<string, object> packet = Packet("Rselectrevenge");
			reply.Add(packet);
			PlayerState other = Other(Str(req, "seluseruid"));
			int price = Json.Cell(fp_cost, FP_COST_REVENGE_REQ_BASE, FP_COST_cost);
			long asked;
			if (run == null || !run.lost)
				packet["res"] = RESULT_SELECTREVENGE_NOT_STEP;
			else if (other == null || other.PartyCards().Count == 0 || p.revenge_times.TryGetValue(other.useruid, out asked) && Now() - asked <= REVENGE_COOLTIME)
				packet["res"] = RESULT_SELECTREVENGE_LIST_NOT_EXIST;
			else if (p.Wallet("fp") < price)
				packet["res"] = RESULT_SELECTREVENGE_NOT_ENOUGH_FP;
			if (packet["res"] is int res && res != 0)
				return;

			p.AddWallet("fp", -price);
			p.revenge_times[other.useruid] = Now();
			run.revenge = other.useruid;
			Dictionary<string, object> row = CellRows(run.dungeon_id)[run.row];
			packet["wallet"] = Wallet(new[] { "fp" });
			packet["cell"] = new Dictionary<string, object> {
				{ "type", "v" }, { "reward", BattleReward(row) }, { "src_party", other.PartyCards().Select(CardRecord).ToList() },
				{ "dst_party", Enemies(run, row, true) }, { "title", other.title },
			};
		}

		/// <summary>
		/// The revenge battle's result (cres.bres, echo = won). A win resolves the cell as a won battle
		/// (reward, mission, clear, level up); the party is left as the client leaves it, the leader at 1
		/// hp and the others at 0. A loss leaves the run waiting on the cell.
		/// </summary>
		void Qresultrevenge(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.DungeonRun run = p.run;
			Dictionary<string, object> packet = Packet("Rresultrevenge");
			reply.Add(packet);
			if (run == null || !run.lost || run.revenge == null)
			{
				packet["res"] = RESULT_RESULTREVENGE_NOT_THIS_STEP;
				return;
			}
			JsonElement cres;
			bool win = req.TryGetProperty("cres", out cres) && Str(cres, "bres") == "win";
			run.revenge = null;
			packet["echo"] = win;
			if (!win)
				return;

			Dictionary<string, object> row = CellRows(run.dungeon_id)[run.row];
			List<PlayerState.PlayerCard> party = p.PartyCards();
			for (int i = 0; i < party.Count; i++)
				run.hp[party[i].carduid.ToString()] = i == 0 ? 1 : 0;
			run.lost = false;
			run.enemy_hp = null;
			run.row = -1;
			ResolveCell(run, row, packet);
			packet["src_party"] = PartySix();
		}

		/// <summary>The revenge list was closed without asking anyone: the run keeps waiting on the lost cell.</summary>
		void Qresultfromlose(JsonElement req, List<Dictionary<string, object>> reply)
		{
			Dictionary<string, object> packet = Packet("Rresultfromlose");
			reply.Add(packet);
			if (player.run == null || !player.run.lost)
				packet["res"] = RESULT_LOSEDUN_NOT_RETRY_STEP;
		}
		#endregion

		#region boss support, today's card
		/// <summary>
		/// Before the boss battle: "non" fights alone, "support" with the friends' candidates, "mercenary"
		/// with the others' ("select": their ids), each of these for FP_COST's friend points. The cell of
		/// the battle: the party, the boss and the supporters' cards.
		/// </summary>
		void Qselectsupport(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			PlayerState.DungeonRun run = p.run;
			Dictionary<string, object> packet = Packet("Rselectsupport");
			reply.Add(packet);
			Dictionary<string, object> row = run == null || run.row == -1 ? null : CellRows(run.dungeon_id)[run.row];
			if (row == null || (string)row["type"] != "b")
			{
				packet["res"] = RESULT_SELECTSUPPORT_NOT_STEP;
				return;
			}
			string act = Str(req, "act");
			List<string> offered = act == "support" ? run.friend_support : act == "mercenary" ? run.mercenary : new List<string>();
			List<string> chosen = req.TryGetProperty("select", out JsonElement select) && select.ValueKind == JsonValueKind.Array
				? select.EnumerateArray().Select(e => e.GetInt32().ToString()).ToList() : null;
			int price = act == "non" ? 0 : Json.Cell(fp_cost, act == "support" ? FP_COST_RAID_BOSS_COST : FP_COST_MERCANARY_REQ, FP_COST_cost);
			if (act != "non" && act != "support" && act != "mercenary" || chosen == null || chosen.Any(uid => !offered.Contains(uid)))
				packet["res"] = RESULT_SELECTSUPPORT_WRONG_PACKET;
			else if (p.Wallet("fp") < price)
				packet["res"] = RESULT_SELECTSUPPORT_NOT_ENOUGH_FP;
			if (packet["res"] is int res && res != 0)
				return;

			p.AddWallet("fp", -price);
			run.supporters = chosen;
			packet["wallet"] = Wallet(new[] { "fp" });
			packet["cell"] = new Dictionary<string, object> {
				{ "src_party", PartySix() }, { "dst_party", Enemies(run, row) }, { "support_party", chosen.Select(SupportCard).ToList() },
			};
		}

		List<object> SupportCard(string useruid)
		{
			PlayerState o = Other(useruid);
			return CardRecord(o.FindCard(o.party[0]));
		}

		/// <summary>Today's TODAY_CARD_REWARD row (by the server-local day of the month): column col (0 = none); a new day starts the count again.</summary>
		int TodayCard(int col)
		{
			PlayerState p = player;
			DateTime today = LocalTime(Now());
			if (p.today_card_day != today.ToString("yyyy-MM-dd"))
			{
				p.today_card_day = today.ToString("yyyy-MM-dd");
				p.today_card_wins = 0;
				p.today_card_rewarded = false;
			}
			return today_card_reward.ContainsKey(today.Day.ToString()) ? Json.Cell(today_card_reward, today.Day, col) : 0;
		}

		/// <summary>Today's wanted card won over as often as the row asks: its reward goes into the gift box, once a day.</summary>
		void QtodaycardReward(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			Dictionary<string, object> packet = Packet("RtodaycardReward");
			reply.Add(packet);
			if (TodayCard(TODAY_CARD_REWARD_card_id) == 0 || p.today_card_rewarded || p.today_card_wins < TodayCard(TODAY_CARD_REWARD_cnt))
			{
				packet["res"] = RESULT_RESULTADVENTUREDUNGEON_IMPROPER_STEP;
				return;
			}
			p.today_card_rewarded = true;
			int day = LocalTime(Now()).Day;
			p.AddGift(0, "today's card", RewardOf(today_card_reward, day, TODAY_CARD_REWARD_coin, TODAY_CARD_REWARD_card, TODAY_CARD_REWARD_item, 0), Now());
		}
		#endregion
	}
}
