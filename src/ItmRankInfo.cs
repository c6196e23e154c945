using UnityEngine;

/// <summary>
/// One row of the arena ranking: a ranker, or a "previous"/"next" page arrow. An arrow row has no
/// user (IsHide) and a tap on it asks m_go_perent for the previous or next page instead of
/// selecting the row.
/// </summary>
public class ItmRankInfo : NScrollItem
{
	private enum ROW_TYPE
	{
		RANKER,
		PREV,
		NEXT,
	}

	[System.NonSerialized]
	public GameObject m_go_perent;
	[System.NonSerialized]
	public int m_user_id;

	private ROW_TYPE m_row_type = ROW_TYPE.RANKER;

	private UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("grp_rank_info/spr_selected");
		spr_selected.enabled = false;
	}

	public void UpdateData(int user_id, string name, int party_leader, string party_rank,
		int arena_class, int rating, int rank, int level, int win, int lose)
	{
		m_row_type = ROW_TYPE.RANKER;
		m_user_id = user_id;

		SetGroupActive("grp_rank_info", true);
		SetGroupActive("grp_btn_prev", false);
		SetGroupActive("grp_btn_next", false);

		this.FGetComp<UILabel>("grp_rank_info/lbl_rank").SetText(rank);
		this.FGetComp<UILabel>("grp_rank_info/lbl_name").SetText(name);
		this.FGetComp<UILabel>("grp_rank_info/lbl_level").SetText("Lv." + level);
		this.FGetComp<UILabel>("grp_rank_info/lbl_rating").SetText(rating);
		this.FGetComp<UILabel>("grp_rank_info/lbl_win").SetText(win);
		this.FGetComp<UILabel>("grp_rank_info/lbl_lose").SetText(lose);
		this.FGetComp<UILabel>("grp_rank_info/lbl_class").SetText(
			string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ARENA_RANK), arena_class));

		this.FGetComp<UISprite>("grp_rank_info/dspr_arena_level").spriteName = "arena_level_" + arena_class;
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

	/// <summary>
	/// True for the arrow rows, which stand for no user.
	/// </summary>
	public bool IsHide()
	{
		return m_row_type != ROW_TYPE.RANKER;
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
