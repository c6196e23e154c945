using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Cards and party from the management page: the party edit and its save, the card list with its
/// sort, items on a card, the card box and deck slots; and the party rank and bonus rules.
/// </summary>
public class CardsTests
{
	const string MANAGEMENT = "pnl_main_slide/grid/pnl_main_management";
	const string EDIT = "pnl_edit_party/pnl_mid";
	const string LIST = "pnl_own_card_list";

	/// <summary>
	/// Logs in, slides to the management page and opens the party edit; the given commands follow
	/// there.
	/// </summary>
	static string[] Login(params string[] commands)
	{
		return new[] { "wait 20", "tap pnl_title", "wait 8", "tap dlg_gm_event", "wait 1", "drag pnl_main_slide/grid -200", "wait 1",
			"tap " + MANAGEMENT + "/pnl_bottom/grp_button/btn_edit_party", "wait 3" }.Concat(commands).ToArray();
	}

	[Fact]
	public void SavedPartyIsKeptAndComesBackAfterANewLogin()
	{
		using (var player = new Player())
		{
			// Imp becomes the leader, Gargoyle (the list's newest card) joins in the fourth slot.
			string saved = player.Play(Login("tap " + EDIT + "/grp_top/grp_card/card_2", "wait 1",
				"tap " + EDIT + "/pnl_card_select_action/btn_change_btn_1", "wait 1",
				"tap " + EDIT + "/grp_top/grp_card/card_4", "wait 3", "tap " + LIST + "/pnl_bottom/grp_button/btn_decision", "wait 3",
				"tap pnl_edit_party/pnl_bottom/grp_button/btn_decision", "wait 2", "show",
				"tap dlg_confirm", "wait 1", "tap pnl_edit_party/pnl_bottom/grp_button/btn_back", "wait 3", "show"));

			Assert.Contains("lbl_msg: The party is saved.", saved);
			// Six party slots by card uid; 0 is an empty slot.
			Assert.Equal(new[] { 1, 2, 3, 7003, 0, 0 }, player.server.player.party);
			Assert.Contains("pnl_main_management/pnl_mid/btn_pp_point/lbl_pp_now: 16", saved.Substring(saved.LastIndexOf("screen pnl_main_slide")));

			string again = player.Play(Login("show"));
			Assert.Contains("card_1/grp_card/lbl_name: Imp", again);
			Assert.Contains("card_4/grp_card/lbl_name: Gargoyle", again);
			Assert.Contains("pnl_mid/grp_top/btn_pp_point/lbl_pp_now: 16", again);
		}
	}

	[Fact]
	public void CardListSortsItemsComeAndGoAndCashBuysSlotsUntilItRunsOut()
	{
		using (var player = new Player())
		{
			// 100 gems for the purchases below.
			player.server.player.wallet["cash"] = 100;
			string back = "dlg_card_detail/dlg_card_back";
			string output = player.Play(Login("tap " + EDIT + "/grp_top/grp_card/card_4", "wait 3",
				"tap " + LIST + "/pnl_mid/btn_card_sort", "wait 2", "tap dlg_wheeling_list/btn_down", "tap dlg_wheeling_list/btn_ok", "wait 2", "show",
				"tap " + LIST + "/pnl_mid/btn_card_sort", "wait 2", "tap dlg_wheeling_list/btn_up", "tap dlg_wheeling_list/btn_ok", "wait 2", "show",
				"tap " + LIST + "/pnl_bottom/grp_button/btn_back", "wait 3",
				// The leader's detail: the shield homunculus goes into the first item slot, then is thrown away.
				"tap " + EDIT + "/grp_top/grp_card/card_1", "wait 1", "tap " + EDIT + "/pnl_card_select_action/btn_change_btn_4", "wait 2",
				"tap dlg_card_detail/dlg_card_front", "wait 1", "tap " + back + "/grp_card_itm_equip_1", "wait 3",
				"tap " + LIST + "/pnl_bottom/grp_button/btn_decision", "wait 2", "tap dlg_select/btn_ok", "wait 3", "show",
				"tap " + back + "/grp_card_itm_equip_1", "wait 2", "tap dlg_item_equip/btn_delete", "wait 3", "show",
				"tap dlg_card_detail/btn_close", "wait 1",
				// A deck slot (80) and a card box expansion (10) out of 95 gems; the next deck slot can't be paid.
				"tap " + EDIT + "/grp_top/grp_deck_save/btn_deck_2", "wait 2", "tap dlg_select/btn_ok", "wait 3",
				"tap pnl_edit_party/pnl_bottom/grp_button/btn_back", "wait 3",
				"tap " + MANAGEMENT + "/pnl_mid/btn_card_total", "wait 2", "tap dlg_select_card_num/btn_ok", "wait 3",
				"tap " + MANAGEMENT + "/pnl_bottom/grp_button/btn_edit_party", "wait 3",
				"tap " + EDIT + "/grp_top/grp_deck_save/btn_deck_3", "wait 2", "show"));

			string[] shows = output.Split("screen pnl_info").Skip(1).ToArray();
			Assert.Contains("lbl_card_sort: Rank, high first", shows[0]);
			Assert.Contains("grp_card_select/grp_card_front/lbl_name: Valkyrie", shows[0]);
			Assert.Contains("lbl_card_sort: Newest first", shows[1]);
			Assert.Contains("grp_card_select/grp_card_front/lbl_name: Gargoyle", shows[1]);

			Assert.Contains("grp_card_itm_equip_1/grp_item_on/lbl_item_name: Homunculus shield", shows[2]);
			Assert.Contains("grp_asset/lbl_coin: 4400", shows[2]);
			// The leader's cost with the shield on is 8; without it, 5.
			Assert.Contains("card_1/grp_card/lbl_cost: 8", shows[2]);
			Assert.DoesNotContain("lbl_item_name", shows[3]);
			// 100 gems minus 5 gives the 95 left once the item is thrown away.
			Assert.Contains("grp_asset/lbl_cash: 95", shows[3]);
			Assert.Contains("card_1/grp_card/lbl_cost: 5", shows[3]);

			Assert.Contains("lbl_msg: Not enough gems.", shows[4]);
			// 95 − 80 for the deck slot − 10 for the box leaves 5, too few for the next deck slot.
			// Only one slot was added, giving two.
			Assert.Contains("grp_asset/lbl_cash: 5", shows[4]);
			Assert.Equal(5, player.server.player.Wallet("cash"));
			Assert.Equal(2, player.server.player.party_slots.Count);
			Assert.Equal(5, player.server.player.maxcardnum[2]);
			Assert.DoesNotContain(player.server.player.cards, c => c.carduid == 7007);
		}
	}

	[Fact]
	public void PartyRankFollowsTheStrengthOfItsCards()
	{
		var card = new Card(1, 9700, 0, 100, 45, 450L, new int[3], new int[4], Def.CARD_STATE.NORMAL, Def.POWER.S);

		// The card's 100, 45 and 450 at weights 2, 5 and 1: 200 + 225 + 450 = 875.
		Assert.Equal(2 * 100 + 5 * 45 + 450, App.fm.GetPartyStrength(card));
		// Each pair checks one boundary: 40000 is the first C, and 380000 the first XD.
		Assert.Equal(Def.PARTY_RANK.D, App.fn.GetPartyRank(39999));
		Assert.Equal(Def.PARTY_RANK.C, App.fn.GetPartyRank(40000));
		Assert.Equal(Def.PARTY_RANK.X, App.fn.GetPartyRank(379999));
		Assert.Equal(Def.PARTY_RANK.XD, App.fn.GetPartyRank(380000));
	}

	[Fact]
	public void PartyBonusesFollowTheLeaderTheMembersAndTheirKind()
	{
		// Card 9701 and 9702 are of the devildom (kind 2), 9703 of the heaven (kind 1).
		var birth = App.db.GetTable(DATA_DB.DT.CARD_BIRTH);
		// Index 3 of a birth row holds the kind named above.
		birth["9701"] = new List<object> { 0, 1, 0, 2, 3 };
		birth["9702"] = new List<object> { 0, 1, 0, 2, 3 };
		birth["9703"] = new List<object> { 0, 1, 0, 1, 3 };
		// Leader 9702; 9701 and 9703 together; the whole party of the devildom.
		var bonus = App.db.GetTable(DATA_DB.DT.PARTY_BONUS);
		bonus["9701"] = new List<object> { 3, new List<object> { 9702 }, 0 };
		bonus["9702"] = new List<object> { 1, new List<object> { 9701, 9703 }, 0 };
		bonus["9703"] = new List<object> { 5, new List<object> { 2 }, 0 };

		BattleLogic.BATTLE_USER_INFO info;
		info.title_id = 0;
		info.cards = new[] { 9702, 9701, 9703 }.Select(id => new BattleCard(new Card(id, id, 0, 10, 10, 10L, new int[3], new int[4], Def.CARD_STATE.NORMAL, Def.POWER.S))).ToList();

		// Only the 97xx rows set here are compared, since the table's other rows may also match
		// this party.
		Assert.Equal(new[] { "9701", "9702" }, App.fm.party_bonus_cond.GetValidBattleBonus(info, true, false).Where(id => id.StartsWith("97")));
		Assert.Equal(9701, App.fm.party_bonus_cond.GetLeaderBonusID());
		Assert.Equal(new[] { 9701, 9703 }, App.fm.party_bonus_cond.GetMatchers("9702", info.cards).Select(c => c.id).OrderBy(id => id));

		// A dead leader gives no leader bonus; without the heaven card the party is all devildom.
		Assert.DoesNotContain("9701", App.fm.party_bonus_cond.GetValidBattleBonus(info, false, false));
		// Removing 9703, the heaven card, ends 9702's pair of 9701 and 9703, and makes the party
		// all devildom for 9703.
		info.cards.RemoveAt(2);
		Assert.Equal(new[] { "9701", "9703" }, App.fm.party_bonus_cond.GetValidBattleBonus(info, true, false).Where(id => id.StartsWith("97")));
	}
}
