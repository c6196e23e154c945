using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The rules the login rests on: how the login reply's cards, wallet and energy land in the
/// player's state (App.my).
/// </summary>
public class PlayerStateTests
{
	static List<object> Record(params int[] cells)
	{
		return cells.Cast<object>().ToList();
	}

	static Card CardRecord(int carduid, int card_id, int state)
	{
		// carduid, card id, exp, ap, dp, hp, skills x3, options x4, own item, three items, state, time, power, locked
		return App.fn.GetCard(Record(carduid, card_id, 0, 120, 80, 500, 1, 2, 3, 4, 5, 6, 7, 0, 0, 0, 0, 0, 0, 0, 0, state, 1734000000, 2, 1));
	}

	[Fact]
	public void CardRecordIsReadByPosition()
	{
		Card card = CardRecord(7, 101, (int)Def.CARD_STATE.IN_PARTY);

		Assert.Equal(7, card.carduid);
		Assert.Equal(120, card.ap);
		Assert.Equal(Def.CARD_STATE.IN_PARTY, card.status);
		Assert.Equal(Def.POWER.B, card.power);
		Assert.Equal(1, card.locked);
	}

	[Fact]
	public void PartyFollowsTheDeckPositionsAndSkipsEmptySlots()
	{
		var my = new My();
		my.AddCards(new List<Card> { CardRecord(1, 101, 0), CardRecord(2, 102, 0), CardRecord(3, 103, 0) }, false);
		my.deck_info.Init(0, new List<object> { Record(2, 0, 1, 0, 0, 0) }, Record(2, 0, 1, 0, 0, 0));

		Assert.Equal(new[] { 2, 1 }, my.GetPartyCards().Select(c => c.carduid).ToArray());
	}

	[Fact]
	public void WalletChangesOnlyTheValuesItCarries()
	{
		var my = new My();
		my.SetWallet(new Dictionary<string, object> { { "coin", 1200 }, { "cash", 30 }, { "epo", 2 } });
		my.SetWallet(new Dictionary<string, object> { { "cash", 5 } });

		Assert.Equal(1200, my.wallet_info.Get_coin());
		Assert.Equal(5, my.wallet_info.Get_cash());
		Assert.Equal(2, my.item_info.Get_item_count(Def.ITEM_ID._ENERGY_POTION));
	}

	[Fact]
	public void EnergyRefillsOverTimeUpToTheLevelCap()
	{
		var energy = new EnergyInfo();
		uint now = App.clock.GetSyncUtcUnixTime();

		energy.Init(3, 10, now - (uint)Def.ENERGY_REFILL_SEC * 2);
		Assert.Equal(10 + 2 * Def.ENERGY_REFILL_VAL, energy.GetCurrEnerge());

		energy.Init(3, 10, now - 1000000);
		Assert.Equal(Def.DEFAULT_ENERGY_VAL + 2 * Def.LVL_UP_ENERGY_CNT, energy.GetCurrEnerge());
	}
}
