/*
 * Fills the cut-in with a card's name and its cut-in image, looked up by card id.
 */
using UnityEngine;

public class GoAniBattleCutIn : MonoBehaviour
{
	public Animation ani; 
	private UISprite cut_scene_image;
	
	private void Awake()
	{
		ani	= GetComponent<Animation>();
	}
	
	public void UpdateCard(int card_id)
	{
		UILabel lbl_card_name = Extensions.GetComp<UILabel>(this, "lbl_card_name");
		Extensions.SetText(lbl_card_name, App.fn.GetCardName(card_id));
		cut_scene_image = Extensions.GetComp<UISprite>(this, "dspr_cutin_image");
		// The sprite is switched to the card's cut-in subset of its atlas.
		AppTools.ChangeCardSpriteAtlas(cut_scene_image, card_id, Def.SPRITE_SUBSET._cutin_image, true);
	}
}
