/*
 * Fills one entry of the all-player ranking scroll list, which becomes either a ranked player row
 * or a "see more" button. SetItem keeps the rank info group and removes the button group.
 * ShowMoreButton does the reverse and stores the start index for the next page, which the button
 * then requests.
 */
using UnityEngine;

public class ItmKakaoAllRank : NScrollItem {
	
	GameObject grp_rank_info;
	GameObject grp_user_rank_bottom_btn;
	EUIImageButton btn_rank_see;
	
	/// <summary>
	/// Start rank of the next page, set by ShowMoreButton and read when the button is pressed.
	/// </summary>
	int next_index;
	void Awake()
	{
		grp_rank_info = this.GetGobj("grp_rank_info");
		grp_user_rank_bottom_btn = this.GetGobj("grp_user_rank_bottom_btn");
		Extensions.AddEvent(btn_rank_see, this, "grp_user_rank_bottom_btn/btn_rank_see", "OnBtnShowMore");
		grp_rank_info.GetGobj("spr_selected").SetActive(false);
	}
	
	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		if(grp_rank_info != null){
			grp_rank_info.GetGobj("spr_selected").SetActive(is_focused);
		}
	}
	
	public void SetItem(KakaoFriend kkfriend)
	{
		// Removing the button group turns this entry into a player row, so it must not also be
		// made a "see more" entry.
		Destroy(grp_user_rank_bottom_btn);
		UISprite dspr_user_thumbnail = grp_rank_info.FGetComp<UISprite>("dspr_user_thumbnail");
		AppTools.ChangeCardSpriteAtlas(dspr_user_thumbnail, kkfriend.devil_id , Def.SPRITE_SUBSET._thumbnail_image, true);						
		App.fn.SetRankNum(grp_rank_info, kkfriend.rank);
		UILabel lbl_name = grp_rank_info.FGetComp<UILabel>("lbl_name");
		lbl_name.SetText(kkfriend.nickname);
		UILabel lbl_score = grp_rank_info.FGetComp<UILabel>("lbl_score");
		lbl_score.SetText("{0} M", kkfriend.process);
		UISprite dspr_rank = grp_rank_info.FGetComp<UISprite>("dspr_rank");
		dspr_rank.spriteName = App.fn.GetPowerSpriteName(kkfriend.party_rank);
	}
	
	public void ShowMoreButton(int index)
	{
		next_index = index;
		Destroy(grp_rank_info);
	}
	public void OnBtnShowMore()
	{
		// Requests an inclusive range of thirty entries: with next_index 31 this asks for ranks 31
		// to 60.
		App.lp.ReqDarknessRanker(next_index, next_index + 30 -1);
	}
}
