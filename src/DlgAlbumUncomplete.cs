using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A mini album not yet complete: its name, its cards with the ones not owned covered, and the
/// reward for completing it. A tap or the close button closes it.
/// </summary>
public class DlgAlbumUncomplete : DlgComp {
	private const int MAX_MINI_ALBUM_CNT = 5;

	private EUIImageButton btn_close;

	void Awake() {
		this.btn_close = this.btn_close.AddEvent (this, "btn_close", "OnBtnClose");
	}

	public void Invalidate(int album_id) {
		this.FGetComp<UILabel> ("lbl_album_name").SetText (App.db.GetLocale (LOCALE_DB.LT.ALBUM_NAME, album_id));

		List<object> terms = App.db.Get<List<object>> (DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.terms_id, album_id);
		List<int> card_ids = (terms != null) ? terms.ConvertAll<int> (id => (int)id) : new List<int> ();
		card_ids.Sort ((x, y) => x - y);

		int owned_cnt = 0;
		for (int i = 0; i < MAX_MINI_ALBUM_CNT; i++) {
			string path = string.Format ("pnl_card_view/grp_card_image_{0}/", i + 1);
			GameObject grp_card = this.GetGobj (path.TrimEnd ('/'));

			if (i >= card_ids.Count) {
				if (grp_card != null) grp_card.SetActiveR (false);
				continue;
			}

			int card_id = card_ids[i];
			bool is_owned = App.my.collections.Contains (card_id);
			if (is_owned) owned_cnt++;

			this.FGetComp<UISprite> (path + "dspr_card").ChangeCardSpriteAtlas (card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			// Cards not owned yet stay under their cover.
			this.FGetComp<UISprite> (path + "spr_cover").enabled = !is_owned;
		}

		this.FGetComp<UILabel> ("lbl_card_int_now").SetText (owned_cnt);
		this.FGetComp<UILabel> ("lbl_card_int_sum").SetText ("/" + card_ids.Count);

		DlgAlbumComplete.UpdateReward (this, album_id);
	}

	private void OnBtnClose() {
		this.PopIfTop ();
	}

	private void OnClick() {
		this.PopIfTop ();
	}
}
