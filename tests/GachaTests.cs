/*
 * Drives the game through Player with scripted tap, wait, drag and show commands, then checks the
 * printed screens together with the server's player state. Commands flattens the multi-command
 * constants into single commands, and Last cuts the output at the latest printing of a screen so
 * each assertion sees only that show. The second test changes the server's price partway through
 * by passing a between callback to Play, so the client still holds the old price when it summons.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>
/// The gacha: summons from pnl_gacha through the result screens, one more, the jackpot time, the
/// mileage, a summon refused for too little cash, and a price changed on the server.
/// </summary>
public class GachaTests
{
	/// <summary>
	/// Each constant packs several commands joined by '\n', and Commands splits them before they
	/// reach Play.
	/// </summary>
	const string LOGIN = "wait 20\ntap pnl_title\nwait 8\ntap dlg_gm_event\nwait 1";
	const string GACHA = "tap pnl_main_slide/grid/pnl_main_explore/pnl_bottom/grp_button/btn_gacha";
	const string LIST = "pnl_gacha/pnl_mid/pnl_scroll_list/";

	static string[] Commands(params string[] lines)
	{
		// LOGIN, for example, is five commands joined by '\n' and becomes five array entries,
		// while a line with no '\n' passes through unchanged.
		return lines.SelectMany(l => l.Split('\n')).ToArray();
	}

	/// <summary>The part of the output from the last "show" that printed `screen` on.</summary>
	static string Last(string output, string screen)
	{
		// LastIndexOf keeps only the newest printing of a screen that was shown several times. The
		// assert stops the test with a readable message before Substring would throw on -1.
		int at = output.LastIndexOf(screen);
		Assert.True(at >= 0, screen + " not shown");
		return output.Substring(at);
	}

	[Fact]
	public void SummonsAddTheCardsTakeTheCostAndFillTheMileage()
	{
		using (var player = new Player())
		{
			// Read before playing so that the counts shown on screen and kept on the server can be
			// compared with the starting number.
			int cards = player.server.player.cards.Count;
			// One string of eight tap-and-wait pairs, which Commands later splits into sixteen
			// commands.
			string taps = string.Concat(Enumerable.Repeat("tap pnl_card_get_result\nwait 0.5\n", 8));
			string output = player.Play(Commands(LOGIN, GACHA, "wait 2", "show",
				"tap " + LIST + "btn_normal_gachax1", "wait 3", "tap pnl_card_get_result", "wait 2", "show",
				"tap pnl_result_gacha/pnl_bottom/grp_button/btn_onemore", "wait 1", "show", "tap dlg_select/btn_ok", "wait 3",
				"tap pnl_card_get_result", "wait 2", "tap pnl_result_gacha/pnl_bottom/grp_button/btn_back", "wait 2",
				"tap " + LIST + "btn_premium_gachax10", "wait 3", taps + "wait 2", "show",
				"tap pnl_gacha_all/pnl_bottom/grp_button/btn_one_more", "wait 1", "tap dlg_select/btn_ok", "wait 1", "show",
				"tap dlg_select/btn_cancel", "wait 1", "tap pnl_gacha_all/pnl_bottom/grp_button/btn_back", "wait 2",
				"tap pnl_gacha/pnl_mid/grp_pgb/btn_help_1", "wait 1", "show", "tap dlg_mileage_yuki/grp_yuki/btn_close", "wait 1",
				"tap pnl_gacha/pnl_bottom/grp_button/btn_back", "wait 3", "drag pnl_main_slide/grid -200", "wait 1", "show"));

			// Cutting at the first pnl_result_gacha and then taking the last pnl_gacha show gives
			// the gacha screen from before any summon, which still has the starting card count.
			string gacha = Last(output.Substring(0, output.IndexOf("screen pnl_result_gacha")), "screen pnl_gacha");
			Assert.Matches(@"lbl_jackpot_timer: \d\d : \d\d : \d\d", gacha);
			Assert.Contains("btn_card_total/lbl_card_now: " + cards, gacha);
			Assert.Contains("dlg_card_front(Clone)/lbl_name: ", Last(output, "screen pnl_result_gacha"));
			// Searched in the whole output, since this dialog appears only in the show after
			// btn_onemore.
			Assert.Contains("lbl_msg: Friend summon once more?", output);

			string all = Last(output, "screen pnl_gacha_all");
			Assert.Contains("grid/itm_gacha_all_7/lbl_name: ", all);
			// Items run from 0 to 7 and no further.
			Assert.DoesNotContain("itm_gacha_all_8", all);
			Assert.DoesNotContain("itm_gacha_all_0/grp_kor", all);
			// The cash dialog is still open in this last summary show, because it is cancelled
			// only after the show.
			Assert.Contains("lbl_msg: Not enough cash. Go to the cash shop?", all);

			string mileage = Last(output, "dialog dlg_mileage_yuki");
			Assert.Contains("itm_mileage_reward_2/lbl_item_name: Astaroth", mileage);
			Assert.Contains("itm_mileage_reward_0/lbl_goal: Goal: 10%", mileage);

			// Two friend summons of 200 points and one premium group of 2700 cash; ten cards more.
			string main = Last(output, "screen pnl_main_slide");
			Assert.Contains("grp_asset/lbl_cash: 300", main);
			Assert.Contains("grp_asset/lbl_fp_now: 200", main);
			Assert.Contains("btn_card_total/lbl_card_now: " + (cards + 10), main);
			// The mileage is read from the server's wallet, not from the screen.
			Assert.Equal(80, player.server.player.Wallet("mileage"));
			// The summons' ranks hold CARD_BIRTH's boss-class rows (class "B"); no boss is drawn.
			Assert.DoesNotContain(player.server.player.cards, c => new[] { 1103, 1301, 1302, 1303 }.Contains(c.card_id));
			// The mileage reward arrives on the server as a gift carrying its coins, not as coins
			// added directly to the wallet.
			Assert.Contains(player.server.player.gifts, g => g.title == "mileage 50" && g.reward["coin"].Equals(1000));
		}
	}

	[Fact]
	public void ChangedPriceIsRefusedAndAskedAgain()
	{
		// The test keeps this reference so it can change the price while the game runs.
		var settings = GameServer.Settings.Load(GameServer.Settings.DefaultPath);
		using (var player = new Player(null, settings))
		{
			int cards = player.server.player.cards.Count;
			// The callback runs only after the client has opened the gacha, so the screen was
			// built with the old fp price and the first summon asks for a price the server no
			// longer accepts.
			string output = player.Play(Commands(LOGIN, GACHA, "wait 2"), () => settings.gachacost["fp"] = 250,
				Commands("tap " + LIST + "btn_normal_gachax1", "wait 2", "show", "tap dlg_confirm/btn_ok", "wait 1",
					"tap " + LIST + "btn_normal_gachax1", "wait 3", "tap pnl_card_get_result", "wait 2", "show"));

			Assert.Contains("lbl_msg: Communication failed. Try again?", output);
			Assert.Contains("dlg_card_front(Clone)/lbl_name: ", Last(output, "screen pnl_result_gacha"));
			// One charge at the new price of 250 and one more card: the refused attempt neither
			// took fp nor added a card.
			Assert.Equal(600 - 250, player.server.player.Wallet("fp"));
			Assert.Equal(cards + 1, player.server.player.cards.Count);
		}
	}
}
