using UnityEngine;

/// <summary>
/// One row of a ranking list: a ranker, or a "previous"/"next" page arrow. An arrow row stands for
/// no user (IsHide), and a tap on it asks the list's owner (GetPageReceiver) for that page instead
/// of selecting the row.
/// </summary>
public abstract class ItmRankRow : NScrollItem
{
	private enum ROW_TYPE
	{
		RANKER,
		PREV,
		NEXT,
	}

	[System.NonSerialized]
	public int m_user_id;

	private ROW_TYPE m_row_type = ROW_TYPE.RANKER;

	private UISprite spr_selected;

	void Awake()
	{
		spr_selected = this.FGetComp<UISprite>("grp_rank_info/spr_selected");
		spr_selected.enabled = false;
	}

	/// <summary>
	/// Shows what every ranking has (rank, name, level, party rank and leader); the row adds its own
	/// columns.
	/// </summary>
	protected void UpdateRanker(int user_id, string name, int party_leader, string party_rank, int rank, int level)
	{
		m_row_type = ROW_TYPE.RANKER;
		m_user_id = user_id;

		SetGroupActive("grp_rank_info", true);
		SetGroupActive("grp_btn_prev", false);
		SetGroupActive("grp_btn_next", false);

		this.FGetComp<UILabel>("grp_rank_info/lbl_rank").SetText(rank);
		this.FGetComp<UILabel>("grp_rank_info/lbl_name").SetText(name);
		this.FGetComp<UILabel>("grp_rank_info/lbl_level").SetText("Lv." + level);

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

	/// <summary>
	/// The object that gets ShowPrevRank/ShowNextRank from an arrow row; null ignores the tap.
	/// </summary>
	protected abstract GameObject GetPageReceiver();

	public override void FixedOnClick()
	{
		if (!IsHide()) {
			base.FixedOnClick();
			return;
		}

		GameObject receiver = GetPageReceiver();
		if (receiver == null) {
			return;
		}

		App.sound.Play(Def.SOUND.se_click);
		receiver.SendMessage((m_row_type == ROW_TYPE.PREV) ? "ShowPrevRank" : "ShowNextRank",
			SendMessageOptions.DontRequireReceiver);
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused && !IsHide();
	}

	private void SetGroupActive(string path, bool is_active)
	{
		GameObject grp = this.GetGobj(path);
		if (grp != null) grp.SetActiveR(is_active);
	}
}
