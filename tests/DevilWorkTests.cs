using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Devil work and selling from the management page: merge, recontract, option recontract, skill swap
/// with and without a luck potion, upgrade points and the upgrade, the sale; the day change on devil
/// work; the cost formulas and the counts the replies carry.
/// </summary>
public class DevilWorkTests
{
	const string LOGIN = "wait 20\ntap pnl_title\nwait 8\ntap dlg_gm_event\nwait 1\ndrag pnl_main_slide/grid -200\nwait 2";
	const string MANAGEMENT = "pnl_main_slide/grid/pnl_main_management/pnl_bottom/grp_button/";
	const string WORK = "pnl_devil_work/pnl_mid/";
	const string BOTTOM = "pnl_devil_work/pnl_bottom/";
	const string ROW = "pnl_own_card_list/pnl_mid/pnl_list/drag_pnl/grid/itm_own_card_list_";

	static string[] Commands(params string[] lines)
	{
		return lines.SelectMany(l => l.Split('\n')).ToArray();
	}

	/// <summary>The player's cards for these runs, newer than every other card: the first rows of the lists in this order.</summary>
	static Player WithCards(params int[] card_ids)
	{
		var player = new Player();
		GameServer.PlayerState p = player.server.player;
		p.wallet["coin"] = 5000;
		p.wallet["cash"] = 3000;
		for (int i = 0; i < card_ids.Length; i++)
		{
			var card = new GameServer.PlayerState.PlayerCard { carduid = 9001 + i, card_id = card_ids[i], ap = 130, dp = 75, hp = 580, utime = 1900000000 - i };
			card.items.AddRange(new[] { new int[2], new int[2], new int[2] });
			p.cards.Add(card);
		}
		return player;
	}

	/// <summary>Asserts that the texts are printed in this order.</summary>
	static void InOrder(string output, params string[] texts)
	{
		int at = 0;
		foreach (string text in texts)
		{
			int found = output.IndexOf(text, at);
			Assert.True(found >= 0, "not printed after the text before: " + text);
			at = found + text.Length;
		}
	}

	[Fact]
	public void MergeRecontractSkillSwapAndSaleChangeTheCardsAndTheWallet()
	{
		// Gargoyle (rank 1), two blade homunculi, a Valkyrie with Holy spear, a blade homunculus to sell.
		using (Player player = WithCards(703, 705, 705, 702, 705))
		{
			GameServer.PlayerState p = player.server.player;
			p.FindCard(9004).skills = new[] { 704, 0, 0 };
			string output = player.Play(Commands(LOGIN, "tap " + MANAGEMENT + "btn_merge_devil", "wait 3",
				"tap " + BOTTOM + "grp_merge_devil_btn/grp_button/btn_decision", "wait 1", "show", "tap dlg_confirm", "wait 1",
				"tap " + WORK + "grp_merge_devil/grp_base_card/btn_base_select", "wait 3", "tap " + ROW + "0", "wait 3",
				"tap " + WORK + "grp_merge_devil/grp_victim_card/btn_victim_select", "wait 3", "tap " + ROW + "0", "tap " + ROW + "1",
				"tap pnl_own_card_list/pnl_bottom/grp_button/btn_decision", "wait 3", "show",
				"tap " + BOTTOM + "grp_merge_devil_btn/grp_button/btn_decision", "wait 5", "show", "tap pnl_merge_devil_result", "wait 2",
				"tap " + WORK + "grp_tap_btn/btn_recontract", "wait 2", "tap " + WORK + "grp_recontract/grp_power_recontract/card_select_outline", "wait 3",
				"tap " + ROW + "0", "wait 3", "tap " + BOTTOM + "grp_recontract_btn/grp_button/btn_recontract", "wait 2", "tap dlg_select/btn_ok", "wait 5", "show",
				"tap pnl_recontract_result", "wait 2", "tap " + WORK + "grp_tap_btn/btn_skill_swap", "wait 2",
				"tap " + WORK + "grp_skill_swap/grp_base_card/card_select_outline", "wait 3", "tap " + ROW + "0", "wait 3",
				"tap " + WORK + "grp_skill_swap/grp_offer_card/card_select_outline", "wait 3", "tap " + ROW + "0", "wait 3",
				"tap " + WORK + "grp_skill_swap/grp_offer_card/grp_skill/btn_skill_1", "tap " + BOTTOM + "grp_skill_swap_btn/grp_button/btn_decision", "wait 5", "show",
				"tap pnl_skill_swap_result", "wait 2", "tap " + BOTTOM + "btn_back", "wait 3", "tap " + MANAGEMENT + "btn_sale_devil", "wait 3",
				"tap pnl_card_sell/pnl_mid/pnl_list/drag_pnl/grid/itm_own_card_list_0", "tap pnl_card_sell/pnl_mid/pnl_list/drag_pnl/grid/itm_own_card_list_1",
				"wait 1", "show", "tap pnl_card_sell/pnl_bottom/grp_button/btn_decision", "wait 1", "tap dlg_select/btn_ok", "wait 3", "show"));

			// Merging with no card chosen only shows its message; the Gargoyle gains two levels (ap and hp 10 × rank 1
			// a level), recontracts for 30 cash and takes Holy spear for 300 coins; it and a blade homunculus (82 + 112) are sold.
			var recontracted = System.Text.RegularExpressions.Regex.Match(output, @"grp_result/lbl_ap_total: (\d+)\n  pnl_mid/grp_result/lbl_ap_after: (-?\d+)");
			Assert.Equal(int.Parse(recontracted.Groups[1].Value) - 130, int.Parse(recontracted.Groups[2].Value));
			InOrder(output, "lbl_msg: Choose a leader card.", "lbl_next_level: Lv.3", "grp_bot_info_text/lbl_need_amount_info: 200",
				"screen pnl_merge_devil_result", "dlg_card_front/lbl_name: Gargoyle", "grp_result/lbl_ap_after: 20", "grp_result/lbl_hp_after: 20", "grp_result/lbl_level_after: Lv.3", "grp_asset/lbl_coin: 4800",
				"screen pnl_recontract_result", "grp_asset/lbl_cash: 2970",
				"screen pnl_skill_swap_result", "grp_result/lbl_skill_name: Holy spear", "grp_asset/lbl_coin: 4500",
				"grp_sell_info/lbl_price: 194", "grp_asset/lbl_coin: 4694", "lbl_card_now: " + p.cards.Count);
			Assert.Equal(4694, p.Wallet("coin"));
			Assert.DoesNotContain(p.cards, c => c.carduid > 9000);
		}
	}

	[Fact]
	public void OptionRecontractLuckPotionAndUpgradeThenTheDayEndsDevilWork()
	{
		// Gargoyle, a Valkyrie with Holy spear, a blade homunculus (the upgrade's material), a Succubus to make points of.
		using (Player player = WithCards(703, 702, 705, 701))
		{
			GameServer.PlayerState p = player.server.player;
			p.FindCard(9001).skills = new[] { 703, 701, 0 };
			p.FindCard(9002).skills = new[] { 704, 0, 0 };
			p.wallet["orp"] = 0;
			p.items["lpo"] = 1;
			int materials = p.cards.Count(c => c.card_id == 705);
			string recontract = WORK + "grp_recontract/grp_option_recontract/";
			string output = player.Play(Commands(LOGIN, "tap " + MANAGEMENT + "btn_merge_devil", "wait 3",
				"tap " + WORK + "grp_tap_btn/btn_recontract", "wait 2", "tap " + WORK + "grp_recontract/grp_tab_btn/btn_option_recontract", "wait 1",
				"tap " + recontract + "card_select_outline", "wait 3", "tap " + ROW + "0", "wait 3", "tap " + WORK + "grp_recontract/grp_tab_btn/btn_option_recontract", "wait 1",
				"tap " + recontract + "grp_option_point_asset/btn_option_recontract", "wait 1", "show", "tap dlg_confirm", "wait 1",
				"tap " + recontract + "grp_option_gold_asset/btn_option_recontract", "wait 1", "tap dlg_select/btn_ok", "wait 5", "show",
				"tap pnl_option_recontract_result", "wait 2", "show",
				// A new day on devil work: back to the main screen.
				"server clock 86400", "pause", "resume", "wait 5", "show", "tap dlg_confirm", "wait 5", "show",
				"tap dlg_gm_event", "wait 1", "drag pnl_main_slide/grid -200", "wait 2", "tap " + MANAGEMENT + "btn_merge_devil", "wait 3",
				"tap " + WORK + "grp_tap_btn/btn_skill_swap", "wait 2",
				"tap " + WORK + "grp_skill_swap/grp_base_card/card_select_outline", "wait 3", "tap " + ROW + "0", "wait 3",
				"tap " + WORK + "grp_skill_swap/btn_luck_potion", "wait 2", "tap dlg_skill_swap_potion/btn_ok", "wait 3",
				"tap dlg_skill_swap_potion_select/grp_skill_down/grp_btn_skill_icon_2", "wait 2",
				"tap " + WORK + "grp_skill_swap/grp_offer_card/card_select_outline", "wait 3", "tap " + ROW + "0", "wait 3",
				"tap " + WORK + "grp_skill_swap/grp_offer_card/grp_skill/btn_skill_1", "tap " + BOTTOM + "grp_skill_swap_btn/grp_button/btn_decision", "wait 5",
				"tap pnl_skill_swap_result", "wait 2", "tap " + WORK + "grp_tap_btn/btn_upgrade", "wait 2",
				"tap " + WORK + "grp_upgrade/grp_upgrade_info/grp_own_point/btn_get_point", "wait 3",
				"tap pnl_upgrade_point_get/pnl_mid/pnl_list/drag_pnl/grid/itm_own_card_list_1", "wait 1",
				"tap pnl_upgrade_point_get/pnl_bottom/grp_button/btn_decision", "wait 1", "tap dlg_select/btn_ok", "wait 3",
				"tap pnl_upgrade_point_get/pnl_bottom/grp_button/btn_back", "wait 3",
				"tap " + WORK + "grp_upgrade/grp_card/card_select_outline", "wait 3", "tap " + ROW + "0", "wait 3", "show",
				"tap " + BOTTOM + "grp_upgrade_btn/grp_button/btn_decision", "wait 1", "tap dlg_upgrade/grp_down/btn_ok", "wait 5", "show"));

			// Too few option points only shows the message; cash pays for the options.
			InOrder(output, "lbl_msg: You don't have enough.", "screen pnl_option_recontract_result", "grp_result/lbl_option_1: ",
				"grp_asset/lbl_cash: 2980", "grp_option_gold_asset/lbl_use_option_cnt: 1",
				"lbl_msg: A new day has begun. Returning to the main screen.", "screen pnl_main_slide",
				// The Succubus (rank 2, rare) gave 60 points for 200 coins; the upgrade takes 20 points, 500 coins and a homunculus.
				"grp_own_point/lbl_point: 60", "grp_need_point/lbl_point: 20", "lbl_devil_name: Blade homunculus", "grp_item/lbl_amount_now: 500",
				"screen pnl_card_get_result", "dlg_card_front/lbl_name: Nightmare", "grp_asset/lbl_coin: 4000");
			// The new day started today's counts again.
			Assert.Equal(0, p.dailycount["cash"]);

			// The potion chose the second skill: Shadow claw gave way to Holy spear; the Valkyrie is used up.
			GameServer.PlayerState.PlayerCard card = p.FindCard(9001);
			Assert.Equal(new[] { 901, 703, 704 }, new[] { card.card_id, card.skills[0], card.skills[1] });
			Assert.Equal(0, p.Item("lpo"));
			Assert.Null(p.FindCard(9002));
			Assert.Null(p.FindCard(9004));
			Assert.Equal(40, p.Wallet("up"));
			Assert.Equal(materials - 1, p.cards.Count(c => c.card_id == 705));
		}
	}

	[Fact]
	public void CostsFollowRankRarityExpAndTheDayEvents()
	{
		var coin = App.db.GetTable(DATA_DB.DT.COIN_COST);
		coin["1"] = new List<object> { 1, 100 };
		// Card 990: rank 1, common; 991: rank 2, unique; 992: rank 3, rare.
		var birth = App.db.GetTable(DATA_DB.DT.CARD_BIRTH);
		birth["990"] = new List<object> { 990, 1, 0, 0, 3 };
		birth["991"] = new List<object> { 991, 2, 3, 1, 2 };
		birth["992"] = new List<object> { 992, 3, 2, 2, 8 };
		var points = App.db.GetTable(DATA_DB.DT.UPGRADE_EXCHANGE_POINT);
		points["11"] = new List<object> { 11, 3, 2, 300, 90 };
		Card common = new Card(1, 990, 0, 10, 10, 10L, new int[3], new int[4], Def.CARD_STATE.NORMAL, Def.POWER.S);
		Card unique = new Card(2, 991, 0, 10, 10, 10L, new int[3], new int[4], Def.CARD_STATE.NORMAL, Def.POWER.S);
		Card rare = new Card(3, 992, 1200, 10, 10, 10L, new int[3], new int[4], Def.CARD_STATE.NORMAL, Def.POWER.S);

		Assert.Equal(new[] { 100, 100, 700 }, new[] { common, unique, rare }.Select(App.fm.GetCardMergePrice));
		Assert.Equal(new[] { 75, 253, 562 }, new[] { common, unique, rare }.Select(App.fm.GetCardSellPrice));
		Assert.Equal(new[] { 36 + 18, 100 + 125, 225 + 180 + 720 }, new[] { common, unique, rare }.Select(App.fm.GetCardMergeResultExp));
		Assert.Equal(90, App.fm.GetCardUpgradeExchangePoint(rare));
		Assert.Equal(300, App.fm.GetCardUpgradeExchangeCost(rare));

		// A day of 150% card exp and of double devil points.
		App.em.Init(0, 0, 0, null, 0, 150, 0, 0, 200);
		try
		{
			Assert.Equal((int)(54 * 1.5f), App.fm.GetCardMergeResultExp(common));
			Assert.Equal(180, App.fm.GetCardUpgradeExchangePoint(rare));
		}
		finally
		{
			App.em.Init(0, 0, 0, null, 0, 0, 0, 0, -1);
		}
	}

	[Fact]
	public void PartyCardsAreLeftOutOnceAndTodaysRecontractsAreReadByKind()
	{
		// The party (1, 2) is also the selected deck slot's: the lists count it once against the cards held.
		App.my.deck_info.Init(0, new List<object> { new List<object> { 1, 2, 0, 0, 0, 0 } }, new List<object> { 1, 2, 0, 0, 0, 0 });
		Assert.Equal(new[] { 1, 2 }, App.fn.GetExceptUid(true, false, false, false, false));

		var my = new My();
		my.SetOptRecontractCnt(new Dictionary<string, object> { { "point", 2 }, { "cash", 1 } });
		Assert.Equal(new[] { 2, 1 }, my.GetOptRecontractCnt());
	}
}
