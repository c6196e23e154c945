/*
 * Tests the messenger and Facebook ranking panels in three ways. One test plays a heart send
 * through Player and reads the screen dumps. One feeds positional rows straight into the ranking
 * components on placeholder objects. One checks the server's heart and invite cooldowns and the
 * client's invite list. Each row is a positional List<object> built with Row, so cell order
 * decides which field receives each value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The Kakao and Facebook panels: a heart sent from the friends' ranking, the rankings' rows and the
/// heart and invite cooldowns.
/// </summary>
public class SocialTests
{
	/// <summary>
	/// Waits, taps the title, then dismisses the event dialog, ending on the main screen.
	/// </summary>
	static readonly string[] LOGIN = { "wait 20", "tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1" };
	/// <summary>
	/// Taps the condition sprite on the first friend-ranking row. It is tapped twice: the first
	/// send succeeds and the second is refused.
	/// </summary>
	const string HEART = "tap pnl_facebook/grp_friends_rank/grp_grid/drag_pnl/grid/itm_facebook_rank_cover_0/grp_frank_info/dspr_condition";

	static List<object> Row(params object[] cells)
	{
		return cells.ToList();
	}

	[Fact]
	public void HeartToAFriendEarnsFriendPointsAndStartsItsCooldown()
	{
		using (var player = new Player())
		{
			string output = player.Play(LOGIN.Concat(new[] { "tap pnl_main_slide/grid/pnl_main_explore/pnl_mid/btn_cacao", "wait 3", "show",
				HEART, "wait 1", "tap dlg_select/btn_ok", "wait 2", "show", "tap dlg_confirm/btn_ok", HEART, "wait 1", "show",
				"tap dlg_confirm/btn_ok", "tap pnl_facebook/grp_tap_btn/btn_all_rank_tab", "wait 2", "show" }).ToArray());

			// The four show commands give shows[0] to shows[3].
			string[] shows = output.Split("screen pnl_facebook").Skip(1).ToArray();
			Assert.Contains("itm_facebook_rank_cover_0/itm_facebook_rank(Clone)/lbl_name: Lilith", shows[0]);
			Assert.Contains("itm_facebook_rank_cover_1/itm_facebook_rank(Clone)/lbl_score: 85M", shows[0]);
			Assert.Contains("my_rank_info/lbl_rank: 5 place", shows[0]);
			Assert.Contains("lbl_msg: Heart sent. You got 10 friend points.", shows[1]);
			// Either value is allowed, since a second may pass between the send and the show.
			Assert.Matches("itm_facebook_rank_cover_0/grp_frank_info/lbl_time: (01:00|00:59)", shows[1]);
			Assert.Contains("grp_on_off/lbl_heart_now: 1", shows[1]);
			Assert.Contains("grp_asset/lbl_fp_now: 610", shows[2]);
			Assert.Contains("lbl_msg: You already sent Lilith a heart.", shows[2]);
			Assert.Contains("itm_facebook_all_rank_0/grp_rank_info/lbl_name: Lamia", shows[3]);
			Assert.Contains("grp_all_rank/my_rank_info/lbl_rank: Unranked", shows[3]);
		}
	}

	[Fact]
	public void RankingRowsAreReadByPositionAndThePlayerIsRankedAmongTheFriends()
	{
		// The server rows' sixth cells (31800, 31802) match these MemberNo values, and the
		// assertions expect each row's data on the matching friend.
		var lily = new KakaoFriend { MemberNo = 31800, kknick = "Lily" };
		var bel = new KakaoFriend { MemberNo = 31802, kknick = "Bel" };
		App.my.Set_useruid("10001");
		App.my.kakao_info.InitInfo(3600, 30, 0, 0, 0, 0, true, 90);
		var kakao = Engine.NewPlaceholder("grp_friends_rank", false).AddComponent<GoKakaoFriendRank>();
		// The friends arrive in a different order from the one the ranks end up in: Lilith's third
		// cell is 120 and she ranks 1, the player ranks 2, and Belial's is 64 and he ranks 3.
		kakao.UpdateFriendRank_from_SDK(new List<KakaoFriend> { bel, lily });
		kakao.UpdateFriendRank(new List<object> { Row(21802, "Belial", 64, 0, 0, 31802, "d"), Row(21800, "Lilith", 120, 1700000000, 1, 31800, "c") });

		Assert.Equal(new[] { 21800, 120, 1 }, new[] { lily.uid, lily.process, lily.fri_rank });
		// Lilith's row has a nonzero fourth and fifth cell and comes out giftable; Belial's has
		// zeros there and does not.
		Assert.Equal(new object[] { "Lilith", 1700000000u, true, "c" }, new object[] { lily.nickname, lily.heartcooltime, lily.is_giftable, lily.party_rank });
		Assert.Equal(2, App.my.kakao_info.mykko.fri_rank);
		Assert.Equal(new object[] { 3, false }, new object[] { bel.fri_rank, bel.is_giftable });

		// The second page of the total ranking: its first row's rank gives the page buttons (31 - 30 and 61).
		if (GoAtlasManager.Inst == null)
		{
			GameObject manager = Engine.NewPlaceholder("Manager", false);
			manager.AddComponent<GoAtlasManager>();
			manager.AddComponent<GoTextureLinker>();
		}
		var facebook = Engine.NewPlaceholder("grp_all_rank", false).AddComponent<GoFacebookAllRank>();
		// Thirty rows with ranks 31 to 60. Row r carries uid 21800 + r and third cell 200 - r, so
		// rank 31 gives "21831" and 169.
		facebook.UpdateRankList(Enumerable.Range(31, 30).Select(r => (object)Row(r, 21800 + r, 200 - r, "R" + r, 101, "d", 0)).ToList(), true, 0);
		var rows = facebook.GetComponentsInChildren<ItmFacebookAllRank>();

		// That is two items more than the thirty rows, and the first data row sits at rows[1].
		Assert.Equal(32, rows.Length);
		UserInfo first = rows[1].user_info;
		Assert.Equal(new object[] { "21831", 31, 169, "R31", 101, "d" }, new object[] {
			first._useruid, first.Get_record_rank(), first.Get_dungeon_record(), first.Get_nickname(), first.Get_party_leader(), first.Get_party_rank() });
	}

	[Fact]
	public void HeartsAndInvitesWaitForTheirCooldowns()
	{
		// Server: a heart to the same player waits HEART_COOL_SEC, the day's count starts again each day.
		var p = new GameServer.PlayerState();
		// The first heart is sent at time 1000.
		p.SendHeart("21800", 1000, "2025-01-01");
		// The cooldown boundary is inclusive: the heart is still cooling at exactly 1000 +
		// HEART_COOL_SEC and stops one second later.
		Assert.True(p.HeartCooling("21800", 1000 + GameServer.PlayerState.HEART_COOL_SEC));
		Assert.False(p.HeartCooling("21800", 1001 + GameServer.PlayerState.HEART_COOL_SEC));
		// The cooldown is kept per receiver, so another player can get a heart at once.
		Assert.False(p.HeartCooling("21801", 1000));
		// One heart counted on the sending day and none on the next.
		Assert.Equal(new[] { 1, 0 }, new[] { p.HeartsSent("2025-01-01"), p.HeartsSent("2025-01-02") });
		p.invite_time = 5000;
		// Invites use the same inclusive boundary against invite_time.
		Assert.True(p.InviteCooling(5000 + GameServer.PlayerState.INVITE_COOL_SEC));
		Assert.False(p.InviteCooling(5001 + GameServer.PlayerState.INVITE_COOL_SEC));

		// Client: a messenger friend invited 30 days ago is offered again only after more than 30 days.
		uint now = App.clock.GetSyncUtcUnixTime();
		App.my.kakao_info.InitInfo(3600, 30, 0, 0, 0, 0, true, 0);
		var minji = new KakaoFriend { kkuid = "kk-5001" };
		var jisoo = new KakaoFriend { kkuid = "kk-5002" };
		var invite = Engine.NewPlaceholder("grp_kakao_invite", false).AddComponent<GoKakaoInvite>();
		invite.UpdateInviteList_From_SDK(new List<KakaoFriend> { minji, jisoo });
		// Minji was invited exactly 30 × 86400 seconds ago and stays uninvitable. Jisoo's invite
		// is one day and one second older, so she can be invited again.
		invite.UpdateInviteList_From_Server(new List<object> { Row("kk-5001", (int)now - 30 * 86400), Row("kk-5002", (int)now - 31 * 86400 - 1) });
		Assert.False(minji.is_invitable);
		Assert.True(jisoo.is_invitable);
	}
}
