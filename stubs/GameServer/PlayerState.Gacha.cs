// Stand-in for the game's server, written for this project: the player's state that the gacha changes (cards drawn, wallet and items spent).
using System;
using System.Linq;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The last card uid given out (new cards take one above it and above every card held).</summary>
		public int card_uid = 0;

		/// <summary>Card limit: default and bought slots, and the per-level rise (the client's UserInfo.GetMaxOwnCardCnt).</summary>
		public int MaxCards()
		{
			return maxcardnum[0] + maxcardnum[2] + maxcardnum[1] * (Math.Max(level, 1) - 1);
		}

		/// <summary>What the player holds of a wallet key or, for an item name (gti, hpo...), of that item.</summary>
		public int Have(string key)
		{
			return items.ContainsKey(key) ? Item(key) : Wallet(key);
		}

		public void Take(string key, int amount)
		{
			if (items.ContainsKey(key))
				items[key] = Item(key) - amount;
			else
				AddWallet(key, -amount);
		}

		/// <summary>Adds a new card of card_id with these stats and a card uid never used before.</summary>
		public PlayerCard AddNewCard(int card_id, int ap, int dp, int hp, long now)
		{
			card_uid = Math.Max(card_uid, cards.Count == 0 ? 0 : cards.Max(c => c.carduid)) + 1;
			var card = new PlayerCard { carduid = card_uid, card_id = card_id, ap = ap, dp = dp, hp = hp, utime = now };
			card.items.AddRange(new[] { new int[2], new int[2], new int[2] });
			cards.Add(card);
			if (!collections.Contains(card_id))
				collections.Add(card_id);
			return card;
		}
	}
}
