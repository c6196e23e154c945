using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The local player (App.my): the profile parts of User, the owned cards, the party and decks, the
/// wallet and the rest of the state the login reply fills and later replies update. The party's
/// battle cards are kept for the whole dungeon run, so their HP carries from battle to battle.
/// </summary>
public class My : User
{
	#region server state
	public List<Card> cardlist = new List<Card>();
	public HashSet<int> collections = new HashSet<int>();		// card ids ever owned
	public List<int> rewared_album_ids = new List<int>();		// mini albums already rewarded
	public bool new_mini_album_reward = false;					// a completed album waits for its reward
	public List<int> item_cardnum = new List<int>();			// card slot items on sale
	public List<int> title_list = new List<int>();				// titles owned
	public int dst_title = 0;									// title of the battle's opponent
	public int raid_season_id = 0;
	public int root_of_darkness_relay = 0;
	public bool time_dungeon = false;
	public DateTime time_dungeon_end_time;

	public DUNGEON.Dungeon dungeon = null;
	public Area dungeon_admition_info = new Area();

	public ItemInfo item_info = new ItemInfo();
	public WalletInfo wallet_info = new WalletInfo();
	public EnergyInfo energy_info = new EnergyInfo();
	public ComInfo com_info = new ComInfo();
	public KakaoInfo kakao_info = new KakaoInfo();
	public FacebookInfo facebook_info = new FacebookInfo();
	public StoryInfo story_info = new StoryInfo();
	public DeckInfo deck_info = new DeckInfo();

	/// <summary>
	/// The daily events are App.dem's; the login reply fills them through here.
	/// </summary>
	public DailyEvent daily_event {
		get { return App.dem; }
	}
	#endregion

	Def.BOSS_RAID_STATE boss_raid_state = Def.BOSS_RAID_STATE.NONE;
	int[] opt_recontract_cnt = new int[2];		// by Def.RECONTRACT_OPT_TYPE

	List<BattleCard> party_battle_cards = null;
	DUNGEON.Dungeon party_battle_dungeon = null;

	public My()
	{}

	#region cards
	/// <summary>
	/// Adds a card the player got (a card already held under the same uid is replaced). A card id
	/// seen for the first time joins the collection. isdispatch also redraws the info panel.
	/// </summary>
	public void AddCard(Card card, bool isdispatch)
	{
		if (card == null) return;

		int idx = cardlist.FindIndex(c => c.carduid == card.carduid);
		if (idx >= 0) {
			cardlist[idx] = card;
		}
		else {
			cardlist.Add(card);
		}

		if (collections.Add(card.id)) {
			CheckNewAlbumReward();
		}

		if (isdispatch) {
			InvalidateInfoPanel();
		}
	}

	public void AddCards(List<Card> cards, bool isdispatch)
	{
		foreach (Card card in cards) {
			AddCard(card, false);
		}

		if (isdispatch) {
			InvalidateInfoPanel();
		}
	}

	/// <summary>
	/// Cards held, those put up for trade left out.
	/// </summary>
	public int GetCardCountWithoutTrade()
	{
		return cardlist.Count(c => c.status != Def.CARD_STATE.IN_TARDE);
	}
	#endregion

	#region party
	/// <summary>
	/// The cards of the party in use, in position order (leader first), empty positions left out.
	/// Before any deck is known, the cards marked IN_PARTY.
	/// </summary>
	public List<Card> GetPartyCards()
	{
		List<Card> party = ToCards(deck_info.members);
		if (party.Count == 0) {
			party = cardlist.FindAll(c => c.status == Def.CARD_STATE.IN_PARTY);
		}
		return party;
	}

	/// <summary>
	/// The cards of the selected deck slot, in position order.
	/// </summary>
	public List<Card> GetSelectedDeckCards()
	{
		List<Card> deck = ToCards(deck_info.GetSelectedSlot());
		return (deck.Count > 0) ? deck : GetPartyCards();
	}

	/// <summary>
	/// The party as battle cards. During a dungeon run the same instances come back every time (so
	/// HP lost in one battle stays lost in the next) until the party changes or a new run starts;
	/// outside a run they are made afresh from the cards.
	/// </summary>
	public List<BattleCard> GetPartyBattleCards()
	{
		List<Card> party = GetPartyCards();
		if (dungeon == null || party_battle_cards == null || party_battle_dungeon != dungeon
			|| !party_battle_cards.Select(bc => bc.carduid).SequenceEqual(party.Select(c => c.carduid))) {
			return GetPartyBattleCards_Remake();
		}
		return party_battle_cards;
	}

	/// <summary>
	/// Makes the party's battle cards anew (full HP) and keeps them for the run.
	/// </summary>
	public List<BattleCard> GetPartyBattleCards_Remake()
	{
		party_battle_cards = GetPartyCards().ConvertAll(c => new BattleCard(c));
		party_battle_dungeon = dungeon;
		return party_battle_cards;
	}

	/// <summary>
	/// One party position as the server reports it: [slot, carduid, hp, exp, level, status].
	/// The slot gets the card (an unknown or 0 uid leaves the entry unapplied); the card takes the
	/// exp and level (when level is above 0; ap and hp grow by 10 * rank a level, as in
	/// Card.ApplyExp) and the status; its battle card takes hp as its current HP.
	/// </summary>
	public void UpdatePartyCard(int slot, int carduid, int hp, int exp, int level, int status)
	{
		if (carduid == 0) return;
		Card card = cardlist.Find(c => c.carduid == carduid);
		if (card == null) return;

		if (slot >= 0 && slot < deck_info.members.Length && deck_info.members[slot] != carduid) {
			for (int i = 0; i < deck_info.members.Length; i++) {
				if (deck_info.members[i] == carduid) deck_info.SetMember(i, 0);
			}
			deck_info.SetMember(slot, carduid);
		}

		bool stat_changed = false;
		if (level > 0) {
			int lvl_up = level - card.level;
			card.exp = exp;
			if (lvl_up != 0) {
				card.level = level;
				card.ap = card.ap + 10 * card.rank * lvl_up;
				card.hp = card.hp + 10 * card.rank * lvl_up;
				stat_changed = true;
			}
		}
		card.status = (Def.CARD_STATE)status;

		BattleCard bc = GetPartyBattleCards().Find(b => b.carduid == carduid);
		if (bc == null) return;

		bc.init(card);
		if (stat_changed) {
			bc.AP = bc.ap;
			bc.DP = bc.dp;
			bc.Skills = card.GetOpenedSkills();
		}
		bc.HP = Mathf.Max(hp, 0);
	}

	/// <summary>
	/// Applies a list of party positions (each [slot, carduid, hp, exp, level, status]).
	/// </summary>
	public void InvalidatePartyCard(List<object> party)
	{
		if (party == null) return;

		foreach (object o in party) {
			List<object> p = o as List<object>;
			if (p == null) continue;
			UpdatePartyCard(p.Get<int>(0), p.Get<int>(1), p.Get<int>(2), p.Get<int>(3), p.Get<int>(4), p.Get<int>(5));
		}
	}

	List<Card> ToCards(IEnumerable<int> uids)
	{
		List<Card> cards = new List<Card>();
		foreach (int uid in uids) {
			if (uid == 0) continue;
			Card card = cardlist.Find(c => c.carduid == uid);
			if (card != null) cards.Add(card);
		}
		return cards;
	}
	#endregion

	#region wallet
	/// <summary>
	/// Takes every known key of a wallet reply: item counts (Def.ITEM_KEYS names), coin, cash, fp,
	/// ec (event coins), ec_max, orp (option points), up (upgrade points), sticker, mileage, jackpot,
	/// tradebox, en (energy now), exp (player exp), wp (the run's watch point) and arep (arena
	/// points). Other keys are left alone.
	/// </summary>
	public void SetWallet(Dictionary<string, object> wallet)
	{
		if (wallet == null) return;

		foreach (string key in wallet.Keys) {
			switch (key) {
			case "hpo":
			case "phpo":
			case "rpo":
			case "epo":
			case "wppo":
			case "lpo":
			case "gti":
			case "rti":
				// ITEM_KEYS 1..8 are the ITEM_ID numbers of the same items.
				Def.ITEM_KEYS item = (Def.ITEM_KEYS)Enum.Parse(typeof(Def.ITEM_KEYS), key);
				item_info.Set_item_count((Def.ITEM_ID)(int)item, wallet.Get<int>(key));
				break;
			case "coin":	wallet_info.Set_coin(wallet.Get<int>(key)); break;
			case "cash":	wallet_info.Set_cash(wallet.Get<int>(key)); break;
			case "ec":		wallet_info.Set_event_coin(wallet.Get<int>(key)); break;
			case "ec_max":	wallet_info.Set_event_coin_max(wallet.Get<int>(key)); break;
			case "orp":		wallet_info.Set_op(wallet.Get<int>(key)); break;
			case "up":		wallet_info.Set_upgradepoint(wallet.Get<int>(key)); break;
			case "sticker":	wallet_info.Set_sticker(wallet.Get<int>(key)); break;
			case "fp":		asset_info.Set_fp(wallet.Get<int>(key)); break;
			case "mileage":	asset_info.Set_mileage(wallet.Get<int>(key)); break;
			case "jackpot":	asset_info.Set_jackpot(wallet.Get<int>(key)); break;
			case "tradebox":	asset_info.Set_tradebox(wallet.Get<int>(key)); break;
			case "en":		energy_info.UpdateEnergy(wallet.Get<int>(key)); break;
			case "exp":		user_info.Set_exp(wallet.Get<int>(key)); break;
			case "arep":	arena_info.Set_rating(wallet.Get<int>(key)); break;
			case "wp":
				if (dungeon != null) dungeon.watch_point = Mathf.Clamp(wallet.Get<int>(key), 0, 100);
				break;
			}
		}
	}

	/// <summary>
	/// Redraws the top info bar, when it is up.
	/// </summary>
	public void InvalidateInfoPanel()
	{
		if (ScreenItem.pnl_info == null) return;

		ScPnlInfo info = ScreenItem.pnl_info.GetComponent<ScPnlInfo>();
		if (info != null) {
			info.UpdateMyInfo(this);
		}
	}
	#endregion

	#region level
	/// <summary>
	/// The player reached next_lvl: the level's caps follow and energy is filled to the new cap.
	/// </summary>
	public void ApplyLevelUp(int next_lvl)
	{
		if (next_lvl <= user_info.Get_lvl()) return;

		user_info.Set_lvl(Mathf.Min(next_lvl, Def.MAX_USER_LEVEL));
		energy_info.LevelUp(user_info.Get_lvl());
		InvalidateInfoPanel();
	}
	#endregion

	#region titles
	public void SetTitleList(List<object> titles)
	{
		title_list = titles.ConvertAll(t => Convert.ToInt32(t));
	}

	public void TitleAdd(int title_id)
	{
		if (title_id != 0 && !title_list.Contains(title_id)) {
			title_list.Add(title_id);
		}
	}
	#endregion

	#region album
	public void SetRewardedAlbumIds(List<object> album_ids)
	{
		rewared_album_ids = (album_ids != null) ? album_ids.ConvertAll(a => Convert.ToInt32(a)) : new List<int>();
	}

	/// <summary>
	/// Is some mini album complete but not yet rewarded?
	/// </summary>
	public void CheckNewAlbumReward()
	{
		new_mini_album_reward = App.fn.GetMiniAlbumInfos(collections, rewared_album_ids).Exists(a => a.has_reward);
	}
	#endregion

	#region boss raid
	public Def.BOSS_RAID_STATE GetBossRaidState()
	{
		return boss_raid_state;
	}

	public void SetBossRaidState(int state)
	{
		boss_raid_state = (Def.BOSS_RAID_STATE)state;
	}
	#endregion

	#region recontract
	/// <summary>
	/// Today's option recontract counts, keyed by Def.RECONTRACT_OPT_TYPE names in lower case
	/// ("point", "cash"). A missing dictionary leaves the counts as they are.
	/// </summary>
	public void SetOptRecontractCnt(Dictionary<string, object> cnt)
	{
		if (cnt == null) return;

		foreach (Def.RECONTRACT_OPT_TYPE type in Enum.GetValues(typeof(Def.RECONTRACT_OPT_TYPE))) {
			opt_recontract_cnt[(int)type] = cnt.Get<int>(type.ToString().ToLower());
		}
	}

	/// <summary>
	/// Today's option recontracts, indexed by Def.RECONTRACT_OPT_TYPE (0 with points, 1 with cash).
	/// </summary>
	public int[] GetOptRecontractCnt()
	{
		return (int[])opt_recontract_cnt.Clone();
	}
	#endregion
}
