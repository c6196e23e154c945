using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skill swap result (pnl_skill_swap_result). It commits the swap prepared by ReqPreSkillSwap with
/// ReqSkillSwap, then shows the base card after the swap next to how it was before. A tap returns
/// to the skill swap tab.
/// </summary>
public class ScSkillSwapResult : MonoBehaviour {

	GoCard		card_before;
	GoCard		card_after;
	UILabel		lbl_skill_name;

	Card		base_card;
	Card		offer_card;
	bool		is_done = false;

	void Awake() {
		card_before = this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front_before");
		card_after = this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front");
		lbl_skill_name = this.FGetComp<UILabel>("pnl_mid/grp_result/lbl_skill_name");

		// A tap anywhere on the screen reaches OnClick.
		BoxCollider col = gameObject.FGetComp<BoxCollider>();
		col.center = new Vector3(0f, 0f, -50f);
		col.size = new Vector3(2000f, 2000f, 1f);
	}

	void Start() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx != null) {
			base_card = ctx.ContainsKey("base_card") ? ctx["base_card"] as Card : null;
			offer_card = ctx.ContainsKey("offer_card") ? ctx["offer_card"] as Card : null;
			Card before = ctx.ContainsKey("before_card") ? ctx["before_card"] as Card : base_card;
			if (before != null) card_before.SetCard(before, Def.SPRITE_SUBSET._card);
		}
		card_after.SetActiveR(false);

		App.lp.ReqSkillSwap();
	}

	/// <summary>
	/// Reply to ReqSkillSwap: "basecard" is the base card after the swap (a CARD row); the offer
	/// card is used up. Wallet and party rank follow when the reply carries them.
	/// </summary>
	public void SkillSwapReq(Dictionary<string, object> dic) {
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		if (wallet != null) App.my.SetWallet(wallet);

		string partyrank = dic.Get<string>("partyrank");
		if (!string.IsNullOrEmpty(partyrank)) App.my.user_info.Set_party_rank(partyrank);

		List<object> datas = dic.Get<List<object>>("basecard");
		Card after = (datas != null) ? App.fn.GetCard(datas) : base_card;
		Card owned = App.my.cardlist.Find(c => c.carduid == after.carduid);
		if (owned != null && owned != after) {
			// The owned card is updated in place, so the devil work screen sees the new skills.
			owned.init(after);
			after = owned;
		}

		if (offer_card != null) {
			App.my.cardlist.Remove(App.my.cardlist.Find(c => c.carduid == offer_card.carduid));
		}

		App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.SKILL_SWAP);

		card_after.SetActiveR(true);
		card_after.SetCard(after, Def.SPRITE_SUBSET._card);

		// The new skill is the one skill id that the card did not have before.
		int new_skill = 0;
		Card before = GetBeforeCard();
		foreach (int sk in after.skills) {
			if (before == null || System.Array.IndexOf(before.skills, sk) < 0) { new_skill = sk; break; }
		}
		lbl_skill_name.SetText(new_skill != 0 ? App.db.GetLocale(LOCALE_DB.LT.SKILL_NAME_LOCALE, new_skill) : string.Empty);

		base_card = after;
		App.my.InvalidateInfoPanel();
		is_done = true;
	}

	Card GetBeforeCard() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		return (ctx != null && ctx.ContainsKey("before_card")) ? ctx["before_card"] as Card : null;
	}

	void OnClick() {
		if (!is_done) return;

		App.sm.Pop();

		ScDevilWork devil_work = App.sm.PeekComp<ScDevilWork>();
		if (devil_work != null) devil_work.grp_skill_swap.UpdateCards();
	}
}
