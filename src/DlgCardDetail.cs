using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Card detail: the card's front (art and stats) and back (skills, options, equipment). The dialog
/// context holds either "card" (a Card) or "battle_card" (a BattleCard, with "included_option"
/// telling whether its options are already applied). A tap on one face turns the card over; the
/// close button closes the dialog.
/// </summary>
public class DlgCardDetail : DlgComp {
	public GoCardFront		m_dlg_card_front;
	private GoCardBack		m_dlg_card_back;
	private EUIImageButton	btn_close;

	void Awake() {
		this.InitComponent ();

		// Read here, while this dialog is the top of the stack.
		this.InitCard (App.mdm.PeekCTX ());
	}

	private void InitComponent() {
		this.m_dlg_card_front = this.FGetComp<GoCardFront> ("dlg_card_front");
		this.m_dlg_card_back = this.FGetComp<GoCardBack> ("dlg_card_back");

		this.FGetComp<UIButtonMessage> ("dlg_card_front").AddEvent (this.gameObject, "OnBtnFront");
		this.FGetComp<UIButtonMessage> ("dlg_card_back").AddEvent (this.gameObject, "OnBtnBack");

		this.btn_close = this.btn_close.AddEvent (this, "btn_close", "OnBtnClose");

		this.ShowFront ();
	}

	private void InitCard(Dictionary<string, object> ctx) {
		if (ctx == null) return;

		if (ctx.ContainsKey ("battle_card") && ctx["battle_card"] != null) {
			BattleCard bc = (BattleCard)ctx["battle_card"];
			bool included_option = ctx.ContainsKey ("included_option") ? (bool)ctx["included_option"] : true;

			this.m_dlg_card_front.FGetComp<GoCard> ().SetBattleCard (bc, Def.SPRITE_SUBSET._card, 0);
			this.m_dlg_card_back.SetBattleCard (bc, bc.rarity == Def.RARITY.unique, included_option);
		} else if (ctx.ContainsKey ("card") && ctx["card"] != null) {
			Card card = (Card)ctx["card"];

			this.m_dlg_card_front.FGetComp<GoCard> ().SetCard (card, Def.SPRITE_SUBSET._card, 0);
			this.m_dlg_card_back.SetCard (card, card.rarity == Def.RARITY.unique);
		}
	}

	#region faces
	private void ShowFront() {
		this.m_dlg_card_front.SetActiveR (true);
		this.m_dlg_card_back.SetActiveR (false);
	}

	private void ShowBack() {
		this.m_dlg_card_front.SetActiveR (false);
		this.m_dlg_card_back.SetActiveR (true);
	}

	/// <summary>
	/// Coming back from the item list, the dialog opens on the equipment side.
	/// </summary>
	public void ShowBackFromCardList() {
		this.ShowBack ();
	}
	#endregion

	#region replies
	/// <summary>
	/// Reply of an item removal: the back updates the card and both faces.
	/// </summary>
	public void ItemDelete(Dictionary<string, object> dic) {
		this.m_dlg_card_back.ItemDelete (dic);
	}

	/// <summary>
	/// Reply of a paid skill preview: shows the skill's information.
	/// </summary>
	public void ShowSkillPreview(int skill_id) {
		this.m_dlg_card_back.ShowSkillPreview (skill_id);
	}
	#endregion

	#region buttons
	private void OnBtnFront() {
		App.sound.Play (Def.SOUND.se_click);
		this.ShowBack ();
	}

	private void OnBtnBack() {
		App.sound.Play (Def.SOUND.se_click);
		this.ShowFront ();
	}

	private void OnBtnClose() {
		this.PopIfTop ();
	}
	#endregion
}
