using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Merge result (pnl_merge_devil_result), pushed by GoMergeDevil.CardCombineReq after the merge
/// movie. It shows the base card after the merge with its level and exp, and what each stat gained
/// against the copy taken before the merge. A tap returns to the merge tab, where the base card
/// stays selected and the used materials are gone.
/// </summary>
public class ScMergeDevilResult : MonoBehaviour {

	const string RESULT_PATH = "pnl_mid/grp_result/";

	Card		card;
	Card		before_card;
	bool		is_clicked = false;

	void Awake() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx != null) {
			card = ctx.ContainsKey("card") ? ctx["card"] as Card : null;
			before_card = ctx.ContainsKey("before_card") ? ctx["before_card"] as Card : null;
		}

		// A tap anywhere on the screen reaches OnClick.
		BoxCollider col = gameObject.FGetComp<BoxCollider>();
		col.center = new Vector3(0f, 0f, -50f);
		col.size = new Vector3(2000f, 2000f, 1f);
	}

	void Start() {
		if (card != null) {
			this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(card, Def.SPRITE_SUBSET._card);
			SetStatResult(this, RESULT_PATH, before_card ?? card, card);
			SetLevel();
		}

		// The merge cost coins.
		App.my.InvalidateInfoPanel();
		App.sound.Play(Def.SOUND.se_card_get);
	}

	/// <summary>
	/// Level and exp progress of the merged card; a card at the top level shows a full bar.
	/// </summary>
	void SetLevel() {
		float perc = App.fm.GetExpPerc(card.level, card.rank, card.exp);
		if (float.IsNaN(perc) || float.IsInfinity(perc)) perc = 1f;
		perc = Mathf.Clamp01(perc);

		this.FGetComp<UILabel>(RESULT_PATH + "lbl_level_after").SetText("Lv." + card.level);
		this.FGetComp<UILabel>(RESULT_PATH + "lbl_exp").SetText(string.Format("{0}%", (int)(perc * 100f)));
		this.FGetComp<UISlider>(RESULT_PATH + "pgb_exp").sliderValue = perc;
	}

	/// <summary>
	/// Fills the stat rows under path: lbl_*_total is the new value, lbl_*_after what it changed by,
	/// and one of the spr_*_up / spr_*_down / spr_*_no_change marks is shown. The recontract result
	/// uses the same rows.
	/// </summary>
	public static void SetStatResult(MonoBehaviour mb, string path, Card before, Card after) {
		SetStatRow(mb, path, "ap", after.ap, after.ap - before.ap, after.rank);
		SetStatRow(mb, path, "dp", after.dp, after.dp - before.dp, after.rank);
		SetStatRow(mb, path, "hp", after.hp, after.hp - before.hp, after.rank);
	}

	static void SetStatRow(MonoBehaviour mb, string path, string stat, long total, long diff, int rank) {
		mb.FGetComp<UILabel>(path + "lbl_" + stat + "_total").SetText(total);
		mb.FGetComp<UILabel>(path + "lbl_" + stat + "_after").SetText(diff);
		AppTools.ChangeUISpriteAtlas(mb.FGetComp<UISprite>(path + "dspr_" + stat + "_after"),
			"Gstar/text_image/text_dspr_image_text", "text_image_" + stat + "_" + App.fn.GetIconRank(rank));

		mb.FGetComp<UISprite>(path + "spr_" + stat + "_up").SetActiveR(diff > 0);
		mb.FGetComp<UISprite>(path + "spr_" + stat + "_down").SetActiveR(diff < 0);
		mb.FGetComp<UISprite>(path + "spr_" + stat + "_no_change").SetActiveR(diff == 0);
	}

	void OnClick() {
		if (is_clicked) return;
		is_clicked = true;

		App.sm.Pop();

		// The devil work panel was only hidden: the merge tab is redrawn with the merged card as
		// the base and no materials.
		ScDevilWork devil_work = App.sm.PeekComp<ScDevilWork>();
		if (devil_work == null || card == null) return;

		Dictionary<string, object> ctx = new Dictionary<string, object>() {
			{ "devil_work_state", Def.DEVIL_WORK_STATE.MERGE_DEVIL },
			{ "base_card", card },
			{ "victim_cards", new List<Card>() },
		};
		App.sm.SetCTX(ctx);

		devil_work.grp_merge_devil.DeleteCardInfo();
		devil_work.grp_merge_devil.StartTab(ctx);
		devil_work.grp_merge_devil.UpdateMergeUI();
	}
}
