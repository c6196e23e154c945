/*
 * Plays the tutorial paths with Player and checks the screen dumps alongside server member 32000's
 * list of read stories. The switches set to NEW make the login run as that member. Do, Talks and
 * Dungeon build command sequences that a test chains with Concat. The last test skips the client
 * and calls the server's private Qclearstory handler through Call, checking error codes, coin
 * rewards and the story list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using GameServer;
using Xunit;

/// <summary>
/// The new member's first-run tutorial to the main screen, the level tutorials offered there, the
/// story requests read from their list, and the story rules of the server and of Rstorylist.
/// </summary>
public class TutorialTests
{
	/// <summary>
	/// Assigned to player.switches; the tests that use it then read and set member 32000.
	/// </summary>
	const string NEW = "--member new";
	const string TALK = "tap pnl_request";
	const string SLIDE = "pnl_main_slide_tuto/grid/";
	const string EXPLORE = "pnl_explore/pnl_mid/";
	const string DEVIL = "pnl_devil_work/pnl_mid/";
	const string PICK = "tap pnl_own_card_list/pnl_mid/grp_tuto/grp_card_front";
	/// <summary>
	/// Stops before the event dialog: a new member's login goes into the tutorial, so tests tap
	/// dlg_gm_event themselves where it appears.
	/// </summary>
	static readonly string[] LOGIN = { "wait 20", "tap pnl_title", "wait 8" };

	/// <summary>Each command followed by a wait of a second.</summary>
	static IEnumerable<string> Do(params string[] commands)
	{
		// Adds "wait 1" after every command, including waits and shows, so Do("wait 2") yields a
		// wait of 2 and then a wait of 1.
		return commands.SelectMany(c => new[] { c, "wait 1" });
	}

	static IEnumerable<string> Talks(int n)
	{
		// n taps on the request panel, each followed by a one-second wait.
		return Do(Enumerable.Repeat(TALK, n).ToArray());
	}

	/// <summary>Into the first tutorial dungeon from the explore map (the title takes a few seconds).</summary>
	static IEnumerable<string> Dungeon(string explore)
	{
		// The panel name is passed in because the second visit uses "pnl_main_explore(Clone)".
		return new[] { "tap " + SLIDE + explore + "/pnl_bottom/grp_button/grp_z_explore/btn_explore", "wait 3",
			"tap " + EXPLORE + "pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_1", "wait 2",
			"tap " + EXPLORE + "grp_dungeon_list_tuto/drag_pnl/itm_dungeon", "wait 4" };
	}

	[Fact]
	public void TheNewMemberIsLedThroughTheTutorialToTheMainScreenAndLaterLogsInThere()
	{
		using (var player = new Player())
		{
			player.switches = NEW;
			var commands = LOGIN.Concat(Talks(2)).Concat(new[] { TALK, "wait 62" }).Concat(Talks(2))
				// The castle's three halls, swiped through, and their buttons.
				.Concat(Do("drag " + SLIDE + " 200")).Concat(Talks(4)).Concat(Do("drag " + SLIDE + " -200", "drag " + SLIDE + " -200"))
				.Concat(Talks(4)).Concat(Do("drag " + SLIDE + " 200")).Concat(Talks(4))
				// A bottom button that is not highlighted only gives the hint.
				.Concat(Do("tap " + SLIDE + "pnl_main_explore/pnl_bottom/grp_button/grp_z_request/btn_request", "show", "tap dlg_confirm/btn_ok"))
				.Concat(Dungeon("pnl_main_explore")).Concat(new[] { "show", "wait 60", TALK, "wait 1" })
				.Concat(new[] { "tap " + SLIDE + "pnl_main_explore/pnl_bottom/grp_button/grp_z_gacha/btn_gacha", "wait 2",
					"tap pnl_gacha/pnl_mid/grp_tuto/btn_premium_gachax1", "wait 3", "show" }).Concat(Talks(3))
				.Concat(new[] { "tap pnl_card_get_result", "wait 2" }).Concat(Do("drag " + SLIDE + " -200"))
				.Concat(new[] { "tap " + SLIDE + "pnl_main_management(Clone)/pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party", "wait 2" })
				.Concat(Do("tap pnl_edit_party/pnl_mid/grp_top/grp_card/card_2")).Concat(new[] {
					"tap pnl_edit_party/pnl_mid/pnl_card_select_action/btn_change_btn_2", "wait 3", PICK, "wait 2" })
				.Concat(Do("tap pnl_edit_party/pnl_bottom/grp_button/btn_decision", "show", "tap dlg_confirm/btn_ok"))
				.Concat(new[] { "tap pnl_edit_party/pnl_bottom/grp_button/btn_back", "wait 2" }).Concat(Do("drag " + SLIDE + " 200"))
				.Concat(Dungeon("pnl_main_explore(Clone)")).Concat(new[] { "wait 60", TALK, "wait 20", "show" });
			string output = player.Play(commands.ToArray());
			// Splits at each tutorial request screen; shows[0] to shows[3] hold the dumps after
			// the first four of them.
			string[] shows = output.Split("screen pnl_request(Clone)").Skip(1).ToArray();

			Assert.Contains("lbl_title: Becoming a master", shows[0]);
			Assert.Contains("lbl_message: Now tap Explore.", shows[0]);
			Assert.Contains("lbl_msg: Please tap the highlighted button.", shows[0]);
			Assert.Contains("lbl_message: Devils! Your party fights on its own.", shows[1]);
			Assert.Contains("screen pnl_battle_normal", shows[1]);
			Assert.Contains("dlg_card_front/lbl_name: Fallen Knight", shows[2]);
			Assert.Contains("card_2/grp_card/lbl_name: Fallen Knight", shows[3]);
			Assert.Contains("lbl_msg: The party is saved.", shows[3]);
			string main = shows.Last();
			Assert.Contains("screen pnl_main_slide(Clone)", main);
			Assert.Contains("lbl_nick_name: Rookie", main);
			// Stories 1 and 10000 gave their coins and friend points.
			Assert.Contains("lbl_coin: 2100", main);
			Assert.Contains("lbl_fp_now: 100", main);
			// Story 0, story 1 and tutorial story 10000 are recorded, in that order.
			Assert.Equal(new[] { 0, 1, 10000 }, player.server.members[32000].stories);

			// A second login for the same member lands on the main screen with no request panel.
			string again = player.Play(LOGIN.Concat(new[] { "show" }).ToArray());
			Assert.Contains("screen pnl_main_slide(Clone)", again);
			Assert.DoesNotContain("pnl_request", again);
		}
	}

	[Fact]
	public void LevelTutorialsAreOfferedLowestFirstEachClearedOneOfferingTheNext()
	{
		using (var player = new Player())
		{
			player.switches = NEW;
			PlayerState member = player.server.members[32000];
			// Level 15 with the first-run stories already read skips the first tutorial and lets
			// the level tutorials be offered.
			member.level = 15;
			member.stories = new List<int> { 0, 1, 10000 };
			string management = "tap " + SLIDE + "pnl_main_management/pnl_bottom/grp_button/grp_z_merge_devil/btn_merge_devil";
			var commands = LOGIN.Concat(new[] { "show" }).Concat(Do("tap dlg_confirm/btn_ok", "wait 2", TALK, "drag " + SLIDE + " -200"))
				.Concat(new[] { management, "wait 2", "tap " + DEVIL + "grp_merge_devil/grp_base_card/grp_btn_left", "wait 2", PICK, "wait 2",
					"tap " + DEVIL + "grp_merge_devil/grp_base_card/grp_btn_right", "wait 2", PICK, "wait 2",
					"tap pnl_devil_work/pnl_bottom/grp_merge_devil_btn/grp_button/btn_decision", "wait 3", "show", "tap pnl_merge_devil_result", "wait 2",
					"tap " + DEVIL + "grp_tap_btn/btn_recontract", "wait 2", "tap " + DEVIL + "grp_recontract/grp_power_recontract/card_select_outline", "wait 2",
					PICK, "wait 2", "tap pnl_devil_work/pnl_bottom/grp_recontract_btn/grp_button/btn_recontract", "wait 3", "show", "tap pnl_recontract_result", "wait 2" })
				.Concat(Do(TALK, "tap " + DEVIL + "grp_recontract/grp_tab_btn/btn_option_recontract", "tap " + DEVIL + "grp_tap_btn/btn_upgrade"))
				.Concat(new[] { TALK, "wait 10", "show" })
				// The arena.
				.Concat(Do("tap dlg_confirm/btn_ok", "wait 2", TALK, "drag " + SLIDE + " 200"))
				.Concat(new[] { "tap " + SLIDE + "pnl_main_community/pnl_bottom/grp_button/grp_z_user_pvp/btn_user_pvp", "wait 2", "show" })
				.Concat(Talks(1)).Concat(new[] { TALK, "wait 10", "show" })
				// The skill swap.
				.Concat(Do("tap dlg_confirm/btn_ok", "wait 2", TALK, "drag " + SLIDE + " -200"))
				.Concat(new[] { management, "wait 2", "tap " + DEVIL + "grp_tap_btn/btn_skill_swap", "wait 2", PICK, "wait 2", PICK, "wait 2", "show",
					"tap pnl_skill_swap_result", "wait 2", TALK, "wait 10", "show" });
			string output = player.Play(commands.ToArray());
			// IndexOf gives -1 for a missing message. The ordering check below therefore also
			// requires the merge message to be present.
			int merge = output.IndexOf("lbl_msg: The devil merging tutorial begins."), arena = output.IndexOf("lbl_msg: The arena tutorial begins.");
			int swap = output.IndexOf("lbl_msg: The skill swap tutorial begins.");

			Assert.True(0 <= merge && merge < arena && arena < swap);
			Assert.Contains("lbl_message: It grew to Lv.3! Tap to go on.", output);
			Assert.Contains("screen pnl_recontract_result", output);
			// The arena tutorial shows the member's own arena data.
			Assert.Contains("grp_top/lbl_level: Lv.15", output.Substring(arena, swap - arena));
			Assert.Contains("grp_result/lbl_skill_name: Wail of sorrow", output);
			Assert.Contains("dialog dlg_gm_event", output.Substring(swap));
			Assert.Contains("lbl_coin: 2000", output.Substring(output.LastIndexOf("screen pnl_info")));
			// Each cleared tutorial's story is appended in the order it was cleared.
			Assert.Equal(new[] { 0, 1, 10000, 10001, 10002, 10003 }, member.stories);
			Assert.Equal(1, member.Item("lpo"));
		}
	}

	/// <summary>
	/// Callers append the row index and "/btn_story".
	/// </summary>
	const string STORY = "tap pnl_request_select/pnl_mid/grp_grid/drag_pnl/grid/itm_request_list_";

	[Fact]
	public void StoryRequestsAreReadFromTheListAndTheFirstTutorialNotReadComesFirst()
	{
		using (var player = new Player())
		{
			player.server.player.wallet["coin"] = 5000;
			string list = "tap pnl_main_slide/grid/pnl_main_explore/pnl_bottom/grp_button/btn_request";
			// The old gate opens once the bread thief is read; quick mode reads on by itself.
			string output = player.Play(LOGIN.Concat(Do("tap dlg_gm_event", list, "wait 2", "show", STORY + "1/btn_story", "show", "tap dlg_confirm/btn_ok",
				STORY + "0/btn_story", "wait 2", "show", "tap pnl_request/pnl_bottom/btn_quick", "wait 80", "show", "tap dlg_gm_event", list, "wait 2",
				STORY + "1/btn_story", "wait 2", "show")).ToArray());
			// Splits at each notice screen, so shows[i] is the text after the i-th one.
			string[] shows = output.Split("screen pnl_noti(Clone)").Skip(1).ToArray();

			Assert.Contains("itm_request_list_0/lbl_title: The bread thief", shows[0]);
			Assert.Contains("itm_request_list_2/lbl_level: Lv.20", shows[0]);
			Assert.Contains("lbl_msg: Your level is too low.", shows[1]);
			Assert.Contains("lbl_message: Master, the villagers say an imp steals their bread.", shows[2]);
			Assert.Contains("screen pnl_main_slide", shows[3]);
			Assert.Contains("lbl_coin: 5300", output.Substring(output.LastIndexOf("screen pnl_info")));
			Assert.Contains("lbl_message: A hellhound guards the old gate.", shows[4]);
			Assert.Contains(101, player.server.player.stories);

			// Two stories read, but not the first: the prologue comes again; with it three are read,
			// and the tutorial's story 10000 is left (so no more tutorial).
			player.switches = NEW;
			// Story 0 is missing here, so the prologue is offered again. After it, 0 is appended
			// to the end of the list.
			player.server.members[32000].stories = new List<int> { 1, 10000 };
			string choice = player.Play(LOGIN.Concat(new[] { "show" }).Concat(Talks(2)).Concat(new[] { "wait 10", "show" }).ToArray());
			Assert.Contains("lbl_title: Prologue", choice);
			Assert.Contains("screen pnl_main_slide(Clone)", choice.Substring(choice.LastIndexOf("lbl_title: Prologue")));
			Assert.Equal(new[] { 1, 10000, 0 }, player.server.members[32000].stories);
		}
	}

	/// <summary>
	/// Reads the server's private handler table, passes the body serialized as a JsonElement, and
	/// returns the first reply the handler adds. It throws if cmd has no handler or if no reply is
	/// added.
	/// </summary>
	static Dictionary<string, object> Call(Server server, string cmd, object body)
	{
		var handlers = (Dictionary<string, Server.Handler>)typeof(Server).GetField("handlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
		var reply = new List<Dictionary<string, object>>();
		handlers[cmd](JsonSerializer.SerializeToElement(body), reply);
		return reply[0];
	}

	[Fact]
	public void AStoryIsClearedOnlyWhenItsLevelAndStoryBeforeAreReachedAndRewardsOnce()
	{
		Server server = Server.Start(0, Player.RepoData(), Settings.Load(Settings.DefaultPath));
		try
		{
			PlayerState p = server.player;
			p.stories = new List<int> { 0, 1, 10000 };
			// Starting from 0 coins makes each reward visible: story 101 brings 300, and the total
			// of 800 means story 102 added 500.
			p.wallet["coin"] = 0;
			// Story 102 waits for 101, 103 for level 20, 555 is no story.
			foreach (int id in new[] { 102, 103, 555 })
				Assert.Equal(-1712, Call(server, "Qclearstory", new { storyid = id, echo = id })["res"]);
			var reply = Call(server, "Qclearstory", new { storyid = 101, echo = 101 });
			Assert.Equal(101, reply["echo"]);
			Assert.Equal(300, ((Dictionary<string, object>)reply["wallet"])["coin"]);
			Assert.Equal(0, Call(server, "Qclearstory", new { storyid = 102, echo = 102 })["res"]);
			// Read again, a story gives nothing more.
			Assert.Empty((Dictionary<string, object>)Call(server, "Qclearstory", new { storyid = 101, echo = 101 })["wallet"]);
			Assert.Equal(800, p.Wallet("coin"));
			// Only the two stories that cleared are appended, in the order they were cleared.
			Assert.Equal(new[] { 0, 1, 10000, 101, 102 }, p.stories);
		}
		finally
		{
			// In the finally block, so the server stops even when an assertion fails.
			server.Stop();
		}
	}
}
