using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop from the management page: items bought with cash, today's energy potion once a day,
/// the coin lottery, and too little cash leading to the cash shop.
/// </summary>
public class ShopTests
{
	public const string LOGIN = "wait 20|tap pnl_title|wait 8|tap dlg_gm_event|wait 1";
	const string LIST = "pnl_mid/pnl_shop_list/drag_pnl/grid/";

	/// <summary>Buys shop row n: the row, then the confirm dialog's OK.</summary>
	public static string Buy(int n)
	{
		return "tap pnl_shop/" + LIST + "itm_shop_" + n + "|wait 1|tap dlg_select/btn_ok|wait 2";
	}

	static string[] Commands(params string[] parts)
	{
		return string.Join("|", parts).Split('|');
	}

	[Fact]
	public void ShopSellsItemsForCashAndTheCoinLotteryGivesAPrize()
	{
		using (var player = new Player())
		{
			player.server.player.wallet["cash"] = 100;
			string[] shows = player.Play(Commands(LOGIN, "drag pnl_main_slide/grid -200|wait 1",
				"tap pnl_main_slide/grid/pnl_main_management/pnl_bottom/grp_button/btn_devil_contest|wait 3|show",
				Buy(2), "show|tap dlg_confirm/btn_ok|wait 1", Buy(1), "show|tap dlg_confirm/btn_ok|wait 1",
				Buy(0), "tap dlg_confirm/btn_ok|wait 1", Buy(0), "show|tap dlg_confirm/btn_ok|wait 1",
				"tap pnl_shop/pnl_mid/btn_silver|wait 1|tap pnl_shop/pnl_mid/pnl_silver_shop/btn_itm|wait 3|show",
				"tap dlg_silver_shop_result/btn_ok|wait 1|tap pnl_shop/pnl_mid/btn_gold|wait 1", Buy(3), "show|tap dlg_select/btn_ok|wait 3|show"))
				.Split("screen pnl_info").Skip(1).ToArray();

			Assert.Contains(LIST + "itm_shop_2/lbl_name: Health potion x5", shows[0]);
			Assert.Contains(LIST + "itm_shop_3/lbl_cash: 300", shows[0]);
			Assert.Contains("lbl_msg: You bought Health potion x5.", shows[1]);
			Assert.Contains("grp_asset/lbl_cash: 70", shows[1]);
			Assert.Contains(LIST + "itm_shop_2/lbl_count: X6", shows[1]);
			Assert.Contains("lbl_msg: You bought Energy potion x1.", shows[2]);
			Assert.Contains("grp_asset/lbl_cash: 60", shows[2]);
			// Today's energy potion: free once, then refused.
			Assert.Contains("lbl_msg: You already got today's energy potion.", shows[3]);
			Assert.Contains(LIST + "itm_shop_1/lbl_count: X3", shows[3]);
			Assert.Contains("grp_asset/lbl_coin: 4000", shows[4]);
			Assert.Contains("dialog dlg_silver_shop_result", shows[4]);
			Assert.Contains("lbl_item_cnt: X", shows[4]);
			// Too little cash: the charge question, then the cash shop over the shop; nothing spent.
			Assert.Contains("lbl_msg: Not enough cash. Go to the cash shop?", shows[5]);
			Assert.Contains("screen pnl_cash_shop", shows[6]);
			Assert.Contains("grid/itm_cash_shop_2/lbl_cash: 700", shows[6]);
			Assert.Contains("grp_asset/lbl_cash: 60", shows[6]);
		}
	}
}

/// <summary>
/// The game run in this process, so that the test's own call can set the store stand-in paid; it
/// runs alone. First the shop's checks on a player whose health potions are near the stack cap and
/// whose summon tickets are full, then the cash shop.
/// </summary>
[CollectionDefinition("in-process game", DisableParallelization = true)]
public class InProcessGame
{
}

[Collection("in-process game")]
public class CashShopTests
{
	[Fact]
	public void ShopChecksTheStackCapAndTheCashShopAddsOnlyPaidCash()
	{
		var server = GameServer.Server.Start(0, Player.RepoData(), GameServer.Settings.Load(GameServer.Settings.DefaultPath));
		string data_path = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		try
		{
			server.player.wallet["cash"] = 100;
			server.player.items["hpo"] = 95;
			server.player.items["gti"] = 30;
			Application.persistentDataPath = data_path;
			App.conf.dispatch_url = server.url;
			Host.BuildStartScene(false);
			Engine.Step();
			Func<string, string> play = commands => string.Concat(commands.Split('|').Select(Host.Command));

			string checks = play(ShopTests.LOGIN + "|drag pnl_main_slide/grid -200|wait 1"
				+ "|tap pnl_main_slide/grid/pnl_main_management/pnl_bottom/grp_button/btn_devil_contest|wait 3|"
				+ ShopTests.Buy(2) + "|show|tap dlg_confirm/btn_ok|wait 1"
				+ "|tap pnl_shop/pnl_mid/btn_silver|wait 1|tap pnl_shop/pnl_mid/pnl_silver_shop/btn_itm|wait 2|show|tap dlg_confirm/btn_ok|wait 1");
			Assert.Contains("lbl_msg: You can hold up to 99 of an item.", checks);
			Assert.Contains("lbl_msg: You cannot hold any more items.", checks);
			Assert.Equal(95, server.player.Item("hpo"));
			Assert.Equal(5000, server.player.Wallet("coin"));

			string buy = "tap pnl_cash_shop/pnl_mid/grp_scroll_list/drag_pnl/grid/itm_cash_shop_1/btn_buy|wait 2|show";
			string unpaid = play("tap pnl_info/grp_asset/btn_cash_charge|wait 2|show|" + buy + "|tap dlg_confirm/btn_ok|wait 1");
			Assert.Contains("itm_cash_shop_1/lbl_price: 5500", unpaid);
			Assert.Contains("lbl_msg: The store did not take the payment", unpaid);
			Assert.Equal(100, server.player.Wallet("cash"));

			StoreBilling.paid = true;
			string paid = play(buy + "|tap dlg_confirm/btn_ok|wait 1|tap pnl_cash_shop/pnl_bottom/grp_button/btn_back|wait 2|show");
			Assert.Contains("lbl_msg: The cash has been charged.", paid);
			Assert.Contains("grp_asset/lbl_cash: 430", paid);
			Assert.Equal(430, server.player.Wallet("cash"));
			Assert.DoesNotContain("pnl_cash_shop", paid.Substring(paid.LastIndexOf("screen pnl_info")));
		}
		finally
		{
			StoreBilling.paid = false;
			server.Stop();
			if (Directory.Exists(data_path)) Directory.Delete(data_path, true);
		}
	}
}
