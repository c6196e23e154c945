using UnityEngine;

/// <summary>
/// One row of the raid friend ranking: a friend's rank, name, damage and party, or a "more" row that
/// pages the list. The leader thumbnail is loaded only while the row is loaded.
/// </summary>
public class ItmRaidFriendRankCover : NScrollItem
{
	private RaidFriend raid_friend;
	private GoRaidFriendRank parent;
	private bool is_page_item = false;
	private int page = -1;

	private EUIImageButton btn_rank_see;
	private UISprite spr_selected;
	private UISprite spr_kakao_profile;

	void Awake()
	{
		onLoaded = OnLoad;
		spr_selected = this.FGetComp<UISprite>("grp_frank_info/spr_selected");
		spr_selected.enabled = false;
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		// A "more" row has dropped the info group, frame included.
		if (spr_selected != null) {
			spr_selected.enabled = is_focused;
		}
	}

	public void SetItem(RaidFriend raid_friend, int rank, GoRaidFriendRank parent)
	{
		Destroy(this.GetGobj("grp_frank_bottom_btn"));
		this.raid_friend = raid_friend;
		this.parent = parent;

		GameObject info = this.GetGobj("grp_frank_info");
		info.FGetComp<UILabel>("lbl_rank").SetText(rank);
		info.FGetComp<UILabel>("lbl_name").SetText(raid_friend.nickname);
		info.FGetComp<UILabel>("lbl_my_damage").SetText(raid_friend.process);
		info.FGetComp<UISprite>("dspr_rank").spriteName = App.fn.GetPowerSpriteName(raid_friend.party_rank);
		spr_kakao_profile = info.FGetComp<UISprite>("spr_kakao_profile");

		// The player's own row is marked.
		info.FGetComp<UISprite>("spr_me").enabled = raid_friend.uid.ToString().Equals(App.my.Get_useruid());

		if (is_loaded) {
			OnLoad(true);
		}
	}

	public void SetMoreBtn(int page, GoRaidFriendRank parent)
	{
		Destroy(this.GetGobj("grp_frank_info"));
		// Keeps OnLoad from loading a thumbnail for this row.
		is_page_item = true;
		this.page = page;
		this.parent = parent;
		btn_rank_see = Extensions.AddEvent(btn_rank_see, this, "grp_frank_bottom_btn/btn_frank_more", "OnBtnFrankMore");
	}

	private void OnLoad(bool is_loaded)
	{
		if (is_page_item || spr_kakao_profile == null) {
			return;
		}

		if (is_loaded) {
			AppTools.ChangeCardSpriteAtlas(spr_kakao_profile, raid_friend.leader_id, Def.SPRITE_SUBSET._thumbnail_image, true);
		} else {
			ReleaseThumbnail();
		}
	}

	void OnBtnFrankMore()
	{
		// The list hands no parent in; the ranking the row sits in is found above it.
		GoRaidFriendRank rank_list = (parent != null) ? parent : NGUITools.FindInParents<GoRaidFriendRank>(gameObject);
		if (rank_list == null) {
			return;
		}

		rank_list.UpdateScrollListPage(page);
	}

	/// <summary>
	/// Gives the thumbnail's atlas link back at once and blanks the sprite; the emptied unlinker then
	/// has nothing left to undo.
	/// </summary>
	private void ReleaseThumbnail()
	{
		GoAtlasManager.AtlasUnlinker unlinker = spr_kakao_profile.GetComponent<GoAtlasManager.AtlasUnlinker>();
		if (unlinker != null && unlinker.atlas_name != string.Empty) {
			App.am.UnlinkAtlas(unlinker.atlas_name);
			unlinker.atlas_name = string.Empty;
		}
		spr_kakao_profile.atlas = null;
	}
}
