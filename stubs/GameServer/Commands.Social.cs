// Stand-in for the game's server, written for this project: the commands of the Kakao and Facebook
// panels (the friends' rankings by darkness-dungeon record, the total ranking, hearts, invites and their
// rewards), each reply worked out from the players' states.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Result codes the client knows (GameDefine).
		const int RESULT_KKOBBUKKIHEART_ALREADY_SENT = -10027, RESULT_KKOBBUKKIHEART_INVITE_REFUSE = -10028, RESULT_KKOBBUKKIHEART_SEND_FULL = -10029;
		const int RESULT_RESULTFBINVITE_INVITE_COOL_TIME = -10047;

		// FP_COST: its cost column and the rows of a heart sent and received (the client's Def.FP_COST_TYPE).
		const int FP_COST_cost = 1, FP_COST_SEND_HEART = 1, FP_COST_REICIVE_HEART = 2;
		/// <summary>Friend points an invite earns when it is no step of INVITE_REWARDS.</summary>
		const int INVITE_FP = 10;
		/// <summary>The invite reward steps: [invites sent in all, item key, count].</summary>
		static readonly List<object> INVITE_REWARDS = new List<object> {
			new List<object> { 10, "epo", 1 }, new List<object> { 20, "gti", 1 }, new List<object> { 30, "coin", 5000 },
		};

		Dictionary<string, List<object>> fp_cost;

		void InitSocialHandlers()
		{
			fp_cost = Json.LoadTable(Path.Combine(data_dir, "patch", "client_data", "FP_COST.txt"));

			handlers["Qfriendrating"] = Qfriendrating;
			handlers["Qkakaofriendrating"] = Qkakaofriendrating;
			handlers["QdarknessRanker"] = QdarknessRanker;
			handlers["Qfriendheart"] = Qfriendheart;
			handlers["Qkakaoheart"] = Qkakaoheart;
			handlers["Qsetheartflag"] = Qsetheartflag;
			handlers["Qfacebookinvite"] = Qfacebookinvite;
			handlers["Qkakaoinvite"] = Qkakaoinvite;
			handlers["Qkakaoinvitedeny"] = Qkakaoinvitedeny;
		}

		#region rankings
		/// <summary>The counts, cooldowns and reward steps both panels' friend rankings carry.</summary>
		Dictionary<string, object> SocialPacket(string cmd, long now)
		{
			Dictionary<string, object> packet = Packet(cmd);
			packet["heartcooltime"] = PlayerState.HEART_COOL_SEC;
			packet["heartcnt"] = player.HeartsSent(Day(now));
			packet["totalinvitecnt"] = player.invite_cnt;
			packet["invitereward"] = INVITE_REWARDS;
			packet["seasonovertime"] = SeasonOverTime(now);
			return packet;
		}

		string Day(long now)
		{
			return LocalTime(now).ToString("yyyy-MM-dd");
		}

		/// <summary>The ranking season ends at the next Monday 00:00, server-local.</summary>
		long SeasonOverTime(long now)
		{
			DateTime today = LocalTime(now).Date;
			int days = ((int)DayOfWeek.Monday - (int)today.DayOfWeek + 6) % 7 + 1;
			return new DateTimeOffset(today.AddDays(days), TimeSpan.Zero).ToUnixTimeSeconds() - settings.timezone;
		}

		/// <summary>Facebook: the platform friends who play (sns_friends), each [useruid s, nickname, record, last heart sent to them, party leader card id, party rank].</summary>
		void Qfriendrating(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			PlayerState p = player;
			Dictionary<string, object> packet = SocialPacket("Rfriendrating", now);
			packet["userratinglist"] = others.Where(o => p.sns_friends.Contains(o.member_num)).Select(o => new List<object> {
				o.useruid, o.nickname, o.root_of_darkness, p.HeartTime(o.useruid), PartyLeader(o), PartyRank(o) }).ToList();
			packet["invitecooltime"] = PlayerState.INVITE_COOL_SEC;
			packet["invite_time"] = p.invite_time;
			reply.Add(packet);
		}

		/// <summary>
		/// Kakao: {friendmemberNolist}: the players among those member numbers, each [useruid, nickname,
		/// record, last heart sent to them, their flag_heart, member number, party rank]; the messenger
		/// friends invited or passed over, [uuid, time].
		/// </summary>
		void Qkakaofriendrating(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			PlayerState p = player;
			JsonElement list;
			var members = new List<long>();
			if (req.TryGetProperty("friendmemberNolist", out list) && list.ValueKind == JsonValueKind.Array)
				members = list.EnumerateArray().Where(m => m.ValueKind == JsonValueKind.Number).Select(m => m.GetInt64()).ToList();

			Dictionary<string, object> packet = SocialPacket("Rkakaofriendrating", now);
			packet["userratinglist"] = others.Where(o => members.Contains(o.member_num)).Select(o => new List<object> {
				int.Parse(o.useruid), o.nickname, o.root_of_darkness, p.HeartTime(o.useruid), o.flag_heart, o.member_num, PartyRank(o) }).ToList();
			packet["invitelist"] = p.kakao_invites.Select(i => new List<object> { i.Key, i.Value }).ToList();
			packet["invitecooltime"] = PlayerState.KAKAO_INVITE_COOL_DAYS;
			packet["invitecnt"] = p.invite_cnt;
			packet["flag_heart"] = p.flag_heart;
			reply.Add(packet);
		}

		/// <summary>
		/// {start, end}: ranks start to end (from 1) of every player with a darkness-dungeon record,
		/// highest first, each [rank, useruid, record, nickname, party leader card id, party rank, last
		/// heart sent to them]; next = 1 while ranks follow; the player's own rank (0: none).
		/// </summary>
		void QdarknessRanker(JsonElement req, List<Dictionary<string, object>> reply)
		{
			int start = Math.Max(Int(req, "start", 1), 1), end = Int(req, "end", start + 29);
			List<PlayerState> ranked = others.Concat(new[] { player }).Where(o => o.root_of_darkness > 0)
				.OrderByDescending(o => o.root_of_darkness).ThenBy(o => o.useruid, StringComparer.Ordinal).ToList();

			Dictionary<string, object> packet = Packet("RdarknessRanker");
			packet["ranker"] = ranked.Skip(start - 1).Take(Math.Max(end - start + 1, 0)).Select((o, i) => new List<object> {
				start + i, int.Parse(o.useruid), o.root_of_darkness, o.nickname, PartyLeader(o), PartyRank(o), player.HeartTime(o.useruid) }).ToList();
			packet["next"] = ranked.Count > end ? 1 : 0;
			packet["mydarknessrank"] = ranked.IndexOf(player) + 1;
			reply.Add(packet);
		}
		#endregion

		#region hearts
		/// <summary>
		/// A heart from the player to useruid: refused to a player unknown here or who takes none, while
		/// the last heart to them cools down, or past HEARTS_A_DAY today. The player earns the FP_COST
		/// of a heart sent, the other that of a heart received.
		/// </summary>
		int SendHeart(string useruid, long now)
		{
			PlayerState to = Other(useruid);
			if (to == null)
				return RESULT_HELPDB_TARGET_ERROR;
			if (to.flag_heart == 0)
				return RESULT_KKOBBUKKIHEART_INVITE_REFUSE;
			if (player.HeartCooling(useruid, now))
				return RESULT_KKOBBUKKIHEART_ALREADY_SENT;
			if (player.HeartsSent(Day(now)) >= PlayerState.HEARTS_A_DAY)
				return RESULT_KKOBBUKKIHEART_SEND_FULL;
			player.SendHeart(useruid, now, Day(now));
			player.AddWallet("fp", Json.Cell(fp_cost, FP_COST_SEND_HEART, FP_COST_cost));
			to.AddWallet("fp", Json.Cell(fp_cost, FP_COST_REICIVE_HEART, FP_COST_cost));
			return 0;
		}

		/// <summary>Facebook: {useruid}; the reply carries the wallet and the friend points earned.</summary>
		void Qfriendheart(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			JsonElement value;
			string useruid = req.TryGetProperty("useruid", out value) ? value.ToString() : "";
			Dictionary<string, object> packet = Packet("Rfriendheart");
			packet["res"] = SendHeart(useruid, now);
			packet["useruid"] = useruid;
			packet["heart_time"] = now;
			packet["heartcnt"] = player.HeartsSent(Day(now));
			packet["wallet"] = player.wallet;
			packet["reward"] = new Dictionary<string, object> { { "fp", Json.Cell(fp_cost, FP_COST_SEND_HEART, FP_COST_cost) } };
			reply.Add(packet);
		}

		/// <summary>Kakao: {ruseruid}.</summary>
		void Qkakaoheart(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			JsonElement value;
			string useruid = req.TryGetProperty("ruseruid", out value) ? value.ToString() : "";
			Dictionary<string, object> packet = Packet("Rkakaoheart");
			packet["res"] = SendHeart(useruid, now);
			packet["useruid"] = useruid;
			packet["heart_time"] = now;
			packet["heartcnt"] = player.HeartsSent(Day(now));
			reply.Add(packet);
		}

		/// <summary>{flag_heart}: 1 takes hearts from friends, 0 refuses them.</summary>
		void Qsetheartflag(JsonElement req, List<Dictionary<string, object>> reply)
		{
			player.flag_heart = Int(req, "flag_heart", 1) == 0 ? 0 : 1;
			reply.Add(Packet("Rsetheartflag"));
		}
		#endregion

		#region invites
		/// <summary>
		/// One more invite sent: the step of INVITE_REWARDS at the new count, else INVITE_FP friend
		/// points, goes into the items or the wallet.
		/// </summary>
		Dictionary<string, object> Invite(long now)
		{
			PlayerState p = player;
			p.invite_cnt++;
			p.invite_time = now;
			List<object> step = INVITE_REWARDS.Cast<List<object>>().FirstOrDefault(r => (int)r[0] == p.invite_cnt);
			string kind = step == null ? "fp" : (string)step[1];
			int count = step == null ? INVITE_FP : (int)step[2];
			AddTo(p, kind, count);
			return new Dictionary<string, object> { { kind, count } };
		}

		/// <summary>Facebook: the invite feed was posted; refused while the last invite cools down.</summary>
		void Qfacebookinvite(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			Dictionary<string, object> packet = Packet("Rfacebookinvite");
			if (player.InviteCooling(now))
				packet["res"] = RESULT_RESULTFBINVITE_INVITE_COOL_TIME;
			else
				packet["reward"] = Invite(now);
			packet["invite_time"] = player.invite_time;
			packet["totalinvitecnt"] = player.invite_cnt;
			reply.Add(packet);
		}

		/// <summary>Kakao: {kakaoid}: a messenger friend invited; refused while their last invite or pass cools down.</summary>
		void Qkakaoinvite(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			JsonElement value;
			string uuid = req.TryGetProperty("kakaoid", out value) ? value.ToString() : "";
			Dictionary<string, object> packet = Packet("Rkakaoinvite");
			if (player.KakaoInviteCooling(uuid, now))
				packet["res"] = RESULT_RESULTFBINVITE_INVITE_COOL_TIME;
			else
			{
				packet["reward"] = Invite(now);
				player.kakao_invites[uuid] = now;
			}
			packet["kakaoid"] = uuid;
			packet["invite_time"] = now;
			packet["invitecnt"] = player.invite_cnt;
			reply.Add(packet);
		}

		/// <summary>Kakao: {kakaoid}: the player passes a messenger friend over; they are not offered again for the same cooldown.</summary>
		void Qkakaoinvitedeny(JsonElement req, List<Dictionary<string, object>> reply)
		{
			long now = Now();
			JsonElement value;
			string uuid = req.TryGetProperty("kakaoid", out value) ? value.ToString() : "";
			player.kakao_invites[uuid] = now;
			Dictionary<string, object> packet = Packet("Rkakaoinvitedeny");
			packet["kakaoid"] = uuid;
			packet["invite_time"] = now;
			reply.Add(packet);
		}
		#endregion
	}
}
