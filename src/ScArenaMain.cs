/*
 * Arena main screen. It shows the player's name, level, rank, class, rating, season and win
 * counts, and the duel, reward, ranking and back buttons. Each frame it counts down to the next
 * arena result and asks for the result once it is ready. Starting a duel sets a freeze flag that
 * blocks the other buttons. OnBtnDuelStart sets it and opens the arena select dialog;
 * SelectDuelStart lifts it only when the player lacks coins. The duel request is sent with the
 * freeze still set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScArenaMain : MonoBehaviour
{
	// button
	private EUIImageButton	m_btn_duel_start;
	private EUIImageButton	m_btn_reward;
	private EUIImageButton	m_btn_rank;
	private EUIImageButton	m_btn_back;
	
	// game object
	private GoMyPartyInfo	m_pnl_party_info;
	private UILabel			m_lbl_arena_level;
	private UILabel			m_lbl_level;
	private UILabel			m_lbl_my_rank;
	private UILabel			m_lbl_my_rating;
	private UILabel			m_lbl_name;
	private UILabel			lbl_arena_season;
	private UILabel			m_lbl_my_amount;
	private UILabel			m_lbl_my_win;
	private UISprite		m_dspr_arena_level;
	private UIButtonMessage m_btn_devil;
	
	// queue
	private UIPanel			m_grp_arena_queue;
	private UILabel			m_Notice;
	private UILabel			m_lbl_energy_now;
	/// <summary>
	/// While true, every button handler returns at once. FreezeOn and FreezeOff are public so the
	/// dialog and request flow can change it.
	/// </summary>
	private bool			is_freeze = false;

	/// <summary>
	/// The values are sent to the server as the duel type; the cost lookup uses 0 for ARENA_1 and 1
	/// for ARENA_2.
	/// </summary>
	public enum ARENA_TYPE : int {
		FIFTEEN_MIN = 0,
		SIXTY_MIN = 1
	}

	public bool IsFreeze()
	{
		return is_freeze;
	}

	public void FreezeOff()
	{
		is_freeze = false;
	}

	public void FreezeOn()
	{
		is_freeze = true;
	}

	private void Start()
	{
		InitComponent();
		
		InvalidateInfo();
	}
	
	// Component 초기화
	private void InitComponent()
	{
		// button
		Extensions.AddEvent(m_btn_duel_start,	this,"pnl_bottom/grp_button/btn_duel_start",	"OnBtnDuelStart");
		Extensions.AddEvent(m_btn_reward,		this,"pnl_bottom/grp_button/btn_reward",		"OnBtnReward");
		Extensions.AddEvent(m_btn_rank,		this,"pnl_bottom/grp_button/btn_rank",			"OnBtnRank");
		Extensions.AddEvent(m_btn_back,		this,"pnl_bottom/grp_button/btn_back",			"OnBtnBack");
		
		// game objects
		m_pnl_party_info = Extensions.FGetComp<GoMyPartyInfo>(this,"pnl_mid/pnl_party_info");
		m_grp_arena_queue = Extensions.FGetComp    <UIPanel>(this,"pnl_mid/grp_arena_queue");
		m_Notice = Extensions.FGetComp<UILabel>(this, "pnl_mid/grp_arena_queue/lbl_help_text");
		
		// Update replaces this text from the first frame on.
		Extensions.SetText(m_Notice, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RESULT_SCHEDULE) + " " + App.my.arena_info.GetResultTime());
		
		Extensions.SetActiveR(m_grp_arena_queue, false);
		
		m_lbl_arena_level		= Extensions.GetComp    <UILabel>(this,"pnl_mid/grp_top/lbl_arena_level");
		m_lbl_level				= Extensions.GetComp    <UILabel>(this,"pnl_mid/grp_top/lbl_level");
		m_lbl_my_rank			= Extensions.GetComp    <UILabel>(this,"pnl_mid/grp_top/lbl_my_rank");
		m_lbl_my_rating			= Extensions.GetComp    <UILabel>(this,"pnl_mid/grp_top/lbl_my_rating");
		m_lbl_name				= Extensions.GetComp    <UILabel>(this,"pnl_mid/grp_top/lbl_name");
		m_lbl_my_amount			= Extensions.GetComp    <UILabel>(this,"pnl_mid/grp_top/lbl_my_amount");
		m_lbl_my_win			= Extensions.GetComp    <UILabel>(this,"pnl_mid/grp_top/lbl_my_win");
		lbl_arena_season		= Extensions.GetComp    <UILabel>(this,"pnl_mid/grp_top/lbl_arena_season");
		m_lbl_energy_now        = Extensions.GetComp    <UILabel>(this,"pnl_mid/pnl_party_info/grp_energy_point/lbl_energy_now");
		
		// The label shows the ARENA_1 cost only, even though a duel may use the ARENA_2 cost.
		var coinCost = App.db.Get<int>(DATA_DB.DT.COIN_COST, DATA_DB.COIN_COST.cost, (int)Def.COIN_COST_TYPE.ARENA_1);
		Extensions.SetText(m_lbl_energy_now, coinCost);
		
		m_dspr_arena_level		= Extensions.GetComp<UISprite>(this,"pnl_mid/grp_top/grp_z/dspr_arena_level");
		
		m_btn_devil				= Extensions.FGetComp<UIButtonMessage>(this, "pnl_mid/grp_top/grp_thumnail");
		Extensions.AddEvent(m_btn_devil, gameObject, "OnDevilClick");
	}
	
	private void Update()
	{
		DateTime result_time = App.my.arena_info.GetResultTime();
		DateTime now = App.clock.GetSyncUtcTime();
		TimeSpan t = result_time - now;
		// Any result other than -1 means the result time is now or later, so the countdown is
		// shown. Only the minute and second parts are printed; for example, 1h 05m 03s left shows
		// "05 : 03".
		int cmp = DateTime.Compare(result_time, now);
		if( cmp != -1){
			Extensions.SetText(m_Notice, string.Format("{0:00} : {1:00}", t.Minutes, t.Seconds));
		} else {
			Extensions.SetText(m_Notice, "00 : 00");
		}
		// Checked every frame, so the request is sent again on each frame while IsShowResult stays
		// true.
		if(App.my.arena_info.IsShowResult()){
			App.lp.ReqArenaResult();
		}
	}
	
	// 듀얼 진행
	private void OnBtnDuelStart()
	{
		if(IsFreeze()) return;
		
		// If a duel is already running, the player is told to wait for the result and no freeze is
		// set.
		if(App.my.arena_info.IsFighting()){
			OpenArenaDlg();
			return;
		}
		
		// Freeze is set before the select dialog opens so the other buttons stay blocked while it
		// is up.
		FreezeOn();
		App.mdm.Push ("dlg_arena_select", null, -40f);
	}
	
	public void SelectDuelStart(ARENA_TYPE type)
	{
		// Closes the arena select dialog before checking the cost.
		App.mdm.Pop();
		
		// FIFTEEN_MIN costs ARENA_1 and SIXTY_MIN costs ARENA_2.
		int coinCost = (type == 0) ? App.ci.GetCoinCost(Def.COIN_COST_TYPE.ARENA_1) : App.ci.GetCoinCost(Def.COIN_COST_TYPE.ARENA_2);

		// With too few coins, the freeze is lifted so the screen can be used again. Otherwise the
		// freeze stays set while the duel request is handled.
		if(App.my.wallet_info.Get_coin() < coinCost){
			FreezeOff();
			
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40f);
			return;
		}
		
		App.lp.ReqArenaDuel((int)type, coinCost);
	}
	
	// 보상보기
	private void OnBtnReward()
	{
		if(IsFreeze()) return;
		
		// The reward screen reads "mode" to choose its tab; this opens it on the class tab.
		Dictionary<string, object> ctx = new Dictionary<string, object> {
			{ "mode", (int)ScRankReward.REWARD_TYPE.CLASS_REWORD}
		};
		App.sm.Push ("pnl_rank_reward", ctx);
	}
	
	// 최고의 듀얼리스트
	private void OnBtnRank()
	{
		if(IsFreeze()) return;
		
		// Asks for ranks 1 to 20, the same size as one page on the ranking screen.
		App.lp.ReqArenaRanker(1, 20);
	}
	
	// 뒤로가기
	private void OnBtnBack()
	{
		if(IsFreeze()) return;
		
		App.lp.ReqMainExplore();
	}
	
	private void OnDevilClick()
	{
		if(IsFreeze()) return;
		
		int id = App.my.user_info.Get_party_leader();
		
		Dictionary<string, object> ctx = new Dictionary<string, object> {
			{ "card", App.my.cardlist.Find (c => ( c.id == id )) }
		};
		App.mdm.Push ("dlg_card_detail", ctx, -40f);
	}
	
	// 정보 갱신
	public void InvalidateInfo()
	{
		UserInfo user_info = App.my.user_info;
		Extensions.SetText(m_lbl_name, user_info.Get_nickname());
		Extensions.SetText(m_lbl_level, "Lv."+user_info.Get_lvl());
		
		ArenaInfo arena_info = App.my.arena_info;
		int rank_id = arena_info.Get_rank();
		// A rank of 0 means the player is not ranked.
		if (rank_id != 0) {
			Extensions.SetText(m_lbl_my_rank,string.Format("{0}{1}", rank_id, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHO_RANK)));
		} else {
			Extensions.SetText(m_lbl_my_rank,App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
		}
		Extensions.SetText(m_lbl_arena_level,string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), arena_info.Get_class()));
		Extensions.SetText(m_lbl_my_rating,arena_info.Get_rating());
		
		// For example, class 3 selects the sprite "arena_level_3".
		m_dspr_arena_level.spriteName = string.Format("arena_level_{0}", arena_info.Get_class());
		Extensions.SetText(lbl_arena_season, arena_info.Get_seasonid());

		int all = arena_info.Get_win()+arena_info.Get_lose();
		Extensions.SetText(m_lbl_my_amount, all);
		Extensions.SetText(m_lbl_my_win, arena_info.Get_win());
		
		// The queue panel is shown only while the result time has not yet passed.
		if(App.my.arena_info.GetResultTime() >= App.clock.GetSyncUtcTime()){
			Extensions.SetActiveR(m_grp_arena_queue, true);
		} else {
			Extensions.SetActiveR(m_grp_arena_queue, false);
		}
		
		if(App.my.arena_info.IsShowResult()){
			App.lp.ReqArenaResult();
		}
	}

	// 진형정보 갱신
	private void UpdateMyPartyInfo()
	{
		m_pnl_party_info.UpdateInfo();
	}

	// 진행중인 듀얼이 있을 때 다이얼로그 오픈
	public void OpenArenaDlg()
	{
		App.mdm.Help(Def.HELP_DLG.bell, string.Empty, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WAIT_ARENA_RESULT));
	}
	
	// 컨텐츠 잠김 안내 다이얼로그 오픈
	public void OpenConfirmDlg()
	{
		App.mdm.Help(Def.HELP_DLG.bell, string.Empty, App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHEN_ARENA_OPEN));
	}
	
	// 결과 보기에서 다시 큐로 돌아왔을 때 실행하는 함수
	public void OpenArenaQueue()
	{
		// Placeholder text; Update replaces it with the countdown on the next frame.
		Extensions.SetText(m_Notice, "?? : ??");
		Extensions.SetActiveR(m_grp_arena_queue, true);
	}
}
