using UnityEngine;

/// <summary>
/// Sprite helpers (also called as UISprite extension methods): each sets the sprite's atlas and
/// sprite name for a UI image, a card image, a skill icon or a dungeon background. is_pixel_perfect
/// resizes the sprite to its image afterwards.
/// </summary>
public static class AppTools
{
	const string SKILL_ICON_ATLAS = "Gstar/skill/skill_icon";
	const string THUMNAIL_ATLAS = "Gstar/UI/ui_thumnail";

	#region UI atlas
	/// <summary>
	/// atlas_path is relative to Resources, e.g. "Gstar/UI/ui_2".
	/// </summary>
	public static void ChangeUISpriteAtlas(this UISprite sprite, string atlas_path, string sprite_name)
	{
		sprite.atlas = App.loader.AtlasLoad(atlas_path);
		sprite.spriteName = sprite_name;
		sprite.MarkAsChanged();
	}

	/// <summary>
	/// The thumbnail image of an item ("coin", "fp", "cash"... the Def.ITEM_KEYS names).
	/// </summary>
	public static void ChangeUIThumnail(this UISprite sprite, string item_key, bool is_pixel_perfect = false)
	{
		sprite.ChangeUISpriteAtlas(THUMNAIL_ATLAS, "thumnail_" + item_key);
		PixelPerfect(sprite, is_pixel_perfect);
	}

	public static void ChangeSkillIconAtlas(this UISprite sprite, int skill_id, bool is_pixel_perfect = false)
	{
		sprite.ChangeUISpriteAtlas(SKILL_ICON_ATLAS, "skill_icon_" + skill_id);
		PixelPerfect(sprite, is_pixel_perfect);
	}

	/// <summary>
	/// The background of the dungeon (Fn.GetBgDungeonAtlasName); the atlas holds the one image,
	/// named like the atlas.
	/// </summary>
	public static void ChangeDungeonBG(this UISprite sprite, int dungeon_id)
	{
		string atlas_path = App.fn.GetBgDungeonAtlasName(dungeon_id);
		sprite.ChangeUISpriteAtlas(atlas_path, System.IO.Path.GetFileName(atlas_path));
	}
	#endregion

	#region card atlas
	/// <summary>
	/// The card's image of the given kind, from its own atlas kept by App.am; the atlas link is
	/// undone when the sprite goes or shows another card.
	/// </summary>
	public static void ChangeCardSpriteAtlas(this UISprite sprite, int card_id, Def.SPRITE_SUBSET subset, bool is_pixel_perfect = false)
	{
		App.am.LinkSprite(sprite, GetCardAtlasName(card_id, subset), true);
		PixelPerfect(sprite, is_pixel_perfect);
	}

	/// <summary>
	/// As ChangeCardSpriteAtlas, but the caller undoes the link itself (App.am.UnlinkAtlas with the
	/// sprite's atlas name).
	/// </summary>
	public static void ChangeCardSpriteAtlasWithoutUnlinker(this UISprite sprite, int card_id, Def.SPRITE_SUBSET subset)
	{
		App.am.LinkSprite(sprite, GetCardAtlasName(card_id, subset), false);
	}

	/// <summary>
	/// The kind's mark on the sprite and its name on the label; either may be null.
	/// </summary>
	public static void ChangeCardSimbol(this UISprite sprite, UILabel label, Def.KIND kind)
	{
		if (sprite != null)
		{
			sprite.ChangeCardSimbolSprite(kind);
		}

		if (label != null)
		{
			label.SetText(GetKindName(kind));
		}
	}

	public static void ChangeCardSimbolSprite(this UISprite sprite, Def.KIND kind)
	{
		sprite.spriteName = "icon_simbol_" + kind;
		sprite.MarkAsChanged();
	}
	#endregion

	#region private method
	/// <summary>
	/// Thumbnails are "card_thumnail_{id}", the other images "{id}{subset}", e.g. "105_card".
	/// </summary>
	static string GetCardAtlasName(int card_id, Def.SPRITE_SUBSET subset)
	{
		if (subset == Def.SPRITE_SUBSET._thumbnail_image)
		{
			return "card_thumnail_" + card_id;
		}
		return card_id + subset.ToString();
	}

	static string GetKindName(Def.KIND kind)
	{
		switch (kind)
		{
			case Def.KIND.outer:
				return App.db.GetLocale(LOCALE_DB.UI_LOCALE.OUTER_SORT);
			case Def.KIND.heaven:
				return App.db.GetLocale(LOCALE_DB.UI_LOCALE.HEAVEN_SORT);
			case Def.KIND.devildom:
				return App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEVILDOM_SORT);
			default:
				return string.Empty;
		}
	}

	static void PixelPerfect(UISprite sprite, bool is_pixel_perfect)
	{
		if (is_pixel_perfect)
		{
			sprite.MakePixelPerfect();
		}
	}
	#endregion
}
