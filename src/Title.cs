using UnityEngine;

/// <summary>
/// One row of the title list screen: a TITLE_LIST id, whether the player owns it and its rarity,
/// which the sort options call rank.
/// </summary>
public class Title
{
	public int m_id;
	public bool m_own;
	public int m_rank;

	public void Init(int id, bool own, int rarity)
	{
		m_id = id;
		m_own = own;
		m_rank = rarity;
	}
}
