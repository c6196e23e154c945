/*
 * Plays the My Info screens and the menu options through Player, and calls the album logic
 * directly against the shared data tables. MY_INFO and OPTIONS are command arrays that extend
 * LOGIN, and each test concatenates its own steps onto one of them. Most assertions split the
 * output on a screen name so that each part holds a single show. The options test plays twice with
 * one Player, so the second run reads what the first one stored under the same data_path.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// My info with its titles and achievements, and the menu with the options and the mini album.
/// </summary>
public class MyInfoTests
{
	static readonly string[] LOGIN = { "wait 20", "tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1" };
	/// <summary>
	/// Drags the main grid by +200 to reach the community page, where the My Info button is.
	/// </summary>
	static readonly string[] MY_INFO = LOGIN.Concat(new[] { "drag pnl_main_slide/grid 200", "wait 1",
		"tap pnl_main_slide/grid/pnl_main_community/pnl_bottom/grp_button/btn_myinfo", "wait 2" }).ToArray();
	static readonly string[] OPTIONS = LOGIN.Concat(new[] { "tap pnl_main_slide/grid/pnl_main_explore/pnl_bottom/grp_button/btn_menu", "wait 2",
		"tap pnl_menu/pnl_mid/btn_option", "wait 2" }).ToArray();
	const string ACHIEVEMENTS = "pnl_achievement_list/pnl_mid/grp_grid/drag_pnl/grid/itm_achievement_list_0";
	const string TITLES = "pnl_title_list/pnl_mid/drag_pnl/grid/itm_title_list_";

	/// <summary>The text from the last "show" on.</summary>
	static string LastShow(string output, string screen)
	{
		// Unlike Last in the gacha tests there is no check here: if the screen was never shown,
		// LastIndexOf returns -1 and Substring throws.
		return output.Substring(output.LastIndexOf("screen " + screen));
	}

	[Fact]
	public void ClaimingAnAchievementGivesItsRewardTitleAndTheNextOne()
	{
		using (var player = new Player())
		{
			string output = player.Play(MY_INFO.Concat(new[] { "tap pnl_my_info/pnl_bottom/grp_button/btn_quest", "wait 2",
				"tap " + ACHIEVEMENTS + "/btn_receive", "wait 2", "show", "tap dlg_confirm/btn_ok", "wait 1",
				"tap pnl_achievement_list/pnl_mid/grp_tab/btn_normal", "wait 1", "tap " + ACHIEVEMENTS + "/btn_receive", "wait 2", "show",
				"tap dlg_confirm/btn_ok", "tap pnl_achievement_list/pnl_mid/grp_tab/btn_main", "wait 1", "tap " + ACHIEVEMENTS + "/btn_receive",
				"tap pnl_achievement_list/pnl_bottom/grp_button/btn_back", "wait 2", "tap pnl_my_info/pnl_bottom/grp_button/btn_title", "wait 2", "show" }).ToArray());

			string[] shows = output.Split("screen pnl_achievement_list").Skip(1).ToArray();
			// The reward message lists its items on the line after the message.
			Assert.Contains("lbl_msg: You received a reward.\nCoins x300", shows[0]);
			Assert.Contains("Rookie Adventurer", shows[1]);
			// The next achievement in the chain takes the claimed one's place at index 0.
			Assert.Contains("itm_achievement_list_0/lbl_desc: Growing summoner II", shows[1]);
			Assert.Contains("itm_achievement_list_0/lbl_count: 10/15", shows[1]);
			Assert.Contains("itm_achievement_list_0/lbl_condition: Reach level 15", shows[1]);
			// The main achievement is not cleared: it has no receive button.
			Assert.Contains("nothing at " + ACHIEVEMENTS + "/btn_receive", output);
			// Claiming the achievement granted its title, which is now listed.
			Assert.Contains("itm_title_list_1/lbl_title_desc: Reached level 10.", LastShow(output, "pnl_title_list"));
		}
	}

	[Fact]
	public void GreetingIsFilteredAnOwnedTitleIsSetShownAndRemovedALockedOneRefused()
	{
		using (var player = new Player())
		{
			string title_list = "tap pnl_my_info/pnl_bottom/grp_button/btn_title";
			string save = "tap pnl_title_list/pnl_bottom/grp_button/btn_save";
			// The greeting is typed before the title list is opened, and it is checked only in the
			// show after My Info reopens.
			string output = player.Play(MY_INFO.Concat(new[] { "type pnl_my_info/pnl_msg/ipt_msg Hi damn devils", "wait 1", title_list, "wait 2",
				"tap " + TITLES + "1", save, "wait 1", "show", "tap dlg_confirm/btn_ok",
				"tap " + TITLES + "2", save, "wait 2", "show", "tap dlg_confirm/btn_ok",
				"tap pnl_title_list/pnl_bottom/grp_button/btn_back", "wait 2", "tap pnl_my_info/pnl_bottom/grp_button/btn_back", "wait 2",
				"tap pnl_main_slide/grid/pnl_main_community/pnl_bottom/grp_button/btn_myinfo", "wait 2", "show",
				title_list, "wait 2", "tap " + TITLES + "0", save, "wait 1", "show", "tap dlg_select/btn_ok", "wait 2", "show" }).ToArray());

			// Every show prints the pnl_info bar, so each part holds one show.
			string[] shows = output.Split("screen pnl_info").Skip(1).ToArray();
			// Title 1 is not owned, so saving it is refused.
			Assert.Contains("lbl_msg: You don't have this title.", shows[0]);
			Assert.Contains("lbl_msg: Your title has been changed.", shows[1]);
			Assert.Contains("pnl_mid/lbl_title: [FFFFFF]Devil Collector", shows[1]);
			// The newline and the two-space indent match lbl_title as a line of its own, unlike
			// the pnl_mid path asserted above.
			Assert.Contains("\n  lbl_title: [FFFFFF]Devil Collector", shows[2]);
			// The greeting went through the slang filter.
			Assert.Contains("pnl_msg/ipt_msg/lbl_msg: Hi **** devils", shows[2]);
			Assert.Contains("lbl_msg: Remove your title?", shows[3]);
			// After the removal is confirmed, no title label remains.
			Assert.DoesNotContain("lbl_title: ", shows[4]);
		}
	}

	[Fact]
	public void OptionsAreKeptAcrossARestart()
	{
		using (var player = new Player())
		{
			// The first run only changes settings and leaves. The second run is a new process, so
			// anything still shown was read back from data_path.
			player.Play(OPTIONS.Concat(new[] { "tap pnl_option/pnl_mid/pnl_option_sound/grp_bgm/btn_phone",
				"tap pnl_option/pnl_mid/pnl_option_alarm/btn_vibe_off", "tap pnl_option/pnl_bottom/grp_button/btn_back", "wait 2" }).ToArray());
			string output = player.Play(OPTIONS.Concat(new[] { "show" }).ToArray());

			string options = LastShow(output, "pnl_option");
			// The trailing newline makes the 0 match exactly, not as the start of a longer value.
			Assert.Contains("grp_bgm/scb_scroll_bar_bgm_vol: 0\n", options);
			Assert.Contains("grp_master/scb_scroll_bar_master_vol: 1\n", options);
			Assert.Contains("btn_vibe_off: disabled", options);
			Assert.Contains("btn_push_on: disabled", options);
		}
	}

	[Fact]
	public void SignOutOnAFreshDeviceAndWithdrawalGoToTheTitleWithoutTheBars()
	{
		using (var player = new Player())
		{
			const string MENU = "tap pnl_main_slide/grid/pnl_main_explore/pnl_bottom/grp_button/btn_menu";
			// Each title after a sign-out or a withdrawal is printed as pnl_title(Clone), so it
			// marks where each part ends.
			string[] parts = player.Play(LOGIN.Concat(new[] { MENU, "wait 2", "tap pnl_menu/pnl_mid/btn_logout", "wait 10", "show",
				"tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1", MENU, "wait 2", "tap pnl_menu/pnl_mid/btn_withdraw", "wait 1", "tap dlg_select/btn_cancel", "wait 1", "show",
				"tap pnl_menu/pnl_mid/btn_withdraw", "wait 1", "tap dlg_select/btn_ok", "wait 10", "show" }).ToArray())
				.Split("screen pnl_title(Clone)");

			// The title after the sign-out and after the withdrawal, each time without the bars above it.
			Assert.Equal(3, parts.Length);
			// Up to the title after the sign-out, the pnl_info bar never appears.
			Assert.DoesNotContain("screen pnl_info", parts[0]);
			// The part after the first title begins at its first bar, in the show taken after the
			// withdrawal was cancelled.
			string menu = parts[1].Substring(parts[1].IndexOf("screen pnl_info"));
			Assert.Contains("grp_asset/lbl_coin: 5000", menu);
			Assert.DoesNotContain("dialog", menu);
			// Within that show the bar comes only before the menu screen.
			Assert.DoesNotContain("screen pnl_info", menu.Substring(menu.IndexOf("screen pnl_menu")));
			Assert.True(player.server.player.withdrawn);
		}
	}

	[Fact]
	public void AlbumsAreCompleteWhenEveryCardWasOwnedAndRewardedOnce()
	{
		// Rows with ids above 900 are written into the shared table, and the Where below keeps
		// only them among the real albums.
		var table = App.db.GetTable(DATA_DB.DT.MINI_ALBUM);
		table["901"] = new List<object> { new List<object> { 101, 102 } };
		table["902"] = new List<object> { new List<object> { 102, 101 } };
		table["903"] = new List<object> { new List<object> { 101, 109 } };
		table["904"] = new List<object> { new List<object> { 108, 109 } };

		// Cards 101 and 102 are owned, and only album 902 has been rewarded.
		var albums = App.fn.GetMiniAlbumInfos(new HashSet<int> { 101, 102 }, new List<int> { 902 }).Where(a => a.album_id > 900).ToList();

		// 904 shares no card with the owned set and is left out, while 903 shares card 101 and is
		// listed.
		Assert.Equal(new[] { 901, 902, 903 }, albums.Select(a => a.album_id).ToArray());
		// 901 and 902 hold the same cards in reverse order and are both complete, so the order of
		// cards doesn't matter.
		Assert.Equal(new[] { true, true, false }, albums.Select(a => a.is_complete).ToArray());
		// A reward is due only for an album that is complete and not yet rewarded: 901 is true,
		// 902 was already rewarded, and 903 is incomplete.
		Assert.Equal(new[] { true, false, false }, albums.Select(a => a.has_reward).ToArray());
		// matchers are the album's cards that the player owns.
		Assert.Equal(new[] { 101 }, albums[2].matchers.ToArray());
	}
}
