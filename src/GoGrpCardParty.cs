/*
 * Shows one battle card as a thumbnail in an arena party slot and opens the card detail dialog
 * when it is tapped. The slot starts hidden and appears only when UpdateCard supplies a card.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoGrpCardParty : MonoBehaviour {

	UISprite  dspr_card_battle;

	private Card card;

	void Awake() {
		InitComponent();
		gameObject.SetActive(false);

	}

	private void InitComponent(){
		dspr_card_battle = transform.FindChild("dspr_card_battle").GetComponent<UISprite>();
	}

	public void UpdateCard(BattleCard bc)
	{
		this.card = bc;

		this._UpdateCardImage (bc.id);

		gameObject.SetActive (true);


		
	}
	
	private void _UpdateCardImage (int card_id) {
		AppTools.ChangeCardSpriteAtlas (dspr_card_battle, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
	}

	private void OnClick () {
		ScArenaMain sc = App.sm.PeekComp<ScArenaMain>();
		// Taps are ignored while the arena screen reports it is frozen; if another screen is on
		// top, PeekComp returns null and the tap goes through.
		if (sc != null && sc.IsFreeze()) {
			return;
		}

		Dictionary<string, object> dic = new Dictionary<string, object>();			
		dic.Add("card", card);			
		App.mdm.Push("dlg_card_detail", dic, -40f);
	}


}
