using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Option recontract result (pnl_option_recontract_result), pushed by RoptionRecontract after the
/// recontract movie. The card's option array was rewritten in place, so only the card after the
/// recontract is known: it shows the card, its ap/dp/hp and its four options. A tap returns to the
/// recontract tab of devil work.
/// </summary>
public class ScOptionRecontractResult : MonoBehaviour {

	const string RESULT_PATH = "pnl_mid/grp_result/";
	const int OPTION_CNT = 4;

	Card		new_card;
	bool		is_clicked = false;

	void Awake() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx != null && ctx.ContainsKey("new_card")) new_card = ctx["new_card"] as Card;

		// A tap anywhere on the screen reaches OnClick.
		BoxCollider col = gameObject.FGetComp<BoxCollider>();
		col.center = new Vector3(0f, 0f, -50f);
		col.size = new Vector3(2000f, 2000f, 1f);
	}

	void Start() {
		if (new_card != null) {
			this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard(new_card, Def.SPRITE_SUBSET._card);

			this.FGetComp<UILabel>(RESULT_PATH + "lbl_ap_total").SetText(new_card.ap);
			this.FGetComp<UILabel>(RESULT_PATH + "lbl_dp_total").SetText(new_card.dp);
			this.FGetComp<UILabel>(RESULT_PATH + "lbl_hp_total").SetText(new_card.hp);

			SetOptions();
		}

		// The recontract cost option points or cash.
		App.my.InvalidateInfoPanel();
		App.sound.Play(Def.SOUND.se_card_get);
	}

	/// <summary>
	/// lbl_option_1..4 show the option descriptions in the colour of their rarity; an empty slot
	/// (id 0) shows nothing.
	/// </summary>
	void SetOptions() {
		for (int i = 0; i < OPTION_CNT; i++) {
			UILabel lbl_option = this.FGetComp<UILabel>(RESULT_PATH + "lbl_option_" + (i + 1));
			int opt_id = (new_card.options != null && i < new_card.options.Length) ? new_card.options[i] : 0;

			if (opt_id == 0) {
				lbl_option.SetText(string.Empty);
				continue;
			}

			int opt_desc = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, opt_id);
			lbl_option.SetText(App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, opt_desc));

			int rarity = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.rarity, opt_id);
			lbl_option.color = App.fn.GetRarityColor((Def.RARITY)rarity);
		}
	}

	void OnClick() {
		if (is_clicked) return;
		is_clicked = true;

		App.sm.Pop();

		// The card was updated in place; the recontract tab redraws it, the option point count and
		// the costs.
		GameObject devil_work = App.sm.PeekGobj();
		if (devil_work != null) devil_work.SendMessage("InvalidateRecontract", SendMessageOptions.DontRequireReceiver);
	}
}
