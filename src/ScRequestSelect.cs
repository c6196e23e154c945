using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Story request list (pnl_request_select): every STORY_INFO story other than the tutorial ones,
/// with its title, name, required level and rewards. A story opens when the player's level reaches
/// its registrict_level and its start_terms story (if any) is cleared; tapping it plays it on
/// pnl_request.
/// </summary>
public class ScRequestSelect : MonoBehaviour {

	EUIImageButton	btn_back;
	NScrollList		grid;

	Dictionary<GameObject, int> story_btns = new Dictionary<GameObject, int>();

	void Awake() {
		btn_back = btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		grid = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		grid.Init(App.prefab.LoadPrefab("ScrollList/itm_request_list"), 1, false);
	}

	void Start() {
		UpdateList();
	}

	/// <summary>
	/// Stories 0, 1 and 10000 and up are the tutorial requests and are not listed.
	/// </summary>
	static bool IsTutorialStory(int story_id) {
		return story_id == 0 || story_id == 1 || story_id >= 10000;
	}

	bool IsOpen(int story_id) {
		int need_lvl = App.db.Get<int>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.registrict_level, story_id);
		int start_terms = App.db.Get<int>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.start_terms, story_id);
		return App.my.user_info.Get_lvl() >= need_lvl
			&& (start_terms == 0 || App.my.story_info.IsClearRequest(start_terms));
	}

	void UpdateList() {
		grid.Clear();
		story_btns.Clear();

		List<int> ids = App.db.GetKeys(DATA_DB.DT.STORY_INFO).ConvertAll(k => System.Convert.ToInt32(k));
		ids.RemoveAll(IsTutorialStory);
		ids.Sort();

		foreach (int id in ids) {
			bool is_open = IsOpen(id);
			bool is_clear = App.my.story_info.IsClearRequest(id);

			GameObject row = grid.Add();
			row.FGetComp<UILabel>("lbl_title").SetText(App.db.GetLocale(LOCALE_DB.LT.STORY_TITLE_LOCALE, id));
			row.FGetComp<UILabel>("lbl_name").SetText(App.db.GetLocale(LOCALE_DB.LT.STORY_NAME_LOCALE, id));
			row.FGetComp<UILabel>("lbl_desc").SetText(App.db.GetLocale(LOCALE_DB.LT.STORY_DESC_LOCALE, id));
			row.FGetComp<UILabel>("lbl_level").SetText("Lv." + App.db.Get<int>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.registrict_level, id));
			row.FGetComp<UILabel>("lbl_reward_coin").SetText(App.db.Get<int>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.complete_reward_coin, id));
			row.FGetComp<UILabel>("lbl_reward_fp").SetText(App.db.Get<int>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.complete_reward_fp, id));

			GameObject spr_lock = row.GetGobj("spr_lock");
			if (spr_lock != null) spr_lock.SetActiveR(!is_open);
			GameObject spr_clear = row.GetGobj("spr_clear");
			if (spr_clear != null) spr_clear.SetActiveR(is_clear);
			// A story opened but not played yet carries the new mark, as counted on the main page.
			GameObject spr_new = row.GetGobj("dspr_new_icon");
			if (spr_new != null) spr_new.SetActiveR(is_open && !is_clear);

			UIButtonMessage btn = row.FGetComp<UIButtonMessage>("btn_story");
			btn.AddEvent(gameObject, "OnBtnStory");
			story_btns[btn.gameObject] = id;
		}

		grid.MoveFront();
	}

	void OnBtnStory(GameObject btn) {
		int id;
		if (btn == null || !story_btns.TryGetValue(btn, out id)) return;

		if (!IsOpen(id)) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RESULT_ENTDUN_INSUFFICIENT_LEVEL), -40f);
			return;
		}

		// The story takes the main screen's place; its end brings the main screen back (RmainExplore).
		App.sm.PopUntil("pnl_main_explore");
		App.sm.Replace("pnl_request", new Dictionary<string, object>() { { "story_id", id } });
	}

	void OnBtnBack() {
		App.sm.Pop();
	}
}
