/*
 * Shows one mileage reward: the reward's name and thumbnail, plus goal and message texts that
 * state the reward's point threshold as a percentage of the mileage maximum. The reward is a
 * dictionary whose first key picks the case: a card entry, or a named item with a count.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItmMileageReward : NScrollItem
{
	/// <summary>
	/// Points are shown as a share of this value, so a reward at 250 points formats as 50 percent.
	/// </summary>
	const float mileage_max = 500f;
	private UILabel lbl_item_name;
	private UILabel lbl_goal;
	private UILabel lbl_msg;	
	private UISprite dspr_card_thumbnail;
	private UISprite spr_selected;

	void Awake(){
		InitComponent();
	}
	
	private void InitComponent() {
		lbl_item_name = this.FGetComp<UILabel>("lbl_item_name");
		this.lbl_goal = this.FGetComp<UILabel>("lbl_goal");		
		this.lbl_msg = this.FGetComp<UILabel>("lbl_msg");
		dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		this.spr_selected = this.FGetComp<UISprite>("spr_selected");
		App.hom.Hide(this.spr_selected.gameObject);
  	}
	
	public void UpdateItm(List<object>info) {
		Dictionary<string, object> reward_item = info.Get<Dictionary<string, object>>(DATA_DB.MILEAGE_REWARD.mile_reward_item);
		// Only the first key is read, so the reward dictionary is expected to hold a single entry;
		// an empty one makes First throw.
		string key = reward_item.Keys.First();
		if(key == "card"){
		
			List<object> card_info	= reward_item["card"] as List<object>;
			
			// The card id is the second element of the card list.
			int card_id = card_info.Get<int>(1);
 			lbl_item_name.SetText(App.fn.GetCardName(card_id));
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card_id , Def.SPRITE_SUBSET._thumbnail_image, true);
		}else{
			// Any other key is an item name whose value is the count, e.g. a count of 3 is shown
			// as the item's localized name followed by " 3".
			int item_num = reward_item.Get<int>(key);
			lbl_item_name.SetText(App.fn.GetItemLocale(key) + " " + item_num);
			AppTools.ChangeUIThumnail(dspr_card_thumbnail, key, false);
		}
		
		this.lbl_goal.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MILEAGE_COPLETE), info.Get<int>(DATA_DB.MILEAGE_REWARD.point) / mileage_max * 100f));
		this.lbl_msg.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MILEAGE_COPLETE_REWARD), info.Get<int>(DATA_DB.MILEAGE_REWARD.point) / mileage_max * 100f));
	}
	
	public override void OnFocused(bool is_focused)
	{
		// Doesn't call the base OnFocused; it only shows or hides the selection sprite.
		App.hom.SetVisible(this.spr_selected.gameObject, is_focused);
	}
	
}
