// Stand-in for the game's server, written for this project: the one player's state (loaded from data/server/player.json, then kept in memory).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// The player's state. The fields are the keys of player.json; a key the file lacks keeps the
	/// default here. Counts the client sees (cards, friends, party points, energy now...) are worked
	/// out from this state when a reply is built, never stored twice.
	/// </summary>
	public partial class PlayerState
	{
		public const int ENERGY_DEFAULT = 42;		// cap at level 1 (Def.DEFAULT_ENERGY_VAL)
		public const int ENERGY_PER_LEVEL = 2;		// cap rise a level (Def.LVL_UP_ENERGY_CNT)
		public const int ENERGY_REFILL_SEC = 180;	// one point back every this many seconds (Def.ENERGY_REFILL_SEC)
		public const int PARTY_MEMBERS = 6;

		public long member_num = 1001;
		public string useruid = "10001";
		public string nickname = "Player";
		public string greeting = "";
		public int level = 1;
		public int exp = 0;

		/// <summary>coin, cash, fp (friend points), ec / ec_max (event coins), orp (option points), up (upgrade points), sticker, mileage, tradebox.</summary>
		public Dictionary<string, int> wallet = new Dictionary<string, int>();
		/// <summary>Item counts by Def.ITEM_KEYS name: hpo, phpo, rpo, epo, wppo, lpo, gti, rti.</summary>
		public Dictionary<string, int> items = new Dictionary<string, int>();

		/// <summary>Energy as counted at energy_time (unix seconds; 0 = when the server starts).</summary>
		public int energy = ENERGY_DEFAULT;
		public long energy_time = 0;

		public Arena arena = new Arena();
		public List<PlayerCard> cards = new List<PlayerCard>();
		/// <summary>The party in use: card uids of the six positions, leader first, 0 = empty.</summary>
		public int[] party = new int[PARTY_MEMBERS];
		public int party_slot = 0;
		/// <summary>Every opened deck slot (six card uids each); the selected one is the party.</summary>
		public List<int[]> party_slots = new List<int[]>();
		/// <summary>Card limit: [default, per level, bought].</summary>
		public int[] maxcardnum = { 50, 1, 0 };
		public List<int> item_cardnum = new List<int>();

		public List<int> stories = new List<int> { 0, 1, 10000 };
		/// <summary>Card ids ever owned (the cards held are added at load).</summary>
		public List<int> collections = new List<int>();
		public List<string> friends = new List<string>();
		public int title = 0;
		public List<int> titles = new List<int>();
		/// <summary>Mini albums already rewarded.</summary>
		public List<int> albums = new List<int>();

		/// <summary>Days attended this month, and the server-local day ("yyyy-MM-dd") of the last one.</summary>
		public int attendance = 0;
		public string attendance_day = "";
		/// <summary>Today's option recontracts: point, cash (reset with the first attendance of a day).</summary>
		public Dictionary<string, int> dailycount = new Dictionary<string, int> { { "point", 0 }, { "cash", 0 } };

		public int firstgacha = 1;
		public int first_cash = 1;
		public int today_energy_potion = 0;
		public int firstdarkness = 1;
		public int root_of_darkness = 0;
		public int newbie_package = 0;
		public int jackpot = 0;
		public List<long> jackpot_time = new List<long>();

		public Achieve achieve = new Achieve();

		public List<Gift> gifts = new List<Gift>();
		/// <summary>The last gift uid given out.</summary>
		public int gift_uid = 0;
		public List<Mail> mails = new List<Mail>();
		/// <summary>Friend requests.</summary>
		public List<Mail> invites = new List<Mail>();
		/// <summary>Trades (PlayerState.Friends.cs); the raid bosses this player found (PlayerState.Raid.cs).</summary>
		public List<Trade> trades = new List<Trade>();
		public List<RaidBoss> raid_bosses = new List<RaidBoss>();

		public class Arena
		{
			public int @class = 0;
			public int rank = 0;
			public int rating = 1000;
			public int win = 0;
			public int lose = 0;
			/// <summary>Unix time the running duel's result comes out (0 = none).</summary>
			public long result_time = 0;
		}

		/// <summary>A card held, in the fields of the client's card record.</summary>
		public class PlayerCard
		{
			public int carduid;
			public int card_id;
			public int exp;
			public int ap;
			public int dp;
			public int hp;
			public int[] skills = new int[3];
			public int[] options = new int[4];
			/// <summary>[item id, upgrade] of the card's own item, and of the three equipped items.</summary>
			public int[] own_item = new int[2];
			public List<int[]> items = new List<int[]>();
			/// <summary>Def.CARD_STATE stored for trades and wishes; the party's cards are IN_PARTY whatever it says.</summary>
			public int status;
			public long utime;
			public int power;
			public int locked;
		}

		public class Achieve
		{
			/// <summary>Achievements under way: [id, [counts]].</summary>
			public List<JsonElement> doings = new List<JsonElement>();
			public List<int> dones = new List<int>();
		}

		/// <summary>A gift waiting in the gift box; type is Def.GIFT_TYPE (0 gift, 1 friend points, 2 messenger).</summary>
		public class Gift
		{
			public int uid;
			public int type;
			public string sender = "";
			public string title = "";
			public long time;
			/// <summary>In the client's reward form: {"coin": n}, {"fp": n}, {"hpo": n}, {"card": [0, card id]} ...</summary>
			public Dictionary<string, object> reward = new Dictionary<string, object>();
		}

		public class Mail
		{
			public int uid;
			public string sender = "";
			public string text = "";
			public long time;
			public bool read;
		}

		static readonly JsonSerializerOptions options = new JsonSerializerOptions {
			IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true,
		};

		/// <summary>The state in the file (a new player when there is none), ready to serve from `now`.</summary>
		public static PlayerState Load(string path, long now)
		{
			PlayerState player = File.Exists(path)
				? JsonSerializer.Deserialize<PlayerState>(File.ReadAllText(path), options)
				: new PlayerState();

			if (player.energy_time == 0)
				player.energy_time = now;
			if (player.party == null || player.party.Length != PARTY_MEMBERS)
				player.party = ToParty(player.party);
			for (int i = 0; i < player.party_slots.Count; i++)
				player.party_slots[i] = ToParty(player.party_slots[i]);
			while (player.party_slots.Count <= player.party_slot)
				player.party_slots.Add(new int[PARTY_MEMBERS]);
			player.party_slots[player.party_slot] = (int[])player.party.Clone();
			foreach (PlayerCard card in player.cards)
				if (!player.collections.Contains(card.card_id))
					player.collections.Add(card.card_id);
			return player;
		}

		static int[] ToParty(int[] uids)
		{
			var party = new int[PARTY_MEMBERS];
			if (uids != null)
				Array.Copy(uids, party, Math.Min(uids.Length, PARTY_MEMBERS));
			return party;
		}

		public int Wallet(string key)
		{
			int value;
			return wallet.TryGetValue(key, out value) ? value : 0;
		}

		public int Item(string key)
		{
			int value;
			return items.TryGetValue(key, out value) ? value : 0;
		}

		public void AddWallet(string key, int amount)
		{
			wallet[key] = Wallet(key) + amount;
		}

		#region energy
		public int MaxEnergy()
		{
			return ENERGY_DEFAULT + (Math.Max(level, 1) - 1) * ENERGY_PER_LEVEL;
		}

		/// <summary>
		/// Counts the energy refilled up to `now` into the state: a point every ENERGY_REFILL_SEC
		/// below the cap, the part of a period already run kept in energy_time; at or over the cap
		/// (potions may go over it) the count starts at `now`.
		/// </summary>
		public void RegenEnergy(long now)
		{
			int max = MaxEnergy();
			if (energy >= max)
			{
				energy_time = now;
				return;
			}
			long periods = (now - energy_time) / ENERGY_REFILL_SEC;
			if (periods <= 0)
				return;
			if (energy + periods >= max)
			{
				energy = max;
				energy_time = now;
			}
			else
			{
				energy += (int)periods;
				energy_time += periods * ENERGY_REFILL_SEC;
			}
		}
		#endregion

		#region cards and party
		public bool InParty(int carduid)
		{
			return carduid != 0 && party.Contains(carduid);
		}

		public PlayerCard FindCard(int carduid)
		{
			return cards.Find(c => c.carduid == carduid);
		}

		/// <summary>The party's cards in position order, empty positions left out.</summary>
		public List<PlayerCard> PartyCards()
		{
			return party.Where(uid => uid != 0).Select(FindCard).Where(c => c != null).ToList();
		}
		#endregion

		#region mail box
		public int CountGifts(int type)
		{
			return gifts.Count(g => g.type == type);
		}

		/// <summary>Puts a gift into the gift box.</summary>
		public Gift AddGift(int type, string title, Dictionary<string, object> reward, long now)
		{
			gift_uid = Math.Max(gift_uid, gifts.Count == 0 ? 0 : gifts.Max(g => g.uid)) + 1;
			var gift = new Gift { uid = gift_uid, type = type, title = title, time = now, reward = reward };
			gifts.Add(gift);
			return gift;
		}
		#endregion
	}
}
