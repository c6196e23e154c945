using UnityEngine;

/// <summary>
/// One owned card in the card list screen. The text and icons are set at once; the thumbnail is
/// loaded only while the list keeps the row loaded, and dropped when the row leaves that window.
/// In multi-select layouts the row also shows a check mark while it is selected.
/// </summary>
public class ItmOwnCardList : NScrollItem
{
	[System.NonSerialized]
	public Card card;

	private bool is_single = true;

	private UISprite dspr_card_thumbnail;
	private UISprite spr_selected;		// focus frame
	private UISprite spr_select_mark;	// multi-select check
	private UILabel lbl_level;
	private UISprite dspr_rank;
	private UISprite spr_icon_lock;
	private UISprite spr_icon_party_choise;
	private UISprite spr_icon_wish_list;

	void Awake()
	{
		onLoaded = OnLoad;
		InitComponent();
	}

	private void InitComponent()
	{
		dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		lbl_level = this.FGetComp<UILabel>("lbl_level");
		dspr_rank = this.FGetComp<UISprite>("dspr_rank");
		spr_icon_lock = this.FGetComp<UISprite>("spr_icon_lock");
		spr_icon_party_choise = this.FGetComp<UISprite>("spr_icon_party_choise");
		spr_icon_wish_list = this.FGetComp<UISprite>("spr_icon_wish_list");

		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
		spr_select_mark = this.FGetComp<UISprite>("spr_select_mark");
		spr_select_mark.enabled = false;
	}

	public void UpdateItmOwnCard(Card card, bool is_single)
	{
		this.card = card;
		this.is_single = is_single;

		lbl_level.SetText("Lv." + card.level);
		AppTools.ChangeUISpriteAtlas(dspr_rank, "Gstar/UI/mini_star", "icon_mini_star_" + card.rank);

		spr_icon_lock.SetActiveR(card.locked == 1);
		spr_icon_party_choise.SetActiveR(card.status == Def.CARD_STATE.IN_PARTY);
		spr_icon_wish_list.SetActiveR(card.status == Def.CARD_STATE.IN_WISH);

		InvalidateSelectMark();

		// A row refilled while loaded shows the new card at once.
		if (is_loaded) {
			OnLoad(true);
		}
	}

	private void OnLoad(bool is_loaded)
	{
		if (is_loaded && card != null) {
			AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, card.id, Def.SPRITE_SUBSET._thumbnail_image, true);
		} else {
			ReleaseThumbnail();
		}
	}

	public override void FixedOnClick()
	{
		base.FixedOnClick();
		InvalidateSelectMark();
	}

	public override void SetSelected(bool is_selected)
	{
		base.SetSelected(is_selected);
		InvalidateSelectMark();
	}

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}

	private void InvalidateSelectMark()
	{
		spr_select_mark.enabled = !is_single && is_selected;
	}

	/// <summary>
	/// Gives the thumbnail's atlas link back at once and blanks the sprite; the emptied unlinker then
	/// has nothing left to undo.
	/// </summary>
	private void ReleaseThumbnail()
	{
		GoAtlasManager.AtlasUnlinker unlinker = dspr_card_thumbnail.GetComponent<GoAtlasManager.AtlasUnlinker>();
		if (unlinker != null && unlinker.atlas_name != string.Empty) {
			App.am.UnlinkAtlas(unlinker.atlas_name);
			unlinker.atlas_name = string.Empty;
		}
		dspr_card_thumbnail.atlas = null;
	}
}
