using UnityEngine;

/// <summary>
/// One row of the global raid ranking: a ranker with the damage dealt, or a "previous"/"next" page
/// arrow. A tap on an arrow asks m_go_perent (the raid main screen) for that page instead of
/// selecting the row.
/// </summary>
public class ItmRaidRankInfo : ItmRankRow
{
	[System.NonSerialized]
	public MonoBehaviour m_go_perent;

	public void UpdateData(int user_id, string name, int party_leader, string party_rank, int rank, int level, int cur_damage)
	{
		UpdateRanker(user_id, name, party_leader, party_rank, rank, level);

		this.FGetComp<UILabel>("grp_rank_info/lbl_damage").SetText(cur_damage);
	}

	protected override GameObject GetPageReceiver()
	{
		return (m_go_perent != null) ? m_go_perent.gameObject : null;
	}
}
