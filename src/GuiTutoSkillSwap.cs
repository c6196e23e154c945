using UnityEngine;

/// <summary>
/// Skill swap tab of the devil work screen during the tutorial. Only the skill swap group is shown,
/// every button only shows the tutorial prompt, and UpdateBaseCard puts the sample base card picked
/// in the tutorial card list into the base slot.
/// </summary>
public class GuiTutoSkillSwap : MonoBehaviour
{
	private void Awake()
	{
		this.GetGobj("pnl_mid/grp_merge_devil").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_recontract").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_upgrade").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_skill_swap").SetActiveR(true);
		this.GetGobj("pnl_bottom/grp_merge_devil_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_recontract_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_upgrade_btn").SetActiveR(false);
		this.GetGobj("pnl_bottom/grp_skill_swap_btn").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_tap_btn/btn_skill_swap").SetActiveR(false);

		// Nothing is chosen yet, so both card slots start empty.
		this.GetGobj("pnl_mid/grp_skill_swap/grp_base_card/dlg_card_front").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_skill_swap/grp_offer_card/dlg_card_front").SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/grp_skill_swap/grp_cost/lbl_need_amount").SetText(App.ci.GetCoinCost(Def.COIN_COST_TYPE.SKILL_SWAP));

		this.BtnEnable();
	}

	/// <summary>
	/// Shows the base card picked in the tutorial card list (GuiTutoCardList4Swap.SetBaseCardImage).
	/// </summary>
	public void UpdateBaseCard()
	{
		Card base_card = new Card(0, 261, 0, 2530, 0, 4860, new int[]{10, 43, 90}, new int[]{0, 0, 0, 0}, Def.CARD_STATE.NORMAL, Def.POWER.A);
		GameObject front = this.GetGobj("pnl_mid/grp_skill_swap/grp_base_card/dlg_card_front");
		front.SetActiveR(true);
		front.FGetComp<GoCard>().SetCard(base_card, Def.SPRITE_SUBSET._card, 0);
	}

	/// <summary>
	/// Every tab and button only shows the prompt; the tutorial steps rebind the one they allow.
	/// </summary>
	private void BtnEnable()
	{
		EUIImageButton button = null;
		button.AddEvent(this, "pnl_mid/grp_tap_btn/btn_merge_devil", "TutorialConfirm");
		button.AddEvent(this, "pnl_mid/grp_tap_btn/btn_recontract", "TutorialConfirm");
		button.AddEvent(this, "pnl_mid/grp_tap_btn/btn_upgrade", "TutorialConfirm");
		button.AddEvent(this, "pnl_bottom/grp_skill_swap_btn/grp_button/btn_decision", "TutorialConfirm");
		button.AddEvent(this, "pnl_bottom/btn_back", "TutorialConfirm");
		button.AddEvent(this, "pnl_mid/grp_skill_swap/btn_luck_potion", "TutorialConfirm");
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_skill_swap/grp_base_card/card_select_outline").AddEvent(base.gameObject, "TutorialConfirm");
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_skill_swap/grp_offer_card/card_select_outline").AddEvent(base.gameObject, "TutorialConfirm");
	}

	private void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON), -40f);
	}
}
