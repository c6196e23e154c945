using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// What the running game does besides its screens: resume and the lost connection, the back key and
/// the day change, the push banner and the leak overlay; and Clock's rule of the server's day.
/// </summary>
public class BackgroundTests
{
	static readonly string[] LOGIN = { "wait 20", "tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1" };
	const string UNSTABLE = "The network connection is unstable.";

	static string[] Parts(string output)
	{
		// Each element is one "show" from the main slide screen onward; text before the first is
		// dropped.
		return output.Split("screen pnl_main_slide").Skip(1).ToArray();
	}

	[Fact]
	public void ResumeAsksTheServerTimeAndALostAnswerOrAStoppedServerIsRetried()
	{
		using (var player = new Player())
		{
			string[] shows = Parts(player.Play(LOGIN.Concat(new[] {
				// The answer to Qservertime is lost: the server saw it, so its kept answer is fetched.
				"server drop", "pause", "wait 2", "resume", "wait 1", "show",
				"tap dlg_confirm/btn_ok", "wait 1", "show", "tap dlg_confirm/btn_ok", "wait 1", "show",
				// The server is stopped: it never saw the request, so the player may send it again.
				"server stop", "pause", "resume", "wait 1", "tap dlg_confirm/btn_ok", "wait 1", "show",
				"server start", "tap dlg_confirm/btn_ok", "wait 1", "show", "tap dlg_select/btn_ok", "wait 1", "show",
			}).ToArray()));

			// One element per "show" in the commands above, so a count other than six means a show
			// met another screen.
			Assert.Equal(6, shows.Length);
			Assert.Contains(UNSTABLE, shows[0]);
			Assert.Contains(UNSTABLE, shows[1]);
			Assert.DoesNotContain("dialog", shows[2]);
			Assert.Contains(UNSTABLE, shows[3]);
			Assert.Contains("dialog dlg_select", shows[4]);
			Assert.DoesNotContain("dialog", shows[5]);
		}
	}

	[Fact]
	public void BackKeyClosesTheDialogThenTheScreenAndANewDayAsksTheAttendanceOnMain()
	{
		using (var player = new Player())
		{
			const string MAIN = "pnl_main_slide/grid/pnl_main_management/pnl_bottom/grp_button/";
			const string RAID = "pnl_raid_boss/pnl_bottom/grp_button/";
			string output = player.Play(LOGIN.Concat(new[] {
				// The global raid boss screens name their back button's handler OnBack.
				"tap pnl_main_slide/grid/pnl_main_explore/pnl_mid/grp_boss", "wait 3", "tap " + RAID + "btn_accept", "wait 1",
				"back", "wait 1", "show", "tap " + RAID + "btn_reward", "wait 2", "back", "wait 1", "show",
				"tap " + RAID + "btn_piece_collection", "wait 2", "back", "wait 1", "show", "back", "wait 3",
				"drag pnl_main_slide/grid -200", "wait 1", "tap " + MAIN + "btn_sale_devil", "wait 1",
				"tap pnl_noti/anc_noti/offset/btn_top", "back", "wait 1", "show", "back", "wait 1", "show",
				"server clock 86400", "pause", "wait 5", "resume", "wait 1",
				"tap " + MAIN + "btn_sale_devil", "wait 1", "tap pnl_noti/anc_noti/offset/btn_top", "tap dlg_select/btn_ok", "wait 3", "show",
			}).ToArray());

			// The first three shows are on the raid boss screens, the other three on the card sale
			// and the main screen after the day change.
			string[] shows = output.Split("screen pnl_info").Skip(1).ToArray();
			Assert.Contains("screen pnl_raid_boss(Clone)", shows[0]);
			Assert.DoesNotContain("dialog", shows[0]);
			Assert.DoesNotContain("pnl_raid_boss_result", shows[1]);
			Assert.Contains("screen pnl_raid_boss(Clone)", shows[1]);
			Assert.DoesNotContain("pnl_raid_boss_piece_collection", shows[2]);
			Assert.Contains("screen pnl_raid_boss(Clone)", shows[2]);
			shows = shows.Skip(3).ToArray();
			Assert.Contains("screen pnl_card_sell", shows[0]);
			Assert.DoesNotContain("dlg_select", shows[0]);
			Assert.DoesNotContain("pnl_card_sell", shows[1]);
			Assert.DoesNotContain("dlg_gm_event", shows[1]);
			Assert.DoesNotContain("pnl_card_sell", shows[2]);
			Assert.Contains("lbl_check_cnt: 2", shows[2]);
		}
	}

	[Fact]
	public void PushMessagesTakeTurnsInTheBannerAndTheOverlaySavesItsLists()
	{
		using (var player = new Player())
		{
			// This switch turns on the leak overlay whose buttons and saved files are checked
			// below.
			player.switches = "--leaks";
			string[] shows = Parts(player.Play(LOGIN.Concat(new[] {
				"push First news", "push Second news", "wait 1", "show", "wait 5", "show", "wait 6",
				"tap Collect", "tap SaveFile", "tap Show/Hide", "show",
			}).ToArray()));

			Assert.Contains("lbl_push_text: First news", shows[0]);
			Assert.DoesNotContain("Second news", shows[0]);
			Assert.Contains("lbl_push_text: Second news", shows[1]);
			Assert.Contains("gui text area", shows[1]);
			Assert.DoesNotContain("PushBox", shows[2]);
			Assert.DoesNotContain("gui text area", shows[2]);
			Assert.Contains("gui buttons: Show/Hide, Collect, Destroy, UnloadUnusedAsset, GC.Collect, SaveFile", shows[2]);
			Assert.True(File.Exists(Path.Combine(player.data_path, "typecount.txt")));
			Assert.True(File.Exists(Path.Combine(player.data_path, "type_name.txt")));
		}
	}

	[Fact]
	public void TheDayChangesAtMidnightOfTheServersTimeZone()
	{
		var clock = new Clock();
		// 14:59 UTC is 23:59 in the server's zone.
		var utc = new System.DateTime(2026, 3, 1, 14, 59, 0, System.DateTimeKind.Utc); // 23:59 at UTC+9
		clock.SyncServerTime(clock.GetUnixTime(utc), 9 * 3600);

		// 50 seconds later is still 23:59:50 there; two minutes later is 00:01 of the next day.
		Assert.False(clock.CheckDayChanged(clock.GetUnixTime(utc.AddSeconds(50))));
		Assert.True(clock.CheckDayChanged(clock.GetUnixTime(utc.AddMinutes(2))));
		Assert.Equal(1, App.my.daily_event.today_energy_potion);
		// The UTC midnight is 9 o'clock there: no new day.
		Assert.False(clock.CheckDayChanged(clock.GetUnixTime(utc.AddHours(9).AddMinutes(2))));

		clock.req_attendance = true;
		// With req_attendance set, the check reports a change even within the same server day, and
		// it clears the flag.
		Assert.True(clock.CheckDayChanged(clock.GetUnixTime(utc.AddHours(9).AddMinutes(3))));
		Assert.False(clock.req_attendance);
	}
}
