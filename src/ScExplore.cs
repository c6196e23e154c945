/*
 * Runs the explore screen's world map: it labels and positions area buttons, opens a detail view
 * for a tapped area, and sends dungeon-entry requests. Awake clears the current dungeon, reads the
 * admission Area and wires the panels. It then builds the area-to-position table from
 * AREA_POSITION and labels each area button by its minimum level; it must run before that
 * labelling and any panel that looks up a position. A tap on an area goes through OnBtnDungeon,
 * which opens the dungeon scroll list for ordinary areas, the darkness panel for area 10000 or the
 * event panel for area 100000. Starting a dungeon runs a chain of checks: level, admission count,
 * energy, card capacity and OP. A confirm dialog in that chain can call back into a later step,
 * and the chain ends in App.lp.ReqEntDun or ReqEntDun_Relay. Back closes whichever view is open,
 * and Update counts down the timed dungeon.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
public class ScExplore : MonoBehaviour
{
	/// <summary>
	/// When true, CheckEnterDungeon ignores every request; nothing in this class sets it.
	/// </summary>
	public bool ent_dungeon;

	#region Member

	// component
	EUIImageButton btn_back;
	EUIImageButton btn_record_contest;
	NScrollList scroll_list;
	/// <summary>
	/// Indexed by the numeric country code wherever a map path is built, so it needs an entry for
	/// each code value used; index 4 points at the separate map object.
	/// </summary>
	string[] world_map_path = new string[]{"pnl_mid/pnl_world_map",
		"pnl_mid/pnl_world_map",
		"pnl_mid/pnl_world_map",
		"pnl_mid/pnl_world_map",
		"pnl_mid/pnl_world_map_chn",
		"pnl_mid/pnl_world_map",
	};
	/// <summary>
	/// Local position of pnl_mid/go_button_pos, passed to Scale_SelectedDungeonButton together with
	/// the chosen area's map position.
	/// </summary>
	Vector3 m_go_button_pos;
	GoWorldMap m_world_map;
	/// <summary>
	/// Area id to map position for the current country, filled by InitDunList. Its keys also decide
	/// which area buttons InvalidateScrDungeonMapMinLevel visits, and a missing key makes the
	/// lookups in the Show*InfoPnl methods throw.
	/// </summary>
	Dictionary<int, Vector3> m_dun_list = new Dictionary<int, Vector3>();
	/// <summary>
	/// Large collider enabled while a list or info panel is open and disabled when it closes.
	/// </summary>
	GameObject m_touch;
	/// <summary>
	/// Admission data taken from App.my in Awake; every area, dungeon and cost lookup on this
	/// screen reads it.
	/// </summary>
	Area area;
	UILabel m_lbl_dungeon_title;
	UILabel m_lbl_dungeon_history;
	UISprite spr_dungeon_title_down_bg;
	UISprite spr_text_box;

	// panel : darkness
	UIPanel m_pnl_darkness;
	EUIImageButton m_btn_darkness;
	UILabel m_lbl_darkness_title;
	UILabel m_lbl_darkness_history;
	UILabel m_lbl_darkness_cost;
	UILabel m_lbl_darkness_record;
	UILabel m_lbl_darkness_relay;
	UILabel m_lbl_darkness_relay_cost;
	// variable
	bool is_darkness_info;

	// panel : event_dungeon
	UIPanel m_pnl_event_dungeon;
	EUIImageButton m_btn_event_dungeon;
	EUIImageButton m_btn_continue;
	EUIImageButton m_btn_abyss_reward;
	EUIImageButton btn_edit_party;
	UILabel m_lbl_event_title;
	UILabel m_lbl_event_history;
	UILabel m_lbl_event_cost;
	UILabel m_lbl_event_record;
	UILabel lbl_timer;

	// variable
	bool is_event_panel;

	// lose_type
	Def.BATTLE_TYPE losetype;

	/// <summary>
	/// World map position saved on each area tap and handed back to Scale_HideDungeonList when a
	/// view closes.
	/// </summary>
	Vector3 my_pos;

	#endregion
	#region Life-Cycle
	void Awake()
	{
		// The current dungeon and darkness state are reset before any panel reads them.
		App.my.dungeon = null;
		App.my.root_of_darkness = 0;

		area = App.my.dungeon_admition_info;

		// Order matters: InvalidateScrDungeonMapMinLevel needs both m_world_map from InitComponent
		// and the positions from InitDunList.
		InitComponent();
		InitDunList();
		IninComponent_Darkness();
		InvalidateScrDungeonMapMinLevel();	// 입장가능레벨에 따른 지역표시

		App.sound.Play("bg_lobby");

		App.my.InvalidateInfoPanel();

		// Runs last, so its hiding of btn_dungeon_9 is not undone by the button setup above.
		CheckFlag2JpnVersion();
	}

	// Use this for initialization
	void Start ()
	{
		// The dungeon list starts hidden; ShowDungeonList shows it again.
		App.hom.Hide (scroll_list.gameObject);
		GameObject go_list_button = Extensions.GetGobj (this, world_map_path[(int)App.conf.country_code] + "/grp_world_map/grp_btn_dungeon");
		// Each area button's background sprite is marked changed so that it is redrawn on the
		// first frame.
		foreach (Transform c in go_list_button.transform) {
			UISlicedSprite spr_bg = Extensions.FGetComp<UISlicedSprite> (c.gameObject, "spr_bg");
			spr_bg.MarkAsChanged ();
		}

		Dictionary<string, object> ctx = App.sm.PeekCTX ();
		// The scene context must carry a losetype entry holding an int; the dictionary indexer
		// throws if the key is absent.
		losetype = (Def.BATTLE_TYPE)(int)ctx ["losetype"];
		ShowLoseHelpDlg ();

		// The flag is cleared before the darkness panel opens, so the shortcut fires once.
		if (App.kakao.is_kakao_special)
		{
			App.kakao.is_kakao_special		= false;
			OnBtnRecordContest();
		}
	}

	/// <summary>
	/// 일본버전인 경우, orpview가 1일때 활성화 하는 던젼을 판정여부
	/// </summary>
	void CheckFlag2JpnVersion()
	{
		// Only for Japan and Taiwan: when orpview is 0, the btn_dungeon_9 area button is hidden.
		if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan ||
			App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) {

			if (App.sv.control_flag.orpview == 0)
			{
				GameObject go = Extensions.GetGobj(this, world_map_path[(int)App.conf.country_code] + "/grp_world_map/grp_btn_dungeon/btn_dungeon_9");
				Extensions.SetActiveR(go, false);
			}
		}
	}

	/// <summary>
	/// The three gates are tested in order and the first one met stops the rest. The confirm dialog
	/// then calls TutorialStart by name on this object.
	/// </summary>
	void TutorialCheck()
	{
		if (MergeTutorial () || ArenaTutorial () || SkillSwapTutorial())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MOVE_MAIN_FOR_TUTORIAL),gameObject,"TutorialStart");
			return;
		}
	}
	/// <summary>
	/// Example: a level 5 user whose story request 10001 is not cleared triggers the prompt; at
	/// level 4 it does not.
	/// </summary>
	bool MergeTutorial()
	{
		return (App.my.user_info.Get_lvl () >= 5 && !App.my.story_info.IsClearRequest(10001));
	}
	bool ArenaTutorial()
	{
		return (App.my.user_info.Get_lvl () >= 10 && !App.my.story_info.IsClearRequest(10002));
	}
	bool SkillSwapTutorial()
	{
		return (App.my.user_info.Get_lvl () >= 15 && !App.my.story_info.IsClearRequest(10003));
	}
	/// <summary>
	/// Leaves for main explore, where the tutorial is expected to start.
	/// </summary>
	void TutorialStart()
	{
		App.lp.ReqMainExplore ();
	}


	/// <summary>
	/// init component
	/// </summary>
	void InitComponent()
	{
		Extensions.AddEvent (btn_back, this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		Extensions.AddEvent (btn_record_contest, this, "pnl_bottom/grp_button/btn_record_contest", "OnBtnRecordContest");
		Extensions.AddEvent (btn_edit_party, this, "pnl_bottom/grp_button/btn_edit_party", "OnBtnEditParty");

		if (App.conf.country_code != Conf.LOCALE_COUNTRY.China) {
			m_world_map = this.FGetComp<GoWorldMap> ("pnl_mid/pnl_world_map");
			m_world_map.SetActiveR (true);
		} else {
			m_world_map = this.FGetComp<GoWorldMap> ("pnl_mid/pnl_world_map_chn");
			m_world_map.SetActiveR (true);
		}

		// Pushes the dungeon list forward to z -15 before its NScrollList is set up.
		Transform seek_tran = this.transform.FindChild ("pnl_mid/grp_dungeon_list");
		Vector3 sc_loc = seek_tran.localPosition;
		sc_loc.z = -15f;
		seek_tran.localPosition = sc_loc;
		scroll_list = this.FGetComp<NScrollList> ("pnl_mid/grp_dungeon_list");
		// Each list row is built from the itm_dungeon prefab.
		scroll_list.Init (App.prefab.LoadPrefab ("ScrollList/itm_dungeon"), 1, false);
		scroll_list.gameObject.SetActiveR (true);

		// world map drag panel
		GameObject go = new GameObject ("UIDragPanelContents");
		BoxCollider clider = go.AddComponent<BoxCollider>();
		clider.size = new Vector3(640f,960f, 0f);
		go.FGetComp<UIDragPanelContents> ().draggablePanel = m_world_map.draggable_pnl;

		// touch_collider
		m_touch = new GameObject ("touch_collider");
		BoxCollider collider = m_touch.AddComponent<BoxCollider>();
		collider.center = new Vector3(0f, 99f, -10f);
		collider.size = new Vector3(962f, 1082f, 0f);
		m_touch.SetActiveR (false);

		// make child
		GameObject pnl_mid = Extensions.GetGobj(this, "pnl_mid");
		pnl_mid.AddChild (go);
		pnl_mid.AddChild (m_touch);

		lbl_timer = this.FGetComp<UILabel> ("pnl_mid/grp_today/lbl_timer");

		// Captured once here and reused for every button scale-up.
		m_go_button_pos = transform.FindChild ("pnl_mid/go_button_pos").localPosition;
		m_lbl_dungeon_title = Extensions.FGetComp<UILabel> (this, "pnl_mid/grp_dungeon_list/grp_dungeon_info/lbl_dungeon_title_down");
		m_lbl_dungeon_history = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_dungeon_list/grp_dungeon_info/lbl_dungeon_history");
		// The area title, description and their backgrounds stay hidden until ShowDungeonDesc
		// runs.
		m_lbl_dungeon_title.SetActiveR (false);
		m_lbl_dungeon_history.SetActiveR (false);

		spr_dungeon_title_down_bg = Extensions.FGetComp<UISprite> (this, "pnl_mid/grp_dungeon_list/grp_dungeon_info/spr_dungeon_title_down_bg");
		spr_text_box = Extensions.FGetComp<UISprite> (this, "pnl_mid/grp_dungeon_list/grp_dungeon_info/spr_text_box");
		spr_dungeon_title_down_bg.SetActiveR (false);
		spr_text_box.SetActiveR (false);

		// The event panel is built only when a dungeon event is running and it is a single
		// dungeon; otherwise m_pnl_event_dungeon stays null.
		if (App.em.Is_Dun_Event () && App.em.Is_Single_Dun()) {
			InitComponent_event_dungeon ();
		}

		// Shows the event coin balance as now and "/max" on the main list.
		if (App.em.Is_EventCoinView ()) {
			UIPanel pnl_event = Extensions.FGetComp<UIPanel>(this, "pnl_mid/grp_dungeon_list/grp_event");
			pnl_event.SetActiveR (true);
			UISprite spr_event = Extensions.FGetComp<UISprite>(this, "pnl_mid/grp_dungeon_list/grp_event/spr_icon_event");
			UILabel lbl_now = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_dungeon_list/grp_event/lbl_now");
			UILabel lbl_sum = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_dungeon_list/grp_event/lbl_sum");

			AppTools.ChangeUISpriteAtlas (spr_event, "Gstar/event/event_assets", "icon_event");
			lbl_now.SetText (App.my.wallet_info.Get_event_coin ());
			lbl_sum.SetText ("/" + App.my.wallet_info.Get_event_coin_max ());
		}
	}

	// 이벤트 던젼
	void InitComponent_event_dungeon()
	{
		// Looks up the event panel and its labels under grp_dungeon_list_event, then starts it
		// hidden.
		m_pnl_event_dungeon = Extensions.FGetComp<UIPanel> (this, "pnl_mid/grp_dungeon_list_event");
		Extensions.AddEvent (m_btn_event_dungeon, this, "pnl_mid/grp_dungeon_list_event/btn_dungeon_100000", "OnBtnEventDungeon");
		m_lbl_event_title = m_pnl_event_dungeon.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_title_down");
		m_lbl_event_history = m_pnl_event_dungeon.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_history");
		m_lbl_event_cost = m_pnl_event_dungeon.FGetComp<UILabel> ("grp_consume_cost/lbl_cost");
		m_lbl_event_record = m_pnl_event_dungeon.FGetComp<UILabel> ("grp_total_record/lbl_cost");

		UIPanel pnl_event = m_pnl_event_dungeon.GetComp<UIPanel>("grp_event");
		UILabel lbl_now = pnl_event.GetComp<UILabel>("lbl_now");
		UILabel lbl_sum = pnl_event.GetComp<UILabel>("lbl_sum");
		lbl_now.SetText (App.my.wallet_info.Get_event_coin ());
		lbl_sum.SetText ("/" + App.my.wallet_info.Get_event_coin_max ());
			
		ShowEventInfoPnl (false);
	}

	/// <summary>
	/// Showing the panel turns on the touch collider, enlarges area 100000's button and refreshes
	/// the labels; hiding only deactivates the panel.
	/// </summary>
	void ShowEventInfoPnl(bool visible)
	{
		is_event_panel = visible;
		m_pnl_event_dungeon.SetActiveR (is_event_panel);
		if (is_event_panel)
		{
			m_touch.SetActiveR (true);
			m_world_map.Scale_SelectedDungeonButton(m_go_button_pos, m_dun_list[100000]);
			Invalidate_EventPanelInfo ();
		}
	}
	/// <summary>
	/// The cost shown is need_resource[0] of the first dungeon row of area 100000; with no rows,
	/// only title and description are set.
	/// </summary>
	void Invalidate_EventPanelInfo()
	{
		m_lbl_event_title.SetText (App.db.GetLocale (LOCALE_DB.LT.AREA_LOCALE, 100000));
		m_lbl_event_history.SetText (App.db.GetLocale (LOCALE_DB.LT.AREA_DESC_LOCALE, 100000));

		List<DungeonData> datas = area.GetData_from_AreaID (100000);
		if (datas.Count > 0)
		{
			DungeonData data = datas [0];
			int energy_idx = 0;
			m_lbl_event_cost.SetText (data.need_resource [energy_idx]);
			m_lbl_event_record.SetText (App.my.user_info.Get_dungeon_record ());
		}
	}
	bool IsShowEventInfo()
	{
		return is_event_panel;
	}

	/// <summary>
	/// need_resource is read as [0] energy, [1] fp, [2] event coin and [3] coin. Low energy opens
	/// the energy purchase dialog, and low event coin shows GOODS_INSUFFICIENT.
	/// </summary>
	void OnBtnEventDungeon()
	{
		int can_have_card_num = App.my.user_info.GetMaxOwnCardCnt ();
		int now_have_card_num = App.my.GetCardCountWithoutTrade ();

		List<DungeonData> datas = area.GetData_from_AreaID (100000);
		if (datas.Count > 0)
		{
			DungeonData data = datas [0];
			int energy_idx = data.need_resource [0];
			int event_coin_idx = data.need_resource [2];

			if (App.my.energy_info.GetCurrEnerge () < energy_idx) {
				App.mdm.PushComp<DlgBuyEnergy> ("dlg_select_yuki");
				return;
			}
			if (App.my.wallet_info.Get_event_coin() < event_coin_idx) {
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GOODS_INSUFFICIENT));
				return;
			}
		}

		// 카드 보유 수 체크
		if( now_have_card_num >= can_have_card_num)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT));
			return;
		}
		else if(now_have_card_num >= can_have_card_num - 10)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WARNING_CARD_POSSESSION_LIMIT),
				GoToEventDungeon);
			return;
		}

		GoToEventDungeon ();
	}
	/// <summary>
	/// The dungeon id comes from App.fn.GetEventDungeonID, while the area id sent is always 100000.
	/// Dialogs are popped whether or not a request went out.
	/// </summary>
	void GoToEventDungeon()
	{
		List<DungeonData> datas = area.GetData_from_AreaID (100000);
		if (datas.Count > 0)
		{
			DungeonData data = datas [0];
			int dungeon_id = App.fn.GetEventDungeonID ();
			int fp_idx = data.need_resource [1];
			int event_coin_idx = data.need_resource [2];
			int energy_idx = data.need_resource [0];
			int coin_idx = data.need_resource [3];

			int area_id = 100000;
			DungeonInfo dungeon_info = area.GetDungeonInfo (dungeon_id);
			int length = dungeon_info.length;

			List<object> param = new List<object>{dungeon_id, area_id, length};
			App.lp.ReqEntDun (dungeon_id, fp_idx, event_coin_idx, energy_idx, coin_idx, param);
		}
		App.mdm.PopAll ();
	}

	/// <summary>
	/// Wires the darkness start, continue and reward buttons, then starts the panel hidden.
	/// </summary>
	void IninComponent_Darkness()
	{
		m_pnl_darkness = Extensions.FGetComp<UIPanel> (this, "pnl_mid/grp_darkness");
		Extensions.AddEvent (m_btn_darkness, this, "pnl_mid/grp_darkness/btn_start", "OnBtnDarkness");
		Extensions.AddEvent (m_btn_continue, this, "pnl_mid/grp_darkness/btn_continue", "OnBtnContinue");
		Extensions.AddEvent (m_btn_abyss_reward, this, "pnl_mid/grp_darkness/btn_abyss_reward", "OnBtnAbyssReward");
		m_lbl_darkness_title = m_pnl_darkness.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_title_down");
		m_lbl_darkness_history = m_pnl_darkness.FGetComp<UILabel> ("grp_dungeon_info/lbl_dungeon_history");
		m_lbl_darkness_cost = m_pnl_darkness.FGetComp<UILabel> ("grp_consume_cost/lbl_cost");
		m_lbl_darkness_record = m_pnl_darkness.FGetComp<UILabel>("grp_total_record/lbl_cost");
		m_lbl_darkness_relay = m_pnl_darkness.FGetComp<UILabel>("grp_last_record/lbl_cost");
		m_lbl_darkness_relay_cost = m_pnl_darkness.FGetComp<UILabel>("btn_continue/grp_coin/lbl_coin");
		ShowDarknessInfoPnl (false);
	}

	void OnBtnAbyssReward()
	{
		App.mdm.Push("dlg_darkness_cell_reward");
	}

	/// <summary>
	/// Continuing needs a positive relay count. The premium list is [type, cost] from area.premium,
	/// and its cost is checked against coins in Check_Req_Dungeon_Ent.
	/// </summary>
	void OnBtnContinue()
	{
		if (App.my.root_of_darkness_relay <= 0) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CANNOT_RELAY));
			return;
		}

		List<object> premium = new List<object> ();
		premium.Add (area.premium.type);
		premium.Add (area.premium.cost);
		if (Check_Req_Dungeon_Ent (premium)) {
			GoToDarkness (premium);
		}
	}
	/// <summary>
	/// Same pattern as ShowEventInfoPnl, keyed on area 10000.
	/// </summary>
	void ShowDarknessInfoPnl(bool visible)
	{
		is_darkness_info = visible;
		m_pnl_darkness.SetActiveR (is_darkness_info);
		if (is_darkness_info)
		{
			m_touch.SetActiveR (true);
			m_world_map.Scale_SelectedDungeonButton(m_go_button_pos, m_dun_list[10000]);
			Invalidate_darknessPanelInfo ();
		}
	}
    
    /// <summary>
    /// 파티편성 버튼
    /// </summary>
    private void OnBtnEditParty()
    {
        // Opens party editing with the current party cards as edit_cards.
        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("edit_cards", App.my.GetPartyCards());
        App.sm.PushCom<ScEditParty>("pnl_edit_party", arg);
    }
    
    /// <summary>
    /// 기록/도전
    /// </summary>
    void OnBtnRecordContest()
	{
		// Refuses while the darkness panel is open; an open dungeon list is closed first, since
		// only one view should be up.
		if (IsShowDarknessInfo ()) {
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ALREADY_DARKNESS_PNL));
			return;
		}

		if (IsShowingDungeonList ()) {
			HideDungeonList ();
		}
		ShowDarknessInfoPnl (true);
	}
	bool IsShowDarknessInfo()
	{
		return is_darkness_info;
	}
	/// <summary>
	/// Fills the darkness panel from the first dungeon row of area 10000: cost need_resource[0],
	/// total record, relay count and the premium cost for continuing.
	/// </summary>
	void Invalidate_darknessPanelInfo()
	{
		m_lbl_darkness_title.SetText (App.db.GetLocale (LOCALE_DB.LT.AREA_LOCALE, 10000));
		m_lbl_darkness_history.SetText (App.db.GetLocale (LOCALE_DB.LT.AREA_DESC_LOCALE, 10000));

		List<DungeonData> datas = area.GetData_from_AreaID (10000);
		if (datas.Count > 0)
		{
			DungeonData data = datas [0];
			int energy_idx = 0;
			m_lbl_darkness_cost.SetText (data.need_resource [energy_idx]);
			m_lbl_darkness_record.SetText (App.my.user_info.Get_dungeon_record ());
			m_lbl_darkness_relay.SetText (App.my.root_of_darkness_relay);
			m_lbl_darkness_relay_cost.SetText (area.premium.cost);
		}

		// 어둠의 문 최초진입시 출력되는 스프라이트.
		GameObject go_first_enter = Extensions.GetGobj (this, "pnl_mid/grp_darkness/grp_first_enter");
		// The first-entry sprite shows only while first_darkness is 1; GoToDarkness clears it.
		Extensions.SetActiveR (go_first_enter, (App.my.daily_event.first_darkness == 1));
	}
		
	/// <summary>
	/// 어둠의 문 던전
	/// </summary>
	void OnBtnDarkness()
	{
		// A null argument means a fresh start rather than a relay.
		if (Check_Req_Dungeon_Ent ()) {
			GoToDarkness (null);
		}
	}
	/// <summary>
	/// Returns true only when every check passes and no dialog was opened. Energy comes first, then
	/// coin for a relay, then card capacity. If a dialog opens, it later calls GoToDarkness with
	/// the same obj.
	/// </summary>
	bool Check_Req_Dungeon_Ent(object obj = null)
	{
		int can_have_card_num = App.my.user_info.GetMaxOwnCardCnt ();
		int now_have_card_num = App.my.GetCardCountWithoutTrade ();
		List<DungeonData> datas = area.GetData_from_AreaID (10000);
		if (datas.Count > 0) {
			DungeonData data = datas [0];
			int energy_idx = data.need_resource [0];

			if (App.my.energy_info.GetCurrEnerge () < energy_idx) 
			{
				App.mdm.PushComp<DlgBuyEnergy> ("dlg_select_yuki");
				return false;
			}
		}

		// obj, when given, must be the [type, cost] list built by OnBtnContinue; element 1 is
		// compared with the coin balance.
		if (obj != null) {
			List<object> premium = obj as List<object>;
			int coin_idx = Extensions.Get<int> (premium, 1);
			if (coin_idx > App.my.wallet_info.Get_coin ()) {
				App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
				return false;
			}
		}

		// 카드 보유 수 체크
		if( now_have_card_num >= can_have_card_num)	
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT));
			return false;
		}
		else if(now_have_card_num >= can_have_card_num - 10)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WARNING_CARD_POSSESSION_LIMIT),
				GoToDarkness, obj);
			return false;
		}

		// A fresh start while the relay count is non-zero needs DARKNESS_BEGIN_MSG to be confirmed
		// first.
		if (obj == null && App.my.root_of_darkness_relay != 0) {
			App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.DARKNESS_BEGIN_MSG),
				GoToDarkness, obj);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Dungeon and area id are both 10000, and length comes from that dungeon's info. A null obj
	/// sends a plain entry; otherwise the premium type and cost go with a relay entry.
	/// </summary>
	void GoToDarkness(object obj)
	{
		List<DungeonData> datas = area.GetData_from_AreaID (10000);
		if (datas.Count > 0)
		{
			DungeonData data = datas [0];
			DungeonInfo drk_dungeon = area.GetDungeonInfo (10000);

			int dungeon_id = 10000;
			int fp_idx = data.need_resource [1];
			int event_coin_idx = data.need_resource [2];
			int energy_idx = data.need_resource [0];
			int coin_idx = data.need_resource [3];

			int area_id = 10000;
			int length = drk_dungeon.length;
			List<object> param = new List<object>{ dungeon_id, area_id, length };
			List<object> premium = obj as List<object>;

			// Cleared before either request, so the first-entry sprite is gone on return.
			App.my.daily_event.first_darkness = 0;		// 어둠의 문 최초진입 해제.

			if (obj == null) {
				App.lp.ReqEntDun (dungeon_id, fp_idx, event_coin_idx, energy_idx, coin_idx, param);
			} else {
				App.lp.ReqEntDun_Relay (dungeon_id, fp_idx, event_coin_idx, energy_idx, coin_idx, param,
					Extensions.Get<string> (premium, 0), Extensions.Get<int> (premium, 1));
			}
		}
		App.mdm.PopAll ();
	}

	/// <summary>
	/// 입장가능레벨에 따른 디스플레이처리
	/// </summary>
	void InvalidateScrDungeonMapMinLevel()
	{
		// For each area with dungeons, this hooks map dragging and writes the minimum level into
		// both label groups. It shows the level group while locked and the name group once
		// reachable. Areas without dungeons are hidden.
		int iUserLvl = App.my.user_info.Get_lvl ();
		int area_num = 0;
		int max_level = 0;

		string path_fix = world_map_path [(int)App.conf.country_code] + "/grp_world_map/grp_btn_dungeon/";
		foreach (KeyValuePair<int,Vector3> di in m_dun_list)
		{

			GameObject go_btn = Extensions.GetGobj (this, string.Format (world_map_path[(int)App.conf.country_code] + "/grp_world_map/grp_btn_dungeon/btn_dungeon_{0}", di.Key));
			if (area.GetDunCount_InArea (di.Key) != 0)
			{
				// max_level is raised by every reachable area, including keys of 10000 and above,
				// but area_num only takes keys below 10000.
				int iMinLvl = area.GetMinLevel (di.Key);
				go_btn.FGetComp<UIDragPanelContents> ().draggablePanel = m_world_map.FGetComp<UIDraggablePanel>();

				this.FGetComp<UILabel> (path_fix + "btn_dungeon_" + di.Key + "/grp_level/lbl_level").SetText (iMinLvl.ToString());
				this.FGetComp<UILabel> (path_fix + "btn_dungeon_" + di.Key + "/grp_dungeon_name/lbl_level").SetText (iMinLvl.ToString());

				// Example: at user level 12, areas 1 (min 1) and 2 (min 10) are reachable and area
				// 3 (min 20) is not, so area_num ends as 2.
				if (iUserLvl >= iMinLvl)
				{
					if (iMinLvl > max_level) {
						max_level = iMinLvl;
						// 진입가능 최고 지역. 특수 지역은 skip
						if (di.Key < 10000)
							area_num = di.Key;
					}
					Extensions.SetActiveR (Extensions.GetGobj (this, path_fix + "btn_dungeon_" + di.Key + "/grp_level"), false);
				}
				else {
					Extensions.SetActiveR (Extensions.GetGobj (this, path_fix + "btn_dungeon_" + di.Key + "/grp_dungeon_name"), false);
				}

				EUIImageButton btn = Extensions.AddEvent (this.FGetComp<EUIImageButton> (path_fix + "btn_dungeon_" + di.Key), this,
					path_fix + "btn_dungeon_" + di.Key, "OnBtnDungeon");
				// The button for area 100000 is visible only while a dungeon event is running.
				if (btn != null && di.Key == 100000)
				{
					if (App.em.Is_Dun_Event ())
						btn.SetActiveR (true);
					else
						btn.SetActiveR (false);
				}
			}
			else
			{
				go_btn.SetActiveR (false);
			}
		}

		// The timed dungeon button and the today group follow App.my.time_dungeon, and the today
		// group opens area 30000 through OnBtnTimeDungeon.
		Extensions.SetActiveR (Extensions.GetGobj (this, path_fix + "btn_dungeon_30000"), App.my.time_dungeon);
		UIButtonMessage btn_today_dun = this.FGetComp<UIButtonMessage> ("pnl_mid/grp_today");
		btn_today_dun.SetActiveR (App.my.time_dungeon);
		btn_today_dun.AddEvent (this.gameObject, "OnBtnTimeDungeon");

		// 가능한 최고 지역만 표시.
		if (area_num > 0)
			m_world_map.move (m_dun_list[area_num]);
		else
			m_world_map.move (m_dun_list[1]);
	}
	/// <summary>
	/// Each frame while a timed dungeon runs, the remaining time is shown as hours, minutes and
	/// seconds. TimeSpan.Hours drops whole days, so 1 day 2 hours shows as 02. Once the end time
	/// passes, the label is cleared and both timed buttons are hidden.
	/// </summary>
	void Update()
	{
		if (App.my.time_dungeon) 
		{
			System.DateTime t1 = App.my.time_dungeon_end_time;
			System.DateTime t2 = App.clock.GetSyncUtcTime ();
			if (t1.CompareTo (t2) > 0) 
			{
				System.TimeSpan ts = t1 - t2;
				lbl_timer.SetText (string.Format ("{0:00} : {1:00} : {2:00}", ts.Hours, ts.Minutes, ts.Seconds));
			} 
			else 
			{
				lbl_timer.SetText (string.Empty);
				this.FGetComp<UIButtonMessage> ("pnl_mid/grp_today").SetActiveR (false);
				Extensions.GetGobj(this, world_map_path[(int)App.conf.country_code] + "/grp_world_map/grp_btn_dungeon/btn_dungeon_30000").SetActiveR (false);
			}
		}
	}
	/// <summary>
	/// Sets up the wanted panel: the count label reads "X" plus the daily count, the wanted mark is
	/// enabled only when the count is 0, and the thumbnail shows the wanted card.
	/// </summary>
	void InitCompWanted()
	{
		int card_id = App.my.daily_event.daily_wanted_devil_id;
		int wanted_cnt = App.my.daily_event.daily_wanted_devil_cnt;

		GameObject go_wanted = Extensions.GetGobj (this, "pnl_mid/pnl_wanted");
		UILabel lbl_int = Extensions.FGetComp<UILabel> (this, "pnl_mid/pnl_wanted/lbl_int");
		UIPanel pnl_wanted_mark = Extensions.FGetComp<UIPanel> (this, "pnl_mid/pnl_wanted/pnl_wanted_mark");
		UISprite spr_icon = Extensions.FGetComp<UISprite> (this, "pnl_mid/pnl_wanted/dspr_card_thumbnail");

		pnl_wanted_mark.enabled = (wanted_cnt == 0);
		go_wanted.FGetComp<UIButtonMessage> ().AddEvent (this.gameObject, "OnClickWanted");
		lbl_int.SetText ("X" + wanted_cnt);
		AppTools.ChangeCardSpriteAtlas (spr_icon, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
	}

	/// <summary>
	/// Closes the first open view in order: dungeon list, darkness panel, event panel. Only when
	/// none is open does it go back to main explore.
	/// </summary>
	void OnBtnBack()
	{
		if( IsShowingDungeonList() )
		{
			HideDungeonList();
		} 
		else if (IsShowDarknessInfo ())
		{
			m_touch.SetActive (false);
			m_world_map.Scale_HideDungeonList(my_pos);
			ShowDarknessInfoPnl (false);
		}
		else if (IsShowEventInfo())
		{
			m_touch.SetActive (false);
			m_world_map.Scale_HideDungeonList(my_pos);
			ShowEventInfoPnl (false);
		}
		else
		{
			App.lp.ReqMainExplore();
		}
	}

	void OnBtnTimeDungeon()
	{
		OnBtnDungeon (Extensions.GetGobj (this, world_map_path[(int)App.conf.country_code] + "/grp_world_map/grp_btn_dungeon/btn_dungeon_30000"));
	}
	/// <summary>
	/// Parses the area id from the button name's suffix, for example btn_dungeon_30000 gives 30000.
	/// Names without the prefix are ignored, and a non-numeric suffix makes Convert.ToInt32 throw.
	/// </summary>
	void SelectedDungeonButton(GameObject obj)
	{
		// button의 크기를 확대한다.
		string btn_name = obj.name;
		string fix_btn_name = "btn_dungeon_";
		if (!btn_name.Contains (fix_btn_name))
			return;
		
		int dungeon_num = Convert.ToInt32(btn_name.Replace (fix_btn_name, string.Empty));
		m_world_map.Scale_SelectedDungeonButton(m_go_button_pos, m_dun_list[dungeon_num]);
	}

	// 던전영역을 선택했을때.
	void OnBtnDungeon(GameObject obj)
	{
		// Taps are ignored while any view is open, so only one area is handled at a time.
		if (IsShowingDungeonList () || IsShowDarknessInfo () || IsShowEventInfo ()) {
			return;
		}

		// Saved before the button is enlarged, so a close or a level failure can restore the map.
		my_pos = m_world_map.gameObject.transform.localPosition;
		SelectedDungeonButton (obj);

		string btn_name = obj.name;
		string fix_btn_name = "btn_dungeon_";
		if (!btn_name.Contains (fix_btn_name))
			return;
		
		int dungeon_num = Convert.ToInt32(btn_name.Replace (fix_btn_name, string.Empty));

		// Below the minimum level, the enlargement just applied is undone and an
		// insufficient-level message is shown.
		int iMinLvl = area.GetMinLevel (dungeon_num);
		if (iMinLvl > App.my.user_info.Get_lvl ())
		{
			m_world_map.Scale_HideDungeonList(my_pos);
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL));
			return;
		}

		if (dungeon_num == 10000) {
			// 어둠의 문
			ShowDarknessInfoPnl (true);
		} else if (dungeon_num == 100000 && App.em.Is_Single_Dun()) {
			// 이벤트 던젼
			ShowEventInfoPnl (true);
		} else {
			// Area 100000 falls through to this ordinary list when the event is not a single
			// dungeon.
			ShowDungeonList (dungeon_num);
			ShowDungeonDesc (dungeon_num);
		}
	}

	void ShowDungeonDesc(int area)
	{
		string title = App.db.GetLocale (LOCALE_DB.LT.AREA_LOCALE, area);
		string desc = App.db.GetLocale (LOCALE_DB.LT.AREA_DESC_LOCALE, area);
		m_lbl_dungeon_title.SetText (title);
		m_lbl_dungeon_history.SetText (desc);

		m_lbl_dungeon_title.SetActiveR (true);
		m_lbl_dungeon_history.SetActiveR (true);
		spr_dungeon_title_down_bg.SetActiveR (true);
		spr_text_box.SetActiveR (true);
	}

	/// <summary>
	/// A non-empty list is what marks the list as open, so HideDungeonList has to clear it.
	/// </summary>
	bool IsShowingDungeonList()
	{
		return scroll_list.Count != 0;
	}

	/// <summary>
	/// Undoes ShowDungeonList and ShowDungeonDesc: restores the map, hides and clears the list,
	/// turns off the touch collider and hides the description.
	/// </summary>
	void HideDungeonList()
	{
		if( !IsShowingDungeonList() )
			return;

		m_world_map.Scale_HideDungeonList (my_pos);
		App.hom.Hide (scroll_list.gameObject);
		scroll_list.Clear ();
		m_touch.SetActive (false);
		m_lbl_dungeon_title.SetActiveR (false);
		m_lbl_dungeon_history.SetActiveR (false);
		spr_dungeon_title_down_bg.SetActiveR (false);
		spr_text_box.SetActiveR (false);
	}

	/// <summary>
	/// Shows the dungeon list.
	/// </summary>
	/// <param name="area_num">Area number.</param>
	void ShowDungeonList(int area_num)
	{

		// Dungeons with no DungeonData for the user are skipped, so the rows match can_go_list
		// below.
		App.hom.Show (scroll_list.gameObject);
		List<DungeonInfo> dun_info_list = area.GetDungeonInfos (area_num);
		scroll_list.Clear ();
		foreach (DungeonInfo i in dun_info_list) 
		{
			int id = i.id;
			DungeonData dData = area.GetData_from_DunID (id);
			if (dData == null)
				continue;

			ItmDungeon itm = scroll_list.Add ().FGetComp<ItmDungeon> ();
			itm.Init (i, dData);
		}

		scroll_list.SetDragAmount (70);
		scroll_list.AddConfirmEvt (this.gameObject, "SelectDungeonList");
		scroll_list.AddFocusEvt (this.gameObject, "OnSelectReady");
		scroll_list.standard_slot = 1;
		List<DungeonInfo> can_go_list = dun_info_list.FindAll ((DungeonInfo di) => {
			return area.GetData_from_DunID(di.id) != null;
		});

		// Focuses the last reachable row. Example: rows with minimum levels 1, 5, 10 and 20 at
		// user level 12 give index 2. With no reachable row, FindLastIndex returns -1.
		int idx = can_go_list.FindLastIndex ((DungeonInfo di) => {
			return di.min_user_level <= App.my.user_info.Get_lvl ();
		});
		scroll_list.MoveTo (idx);
		m_touch.SetActive (true);
	}

	void SelectDungeonList(ItmDungeon itm)
	{
		App.sound.Play(Def.SOUND.se_select);
		// Ids below 1000, ids 20000 to 99999, and ids above 100000 outside a single event first
		// show the reward info dialog, which calls CheckEnterDungeon. Every other id goes straight
		// to the checks.
		if (itm.id < 1000 ||
			(itm.id >= 20000 && itm.id < 100000) ||
			(itm.id > 100000 && !App.em.Is_Single_Dun())
			)
		{
			DlgDungeonRewardInfo dlg = App.mdm.PushComp<DlgDungeonRewardInfo> ("dlg_dungeon_num_result");
			dlg.AddEvent (CheckEnterDungeon, itm);
			dlg.UpdateData (itm);
		}
		else
			CheckEnterDungeon (itm);
	}

	/// <summary>
	/// Checks in order: level, admission count, energy, card capacity, OP balance, and then the
	/// extra confirmation for ids 1000 to 9999.
	/// </summary>
	void CheckEnterDungeon(object obj)
	{
		if (ent_dungeon)
			return;

		ItmDungeon itm = obj as ItmDungeon;
		int can_have_card_num = App.my.user_info.GetMaxOwnCardCnt ();
		int now_have_card_num = App.my.GetCardCountWithoutTrade ();

		if( App.my.user_info.Get_lvl() < itm.lvl )
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL));
			return;
		}

		// An admission limit of 0 means no limit.
		if( itm.admission_cnt_limit!=0 && itm.cur_admission_cnt >= itm.admission_cnt_limit )
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DUNGEON_ADDMITION_LIMIT));
			return;
		}

		if( App.my.energy_info.GetCurrEnerge() < itm.energy) 
		{
			App.mdm.PushComp<DlgBuyEnergy> ("dlg_select_yuki");
			return;
		}

		// 카드 보유 수 체크
		if( now_have_card_num >= can_have_card_num)	
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ERROR_CARD_POSSESSION_LIMIT));
			return;
		}
		else if(now_have_card_num >= can_have_card_num - 10)
		{
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WARNING_CARD_POSSESSION_LIMIT),
				CheckOptionPoint, (object)itm);
			return;
		}

		// Only the first key of clear_point is examined. If it is "orp" with a non-zero value and
		// the OP balance is 30000 or more, OP_FULL must be confirmed before EnterDungeon.
		if ((itm.clear_point != null && itm.clear_point.Keys.Count != 0))
		{
			string key = itm.clear_point.Keys.First();
			int value = Extensions.Get<int>(itm.clear_point, key);
			if (key.Equals ("orp") && value != 0 && App.my.wallet_info.Get_op () >= 30000) {
				App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.OP_FULL), EnterDungeon, itm);
				return;
			}
		}

		if( itm.id >= 1000 && itm.id < 10000 )
		{
			App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NARAK_DUNGEON_ENTER), delegate {
				EnterDungeon(itm);
			});
		}
		else
			EnterDungeon(itm);
	}

	/// <summary>
	/// Pops the card warning dialog before the OP check, which may open its own dialog.
	/// </summary>
	void CheckOptionPoint(object obj)
	{
		App.mdm.PopAll ();

		ItmDungeon itm = obj as ItmDungeon;
		if ((itm.clear_point != null) && (itm.clear_point.Keys.Count != 0))
		{
			string key = itm.clear_point.Keys.First();
			int value = Extensions.Get<int>(itm.clear_point, key);
			if (key.Equals ("orp") && value != 0 && App.my.wallet_info.Get_op () >= 30000) {
				App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.OP_FULL), EnterDungeon, itm);
				return;
			}
		}
		EnterDungeon (itm);
	}

	/// <summary>
	/// Sends the item's costs in request order (id, fp, coin, energy, silver), so itm.coin fills
	/// the third argument and itm.silver the fifth. The param list is [id, area, length].
	/// </summary>
	void EnterDungeon(object obj)
	{
		ItmDungeon itm = obj as ItmDungeon;
		int dun_id = itm.id;
		int fp_id = itm.fp;
		int coin_id = itm.coin;
		int energy_id = itm.energy;
		int silver_id = itm.silver;
		int area_id = itm.area_id;
		int length = itm.length;
		List<object> param = new List<object>{ dun_id, area_id, length };
		App.lp.ReqEntDun (dun_id, fp_id, coin_id, energy_id, silver_id, param);
		App.mdm.PopAll ();
	}

	/// <summary>
	/// Focus handler registered by ShowDungeonList; it does nothing.
	/// </summary>
	void OnSelectReady()
	{
	}

	/// <summary>
	/// Opens the wanted-complete dialog with the daily wanted card id and count.
	/// </summary>
	void OnClickWanted()
	{
		Dictionary<string, object> ctx = new Dictionary<string, object> ();
		ctx.Add ("card_id", App.my.daily_event.daily_wanted_devil_id);
		ctx.Add ("wanted_num", App.my.daily_event.daily_wanted_devil_cnt);
		App.mdm.PushTouchScreen ("dlg_wanted_complete", ctx);
	}

	/// <summary>
	/// Only NORMAL, RARE and BOSS losses have help text. For those, losetype in the context is
	/// reset to NONE so the help does not show again, and TutorialCheck runs when the dialog
	/// closes; otherwise it runs at once.
	/// </summary>
	void ShowLoseHelpDlg()
	{
		string title = string.Empty;
		string desc = string.Empty;
		switch (losetype)
		{
		case Def.BATTLE_TYPE.NORMAL:
			title = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_NORMAL_BATTLE_TITLE);
			desc = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_NORMAL_BATTLE_MSG);
			break;
		case Def.BATTLE_TYPE.RARE:
			title = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_RARE_BATTLE_TITLE);
			desc = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_RARE_BATTLE_MSG);
			break;
		case Def.BATTLE_TYPE.BOSS:
		title = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_BOSS_BATTLE_TITLE);
		desc = App.db.GetLocale (LOCALE_DB.UI_LOCALE.DEFEATED_BOSS_BATTLE_MSG);
			break;
		}

		if (!string.IsNullOrEmpty (title)) {
			DlgComp dlg = App.mdm.Help (Def.HELP_DLG.yuki, title, desc);
			Dictionary<string, object> ctx = App.sm.PeekCTX ();
			ctx ["losetype"] = Def.BATTLE_TYPE.NONE;
			dlg.AddOutEndEvent (this.TutorialCheck);
		} else
			TutorialCheck ();
	}

	/// <summary>
	/// AREA_POSITION keys are strings turned into ints. Each row holds one [x, y, z] list per
	/// country code, indexed by that code. Dictionary.Add throws on a duplicate key.
	/// </summary>
	void InitDunList()
	{
		List<int> area_dun_list = App.db.GetKeys (DATA_DB.DT.AREA_POSITION)
			.ConvertAll<int> (delegate(string o) {
			return Convert.ToInt32 (o);
		});

		for (int i = 0; i < area_dun_list.Count; i++) {
			List<object> dun = App.db.GetRow (DATA_DB.DT.AREA_POSITION, area_dun_list[i]);
			List<object> pos = dun.Get<List<object>>((int)App.conf.country_code);
			m_dun_list.Add (area_dun_list[i],
				new Vector3 (pos.Get<int> (0), pos.Get<int> (1), pos.Get<int> (2)));
		}
	}
	#endregion
}
