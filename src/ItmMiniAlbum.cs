/*
 * Shows up to five card thumbnails of a mini album, each with a cover sprite that stays visible
 * unless the card is among the album's matched cards. Awake caches the five card and cover sprites
 * from child groups numbered 1 to 5 and clears each card atlas until UpdateItm sets it.
 */
using UnityEngine;

public class ItmMiniAlbum : MonoBehaviour
{
	private const int MAX_MINI_ALBUM_CNT = 5;
	private UISprite[] dspr_cards = new UISprite[5];
	private UISprite[] spr_covers = new UISprite[5];
	
	void Awake()
	{
		for (int i = 0; i < 5; ++i)
		{
			GameObject gobj_grp_jpn_frame = this.GetGobj(string.Format("pnl_card_view/grp_card_image_{0}/grp_jpn_frame", i + 1));
			// The frame group is optional; it is hidden when present and skipped otherwise.
			if (gobj_grp_jpn_frame != null) { App.hom.Hide(gobj_grp_jpn_frame); }
			
			dspr_cards[i] = this.FGetComp<UISprite>(string.Format("pnl_card_view/grp_card_image_{0}/dspr_card", i + 1));
			dspr_cards[i].atlas = null;
			spr_covers[i] = this.FGetComp<UISprite>(string.Format("pnl_card_view/grp_card_image_{0}/spr_cover", i + 1));
		}
	}
	
	public void UpdateItm(MiniAlbumInfo info)
	{
		if (info == null) { return; }		
		
		for(int i = 0; i < 5; ++i)
		{
			// Albums with fewer than five cards leave the remaining slots untouched.
			if (info.album_card_ids.Count <= i) { break; }
			
			int card_id = info.album_card_ids[i];
			
			AppTools.ChangeCardSpriteAtlas(dspr_cards[i], card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			// A card id found in matchers has its cover hidden; every other card stays covered.
			spr_covers[i].enabled = (info.matchers.Contains(card_id) == false);
		}
	}
}
