/*
 * Lists suggested destinations such as shop, mail, story, arena, dungeons and gacha, and sends the
 * player to the one tapped. Start sets up the list and calls ReqNavigation. InitNavigatorInfo
 * takes arena result time, weekday, package, dungeon and mail values, chooses candidate entries
 * from them and from player state, keeps those whose table state contains the current country,
 * sorts them and rebuilds the rows. A tap stores the row and asks for confirmation; OnMove then
 * routes by the row's id, checking server control flags for shop, gacha and dungeons.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgNavigator : DlgComp {
    /// <summary>
    /// These values are the entry ids used as row keys in the NAVI_INFO table and switched on in
    /// OnMove.
    /// </summary>
    public enum NAVIGATOR_TYPE
    {
        NEWBIE_PACKAGE = 1,
        FIRST_GACHA = 2,
        FIRST_CASH = 3,
        TODAY_ENERGY_POTION = 4,
        INVITE_MAIL = 5,
        NEW_MAIL = 6,
        NEW_STORY = 7,
        GO_ARENA = 8,
        TIME_DUNGEON = 9,
        FIRST_DARKNESS= 10,
        DAILY_DUNGEON_SILVER = 11,
        DAILY_DUNGEON_OUTER = 12,
        DAILY_DUNGEON_HEAVEN = 13,
        DAILY_DUNGEON_DEVILDOM = 14,
        FP = 15,
    };

    /// <summary>
    /// One candidate entry: its id, its sort order from the table, and the list of country codes it
    /// may appear in.
    /// </summary>
    struct Navigator_Info
    {
        public int id;
        public int sort_num;
        public List<object> state;
    };

    private NScrollList     scroll_lst;
    private EUIImageButton  btn_cancel;
    private NScrollItem     selected_itm;
    List<Navigator_Info> navigator_info_lst = new List<Navigator_Info>();

    void Awake() {
        this.InitComponent ();
    }

    void Start() {
        this.InitScrollList ();

        App.lp.ReqNavigation();

        UIGrid grid = this.GetGobj("grp_grid/drag_pnl/grid").FGetComp<UIGrid>();
        grid.Reposition();
    }

    private void InitComponent() {
        this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");
    }
	
	private void InitScrollList() {
		this.scroll_lst = this.FGetComp<NScrollList> ("grp_grid");
		GameObject itm_navigator = App.prefab.LoadPrefab("ScrollList/itm_navigator");
		this.scroll_lst.Init(itm_navigator, 1, false);
		// SingleConfirm receives the tapped item.
		this.scroll_lst.AddConfirmEvt (this.gameObject, "SingleConfirm");
	}

    /// <summary>
    /// Clears the list first, so each call replaces the earlier entries rather than appending to
    /// them.
    /// </summary>
    public void InitNavigatorInfo(int result_time, int wday, int newbie_package, int time_dungeon_flag, int mail_cnt, int invite_mail_cnt) {
        this.navigator_info_lst.Clear();

        // Only a value of 0 adds the newbie package entry.
        if (newbie_package == 0)
            this.AddNavigatorInfo(NAVIGATOR_TYPE.NEWBIE_PACKAGE); 

        if (App.my.daily_event.OneGachaIsSale() || App.my.daily_event.AllGachaIsSale()) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.FIRST_GACHA); 

        if (App.my.daily_event.first_cash == 1) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.FIRST_CASH); 

        if (App.my.daily_event.today_energy_potion == 1) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.TODAY_ENERGY_POTION); 
         
        // Any nonzero count adds the mail entries, negative counts included.
        if (invite_mail_cnt != 0) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.INVITE_MAIL); 
         
        if (mail_cnt != 0) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.NEW_MAIL); 
         
        // The story entry appears when entered stories differ from completed stories minus
        // tutorial clears; for example, 12 entered, 11 completed and 1 tutorial clear gives 10, so
        // it shows.
        int tota_story_cnt = App.my.story_info.GetEnterStoryCount();
        int done_story_cnt = App.my.story_info.GetCompletedCount() - App.my.story_info.IsTutorialClearCount();
        
        if (tota_story_cnt != done_story_cnt) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.NEW_STORY); 
         
        // Stores the result time in the arena info before IsFighting is read; the arena entry is
        // added only when not fighting.
        App.my.arena_info.SetResultTime((uint)result_time);
        
        if (App.my.arena_info.IsFighting() == false) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.GO_ARENA); 
        
        if (time_dungeon_flag == 1) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.TIME_DUNGEON); 
        
        if (App.my.daily_event.first_darkness == 1) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.FIRST_DARKNESS); 
        
        // Only Sunday, Monday, Tuesday and Thursday add a daily dungeon entry; any other wday adds
        // none.
        switch (wday) {
        case (int)Def.WEEK_INFO.SUN:
            this.AddNavigatorInfo(NAVIGATOR_TYPE.DAILY_DUNGEON_OUTER); 
            break;
        case (int)Def.WEEK_INFO.MON:
            this.AddNavigatorInfo(NAVIGATOR_TYPE.DAILY_DUNGEON_SILVER); 
            break;
        case (int)Def.WEEK_INFO.TUE :
            this.AddNavigatorInfo(NAVIGATOR_TYPE.DAILY_DUNGEON_HEAVEN); 
            break;
        case (int)Def.WEEK_INFO.THU :
            this.AddNavigatorInfo(NAVIGATOR_TYPE.DAILY_DUNGEON_DEVILDOM); 
            break;
        default :
            break;
        }
        
        // The FP entry needs at least 50: 49 leaves it out and 50 adds it.
        if (App.my.asset_info.Get_fp() >= 50) 
            this.AddNavigatorInfo(NAVIGATOR_TYPE.FP); 

        // Sorts in ascending sort_num, so 3 comes before 7; List.Sort is unstable, so entries with
        // equal sort_num have no fixed order.
        this.navigator_info_lst.Sort(
            delegate (Navigator_Info x, Navigator_Info y) {
                return x.sort_num - y.sort_num;
            }
        );

        this.UpdateScrollList();
    }
    
    /// <summary>
    /// Rebuilds every row from scratch; each row receives only its id.
    /// </summary>
    public void UpdateScrollList() {
        this.scroll_lst.Clear ();
        DebugEmptyLogger.Log("navigator_info_lst.Count " + navigator_info_lst.Count);
        for (int i = 0; i < this.navigator_info_lst.Count; i++) {
            ItmNavigator itm_nav = this.scroll_lst.Add().FGetComp<ItmNavigator>();
            itm_nav.UpdateData(this.navigator_info_lst[i].id);
        }
    }
    
    private void OnBtnCancel() {
        App.mdm.Pop ();
    }

    private void OnBtnMail() { 
        App.mdm.Pop ();
        Dictionary<string, object> ctx;
        Dictionary<string, object> new_ctx = new Dictionary<string, object>();
        new_ctx.Add("mail_list_state", ScLetterList.LETTER_LIST_STATE.MAIL_BOX);
        ctx = new_ctx;
        App.sm.Push ("pnl_mail_list", ctx);
    }

    /// <summary>
    /// Keeps the tapped row for OnMove, which runs only when the player accepts the prompt.
    /// </summary>
    private void SingleConfirm(NScrollItem itm) {
        this.selected_itm = itm;
        App.mdm.SelectDlg(App.db.GetLocale (LOCALE_DB.UI_LOCALE.NAVIGATION_MOVE), this.OnMove);
    }

    /// <summary>
    /// Pops two dialogs, then reads the id stored in the selected row to choose a destination.
    /// </summary>
    private void OnMove() {
        App.mdm.Pop ();
        App.mdm.Pop ();
        ItmNavigator itm_nav = this.selected_itm.FGetComp<ItmNavigator>();
        int id = itm_nav.m_id;
        switch(id) {
        case (int)NAVIGATOR_TYPE.NEWBIE_PACKAGE:
        case (int)NAVIGATOR_TYPE.TODAY_ENERGY_POTION:
            // The shop and energy potion entries check the shop control flag; 0 shows a server-off
            // notice instead of opening the shop.
            if (App.sv.control_flag.shop == 0) {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
                break;
            }
            App.sm.Push("pnl_shop");
            break;
        case (int)NAVIGATOR_TYPE.FIRST_CASH :
            App.sm.Push("pnl_cash_shop");
            break;
        case (int)NAVIGATOR_TYPE.INVITE_MAIL :
        case (int)NAVIGATOR_TYPE.NEW_MAIL :
            // OnBtnMail pops one more dialog and opens the mail list in mail box state.
            this.OnBtnMail();
            break;
        case (int)NAVIGATOR_TYPE.NEW_STORY :
            App.sm.PushCom<ScRequestSelect>("pnl_request_select");
            break;

        case (int)NAVIGATOR_TYPE.FIRST_GACHA :
        case (int)NAVIGATOR_TYPE.FP :
            if (App.sv.control_flag.gacha == 0) {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
                break;
            }
            // Copies the current mileage into mileage_temp before the gacha panel opens;
            // DlgMileageYuki reads it for its bar.
            App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage ();
            App.sm.PushCom<ScPnlGacha>("pnl_gacha");
            break;

        case (int)NAVIGATOR_TYPE.GO_ARENA :
            // Outside Japan the arena needs level 10, so a level 9 player gets a help dialog
            // instead; in Japan there is no level check.
            if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.my.user_info.Get_lvl() < 10) {
                App.mdm.Help (Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_LOCK_HELP_TITLE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_LOCK_HELP_CONTENTS));
                break;
            }
            App.fn.PlaySoundSituation(Def.SOUND_SITUATION.COMMUNITY_TO_ENTER_ARENA);
            App.lp.ReqArenaMyinfo();
            break;

        // Every dungeon entry, whatever the weekday, leads to the same dungeon list request with
        // 0.
        case (int)NAVIGATOR_TYPE.TIME_DUNGEON :
        case (int)NAVIGATOR_TYPE.FIRST_DARKNESS :
        case (int)NAVIGATOR_TYPE.DAILY_DUNGEON_SILVER :
        case (int)NAVIGATOR_TYPE.DAILY_DUNGEON_OUTER :
        case (int)NAVIGATOR_TYPE.DAILY_DUNGEON_HEAVEN :
        case (int)NAVIGATOR_TYPE.DAILY_DUNGEON_DEVILDOM :
            if (App.sv.control_flag.dungeon == 0) {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF));
                break;
            }
            App.fn.PlaySoundSituation(Def.SOUND_SITUATION.EXPLORE_TO_ENTER_EXPLORE);
            App.lp.ReqDungunList(0);
            break;
        }
    }

    /// <summary>
    /// Looks up the sort order and state list in NAVI_INFO by id; the entry is added only when
    /// CheckState finds the current country code.
    /// </summary>
    private void AddNavigatorInfo(NAVIGATOR_TYPE type) {
        Navigator_Info info = new Navigator_Info();
        info.id = (int)type;
        info.sort_num = App.db.Get<int>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.sort_num, info.id);
        info.state = App.db.Get<List<object>>(DATA_DB.DT.NAVI_INFO, DATA_DB.NAVI_INFO.state, info.id);
        if (this.CheckState(info.state)) this.navigator_info_lst.Add(info);
    }

    /// <summary>
    /// A null list rejects the entry; so does a list that lacks the current country code.
    /// </summary>
    private bool CheckState(List<object> lst) {
        if (lst == null) { return false; }
        // Each element is unboxed to int, so a null or non-int element throws.
        foreach (int state in lst) {
            if (state == (int)App.conf.country_code)
                return true;
        }
        return false;
    }
}
