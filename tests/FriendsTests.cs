using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using GameServer;
using Xunit;

/// <summary>
/// Friends from the community page (search, request, profile, removal) and a trade from the offer
/// to the accept; the trade tuple's reading and the trade commands' result codes.
/// </summary>
public class FriendsTests
{
	const string LOGIN = "wait 20\ntap pnl_title\nwait 8\ntap dlg_gm_event\nwait 1\ndrag pnl_main_slide/grid 200\nwait 1\n"
		+ "tap pnl_main_slide/grid/pnl_main_community/pnl_bottom/grp_button/btn_firend\nwait 2";
	const string F = "pnl_friend_search";
	const string ROW = F + "/pnl_mid/grp_grid/drag_pnl/grid/itm_friend_list_";
	const string PROFILE = "pnl_user_info/pnl_bottom/grp_button/";
	const string TRADE = "pnl_trade_user/pnl_bottom/grp_button/";

	static string Search(string nickname)
	{
		return "type " + F + "/pnl_mid/grp_search/ipt_nickname " + nickname + "\ntap " + F + "/pnl_mid/grp_search/btn_search_go\nwait 2";
	}

	[Fact]
	public void FriendsAreFoundAskedShownAndRemoved()
	{
		using (var player = new Player())
		{
			string[] shows = player.Play(LOGIN, "show", "tap " + F + "/pnl_mid/grp_tab/btn_search", "wait 1", Search("ro"), "show",
				"tap " + ROW + "2", "wait 2", "tap " + PROFILE + "btn_friend", "wait 3", "show", "tap dlg_confirm/btn_ok", "wait 1",
				"tap " + PROFILE + "btn_back", "wait 2", Search("vep"), "tap " + F + "/pnl_bottom/grp_button_search/btn_request", "wait 2", "show",
				"tap dlg_confirm/btn_ok", "tap " + F + "/pnl_mid/grp_tab/btn_friend_list", "wait 2", "tap " + ROW + "2", "wait 2", "show",
				"tap " + PROFILE + "btn_remove_friend", "wait 1", "tap dlg_select/btn_ok", "wait 2", "tap " + PROFILE + "btn_back", "wait 2", "show")
				.Split("screen pnl_info").Skip(1).ToArray();

			Assert.Contains("btn_friend_total/lbl_friend_now: 3", shows[0]);
			Assert.Contains("itm_friend_list_2/lbl_name: Gremory", shows[0]);
			Assert.Contains("itm_friend_list_1/lbl_name: Astaroth", shows[1]);
			Assert.Contains("itm_friend_list_2/lbl_name: Procel", shows[1]);
			Assert.Contains("lbl_msg: Friend request sent.", shows[2]);
			Assert.Contains("lbl_msg: You are already friends.", shows[3]);
			Assert.Contains("lbl_nick_name: Gremory", shows[4]);
			Assert.Contains("pnl_msg/lbl_msg: Hello!", shows[4]);
			Assert.Contains("btn_friend_total/lbl_friend_now: 2", shows[5]);
			Assert.DoesNotContain("Gremory", shows[5]);

			Server server = player.server;
			Assert.Contains(server.others.Single(o => o.useruid == "21603").invites, m => m.sender == "10001");
			Assert.DoesNotContain("21602", server.player.friends);
			Assert.DoesNotContain("10001", server.others.Single(o => o.useruid == "21602").friends);
		}
	}

	[Fact]
	public void ACardOfferedToAFriendIsAnsweredWithCoinsAndAcceptedForCash()
	{
		using (var player = new Player())
		{
			PlayerState p = player.server.player;
			p.wallet["coin"] = 1000;
			p.wallet["cash"] = 50;
			int cards = p.cards.Count;
			string mail = "pnl_mail_list/pnl_mid/";
			string[] shows = player.Play(LOGIN, "tap " + ROW + "0", "wait 2", "tap " + PROFILE + "btn_trade_card", "wait 2",
				"tap pnl_trade_user/pnl_mid/grp_my_card/btn_basic_card_select", "wait 2",
				"tap pnl_own_card_list/pnl_mid/pnl_list/drag_pnl/grid/itm_own_card_list_1", "wait 3", "tap " + TRADE + "btn_decision", "wait 2", "show",
				"tap dlg_confirm/btn_ok", "wait 2", "tap " + PROFILE + "btn_back", "wait 2", "tap " + F + "/pnl_bottom/btn_back", "wait 3",
				"tap pnl_main_slide/grid/pnl_main_explore/pnl_mid/btn_phone", "wait 2", "tap " + mail + "btn_trade_box", "wait 2",
				"tap " + mail + "grp_grid/drag_pnl/grid/itm_trade_list_1", "wait 2", "show",
				"tap " + TRADE + "btn_accept", "tap " + TRADE + "btn_decision", "wait 1", "tap dlg_select/btn_ok", "wait 2", "show")
				.Split("screen pnl_info").Skip(1).ToArray();

			Assert.Contains("lbl_msg: Your trade offer was sent.", shows[0]);
			Assert.Contains("grp_user_coin/grp_coin/lbl_coin: 800", shows[1]);
			Assert.Contains("grp_msg/lbl_msg: 800 coins for it?", shows[1]);
			Assert.Contains("lbl_msg: The trade is complete.", shows[2]);
			Assert.Contains("grp_asset/lbl_coin: 1800", shows[2]);
			Assert.Contains("grp_asset/lbl_cash: 40", shows[2]);

			PlayerState vepar = player.server.others.Single(o => o.useruid == "21600");
			Assert.Equal(cards - 1, p.cards.Count);
			Assert.Equal(3, vepar.cards.Count);
			Assert.Null(p.FindCard(vepar.cards.Last().carduid));
			Assert.Equal(2200, vepar.Wallet("coin"));
			Assert.Empty(vepar.trades);
			Assert.Equal(p.trades.Count, p.Wallet("tradebox"));
		}
	}

	[Fact]
	public void ATradeTupleLocksOnlyTheCardThePlayerOffers()
	{
		MethodInfo check = typeof(LemansProtocol).GetMethod("CheckTradeCard", BindingFlags.NonPublic | BindingFlags.Instance);
		App.my.Set_useruid("10001");
		App.my.cardlist = new List<Card> { new Card { carduid = 5 }, new Card { carduid = 6 } };
		List<object> Side(string uid, string type, int carduid) => new List<object> { uid, "", 1, 0, type, carduid, new List<object> { carduid }, "" };
		List<object> Tuple(List<object> one, List<object> two) => new object[] { 1 }.Concat(one).Concat(two).Concat(new object[] { 0, "" }).ToList();

		check.Invoke(App.lp, new object[] { new Dictionary<string, object> { { "trade", Tuple(Side("21600", "card", 5), Side("10001", "coin", 300)) } } });
		Assert.All(App.my.cardlist, c => Assert.NotEqual(Def.CARD_STATE.IN_TARDE, c.status));

		check.Invoke(App.lp, new object[] { new Dictionary<string, object> { { "trade", Tuple(Side("21600", "coin", 800), Side("10001", "card", 6)) } } });
		Assert.Equal(Def.CARD_STATE.NORMAL, App.my.cardlist[0].status);
		Assert.Equal(Def.CARD_STATE.IN_TARDE, App.my.cardlist[1].status);
	}

	static Dictionary<string, object> Call(Server server, string cmd, object body)
	{
		var handlers = (Dictionary<string, Server.Handler>)typeof(Server).GetField("handlers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
		var reply = new List<Dictionary<string, object>>();
		handlers[cmd](JsonSerializer.SerializeToElement(body), reply);
		return reply[0];
	}

	static object Item(string type, int qty)
	{
		return new Dictionary<string, int> { { type, qty } };
	}

	[Fact]
	public void TradeCommandsAnswerWithTheCodesTheClientBranchesOn()
	{
		Server server = Server.Start(0, Player.RepoData(), Settings.Load(Settings.DefaultPath));
		try
		{
			PlayerState p = server.player, vepar = server.others.Single(o => o.useruid == "21600");
			p.wallet["coin"] = 1000;
			// Lilith's coins wait for the player's card: accepting first has nothing to give; after
			// the reply it is Lilith's turn.
			Assert.Equal(-2682, Call(server, "QtradeAccept", new { tradeid = 1 })["res"]);
			Assert.Equal(0, Call(server, "QtradeReply", new { tradeid = 1, tradeitem = Item("card", 7001) })["res"]);
			Assert.Equal(2, p.FindCard(7001).status);
			Assert.Equal(-2612, Call(server, "QtradeReply", new { tradeid = 1, tradeitem = Item("card", 7002) })["res"]);

			var apply = new { ruseruid = "21600", tradeitem = Item("card", 7002) };
			var answered = (List<object>)Call(server, "QtradeApply", apply)["trade"];
			Assert.Equal(new object[] { "21600", "Vepar", 15 }, answered.Skip(9).Take(3));
			Assert.Equal(new object[] { "coin", 800 }, answered.Skip(13).Take(2));
			Assert.Equal("10001", answered[18]);
			int id = (int)answered[0];
			p.wallet["cash"] = 5;
			Assert.Equal(-2642, Call(server, "QtradeAccept", new { tradeid = id })["res"]);
			p.wallet["cash"] = 50;
			vepar.wallet["coin"] = 100;
			Assert.Equal(-2641, Call(server, "QtradeAccept", new { tradeid = id })["res"]);
			vepar.wallet["coin"] = 900;
			Dictionary<string, object> accepted = Call(server, "QtradeAccept", new { tradeid = id });
			Assert.Equal("", accepted["tokenuseruid"]);
			Assert.Equal(new Dictionary<string, object> { { "coin", 1800 }, { "cash", 40 } }, accepted["wallet"]);
			Assert.Equal(0, vepar.FindCard(7002).status);

			Assert.Equal(0, Call(server, "QtradeCancel", new { tradeid = 1 })["res"]);
			Assert.Equal(0, p.FindCard(7001).status);
			Assert.Equal(-2601, Call(server, "QtradeCancel", new { tradeid = 1 })["res"]);

			vepar.trades.AddRange(Enumerable.Range(0, 5).Select(i => new PlayerState.Trade()));
			Assert.Equal(-2632, Call(server, "QtradeApply", new { ruseruid = "21600", tradeitem = Item("coin", 10) })["res"]);
			p.trades.AddRange(Enumerable.Range(0, 5).Select(i => new PlayerState.Trade()));
			Assert.Equal(-2631, Call(server, "QtradeApply", new { ruseruid = "21601", tradeitem = Item("coin", 10) })["res"]);
			Assert.Equal(-10033, Call(server, "Qremovefriend", new { useruid = "21603" })["res"]);
			Assert.Empty((System.Collections.IList)Call(server, "Qwho", new { nickname = " " })["users"]);
		}
		finally
		{
			server.Stop();
		}
	}
}
