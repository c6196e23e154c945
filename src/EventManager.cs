using UnityEngine;

/// <summary>
/// The running events (App.em), as the server reports them ("event" of Qmyinfo / Qmainexplore):
/// the main (dungeon) event, the gacha event, the banner, the card exp and devil point bonuses.
/// An id of 0 means no such event. The art and texts of an event come from its EVENT_RESOURCE row
/// (key = event id), with the Def defaults where the row has none.
/// </summary>
public class EventManager
{
	/// <summary>
	/// What the event gacha is paid with.
	/// </summary>
	public enum EVT_GACHA_COST
	{
		CASH,
		EVENT_COIN,
	}

	/// <summary>
	/// main_event_type: how a dungeon event hands out its event coins.
	/// </summary>
	enum MAIN_EVENT_TYPE
	{
		NO_COIN = 0,	// no event coins
		LOOTING = 1,	// coins are found while exploring the event dungeon
		BATTLE = 2,		// coins are won in the event dungeon's battles
	}

	/// <summary>
	/// EVENT_RESOURCE.dungeon_type of an event with one dungeon of its own.
	/// </summary>
	const int SINGLE_DUNGEON_TYPE = 1;

	const string CASH_ITEM_ID = "cash";

	int main_event_id;
	int gacha_event_id;
	int banner_event_id;
	string event_item_id = string.Empty;
	int event_item_cost;
	int daily_card_exp;
	int main_event_type;
	int event_gacha_type;
	int daily_devilpoint = -1;

	public void Init(int main, int gacha, int banner_id, string ev_item_id, int ev_item_cost, int daily_card_exp,
		int main_event_type, int event_gacha_type, int daily_devilpoint)
	{
		this.main_event_id = main;
		this.gacha_event_id = gacha;
		this.banner_event_id = banner_id;
		this.event_item_id = ev_item_id ?? string.Empty;
		this.event_item_cost = ev_item_cost;
		this.daily_card_exp = daily_card_exp;
		this.main_event_type = main_event_type;
		this.event_gacha_type = event_gacha_type;
		this.daily_devilpoint = daily_devilpoint;
	}

	#region main (dungeon) event
	public bool Is_Dun_Event()
	{
		return main_event_id != 0;
	}

	public int Get_MainEvent_id()
	{
		return main_event_id;
	}

	/// <summary>
	/// The event has one dungeon, entered from its own panel, rather than a list in area 100000.
	/// </summary>
	public bool Is_Single_Dun()
	{
		return Is_Dun_Event()
			&& App.db.Get<int>(DATA_DB.DT.EVENT_RESOURCE, DATA_DB.EVENT_RESOURCE.dungeon_type, main_event_id) == SINGLE_DUNGEON_TYPE;
	}

	public bool LootingEventCoinGet()
	{
		return Is_Dun_Event() && main_event_type == (int)MAIN_EVENT_TYPE.LOOTING;
	}

	public bool ResultBattleEventCoinGet()
	{
		return Is_Dun_Event() && main_event_type == (int)MAIN_EVENT_TYPE.BATTLE;
	}

	public int GetEventDungeonBG_ID()
	{
		int bg_id = App.db.Get<int>(DATA_DB.DT.EVENT_RESOURCE, DATA_DB.EVENT_RESOURCE.bg_dungeon, main_event_id);
		return (bg_id != 0) ? bg_id : Def.EVENT_DUNGEON_BG_ID;
	}
	#endregion

	#region event coin
	/// <summary>
	/// The player's event coins are shown while an event gives them out or takes them as the gacha
	/// price.
	/// </summary>
	public bool Is_EventCoinView()
	{
		bool dungeon_coin = Is_Dun_Event() && main_event_type != (int)MAIN_EVENT_TYPE.NO_COIN;
		bool gacha_coin = Is_Gacha_Event() && Get_Event_Gacha_Cost_Type() == EVT_GACHA_COST.EVENT_COIN;
		return dungeon_coin || gacha_coin;
	}
	#endregion

	#region gacha event
	public bool Is_Gacha_Event()
	{
		return gacha_event_id != 0;
	}

	/// <summary>
	/// 0 draws one card, 1 draws eight (Fn.GetEventGachaCnt).
	/// </summary>
	public int Get_Event_Gacha_Type()
	{
		return event_gacha_type;
	}

	public EVT_GACHA_COST Get_Event_Gacha_Cost_Type()
	{
		return (event_item_id == CASH_ITEM_ID) ? EVT_GACHA_COST.CASH : EVT_GACHA_COST.EVENT_COIN;
	}

	/// <summary>
	/// The price of one event draw, in cash or event coins (Get_Event_Gacha_Cost_Type).
	/// </summary>
	public int Get_Event_Coin_Cost()
	{
		return event_item_cost;
	}

	/// <summary>
	/// UI_LOCALE id of the event gacha button's text.
	/// </summary>
	public int GetEventGachaBtnLocale()
	{
		int locale_id = App.db.Get<int>(DATA_DB.DT.EVENT_RESOURCE, DATA_DB.EVENT_RESOURCE.gacha_btn_locale, gacha_event_id);
		return (locale_id != 0) ? locale_id : Def.EVENT_GACHA_BTN_LOCALE;
	}

	/// <summary>
	/// UI_LOCALE id of the "draw again" question after an event draw.
	/// </summary>
	public int GetEventGachaRetryLocale()
	{
		int locale_id = App.db.Get<int>(DATA_DB.DT.EVENT_RESOURCE, DATA_DB.EVENT_RESOURCE.gacha_retry_locale, gacha_event_id);
		return (locale_id != 0) ? locale_id : Def.EVENT_GACHA_RETRY_LOCALE;
	}
	#endregion

	#region banner
	public bool Is_Banner_Event()
	{
		return banner_event_id != 0;
	}

	public int Get_BannerEvent_id()
	{
		return banner_event_id;
	}
	#endregion

	#region bonuses
	public bool Is_CardExp_Event()
	{
		return daily_card_exp != 0;
	}

	/// <summary>
	/// The card exp of the day in percent of the normal exp (e.g. 150).
	/// </summary>
	public int Get_CardExpEvent_id()
	{
		return daily_card_exp;
	}

	/// <summary>
	/// The devil point of the day in percent, -1 when there is no such bonus.
	/// </summary>
	public int Get_Daily_Devilpoint()
	{
		return daily_devilpoint;
	}
	#endregion
}
