/*
 * Renders one line of album story dialogue from the album story table row for a story id. The
 * row's location picks the left or right speech group and hides the other one. The card thumbnail,
 * card name and localized talk text are then written into the chosen group.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItmMiniAlbumTalk : NScrollItem
{
	private UISprite dspr_card_thumbnail;
	private UILabel lbl_msg;
	private UILabel lbl_devil_name;
	
	public void Invalidate(int story_id)
	{			
		// The table row is looked up by the story id as a string key.
		List<object> story_info = App.db.GetRow(DATA_DB.DT.ALBUM_STORY, story_id.ToString());
		
		int location = story_info.Get<int>(DATA_DB.ALBUM_STORY.location);
		int card_id = story_info.Get<int>(DATA_DB.ALBUM_STORY.card_id);
		int talk_id = story_info.Get<int>(DATA_DB.ALBUM_STORY.talk_id);
				
		// Location 1 uses the left group; any other value uses the right one.
		if(location == 1){
			this.GetGobj("grp_right").SetActiveR(false);
			dspr_card_thumbnail = this.FGetComp<UISprite>("grp_left/dspr_card_thumbnail");
			lbl_msg = this.FGetComp<UILabel>("grp_left/lbl_msg");
			lbl_devil_name = this.FGetComp<UILabel>("grp_left/lbl_devil_name");
		}else{			
			this.GetGobj("grp_left").SetActiveR(false);
			dspr_card_thumbnail = this.FGetComp<UISprite>("grp_right/dspr_card_thumbnail");
			lbl_devil_name = this.FGetComp<UILabel>("grp_right/lbl_devil_name");
			lbl_msg = this.FGetComp<UILabel>("grp_right/lbl_msg");
		}		
				
		// By this point the three fields point into whichever group was chosen above.
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		lbl_devil_name.SetText(App.fn.GetCardName(card_id));
		lbl_msg.SetText(App.db.GetLocale(LOCALE_DB.LT.ALBUM_TALK_LOCALE, talk_id));
	}
}
