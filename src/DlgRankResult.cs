using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Arena round result: one row per opponent fought (win or loss, nickname, level, class, rating
/// and party leader) and the win points, energy and friend points gained. Filled from the dialog
/// context ("result_data", "winpoint", "en", "fp"); OK or a tap closes it.
/// </summary>
public class DlgRankResult : DlgComp {
	/// <summary>
	/// One opponent of the round; m_result is non-zero for a win.
	/// </summary>
	public class ResultData {
		public int		m_result;
		public string	m_nickname;
		public int		m_party_leader;
		public int		m_level;
		public int		m_class;
		public int		m_rating;
	}

	private EUIImageButton btn_ok;
	private Dictionary<string, object> ctx;

	void Awake() {
		this.btn_ok = this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");

		// Kept here, while this dialog is the top of the stack.
		this.ctx = App.mdm.PeekCTX ();
	}

	public void UpdateData() {
		if (this.ctx == null) return;

		List<ResultData> result_data = this.ctx.Get<List<ResultData>> ("result_data");
		if (result_data != null) {
			for (int i = 0; i < result_data.Count; i++) {
				this.UpdateRow (i + 1, result_data[i]);
			}
		}

		this.FGetComp<UILabel> ("grp_reward/lbl_winpoint").SetText ("+" + this.ctx.Get<int> ("winpoint"));
		this.FGetComp<UILabel> ("grp_reward/lbl_en").SetText ("+" + this.ctx.Get<int> ("en"));
		this.FGetComp<UILabel> ("grp_reward/lbl_fp").SetText ("+" + this.ctx.Get<int> ("fp"));
	}

	private void UpdateRow(int row, ResultData rd) {
		string path = "grp_result_" + row + "/";

		this.FGetComp<UILabel> (path + "lbl_result").SetText (rd.m_result != 0 ? "WIN" : "LOSE");
		this.FGetComp<UILabel> (path + "lbl_user_name").SetText (rd.m_nickname ?? string.Empty);
		this.FGetComp<UILabel> (path + "lbl_user_level").SetText ("Lv." + rd.m_level);
		this.FGetComp<UILabel> (path + "lbl_rating").SetText (rd.m_rating);

		// Class shown as on the arena screen: the ARENA_RANK text and the arena_level sprite.
		this.FGetComp<UILabel> (path + "lbl_class").SetText (string.Format (App.db.GetLocale (LOCALE_DB.UI_LOCALE.ARENA_RANK), rd.m_class));
		this.FGetComp<UISprite> (path + "dspr_arena_level").spriteName = string.Format ("arena_level_{0}", rd.m_class);

		UISprite dspr_card = this.FGetComp<UISprite> (path + "dspr_card_thumbnail");
		dspr_card.ChangeCardSpriteAtlas (rd.m_party_leader, Def.SPRITE_SUBSET._thumbnail_image, true);
	}

	private void OnBtnOk() {
		this.PopIfTop ();
	}

	private void OnClick() {
		this.PopIfTop ();
	}
}
