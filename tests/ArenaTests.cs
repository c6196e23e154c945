using System.IO;
using Xunit;

/// <summary>
/// The arena from the community page: the player's standing, a duel to its result, the ranking with
/// a ranker's profile, the rewards, and the lock below level 10.
/// </summary>
public class ArenaTests
{
	const string MAIN = "pnl_main_slide/grid";
	const string BUTTONS = "pnl_arena_main/pnl_bottom/grp_button/";
	static readonly string[] OPEN_ARENA = { "wait 20", "tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1",
		"drag " + MAIN + " 200", "wait 1", "tap " + MAIN + "/pnl_main_community/pnl_bottom/grp_button/btn_user_pvp", "wait 1" };

	/// <summary>
	/// Each run starts from a fresh login and the walk to the arena, so the given commands act on
	/// the arena main screen.
	/// </summary>
	static string[] Then(params string[] commands)
	{
		string[] all = new string[OPEN_ARENA.Length + commands.Length];
		OPEN_ARENA.CopyTo(all, 0);
		commands.CopyTo(all, OPEN_ARENA.Length);
		return all;
	}

	/// <summary>
	/// The last occurrence is taken, so the text comes from the latest "show" of that screen. If
	/// part never occurs, LastIndexOf gives -1 and Substring throws.
	/// </summary>
	static string From(string output, string part)
	{
		return output.Substring(output.LastIndexOf(part));
	}

	[Fact]
	public void FifteenMinuteDuelGivesItsResultOnceItsTimeHasPassed()
	{
		using (var player = new Player())
		{
			// 901 seconds is the fifteen-minute duel's 900 plus one, so its time has surely
			// passed.
			string output = player.Play(Then("show", "tap " + BUTTONS + "btn_duel_start", "wait 1", "show",
				"tap dlg_arena_select/btn_fifteen_min", "wait 2", "wait 901", "show"));

			// myinfo's class, rating, rank, wins and losses, season, as the arena shows them.
			string arena = output.Substring(output.IndexOf("screen pnl_arena_main"));
			Assert.Contains("grp_top/lbl_arena_level: Class 1", arena);
			Assert.Contains("grp_top/lbl_my_rating: 1000", arena);
			Assert.Contains("grp_top/lbl_my_rank: 4 place", arena);
			Assert.Contains("grp_top/lbl_my_amount: 0", arena);
			Assert.Contains("grp_top/lbl_arena_season: 5", arena);
			Assert.Contains("btn_fifteen_min/lbl_cost: 1000", arena);
			// The duel is paid; the game's clock takes the server's moved time at its next login.
			string queue = From(output, "screen pnl_arena_main");
			Assert.Contains("grp_arena_queue/lbl_help_text: 1", queue);
			Assert.Contains("grp_asset/lbl_coin: 4000", From(output, "screen pnl_info"));

			// The same player runs again with a new login. The duel's result is shown once the
			// client's clock takes up the moved server time.
			output = player.Play(Then("wait 2", "show", "tap dlg_rank_result/btn_ok", "wait 1",
				"tap " + BUTTONS + "btn_duel_start", "wait 1", "tap dlg_arena_select/btn_sixty_min", "wait 1", "show"));

			string result = output.Substring(output.IndexOf("dialog dlg_rank_result"));
			Assert.Contains("grp_result_1/lbl_result: WIN\n  grp_result_1/lbl_user_name: Jun", result);
			Assert.Contains("grp_result_2/lbl_result: LOSE\n  grp_result_2/lbl_user_name: Mora", result);
			Assert.Contains("grp_result_3/lbl_user_name: Ivy", result);
			Assert.Contains("grp_reward/lbl_winpoint: +40", result);
			Assert.Contains("grp_reward/lbl_fp: +20", result);
			arena = From(output, "screen pnl_arena_main");
			// 1000 before the duel plus the +40 winpoint.
			Assert.Contains("grp_top/lbl_my_rating: 1040", arena);
			Assert.Contains("grp_top/lbl_my_rank: 3 place", arena);
			Assert.Contains("grp_top/lbl_my_amount: 3", arena);
			Assert.Contains("grp_top/lbl_my_win: 2", arena);
			string info = From(output, "screen pnl_info");
			Assert.Contains("grp_asset/lbl_fp_now: 620", info);
			// Too few coins left for the 60-minute duel: the arena says so and sends nothing.
			Assert.Contains("dialog dlg_confirm(Clone)\n  lbl_msg: Not enough coins.", output);
			Assert.Contains("grp_asset/lbl_coin: 4000", info);
		}
	}

	[Fact]
	public void RankingOpensARankersProfileAndTheRewardsListTheTables()
	{
		using (var player = new Player())
		{
			string output = player.Play(Then("tap " + BUTTONS + "btn_rank", "wait 2", "show",
				"tap pnl_rank_info/pnl_mid/pnl_rank_list/grp_grid/drag_pnl/grid/itm_rank_info_1", "wait 2", "show",
				"tap pnl_user_info/pnl_bottom/grp_button/btn_back", "wait 1", "tap pnl_rank_info/pnl_bottom/grp_button/btn_back", "wait 1",
				"tap " + BUTTONS + "btn_reward", "wait 2", "show", "tap pnl_rank_reward/pnl_mid/btn_rank_reward", "wait 1", "show"));

			string ranking = output.Substring(output.IndexOf("screen pnl_rank_info"));
			Assert.Contains("itm_rank_info_0/grp_rank_info/lbl_name: Sol", ranking);
			Assert.Contains("itm_rank_info_1/grp_rank_info/lbl_rating: 1240", ranking);
			Assert.Contains("itm_rank_info_2/grp_rank_info/lbl_name: Mora", ranking);
			string profile = output.Substring(output.IndexOf("screen pnl_user_info"));
			Assert.Contains("grp_detail_info_top/lbl_nick_name: Kite", profile);
			Assert.Contains("pnl_msg/lbl_msg: Duels at dawn.", profile);
			Assert.Contains("grp_arena_info/lbl_class_info: Class 3", profile);
			Assert.Contains("grp_arena_info/lbl_battle_point_info: 2", profile);
			string rewards = output.Substring(output.IndexOf("screen pnl_rank_reward"));
			Assert.Contains("itm_arena_class_reward_1/grp_item/lbl_item_name: Energy potion", rewards);
			Assert.Contains("itm_arena_rank_reward_1/lbl_range: 2~10", From(output, "screen pnl_rank_reward"));
		}
	}

	[Fact]
	public void ArenaIsLockedBelowLevelTen()
	{
		// The data is copied to a fresh temporary folder, so lowering the level never touches the
		// repository's files. The finally below removes the copy even when an assertion fails.
		string data = Path.Combine(Path.GetTempPath(), "arena-data-" + System.Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(Player.RepoData(), "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(data, Path.GetRelativePath(Player.RepoData(), file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		string json = Path.Combine(data, "server", "player.json");
		// This needs the exact text "level": 10, in player.json. If the format changes, nothing is
		// replaced and the player stays at level 10.
		File.WriteAllText(json, File.ReadAllText(json).Replace("\"level\": 10,", "\"level\": 9,"));
		try
		{
			using (var player = new Player(data))
			{
				string output = player.Play(Then("show"));

				Assert.Contains("dialog dlg_help_yuki(Clone)\n  lbl_title: Arena locked", output);
				Assert.DoesNotContain("pnl_arena_main", output);
			}
		}
		finally { Directory.Delete(data, true); }
	}
}
