using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Content of the completed mini album dialog: the album's name, its story talk and its reward.
/// The reward button asks for the reward while it is still unclaimed. It sits beside the dialog's
/// DlgComp.
/// </summary>
public class DlgAlbumComplete : MonoBehaviour {
	private NScrollList		scroll_list;
	private EUIImageButton	btn_reward;
	private EUIImageButton	btn_close;
	private int				album_id;

	void Awake() {
		this.scroll_list = this.FGetComp<NScrollList> ("grp_scroll_list");
		this.scroll_list.Init (App.prefab.LoadPrefab ("ScrollList/itm_mini_album_talk"), 1, false);

		this.btn_reward = this.btn_reward.AddEvent (this, "btn_reward", "OnBtnReward");
		this.btn_close = this.btn_close.AddEvent (this, "btn_close", "OnBtnClose");
	}

	public void Invalidate(int album_id, bool has_reward) {
		this.album_id = album_id;

		this.FGetComp<UILabel> ("lbl_album_name").SetText (App.db.GetLocale (LOCALE_DB.LT.ALBUM_NAME, album_id));

		this.scroll_list.Clear ();
		foreach (int story_id in App.fn.GetAlbumStoryIds (album_id)) {
			this.scroll_list.Add ().FGetComp<ItmMiniAlbumTalk> ().Invalidate (story_id);
		}
		this.scroll_list.MoveFront ();

		UpdateReward (this, album_id);

		// A reward already taken cannot be asked for again.
		this.btn_reward.isEnabled = has_reward;
	}

	/// <summary>
	/// Fills "grp_reward" of an album dialog with the album's MINI_ALBUM reward.
	/// </summary>
	public static void UpdateReward(MonoBehaviour dlg, int album_id) {
		dlg.FGetComp<UILabel> ("grp_reward/lbl_coin").SetText (App.db.Get<int> (DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_coin, album_id));
		dlg.FGetComp<UILabel> ("grp_reward/lbl_fp").SetText (App.db.Get<int> (DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_fp, album_id));
		dlg.FGetComp<UILabel> ("grp_reward/lbl_eventcoin").SetText (App.db.Get<int> (DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_eventcoin, album_id));

		int card_id = App.db.Get<int> (DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_card, album_id);
		UISprite dspr_card = dlg.FGetComp<UISprite> ("grp_reward/dspr_card");
		if (card_id != 0) {
			dspr_card.ChangeCardSpriteAtlas (card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			dlg.FGetComp<UILabel> ("grp_reward/lbl_card_name").SetText (App.fn.GetCardName (card_id));
		} else {
			dspr_card.SetActiveR (false);
		}

		Dictionary<string, object> item = App.db.Get<Dictionary<string, object>> (DATA_DB.DT.MINI_ALBUM, DATA_DB.MINI_ALBUM.album_reward_item, album_id);
		if (item != null && item.Count > 0) {
			App.fn.UpdateItemInfo (item,
				dlg.FGetComp<UISprite> ("grp_reward/dspr_item"),
				dlg.FGetComp<UILabel> ("grp_reward/lbl_item_name"),
				dlg.FGetComp<UILabel> ("grp_reward/lbl_item_cnt"));
		} else {
			dlg.FGetComp<UISprite> ("grp_reward/dspr_item").SetActiveR (false);
		}
	}

	private void OnBtnReward() {
		// Closed first; the reply confirms the gift and refreshes the album list.
		this.Close ();
		App.lp.ReqAlbumReward (this.album_id);
	}

	private void OnBtnClose() {
		this.Close ();
	}

	private void Close() {
		DlgComp top = App.mdm.Peek ();

		// Only the top dialog closes, so a second tap while it closes leaves the others alone.
		if (top != null && top.gameObject == gameObject) {
			App.mdm.Pop ();
		}
	}
}
