using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Story request screen (pnl_request, ctx "story_id"). It plays the story's STORY_SEQ rows (rows
/// whose subject is the story id, in key order): a row's op, when it has one, is carried out by
/// GoRequestFuncMgr on the same screen (a tutorial step, a battle); a row with a talk_id then shows
/// that line with the speaking character (target_id) on its side (target_pos), and a row with
/// neither changes the background to target_id, which REQUEST-mode battles also use
/// (background_id). The story waits for a step to end, or for a tap on a talk line (quick mode
/// moves on by itself). At the end of a story the clear is sent (ReqClearStory).
/// </summary>
public class ScRequest : MonoBehaviour {

	private const float QUICK_SEC = 0.3f;
	private const int DEFAULT_BG = 1;

	/// <summary>
	/// Background of the request, read by the REQUEST-mode battle screens.
	/// </summary>
	public int background_id = DEFAULT_BG;

	int			story_id;
	bool		is_quick = false;
	bool		is_end = false;
	bool		is_step = false;
	GoRequestFuncMgr func_mgr;

	List<List<object>>	seq_rows = new List<List<object>>();
	int					seq_idx = 0;
	float				quick_time = 0f;

	UISprite	dspr_bg;
	UISprite	dspr_character_left;
	UISprite	dspr_character_right;
	UILabel		lbl_name;
	UILabel		lbl_message;
	UILabel		lbl_title;
	GameObject	spr_quick_on;
	EUIImageButton btn_quick;

	void Awake() {
		dspr_bg = this.FGetComp<UISprite>("pnl_bg/dspr_bg");
		dspr_character_left = this.FGetComp<UISprite>("pnl_mid/dspr_character_left");
		dspr_character_right = this.FGetComp<UISprite>("pnl_mid/dspr_character_right");
		lbl_name = this.FGetComp<UILabel>("pnl_mid/dlg_talk/lbl_name");
		lbl_message = this.FGetComp<UILabel>("pnl_mid/dlg_talk/lbl_message");
		lbl_title = this.FGetComp<UILabel>("pnl_top/lbl_title");
		btn_quick = btn_quick.AddEvent(this, "pnl_bottom/btn_quick", "OnBtnQuick");
		spr_quick_on = this.GetGobj("pnl_bottom/btn_quick/spr_on");
		func_mgr = gameObject.FGetComp<GoRequestFuncMgr>();

		// A tap anywhere moves the story on.
		BoxCollider col = gameObject.FGetComp<BoxCollider>();
		col.center = new Vector3(0f, 0f, 10f);
		col.size = new Vector3(2000f, 2000f, 1f);
	}

	void Start() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		story_id = (ctx != null && ctx.ContainsKey("story_id")) ? (int)ctx["story_id"] : 0;

		lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.STORY_TITLE_LOCALE, story_id));
		SetBackground(DEFAULT_BG);
		SetQuick(false);

		dspr_character_left.SetActiveR(false);
		dspr_character_right.SetActiveR(false);
		lbl_name.SetText(string.Empty);
		lbl_message.SetText(string.Empty);

		LoadSeq();
		Next();
	}

	void Update() {
		if (is_step && !func_mgr.IsTutorial()) {
			is_step = false;
			Next();
		}
		if (!is_quick || is_end || is_step) return;

		quick_time += Time.deltaTime;
		if (quick_time >= QUICK_SEC) {
			quick_time = 0f;
			Next();
		}
	}

	/// <summary>
	/// The rows of this story, in key order.
	/// </summary>
	void LoadSeq() {
		seq_rows.Clear();
		List<int> keys = App.db.GetKeys(DATA_DB.DT.STORY_SEQ).ConvertAll(k => System.Convert.ToInt32(k));
		keys.Sort();
		foreach (int key in keys) {
			List<object> row = App.db.GetRow(DATA_DB.DT.STORY_SEQ, key);
			if (row != null && row.Get<int>(DATA_DB.STORY_SEQ.subject) == story_id) {
				seq_rows.Add(row);
			}
		}
		seq_idx = 0;
	}

	/// <summary>
	/// Plays rows up to the next one that waits (a step or a talk line); after the last row the
	/// story is cleared.
	/// </summary>
	void Next() {
		while (seq_idx < seq_rows.Count) {
			List<object> row = seq_rows[seq_idx++];
			string op = row.Get<string>(DATA_DB.STORY_SEQ.op);
			int target_id = row.Get<int>(DATA_DB.STORY_SEQ.target_id);
			int target_pos = row.Get<int>(DATA_DB.STORY_SEQ.target_pos);
			int talk_id = row.Get<int>(DATA_DB.STORY_SEQ.talk_id);

			if (!string.IsNullOrEmpty(op)) {
				func_mgr.Execute(op, row.Get<string>(DATA_DB.STORY_SEQ.args), target_pos);
			}
			is_step = func_mgr.IsTutorial();

			if (talk_id != 0) {
				ShowTalk(target_id, target_pos, talk_id);
			}
			else if (string.IsNullOrEmpty(op) && target_id != 0) {
				SetBackground(target_id);
			}
			if (is_step || talk_id != 0) return;
		}

		EndStory();
	}

	void ShowTalk(int character_id, int pos, int talk_id) {
		UISprite speaker = (pos == 0) ? dspr_character_left : dspr_character_right;
		UISprite other = (pos == 0) ? dspr_character_right : dspr_character_left;

		speaker.SetActiveR(character_id != 0);
		if (character_id != 0) {
			AppTools.ChangeCardSpriteAtlas(speaker, character_id, Def.SPRITE_SUBSET._character_image, true);
		}
		other.color = Color.gray;
		speaker.color = Color.white;

		lbl_name.SetText(character_id != 0 ? App.db.GetLocale(LOCALE_DB.LT.CHARACTER_NAME_LOCALE, character_id) : string.Empty);
		lbl_message.SetText(App.db.GetLocale(LOCALE_DB.LT.STORY_LOCALE, talk_id));
	}

	void EndStory() {
		if (is_end) return;
		is_end = true;
		SetQuick(false);

		App.sound.Play(Def.SOUND.se_story_clear);
		App.lp.ReqClearStory(story_id);
	}

	public void SetBackground(int bg_id) {
		background_id = bg_id;
		App.am.Link_request_bg_N(dspr_bg, bg_id);
	}

	/// <summary>
	/// Quick mode moves the story on by itself; it is turned off when the app pauses.
	/// </summary>
	public void SetQuick(bool quick) {
		is_quick = quick;
		quick_time = 0f;
		if (spr_quick_on != null) spr_quick_on.SetActiveR(quick);
	}

	void OnBtnQuick() {
		SetQuick(!is_quick);
	}

	void OnClick() {
		if (is_end || is_step) return;
		Next();
	}
}
