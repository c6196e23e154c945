using UnityEngine;

/// <summary>
/// One row of the global raid ranking: a ranker with the damage dealt, or a "previous"/"next" page
/// arrow. A tap on an arrow asks m_go_perent (the raid main screen) for that page instead of
/// selecting the row.
/// </summary>
public class ItmRaidRankInfo : NScrollItem
{
	private enum ROW_TYPE
	{
		RANKER,
		PREV,
		NEXT,
	}

	[System.NonSerialized]
	public MonoBehaviour m_go_perent;
	private int m_user_id;

	private ROW_TYPE m_row_type = ROW_TYPE.RANKER;

	private UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("grp_rank_info/spr_selected");
		spr_selected.enabled = false;
	}

	public void UpdateData(int user_id, string name, int party_leader, string party_rank, int rank, int level, int cur_damage)
	{
		m_row_type = ROW_TYPE.RANKER;
		m_user_id = user_id;

		SetGroupActive("grp_rank_info", true);
		SetGroupActive("grp_btn_prev", false);
		SetGroupActive("grp_btn_next", false);

		this.FGetComp<UILabel>("grp_rank_info/lbl_rank").SetText(rank);
		this.FGetComp<UILabel>("grp_rank_info/lbl_name").SetText(name);
		this.FGetComp<UILabel>("grp_rank_info/lbl_level").SetText("Lv." + level);
		this.FGetComp<UILabel>("grp_rank_info/lbl_damage").SetText(cur_damage);

		this.FGetComp<UISprite>("grp_rank_info/dspr_rank").spriteName = App.fn.GetPowerSpriteName(party_rank);
		AppTools.ChangeCardSpriteAtlas(this.FGetComp<UISprite>("grp_rank_info/dspr_user_thumbnail"),
			party_leader, Def.SPRITE_SUBSET._thumbnail_image, true);

		// The player's own row is marked.
		this.FGetComp<UISprite>("grp_rank_info/spr_me").enabled = user_id.ToString().Equals(App.my.Get_useruid());
	}

	public void SetEnablePrevBtn()
	{
		SetArrow(ROW_TYPE.PREV);
	}

	public void SetEnableNextBtn()
	{
		SetArrow(ROW_TYPE.NEXT);
	}

	private void SetArrow(ROW_TYPE type)
	{
		m_row_type = type;
		m_user_id = 0;

		SetGroupActive("grp_rank_info", false);
		SetGroupActive("grp_btn_prev", type == ROW_TYPE.PREV);
		SetGroupActive("grp_btn_next", type == ROW_TYPE.NEXT);
	}

	public override void FixedOnClick()
	{
		if (m_row_type == ROW_TYPE.RANKER) {
			base.FixedOnClick();
			return;
		}

		if (m_go_perent == null) {
			return;
		}

		App.sound.Play(Def.SOUND.se_click);
		m_go_perent.SendMessage((m_row_type == ROW_TYPE.PREV) ? "ShowPrevRank" : "ShowNextRank",
			SendMessageOptions.DontRequireReceiver);
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused && m_row_type == ROW_TYPE.RANKER;
	}

	private void SetGroupActive(string path, bool is_active)
	{
		GameObject grp = this.GetGobj(path);
		if (grp != null) grp.SetActiveR(is_active);
	}
}
