/*
 * Drives the game client through scripted tap, drag, wait and show commands and checks both the
 * dumped screen text and the in-process server's player state afterwards. Each Player test puts
 * the shared login in front of its own steps with Play. Most tests split the output at each
 * "screen pnl_info" marker, so shows[i] is the text that follows the i-th such marker. The last
 * test runs without a Player: it checks RaidBoss.CheckState directly and calls LemansProtocol's
 * private Rglobalraidinfo handler through reflection, then reads what that handler left on the
 * screen manager's stack.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Raid bosses from the explore page: a friend's raid boss fought from the raid list, its hp down;
/// the global boss fought, the damage in the ranking, a piece and the season reward; the raid state
/// rules and the raid list's rows.
/// </summary>
public class RaidTests
{
	/// <summary>
	/// Gets from start-up to the main screen: waits, taps the title, then dismisses the event
	/// dialog. Every path tapped afterwards assumes the main screen is showing.
	/// </summary>
	static readonly string[] LOGIN = { "wait 20", "tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1" };
	/// <summary>
	/// Carries its own "tap " prefix and ends with a slash, so MAIN + "grp_raid" is a complete
	/// command.
	/// </summary>
	const string MAIN = "tap pnl_main_slide/grid/pnl_main_explore/pnl_mid/";
	/// <summary>
	/// Has no "tap " prefix and ends at the row name. LIST + "2/btn_join" is row 2's join button,
	/// and the assertions match the same "itm_raid_list_N/" text.
	/// </summary>
	const string LIST = "pnl_raid_main_list/pnl_mid/grp_grid/drag_pnl/grid/itm_raid_list_";
	/// <summary>
	/// Used to reach the private instance members Rglobalraidinfo and m_screen_stack.
	/// </summary>
	const System.Reflection.BindingFlags NON_PUBLIC = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

	/// <summary>
	/// Returns a new array with LOGIN in front of the given commands. It is passed to the Player's
	/// own Play, which runs the commands.
	/// </summary>
	static string[] Play(params string[] commands)
	{
		return LOGIN.Concat(commands).ToArray();
	}

	[Fact]
	public void FriendsRaidBossIsFoughtFromTheListAndLosesHp()
	{
		using (var player = new Player())
		{
			// Keeps a reference to this server-side state so the boss's hp can be read after the
			// fight.
			GameServer.PlayerState vepar = player.server.others.Find(o => o.useruid == "21600");
			// Sets the other friend's boss to 0 hp. Its row then reads 0/4000 and joining it
			// brings the "already gone" message.
			player.server.others.Find(o => o.useruid == "21601").raid_bosses[0].hp = 0;
			// Starts from 30 energy. The last assertion expects 29, so the refused join and the
			// fought join together cost one.
			player.server.player.energy = 30;
			// The four show commands give shows[0] to shows[3]: the raid list, the refusal, the
			// lost battle and the list again.
			string[] shows = player.Play(Play(MAIN + "grp_raid", "wait 3", "show",
				"tap " + LIST + "2/btn_join", "wait 1", "show", "tap dlg_confirm/btn_ok", "wait 1",
				"tap " + LIST + "1/btn_join", "wait 60", "show",
				"tap pnl_battle_result_lose/pnl_bottom/grp_button_battle_raid/btn_request_explore_stop", "wait 3", "show"))
				.Split("screen pnl_info").Skip(1).ToArray();

			// The player's boss and Vepar's are up, Furcas's beaten one comes last.
			Assert.Contains("itm_raid_list_0/lbl_boss_name: Cinder Wyrm", shows[0]);
			Assert.Contains("itm_raid_list_1/lbl_hp: 3000/3000", shows[0]);
			Assert.Contains("itm_raid_list_1/lbl_finder: Vepar", shows[0]);
			Assert.Contains("itm_raid_list_2/lbl_hp: 0/4000", shows[0]);
			Assert.Contains("lbl_msg: This raid boss is already gone.", shows[1]);
			Assert.Contains("screen pnl_battle_result_lose", shows[2]);
			Assert.Contains("grp_battle_raid/lbl_exp: 25", shows[2]);
			// The fight is lost, yet damage lands, so the hp lies strictly between 0 and full.
			// Because the exact value varies, the test reads it here and reuses it in the expected
			// label text.
			int hp = vepar.raid_bosses[0].hp;
			Assert.InRange(hp, 1, 2999);
			Assert.Contains("itm_raid_list_1/lbl_hp: " + hp + "/3000", shows[3]);
			Assert.Contains("itm_raid_list_1/lbl_join_cnt: 3", shows[3]);
			Assert.Equal(29, player.server.player.energy);
		}
	}

	[Fact]
	public void RaidBossMetInADungeonIsFoughtAndStaysOnTheRaidList()
	{
		using (var player = new Player())
		{
			player.server.player.energy = 40;
			// LIST_21 actually names row 0 of the dungeon list.
			const string LIST_21 = "tap pnl_explore/pnl_mid/grp_dungeon_list/drag_pnl/grid/itm_dungeon_0";
			// Left as one string, not split, so each assertion searches the whole run.
			string output = player.Play(Play("tap pnl_main_slide/grid/pnl_main_explore/pnl_bottom/grp_button/btn_explore", "wait 3",
				"tap pnl_explore/pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_2", "wait 2", LIST_21, "wait 1",
				"tap dlg_dungeon_num_result/btn_ok", "wait 5", "tap dlg_dungeon_mission", "wait 1", "tap pnl_dungeon/pnl_mid/pnl_card_btn/btn_card_0",
				"wait 5", "show", "tap dlg_select_raid_1/btn_ok", "wait 60", "show",
				"tap pnl_battle_result_lose/pnl_bottom/grp_button_battle_raid/btn_request_explore_stop", "wait 3",
				"tap pnl_explore/pnl_bottom/grp_button/btn_back", "wait 3", MAIN + "grp_raid", "wait 3", "show"));

			// The boss met in the dungeon is expected as the last entry the server appended to the
			// player's list.
			GameServer.PlayerState.RaidBoss found = player.server.player.raid_bosses.Last();
			Assert.Contains("dialog dlg_select_raid_1(Clone)\n  dlg_card_front", output);
			Assert.Contains("lbl_msg: You found the source of the darkness! Fight it?", output);
			Assert.Contains("grp_battle_raid/lbl_exp: 20", output);
			// The three fields are compared as one array, so a failure prints all of them
			// together.
			Assert.Equal(new[] { 1303, 4, 3200 }, new[] { found.card_id, found.level, found.hp_max });
			Assert.InRange(found.hp, 1, 3199);
			Assert.Contains("itm_raid_list_1/lbl_hp: " + found.hp + "/3200", output);
			Assert.Contains("itm_raid_list_1/lbl_join_cnt: 1", output);
		}
	}

	[Fact]
	public void GlobalBossTakesTheDamageWhichRanksThePlayerAndAPieceCompletesTheSeasonReward()
	{
		using (var player = new Player())
		{
			// The shown screens should read 1000 coins before the fight and 950 after it.
			player.server.player.wallet["coin"] = 1000;
			// Nine of the ten piece counts are already nonzero and only the first is 0. After the
			// fight the test expects a "season reward" gift.
			player.server.player.grb.pieces = new[] { 0, 2, 2, 2, 2, 2, 2, 2, 2, 2 };
			const string RAID = "pnl_raid_boss/pnl_bottom/grp_button/";
			string[] shows = player.Play(Play(MAIN + "grp_boss", "wait 3", "tap " + RAID + "btn_accept", "wait 1", "show",
				"tap dlg_raid_boss_join_yuki/btn_ok", "wait 90", "show", "tap dlg_raid_boss_reward", "wait 1",
				"tap pnl_battle_result_lose/pnl_bottom/grp_button_battle_raid/btn_request_explore_stop", "wait 3", "show",
				"tap " + RAID + "btn_reward", "wait 2", "show"))
				.Split("screen pnl_info").Skip(1).ToArray();

			// The fight's damage is the season total minus the 6000 the season starts at. The
			// ranking row shows the season total, which is 6000 + damage.
			long damage = player.server.player.grb.season_dmg - 6000;
			Assert.True(damage > 0);
			Assert.Contains("lbl_price: 100\n  lbl_coin: 1000", shows[0]);
			Assert.Contains("grp_battle_raid_boss/lbl_damage_num: " + damage, shows[1]);
			Assert.Contains("dialog dlg_raid_boss_reward", shows[1]);
			Assert.Contains("grp_reward/lbl_cash: 50", shows[1]);
			Assert.Contains("itm_raid_boss_rank_info_2/grp_rank_info/lbl_damage: " + (6000 + damage), shows[2]);
			Assert.Contains("grp_asset/lbl_coin: 950", shows[2]);
			Assert.Contains("itm_raid_boss_result_try_1/grp_card/lbl_card_name: Temple Maiden", shows[3]);
			Assert.Contains(player.server.player.gifts, g => g.title == "season reward");
			Assert.Equal(1, player.server.player.grb.try_count);
		}
	}

	[Fact]
	public void OnlyAGlobalBossWithNoHpLeftIsBeatenAndTheRaidInfoReplyFillsTheScreensContext()
	{
		// CheckState returns SUCCESS only for exactly 0; both 1 and -5 give FAIL.
		var boss = new RaidBoss();
		Assert.Equal(ScBRaidMain.RAID_STATE.SUCCESS, boss.CheckState(0));
		Assert.Equal(ScBRaidMain.RAID_STATE.FAIL, boss.CheckState(1));
		Assert.Equal(ScBRaidMain.RAID_STATE.FAIL, boss.CheckState(-5));

		// A hand-built reply shaped like the server's. Positions 1 to 3 of "grb" come back as the
		// boss's id, current hp and maximum hp (1310, 0, 8000). The eight "my_rank" values map in
		// order onto the eight RaidInfo getters.
		var reply = new Dictionary<string, object> {
			{ "res", 0 }, { "grb", new List<object> { 1, 1310, 0L, 8000L, 1734000000, 0 } },
			{ "my_rank", new List<object> { 6199L, 3, 199, 7, 11, 60, 1734000600, 1 } },
			{ "ranker_list", new List<object> { new List<object> { 21300, "Zagan", 30, 806, "a", 88000 } } },
			{ "piece", new List<object> { 0, 1, 2, 1, 0, 2, 1, 1, 1, 2 } }, { "next", 0 }, { "friend_rank", new List<object>() },
		};
		// The reply is read into My and the screen's context before the push, which needs the engine's
		// screen swap; the context is taken off the stack again.
		Assert.NotNull(Record.Exception(() => typeof(LemansProtocol).GetMethod("Rglobalraidinfo", NON_PUBLIC).Invoke(App.lp, new object[] { reply })));
		// Reads the manager's private stack so that the context pushed before the failing screen
		// swap can be inspected. The context is then removed so later tests do not see it.
		var stack = (System.Collections.IList)typeof(ScreenManager).GetField("m_screen_stack", NON_PUBLIC).GetValue(App.sm);
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		stack.RemoveAt(stack.Count - 1);

		// A boss with no hp left, and no raid running any more: beaten.
		Assert.Equal(ScBRaidMain.RAID_STATE.SUCCESS, ctx["RAIDSTATE"]);
		var info = (RaidBoss)ctx["BossInfo"];
		Assert.Equal(new long[] { 1310, 0, 8000 }, new[] { info.raid_boss_org_id, info.raid_boss_hp_cur, info.raid_boss_hp_max });
		// With the boss's current hp at 0, My reports no boss raid running.
		Assert.Equal(Def.BOSS_RAID_STATE.NONE, App.my.GetBossRaidState());
		RaidInfo mine = App.my.raid_info;
		Assert.Equal(new long[] { 6199, 3, 199, 7, 11, 60, 1734000600, 1 }, new long[] { mine.Get_season_dmg(), mine.Get_dmg_rank(),
			mine.Get_dmg_daily(), mine.Get_last_hit(), mine.Get_season_hit(), mine.Get_season_rank(), mine.Get_combo_time(), mine.Get_try_count() });
		Assert.Equal("Zagan", ((List<ScBRaidMain.RaidRankerInfo>)ctx["ranker_info"])[0]._name);
	}
}
