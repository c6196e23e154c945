/*
 * Runs the raid boss lobby screen. Awake reads the boss, the raid state and the friend ranking
 * from the context of the scene on top of the stack, binds the widgets, fills the player's own
 * rank panel and sets up the boss panel for the current state. Start opens the all-rank tab,
 * passes the friend list to friend_rank, builds the scroll list and fills it from the ranker page
 * held in the context. ShowPrevRank and ShowNextRank ask App.lp for another page of ranks. Update
 * refreshes the countdown once a second; when it ends, the state is worked out again from the boss
 * HP and the panel is swapped. The bottom buttons open a paid challenge dialog, the piece
 * collection, the reward screen or the way back out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScBRaidMain : MonoBehaviour
{
    public enum RAID_STATE 
    { 
        FIRST,      //첫 진입
        ING,        //진행중
        SUCCESS,    //성공
        FAIL,       //실패
    }

    /// <summary>
    /// Page size for ShowPrevRank and ShowNextRank: a page starting at rank s requests ranks s
    /// through s+19.
    /// </summary>
    const int MAX_VISIBLE_RANKER_CNT = 20;
    /// <summary>
    /// Upper clamp for m_start_index in ShowNextRank.
    /// </summary>
    const int MAX_RANKER_CNT = 100;   // 절대순위 최대 100위

	/// <summary>
	/// InvalidateCooltime ends the countdown when the remaining time is above this many seconds or
	/// exactly zero.
	/// </summary>
	const uint COOLTIME_MAX = 3600;	// 1시간

    /// <summary>
    /// InitComponent overwrites this with the component on the friend-rank group, so any value
    /// assigned in the inspector is replaced.
    /// </summary>
    public GoRaidFriendRank friend_rank;
    
    private EUIImageButton btn_accept;
    private EUIImageButton btn_check_reward;
    private EUIImageButton btn_back;
    private EUIImageButton btn_piece_collection;

    private UITabControl2 tab_control = new UITabControl2();
	private GameObject grp_all_rank;
	private GameObject grp_my_rank;
	private GameObject grp_kakao_rank;

    private EUIImageButton[] tab_btns;
    private EUIImageButton btn_all_rank;
    private EUIImageButton btn_my_rank;
    private EUIImageButton btn_kakao_rank;

    private UISprite dspr_rank;
    private UILabel lbl_raid_info_damagerank;
    private UILabel lbl_raid_info_damage;
    private UILabel lbl_raid_info_seasondamage;
    private UILabel lbl_raid_info_nowhit;
    private UILabel lbl_raid_info_tophit;
    private UILabel lbl_raid_info_seasonrank;
	private UISprite dspr_reader_img;

    private UISprite dspr_boss_thumbnail;
    private UILabel lbl_boss_hp;
    private UILabel lbl_boss_name;
    private UISlider pgb_hp;
    private UILabel lbl_raid_result;
    private UILabel lbl_no_boss;
    private UILabel lbl_raid_time;
    private UILabel lbl_no_ranking;

    /// <summary>
    /// Starts true so that Update calls InvalidateCooltime every second; only InvalidateCooltime
    /// sets it to false, and nothing in this class sets it back to true.
    /// </summary>
    private bool is_cooldown = true;
	/// <summary>
	/// Sums frame deltas; 1 is subtracted instead of resetting to zero, so the fraction left over
	/// carries into the next second.
	/// </summary>
	private float total_time = 0;
    private uint rest_unix_time;

    /// <summary>
    /// A field initializer, so it takes App.my.raid_info when the component is constructed, before
    /// Awake runs.
    /// </summary>
    private RaidInfo MI = App.my.raid_info;

    private NScrollList m_list;
    /// <summary>
    /// Stored as a 1-based rank; InvalidateRankList sets it from the context and the paging methods
    /// move it by one page.
    /// </summary>
    private int m_start_index = 0;      // 상위 랭커 중 몇 등 부터 보여줄 것인가

    /// <summary>
    /// Position among the ranker entries of the row whose id matches useruid; 0 also stands for no
    /// match.
    /// </summary>
    private int selected_itm_index = 0; // 사용자 본인의 리스트 아이템 인덱스

    private List<object> friend_list;

    /// <summary>
    /// One entry of the ranker page that InvalidateRankList reads from the context key ranker_info.
    /// </summary>
    public struct RaidRankerInfo
    {
        public int _user_id;
        public string _name;
        public int _party_leader;
        public string _party_rank;
        public int _level;
        public int _cur_damage;
    }   // end of struct RaidRankerInfo


    RAID_STATE m_stat = RAID_STATE.FIRST;
    /// <summary>
    /// Assigned only when the context holds BossInfo; InvalidateCooltime, SetBossInfo and OnSelect
    /// dereference it.
    /// </summary>
    RaidBoss RB;

    void Awake()
    {
        App.sound.Play("bg_lobby");

        // Awake needs the keys RAIDSTATE and friend_rank in this dictionary; if either is missing,
        // the indexer throws KeyNotFoundException.
        Dictionary<string, object> ctx = App.sm.PeekCTX();

        GetBossInfo(ctx);

        // The value is unboxed as int and then cast to the enum, so the boxed value must be
        // exactly an int.
        m_stat = (RAID_STATE)(int)ctx["RAIDSTATE"];
        friend_list = (List<object>)ctx["friend_rank"];

        // InitComponent must run first because InitMyRankInfo, SetActiveByState and
        // InvalidateCooltime all use the widgets it looks up; InvalidateCooltime also needs RB
        // from GetBossInfo.
        InitComponent();
        InitMyRankInfo();
        SetActiveByState();
        InvalidateCooltime();

        selected_itm_index = 0;
    }

	// Use this for initialization
	void Start () {
        // Start runs after Awake, so tab_control and the tab buttons are already bound here.
        StartSubTab(Def.BOSS_RAID_RANK_STATE.ALLRANK);
        friend_rank.UpdateFriendRank(friend_list);
        // InitGrid assigns m_list, which InvalidateRankList needs through CrearList and Add, so it
        // has to come first.
        InitGrid();

        // 랭커 정보는 App.lp.ReqGlobalRanker() 에서 받아옴.
        InvalidateRankList();
	}

    void InitComponent()
    {
        btn_all_rank = Extensions.AddEvent(btn_all_rank, this, "pnl_mid/btn_total_ranking", "OnBtnTabAllRank");
        btn_my_rank = Extensions.AddEvent(btn_my_rank, this, "pnl_mid/btn_my_ranking", "OnBtnTabMyRank");
        btn_kakao_rank = Extensions.AddEvent(btn_kakao_rank, this, "pnl_mid/btn_raid_kakaorank", "OnBtnTabKakaoRank");

        dspr_rank = this.FGetComp<UISprite>("pnl_mid/grp_my_ranking/grp_rank_info/dspr_rank");
        lbl_raid_info_damagerank = this.FGetComp<UILabel>("pnl_mid/grp_my_ranking/grp_raid_info/lbl_raid_info_damagerank");
        lbl_raid_info_damage = this.FGetComp<UILabel>("pnl_mid/grp_my_ranking/grp_raid_info/lbl_raid_info_damage");
        lbl_raid_info_seasondamage = this.FGetComp<UILabel>("pnl_mid/grp_my_ranking/grp_raid_info/lbl_raid_info_seasondamage");
        lbl_raid_info_nowhit = this.FGetComp<UILabel>("pnl_mid/grp_my_ranking/grp_raid_info/lbl_raid_info_nowhit");
        lbl_raid_info_tophit = this.FGetComp<UILabel>("pnl_mid/grp_my_ranking/grp_raid_info/lbl_raid_info_tophit");
        lbl_raid_info_seasonrank = this.FGetComp<UILabel>("pnl_mid/grp_my_ranking/grp_raid_info/lbl_season_rank");
        dspr_reader_img = this.FGetComp<UISprite>("pnl_mid/grp_my_ranking/dspr_reader_img");

        btn_accept = Extensions.AddEvent(btn_accept, this, "pnl_bottom/grp_button/btn_accept", "OnAccept");
        btn_check_reward = Extensions.AddEvent(btn_check_reward, this, "pnl_bottom/grp_button/btn_reward", "OnCheckReward");
        btn_back = Extensions.AddEvent(btn_back, this, "pnl_bottom/grp_button/btn_back", "OnBack");
        btn_piece_collection = Extensions.AddEvent(btn_piece_collection, this, "pnl_bottom/grp_button/btn_piece_collection", "OnPiece");

		grp_all_rank = this.GetGobj("pnl_mid/grp_total_ranking");
        grp_my_rank = this.GetGobj("pnl_mid/grp_my_ranking");
		grp_kakao_rank = this.GetGobj("pnl_mid/grp_raid_kakaorank");

        friend_rank = this.FGetComp<GoRaidFriendRank>("pnl_mid/grp_raid_kakaorank");

        // BtnShowHide hides the button whose array index equals the integer value of the selected
        // state, so this order has to line up with the numbering of Def.BOSS_RAID_RANK_STATE.
        tab_btns = new EUIImageButton[]
        {
            btn_all_rank,
            btn_my_rank,
            btn_kakao_rank,
        };

 
		// Maps each rank state to its panel group; StartSubTab switches between them through
		// SetTab.
		tab_control.JoinTab(Def.BOSS_RAID_RANK_STATE.ALLRANK, grp_all_rank);
		tab_control.JoinTab(Def.BOSS_RAID_RANK_STATE.MYRANK, grp_my_rank);
        tab_control.JoinTab(Def.BOSS_RAID_RANK_STATE.KAKAORANK, grp_kakao_rank);
 
		// -------------------------------------------------------------------
        dspr_boss_thumbnail = this.FGetComp<UISprite>("pnl_mid/grp_boss_info/dspr_boss_thumbnail");
        lbl_boss_hp = this.FGetComp<UILabel>("pnl_mid/grp_boss_info/lbl_boss_hp");
        lbl_boss_name = this.FGetComp<UILabel>("pnl_mid/grp_boss_info/lbl_boss_name");
        pgb_hp = this.FGetComp<UISlider>("pnl_mid/grp_boss_info/pgb_hp");
        lbl_no_boss = this.FGetComp<UILabel>("pnl_mid/grp_boss_info/lbl_no_boss");
        lbl_raid_result = this.FGetComp<UILabel>("pnl_mid/grp_boss_info/lbl_raid_result");
        lbl_raid_time = this.FGetComp<UILabel>("pnl_mid/grp_boss_info/lbl_raid_time");
        lbl_no_ranking = this.FGetComp<UILabel>("pnl_mid/grp_total_ranking/lbl_no_ranking");

        // This label stays visible until InvalidateRankList receives at least one ranker and hides
        // it.
        lbl_no_ranking.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EMPTY_ING_RANKING));
    }

    void InitMyRankInfo()
    {
        // The sprite name is the fixed prefix with the player's party rank appended.
        dspr_rank.ChangeUISpriteAtlas("Gstar/text_image/text_dspr_image_text", "text_image_rank_" + App.my.user_info.Get_party_rank());

        // Here a damage rank of 0 means unranked, while the season rank below counts as unranked
        // only when it is negative.
        if (MI.Get_dmg_rank() == 0)
        {
            lbl_raid_info_damagerank.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
        }
        else
        {
            lbl_raid_info_damagerank.SetText(MI.Get_dmg_rank());
        }


        if (MI.Get_season_rank() < 0)
        {
            lbl_raid_info_seasonrank.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
        }
        else
        {
            // The season rank is shown as a percentage, for example 12 becomes "12 %".
            lbl_raid_info_seasonrank.SetText(MI.Get_season_rank() + " %");
        }


        dspr_reader_img.ChangeCardSpriteAtlas(App.my.user_info.Get_party_leader(), Def.SPRITE_SUBSET._character_image, true);

        lbl_raid_info_damage.SetText(MI.Get_dmg_daily());
        lbl_raid_info_seasondamage.SetText(MI.Get_season_dmg());
        lbl_raid_info_nowhit.SetText(MI.Get_last_hit());
        lbl_raid_info_tophit.SetText(MI.Get_season_hit());

    }   // end of InitMyRankInfo()

    void InitGrid()
    {
        m_list = this.FGetComp<NScrollList>("pnl_mid/grp_total_ranking/grp_list");

        m_list.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_boss_rank_info"), 1, false);
    }   // end of InitGrid()

    // ctx 에 rank_index, ranker_info, useruid, next 가 세팅되어 있음
	public void InvalidateRankList()
	{
        // Clearing first keeps repeated calls from stacking rows; a page with no rankers ends with
        // the list empty.
        CrearList();    // 이전 중복 리스트 삭제

        Dictionary<string, object> ctx = App.sm.PeekCTX();

        List<RaidRankerInfo> ri = ctx.Get<List<RaidRankerInfo>>("ranker_info");
        // A value of exactly 1 adds a Next row after the rankers.
        int nCurDisableRankCnt = ctx.Get<int>("next");
        int nCurStartIndex = ctx.Get<int>("rank_index");

        // Stays -1 when the context has no useruid, so no row is matched unless a ranker's id is
        // -1.
        int nUserID = -1;
        if (ctx.ContainsKey("useruid") == true)
        {
            nUserID = ctx.Get<int>("useruid");
        }
        
        // An empty page returns right after the clear, leaving m_start_index and the scroll
        // position as they were.
        if (ri == null || ri.Count == 0)
        {
            return;
        }

        m_start_index = nCurStartIndex;
        GameObject go;
        ItmRaidRankInfo itm;

        // Ranks are numbered in sequence from the start index; for example, 20 entries starting at
        // 21 are shown as ranks 21 through 40.
        int rank_index = nCurStartIndex;

        // 현재 페이지 비활성화된 버튼 - 상위
        if (nCurStartIndex > 1)
        {
            // A Prev row goes above the rankers whenever the page starts after rank 1; it is given
            // this screen as its parent so it can reach this screen's public members.
            go = m_list.Add();
            itm = go.GetComponent<ItmRaidRankInfo>();
            itm.m_go_perent = this;
            itm.SetEnablePrevBtn();
        }

        // Counts ranker rows only; the Prev row, when present, is not counted.
        int index = 0;
        foreach (RaidRankerInfo r in ri)
        {
            go = m_list.Add();
            itm = go.FGetComp<ItmRaidRankInfo>();
            itm.UpdateData(r._user_id, r._name, r._party_leader, r._party_rank, rank_index++, r._level, r._cur_damage);

            if (r._user_id == nUserID)
            {
                // Written only on a match, so on a page without the user it keeps its earlier
                // value, which is 0 after Awake.
                selected_itm_index = index;
            }

            index++;
        }

        // 현재 페이지 비활성화된 버튼 - 하위
        if (nCurDisableRankCnt == 1)
        {
            // A Next row is added in the same way as the Prev row, for the case where the context
            // reports a further page.
            go = m_list.Add();
            itm = go.GetComponent<ItmRaidRankInfo>();
            itm.m_go_perent = this;
            itm.SetEnableNextBtn();
        }

        // An index of 0 is taken to mean the user is not on the page, and a user in the first
        // ranker row lands here too.
        if (selected_itm_index == 0)    // 내 정보가 없을 때
        {
            // For example, with a start of 21 the Prev row sits at position 0, so MoveTo(1) brings
            // the first ranker into view; with a start of 1, MoveFront is used.
            if (nCurStartIndex > 1)    // 2위 이상일 때 1위가 보이도록
            {
                m_list.MoveTo(1);
            }
            else
            {
                m_list.MoveFront();
            }
        }
        else
        {
            m_list.MoveTo(selected_itm_index);
        }

        if (ri.Count > 0)
        {
            // Nothing in this class shows the label again once it is hidden here.
            App.hom.Hide(lbl_no_ranking.gameObject);
        }

	}   // end of InvalidateRankList()

    public void ShowPrevRank()
    {
        // Moves back one page and clamps at rank 1: a start of 21 becomes 1, and a start of 11
        // becomes -9 and is then clamped to 1; either way ranks 1 to 20 are requested.
        m_start_index -= MAX_VISIBLE_RANKER_CNT;
        if (m_start_index < 1)
        {
            m_start_index = 1;
        }

        App.lp.ReqGlobalRanker(m_start_index, m_start_index + MAX_VISIBLE_RANKER_CNT-1);
    }   // end of ShowPrevRank()

    public void ShowNextRank()
    {
        // Moves forward one page and clamps at 100: a start of 81 becomes 101 and is clamped to
        // 100, so ranks 100 to 119 are requested.
        m_start_index += MAX_VISIBLE_RANKER_CNT;
        if (m_start_index > MAX_RANKER_CNT)
        {
            m_start_index = MAX_RANKER_CNT;
        }

        App.lp.ReqGlobalRanker(m_start_index, m_start_index + MAX_VISIBLE_RANKER_CNT - 1);
    }   // end of ShowNextRank()

    public void CrearList()
    {
        // Requires InitGrid to have set m_list.
        m_list.Clear();
    }

	void Update()
	{
        // Once the countdown has ended, Update does no more work.
        if (is_cooldown == false) return;
		total_time += Time.deltaTime;

		// Runs at most once per frame even if more than a second has passed; the rest carries over
		// to the following frames.
		if (total_time > 1)
		{
			InvalidateCooltime();
			total_time -= 1;
            
		}
       
	}

	void InvalidateCooltime()
	{
        // remain_utime is read as the Unix time when the countdown ends; subtracting the synced
        // UTC time gives what remains.
        System.DateTime remain_utime = App.clock.GetDateTimeFromUnixTime(RB.remain_utime);
		System.DateTime now = App.clock.GetSyncUtcTime();
		
        System.TimeSpan ts = remain_utime - now;
        // Fractional seconds are dropped, so 125.8 becomes 125.
        uint rest_time = (uint)ts.TotalSeconds;

		// When the countdown ends, the state is worked out again from the boss's current HP unless
		// it is FIRST, the boss panel is rebuilt and the timer label is hidden.
		if (rest_time > COOLTIME_MAX || rest_time == 0)
		{
			is_cooldown = false;

            if(m_stat != RAID_STATE.FIRST)
            {
                m_stat = RB.CheckState(RB.raid_boss_hp_cur);
            }
            
            SetActiveByState();

            lbl_raid_time.SetActiveR(false);
            return;
        }

        rest_unix_time = rest_time;

        System.TimeSpan time = new System.TimeSpan(0, 0, (int)rest_unix_time);
		// For example, 125 seconds is shown as "02:05".
		lbl_raid_time.SetText(string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds));
    }

    void SetActiveByState()
    {
        // FIRST leaves lbl_no_boss shown with its text set, ING leaves btn_accept as it was, and
        // SUCCESS and FAIL hide the accept button and show their result text.
        switch(m_stat)
        {
            case RAID_STATE.FIRST:
                dspr_boss_thumbnail.SetActiveR(false);
                lbl_boss_hp.SetActiveR(false);
                lbl_boss_name.SetActiveR(false);
                pgb_hp.SetActiveR(false);
                lbl_raid_result.SetActiveR(false);
                lbl_raid_time.SetActiveR(false);
                btn_accept.SetActiveR(false);
                lbl_no_boss.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_RAID_BOSS));
            break;

            case RAID_STATE.ING:
                 dspr_boss_thumbnail.SetActiveR(true);
                 lbl_boss_hp.SetActiveR(true);
                 lbl_boss_name.SetActiveR(true);
                 pgb_hp.SetActiveR(true);
                 lbl_no_boss.SetActiveR(false);
                 lbl_raid_result.SetActiveR(false);
                 lbl_raid_time.SetActiveR(true);
                // SetBossInfo dereferences RB, so the boss must have been in the context.
                SetBossInfo();
            break;

            case RAID_STATE.SUCCESS:
                dspr_boss_thumbnail.SetActiveR(true);
                lbl_boss_hp.SetActiveR(false);
                lbl_boss_name.SetActiveR(true);
                pgb_hp.SetActiveR(false);
                lbl_no_boss.SetActiveR(false);
                lbl_raid_result.SetActiveR(true);
                lbl_raid_time.SetActiveR(false);
                btn_accept.SetActiveR(false);
                SetBossInfo();
                lbl_raid_result.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_BOSS_DISAPPEARED));
            break;
            
            case RAID_STATE.FAIL:
                dspr_boss_thumbnail.SetActiveR(true);
                lbl_boss_hp.SetActiveR(false);
                lbl_boss_name.SetActiveR(true);
                pgb_hp.SetActiveR(false);
                lbl_no_boss.SetActiveR(false);
                lbl_raid_result.SetActiveR(true);
                lbl_raid_time.SetActiveR(false);
                btn_accept.SetActiveR(false);
                SetBossInfo();
                lbl_raid_result.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_BOSS_FAIL));
            break;

            default:
                break;
        }
    }

    void GetBossInfo(Dictionary<string, object> ctx)
    {
        // When the key is missing, RB keeps its previous value.
        if (ctx != null && ctx.ContainsKey("BossInfo"))
        {
            RB = (RaidBoss)ctx["BossInfo"];
        }
    }
    
    float InvalidateHP()
    {
        // The fraction of HP left: 2500 of 10000 gives 0.25; a maximum of 0 gives Infinity or NaN
        // under float division.
        float hp = (float)RB.raid_boss_hp_cur / Convert.ToSingle(RB.raid_boss_hp_max);
        pgb_hp.sliderValue = hp; 
        return hp;
    }

    void SetBossInfo()
	{
		dspr_boss_thumbnail.ChangeCardSpriteAtlas(RB.raid_boss_org_id, Def.SPRITE_SUBSET._thumbnail_image, true);

        // A fraction of 0.25 is rounded to 25 and shown as "25%".
        int hp_percent = Mathf.RoundToInt(InvalidateHP() * 100);
        lbl_boss_hp.SetText(hp_percent + "%");

        // The boss's org id gives a card birth value from the data table, which keys the localized
        // card name.
        int card_birth = App.db.Get<int>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_name, RB.raid_boss_org_id);
        string boss_name = App.db.GetLocale(LOCALE_DB.LT.CARD_NAME_LOCALE, card_birth);
        lbl_boss_name.SetText(boss_name);
        
	}

    void SetKakaoRank(Dictionary<string, object> ctx)
    {
        // The cast throws unless the context holds a List<object> under friend_rank.
        friend_rank.UpdateFriendRank((List<object>)ctx["friend_rank"]);
    }

    #region EVENT
    void OnSelect(int cost)
    {

        // With too few coins, only a notice is shown; otherwise the top dialog is popped and entry
        // is requested with the coin cost.
        if (App.my.wallet_info.Get_coin() < cost)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40.0f);
        }
        else
        {
            App.mdm.Pop();
            App.lp.ReqEntGlobalRaid(RB.raid_boss_uid, "coin", cost);
        }
        return;
    }

    //도전하기
    void OnAccept()
    {
        int cost = 0;
        int try_num = 0;
        // The cost row is the try count plus one, capped at 15: 3 past tries look up row 4, and 15
        // or more look up row 15.
        if (MI.Get_try_count() >= 15)
        {
            try_num = 15;
        }
        else
        {
            try_num = MI.Get_try_count();
            try_num++;
        }

        cost = App.db.Get<int>(DATA_DB.DT.WR_BOSS_SEASON_ENTER, DATA_DB.WR_BOSS_SEASON_ENTER.wr_coin, try_num);
        // The dialog is given the uncapped try count; its callback passes the cost captured here
        // to OnSelect.
        App.mdm.SelectBossRaidDlg(MI.Get_try_count(), MI.Get_combo_time(), MI.Get_last_hit(), cost, () =>
        {
            OnSelect(cost);
            return;
        });
    }

    //뒤로
    void OnBack()
    {
        App.lp.ReqMainExplore();
    }

    //조각모음보기
    void OnPiece()
    {
        // The same context is passed on, and the piece collection screen reads its pieces list
        // from the context it peeks.
        App.sm.Push("pnl_raid_boss_piece_collection", App.sm.PeekCTX());
    }

    //보상확인
    void OnCheckReward()
    {
        App.sm.Push("pnl_raid_boss_result");
    }


    void OnBtnTabAllRank()
    {
        StartSubTab(Def.BOSS_RAID_RANK_STATE.ALLRANK);
    }

    void OnBtnTabMyRank()
    {
        StartSubTab(Def.BOSS_RAID_RANK_STATE.MYRANK);
    }

    // 카카오 랭킹
    void OnBtnTabKakaoRank()
    {
        StartSubTab(Def.BOSS_RAID_RANK_STATE.KAKAORANK);
        // Opening the friend tab resets its list to the first page.
        friend_rank.UpdateScrollListPage(0);
    }


    void BtnShowHide(Def.BOSS_RAID_RANK_STATE stat)
    {
        var n_stat = (int)stat;

        for (int i = 0; i < tab_btns.Length; ++i)
        {
            // For example, a state value of 1 hides tab_btns[1] and shows the other two buttons.
            App.hom.SetVisible(tab_btns[i].gameObject, i != n_stat);
        }
    }

    void StartSubTab(Def.BOSS_RAID_RANK_STATE stat)
    {
        tab_control.SetTab(stat);
        BtnShowHide(stat);
    }

    /// <summary>
    /// Public way to return to the all-rank tab.
    /// </summary>
    public void StartTab()
    {
        StartSubTab(Def.BOSS_RAID_RANK_STATE.ALLRANK);
    }
    #endregion
}   // end of class ScBRaidMain
