using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Detail panel of the focused card in the single-select layouts: its stats and its three skills.
/// A locked second or third skill can be previewed for cash; the server reply comes back through
/// ScPnlOwnCardList.ShowSkillPreview.
/// </summary>
public class GoOwnCardListSub1 : MonoBehaviour
{
	private Card card;
	private int selected_skill_id;

	void Awake()
	{
		InitComponent();
	}

	private void InitComponent()
	{
		UIButtonMessage btn_skill_2 = this.FGetComp<UIButtonMessage>("grp_card_skill_box/dspr_skill_icon_2");
		UIButtonMessage btn_skill_3 = this.FGetComp<UIButtonMessage>("grp_card_skill_box/dspr_skill_icon_3");

		btn_skill_2.AddEvent(gameObject, "OnBtnSkill2");
		btn_skill_3.AddEvent(gameObject, "OnBtnSkill3");
	}

	public void SetCard(Card card, Def.SPRITE_SUBSET subset, int dot_width)
	{
		if (card == null) return;

		this.card = card;

		this.FGetComp<GoCard>().SetCard(card, subset, dot_width);
		GoCardBack.UpdateSkills(this, card.GetOpenedSkills());
	}

	void OnBtnSkill2()
	{
		// Skill 2 opens at level 20; below that it can be previewed.
		if (card != null && card.level < Def.SKILL_2_LEVEL_LIMIT) {
			AskSkillPreview(card.skills[1]);
		}
	}

	void OnBtnSkill3()
	{
		// Skill 3 opens at level 40.
		if (card != null && card.level < Def.SKILL_3_LEVEL_LIMIT) {
			AskSkillPreview(card.skills[2]);
		}
	}

	private void AskSkillPreview(int skill_id)
	{
		selected_skill_id = skill_id;

		int skill_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.SKILL_PREVIEW);

		App.mdm.SelectDlg(
			string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.USE_SKILL_PREVIEW_QUESTION), skill_cost),
			ReqShowSkillPreview, null, -40);
	}

	private void ReqShowSkillPreview()
	{
		int skill_cost = App.ci.GetCashCost(Def.CASH_COST_TYPE.SKILL_PREVIEW);

		App.mdm.Pop();

		// Not enough cash: the preview is refused before anything is sent.
		if (App.my.wallet_info.Get_cash() < skill_cost) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), -40);
			return;
		}

		App.lp.ReqSkillPreview(selected_skill_id);
	}

	/// <summary>
	/// Opens the paid skill preview once the server has charged for it.
	/// </summary>
	public void ShowSkillPreview(int skill_id)
	{
		// cancel_btn_on 1 keeps the cancel button of the skill dialog.
		Dictionary<string, object> dic = new Dictionary<string, object>() {
			{ "skill_id", skill_id },
			{ "cancel_btn_on", 1 }
		};

		App.mdm.PreviewSkillInfo(dic, -40);
	}
}
