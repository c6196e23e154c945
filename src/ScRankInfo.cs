/*
 * Shows the arena ranking as pages of up to 20 rows in a scroll list. Each page is requested from
 * the server by rank range. When the reply arrives, the page is read from the "ranker_info" and
 * "next" context entries by InvalidateRankList. Arrow rows before and after the rankers call
 * ShowPrevRank and ShowNextRank. Those move m_start_index by 20, clamp it to 1 to 2000, and
 * request the new range. Choosing a row asks for that user's info and stores the user id in the
 * context so the list can scroll back to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScRankInfo : MonoBehaviour
{
	private const int MAX_VISIBLE_RANKER_CNT = 20;
	/// <summary>
	/// Ranks above this cannot be browsed with the "my rank" button or the next-page arrow.
	/// </summary>
	private const int MAX_RANKER_CNT = 2000;
	
	private EUIImageButton	m_btn_back;
	private EUIImageButton	m_btn_my_rank;
	private UILabel			m_lbl_now_rank;
	private NScrollList 	m_grid;
	private UILabel			lbl_ranking_check;
	/// <summary>
	/// The first rank of the current page; each page request is built from it.
	/// </summary>
	private int				m_start_index = 0;
	private int				selected_itm_index;

	public struct RankerInfo
	{
		public int		_user_id;
		public string	_name;
		public int		_party_leader;
		public string	_party_rank;
		public int		_class;
		public int		_rating;
		public int		_rank;
		public int		_level;
		public int		_win;
		public int		_lose;
	}
	
	private void Awake()
	{
		selected_itm_index = 0;
		m_start_index = 0;
		InitComponent();
	}
	
	private void Start()
	{
		InitGrid();
		
		InvalidateRankList();
	}
	
	// Component 초기화
	private void InitComponent()
	{
		Extensions.AddEvent(m_btn_back,	this, "pnl_bottom/grp_button/btn_back"	, "OnBtnBack");
		Extensions.AddEvent(m_btn_my_rank, this, "pnl_mid/pnl_rank_list/btn_my_rank", "OnBtnMyRank");
		
		m_lbl_now_rank = Extensions.GetComp<UILabel>(this, "pnl_mid/lbl_now_rank");

		int r = App.my.arena_info.Get_rank();
		// Ranks 5000, 10000, 20000, 50000 and 100000 are printed through the ARENA_XRANK format
		// string. Any other nonzero rank is printed as the bare number.
		switch(r){
		case 0:
			Extensions.SetText(m_lbl_now_rank, App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_OUTOF_RANK));
			break;
		case 5000:
		case 10000:
		case 20000:
		case 50000:
		case 100000:
			Extensions.SetText(m_lbl_now_rank, string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_XRANK),r));
			break;
		default:
			Extensions.SetText(m_lbl_now_rank, r);
			break;
		}
		lbl_ranking_check = Extensions.GetComp<UILabel>(this, "pnl_mid/pnl_rank_list/@lbl_ranking_check");
	}
	
	private void InitGrid()
	{
		m_grid		= Extensions.FGetComp<NScrollList>(this,"pnl_mid/pnl_rank_list/grp_grid");
		
		m_grid.AddFocusEvt(this.gameObject, "OnSelectReady");
		m_grid.AddConfirmEvt(this.gameObject, "SelectUser");
		
		// Loads the row prefab; the 1 and false are passed as NScrollList's own settings.
		m_grid.Init(App.prefab.LoadPrefab("ScrollList/itm_rank_info"), 1, false);
	}

	private void SelectUser()
	{
		ItmRankInfo info = m_grid.GetLatestSelectedItem().GetComponent<ItmRankInfo>();
		// Arrow rows are hidden items and do not open user info.
		if(info.IsHide()) return;
		
		App.lp.ReqUserInfo(info.m_user_id.ToString(), (int)GoUserInfo.eCallMode.ARENA);
		
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		// The id is kept in the context so InvalidateRankList can find and scroll to this row
		// after the list is rebuilt.
		ctx["useruid"] = info.m_user_id;
		App.sm.SetCTX (ctx);
	}
	
	// 뒤로가기
	private void OnBtnBack()
	{
		App.sm.Pop(null);
	}
	
	// 내 랭킹 보기
	private void OnBtnMyRank()
	{
		int myrank = App.my.arena_info.Get_rank();
		
		// Only ranks 1 to 2000 can be shown; 0, negative or higher ranks bring up a notice
		// instead.
		if( myrank <= 0 || myrank > MAX_RANKER_CNT) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.HAS_NOT_BATTLE_RESULT), -40f);
			return;
		}
		
		m_start_index = App.my.arena_info.Get_rank();
		
		// For example, rank 57 requests ranks 57 to 76.
		App.lp.ReqArenaRanker(m_start_index, m_start_index + MAX_VISIBLE_RANKER_CNT - 1);
	}
	
	// 갱신
	public void InvalidateRankList()
	{
		CrearGrid();

		Dictionary<string, object> ctx = App.sm.PeekCTX();
		
		List<RankerInfo> rank_infos = Extensions.Get<List<RankerInfo>>(ctx, "ranker_info");
		int next = Extensions.Get<int>(ctx, "next");
		
		int useruid = -1;
	
		if (ctx.ContainsKey("useruid")) {
			useruid = Extensions.Get<int>(ctx, "useruid");
		}
		
		// An empty or missing page leaves the grid cleared and the "ranking check" label as it
		// was.
		if (rank_infos == null || rank_infos.Count == 0) {
			return;
		}
		
		m_start_index = rank_infos[0]._rank;
		
		// ArrowFront
		
		GameObject go;
		ItmRankInfo b;
		
		// A page that does not start at rank 1 gets a back-arrow row at grid position 0, ahead of
		// the rankers.
		if(rank_infos[0]._rank > 1){
			go = m_grid.Add();
			b = go.GetComponent<ItmRankInfo>();
			b.m_go_perent = this.gameObject;
			b.SetEnablePrevBtn();
		}
		
		int i = 0;
		foreach (RankerInfo info in rank_infos) {
			go = m_grid.Add();
			
			b = Extensions.FGetComp<ItmRankInfo>(go);
			b.UpdateData(info._user_id, info._name,
						 info._party_leader, info._party_rank,
						 info._class, info._rating, info._rank,
						 info._level, info._win, info._lose);
			
			// selected_itm_index is the user's position within rank_infos, counted from 0, and
			// does not count the arrow row.
			if (info._user_id == useruid) {
				selected_itm_index = i;
			}
			i++;
		}
		
		// ArrowBack
		
		if(next == 1){
			go = m_grid.Add();
			b = go.GetComponent<ItmRankInfo>();
			b.m_go_perent = this.gameObject;
			b.SetEnableNextBtn();
		}

		// With no selection, the list moves to position 1 to step past a back-arrow row, or to the
		// front when the page starts at rank 1.
		if(selected_itm_index == 0){
			if(rank_infos[0]._rank > 1){
				m_grid.MoveTo(1);
			} else {
				m_grid.MoveFront();
			}

		} else {
			m_grid.MoveTo(selected_itm_index);
		}
		
		if (rank_infos.Count > 0) {
			App.hom.Hide(lbl_ranking_check.gameObject);
		}
	}
	
	// 이전 랭킹 보기
	public void ShowPrevRank()
	{
		// For example, a start of 15 becomes -5 and is clamped to 1, so ranks 1 to 20 are
		// requested.
		m_start_index -= MAX_VISIBLE_RANKER_CNT;
		if (m_start_index < 1) {
			m_start_index = 1;
		}
		
		App.lp.ReqArenaRanker(m_start_index, m_start_index + MAX_VISIBLE_RANKER_CNT - 1);
	}
	
	// 다음 랭킹 보기
	public void ShowNextRank()
	{
		// For example, a start of 1990 becomes 2010 and is clamped to 2000, so ranks 2000 to 2019
		// are requested.
		m_start_index += MAX_VISIBLE_RANKER_CNT;
		if (m_start_index > MAX_RANKER_CNT) {
			m_start_index = MAX_RANKER_CNT;
		}
		
		App.lp.ReqArenaRanker(m_start_index, m_start_index + MAX_VISIBLE_RANKER_CNT - 1);
	}
	
	// 그리드 리셋
	public void CrearGrid()
	{
		m_grid.Clear();
	}
}
