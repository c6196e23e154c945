using UnityEngine;

/// <summary>
/// One row of the arena ranking: a ranker with rating, wins, losses and class, or a
/// "previous"/"next" page arrow. An arrow row has no user (IsHide) and a tap on it asks
/// m_go_perent for the previous or next page instead of selecting the row.
/// </summary>
public class ItmRankInfo : ItmRankRow
{
	[System.NonSerialized]
	public GameObject m_go_perent;

	public void UpdateData(int user_id, string name, int party_leader, string party_rank,
		int arena_class, int rating, int rank, int level, int win, int lose)
	{
		UpdateRanker(user_id, name, party_leader, party_rank, rank, level);

		this.FGetComp<UILabel>("grp_rank_info/lbl_rating").SetText(rating);
		this.FGetComp<UILabel>("grp_rank_info/lbl_win").SetText(win);
		this.FGetComp<UILabel>("grp_rank_info/lbl_lose").SetText(lose);
		this.FGetComp<UILabel>("grp_rank_info/lbl_class").SetText(
			string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), arena_class));
		this.FGetComp<UISprite>("grp_rank_info/dspr_arena_level").spriteName = "arena_level_" + arena_class;
	}

	protected override GameObject GetPageReceiver()
	{
		return m_go_perent;
	}
}
