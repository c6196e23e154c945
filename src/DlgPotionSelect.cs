using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Picks the party card for a heal potion: the party's six slots with their HP bars. A tap on a
/// card sends the potion request; its reply calls ApplyPotion, which shows the healed HP and closes
/// the dialog.
/// </summary>
public class DlgPotionSelect : DlgComp {
	private const int PARTY_SLOT_CNT = 6;
	private const string SLOT_NAME = "grp_card_party_image_";

	private List<BattleCard>	party;
	private EUIImageButton		btn_cancel;
	private bool				is_requested;

	void Awake() {
		this.btn_cancel = this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");

		this.party = App.my.GetPartyBattleCards ();

		for (int i = 1; i <= PARTY_SLOT_CNT; i++) {
			GameObject slot = this.GetGobj (SLOT_NAME + i);
			if (slot == null) continue;

			BattleCard bc = (i <= this.party.Count) ? this.party[i - 1] : null;
			if (bc == null) {
				slot.SetActiveR (false);
				continue;
			}

			slot.FGetComp<UISprite> ("dspr_card").ChangeCardSpriteAtlas (bc.id, Def.SPRITE_SUBSET._thumbnail_image, true);
			slot.FGetComp<UIButtonMessage> ().AddEvent (this.gameObject, "OnSelectCard");
			this.InvalidateHp (i, bc);
		}
	}

	private void InvalidateHp(int slot_no, BattleCard bc) {
		float max_hp = (float)bc.hp;
		UISlider pgb_hp = this.FGetComp<UISlider> (SLOT_NAME + slot_no + "/pgb_hp");
		pgb_hp.sliderValue = (max_hp > 0f) ? Mathf.Min (1f, bc.HP / max_hp) : 0f;
	}

	private void OnSelectCard(GameObject obj) {
		if (this.is_requested) return;

		// Slots are named with their 1-based position, e.g. "grp_card_party_image_2".
		int slot_no;
		if (!int.TryParse (obj.name.Replace (SLOT_NAME, string.Empty), out slot_no)) return;
		if (slot_no < 1 || slot_no > this.party.Count || this.party[slot_no - 1] == null) return;

		this.is_requested = true;
		App.lp.ReqUseItem ("hpo", 1, this.party[slot_no - 1].carduid);
	}

	/// <summary>
	/// Reply of the heal potion for the card with uid target: its HP bar shows the new HP, then the
	/// dialog closes.
	/// </summary>
	public void ApplyPotion(int target) {
		this.party = App.my.GetPartyBattleCards ();

		for (int i = 0; i < this.party.Count && i < PARTY_SLOT_CNT; i++) {
			BattleCard bc = this.party[i];
			if (bc != null && bc.carduid == target) {
				this.InvalidateHp (i + 1, bc);
			}
		}

		App.sound.Play (Def.SOUND.se_potion);
		this.PopIfTop ();
	}

	private void OnBtnCancel() {
		this.PopIfTop ();
	}
}
