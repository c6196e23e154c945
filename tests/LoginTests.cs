/*
 * Plays the login from the title screen through Player and checks the printed output. It covers
 * the main screen's explore and management pages, the navigator dialog, and a refused sign-in when
 * the settings carry a member number the server doesn't know. Each test starts its own Player, so
 * server state is not shared between tests.
 */
using System.Linq;
using Xunit;

/// <summary>
/// Login: from a tap on the title through the platform sign-in and the game server to the main
/// screen, and the refusal of a member the server doesn't know.
/// </summary>
public class LoginTests
{
	const string MAIN = "pnl_main_slide/grid";

	[Fact]
	public void TapOnTheTitleOpensTheMainScreenWithThePlayersState()
	{
		using (var player = new Player())
		{
			string output = player.Play("wait 20", "tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1", "show",
				"drag " + MAIN + " -200", "wait 1", "show");

			// Everything before the last main-screen show, which is the first show after login,
			// taken while the explore page is in view.
			string main = output.Substring(0, output.LastIndexOf("screen pnl_main_slide"));
			Assert.Contains("grid/pnl_main_explore/pnl_mid/dlg_secratary/lbl_message:", main);
			Assert.Contains("grp_info/lbl_nick_name: Player", main);
			Assert.Contains("grp_info/lbl_level: Lv.10", main);
			Assert.Contains("grp_asset/lbl_coin: 5000", main);

			// After the -200 drag the management page is in view, and this show must list none of
			// the explore page's widgets.
			string management = output.Substring(output.LastIndexOf("screen pnl_main_slide"));
			Assert.Contains("grid/pnl_main_management/pnl_mid/btn_card_total/lbl_card_now: 10", management);
			Assert.DoesNotContain("grid/pnl_main_explore/", management);
		}
	}

	[Fact]
	public void NavigatorListsItsEntries()
	{
		using (var player = new Player())
		{
			string output = player.Play("wait 20", "tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1",
				"tap " + MAIN + "/pnl_main_explore/pnl_mid/btn_navigation", "wait 2", "show");

			Assert.Contains("dialog dlg_navigator", output);
			Assert.Contains("itm_navigator_0/lbl_title: Newbie package", output);
		}
	}

	[Fact]
	public void UnknownMemberIsRefusedAndTheTitleCanBeTappedAgain()
	{
		var settings = GameServer.Settings.Load(GameServer.Settings.DefaultPath);
		// Set before the Player is built, because Player hands these settings to Server.Start.
		settings.member_num = 2002;
		using (var player = new Player(null, settings))
		{
			string output = player.Play("wait 20", "tap pnl_title", "wait 8", "show",
				"tap dlg_confirm/btn_ok", "wait 2", "show", "tap pnl_title", "wait 8", "show");

			// One part a show: refused, closed, refused again.
			string[] shows = output.Split("screen pnl_title").Skip(1).ToArray();
			// Skip(1) drops the text before the first show, so three shows give three parts.
			Assert.Equal(3, shows.Length);
			Assert.Contains("This user is not registered.", shows[0]);
			// After OK the dialog is closed and the title remains, ready to be tapped again.
			Assert.DoesNotContain("dlg_confirm", shows[1]);
			Assert.Contains("This user is not registered.", shows[2]);
			// The main screen is never reached.
			Assert.DoesNotContain("pnl_main_slide", output);
		}
	}
}
