using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the single-texture atlases built at run time for card art and request backgrounds (App.am),
/// keyed by name: "card_thumnail_{id}", "{id}_card", "request_bg_{n}"... Each atlas has one material
/// of the same name, whose texture is linked from the patch folder by GoTextureLinker. Every link
/// counts; the atlas is dropped when its last link is undone.
/// </summary>
public class GoAtlasManager : MonoBehaviour
{
	#region inner class
	class AtlasInfo
	{
		public UIAtlas atlas;
		public int link_cnt;
	}

	/// <summary>
	/// Put on a sprite's object by AppTools: undoes the sprite's atlas link when the object goes.
	/// </summary>
	public class AtlasUnlinker : MonoBehaviour
	{
		public string atlas_name = string.Empty;

		void OnDestroy()
		{
			if (atlas_name != string.Empty && GoAtlasManager.Inst != null)
			{
				GoAtlasManager.Inst.UnlinkAtlas(atlas_name);
			}
			atlas_name = string.Empty;
		}
	}
	#endregion

	#region field variable
	static GoAtlasManager s_inst;

	Dictionary<string, AtlasInfo> m_atlas_infos = new Dictionary<string, AtlasInfo>();
	#endregion

	#region property
	public static GoAtlasManager Inst
	{
		get { return s_inst; }
	}
	#endregion

	#region mono behaviour
	void Awake()
	{
		s_inst = this;
	}
	#endregion

	#region public method
	/// <summary>
	/// The atlas named atlas_name, built on first use (its texture then loads in the background);
	/// each call is one more link. Never null.
	/// </summary>
	public UIAtlas GetDBAtlas(string atlas_name)
	{
		bool is_new = !m_atlas_infos.ContainsKey(atlas_name);
		UIAtlas atlas = LinkAtlas(atlas_name);

		if (is_new && GoTextureLinker.Inst != null)
		{
			GoTextureLinker.Inst.LinkTexture(atlas.spriteMaterial);
		}

		return atlas;
	}

	/// <summary>
	/// Links every named atlas and waits until the textures of the new ones are loaded.
	/// </summary>
	public IEnumerator CoPreLoading(List<string> atlas_names)
	{
		foreach (string atlas_name in atlas_names)
		{
			bool is_new = !m_atlas_infos.ContainsKey(atlas_name);
			UIAtlas atlas = LinkAtlas(atlas_name);

			if (is_new && GoTextureLinker.Inst != null)
			{
				yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas));
			}
		}
	}

	/// <summary>
	/// Undoes one link; the last one destroys the atlas.
	/// </summary>
	public void UnlinkAtlas(string atlas_name)
	{
		AtlasInfo info;
		if (!m_atlas_infos.TryGetValue(atlas_name, out info)) return;

		if (--info.link_cnt > 0) return;

		m_atlas_infos.Remove(atlas_name);
		if (info.atlas != null)
		{
			Destroy(info.atlas.gameObject);
		}
	}

	/// <summary>
	/// True for an atlas kept here; its texture is handled here, not by the pause/resume relinking.
	/// </summary>
	public bool HasAtlasInfo(string atlas_name)
	{
		return m_atlas_infos.ContainsKey(atlas_name);
	}

	/// <summary>
	/// True when the material belongs to one of these single-texture atlases (the material is named
	/// after its atlas).
	/// </summary>
	public bool IsUsedSingleAtlas(string material_name)
	{
		foreach (AtlasInfo info in m_atlas_infos.Values)
		{
			if (info.atlas != null && info.atlas.spriteMaterial.name == material_name) return true;
		}
		return false;
	}

	/// <summary>
	/// Gives the sprite the background of request n ("request_bg_{n}"); the link is undone with the
	/// sprite.
	/// </summary>
	public void Link_request_bg_N(UISprite sprite, int bg_id)
	{
		LinkSprite(sprite, "request_bg_" + bg_id, true);
	}

	/// <summary>
	/// Sets the sprite to the atlas atlas_name and to the sprite of the same name. With an unlinker
	/// the link follows the sprite: it is undone when the sprite's object goes or when the sprite is
	/// linked to another atlas; without one the caller undoes it with UnlinkAtlas.
	/// </summary>
	public void LinkSprite(UISprite sprite, string atlas_name, bool with_unlinker)
	{
		UIAtlas atlas = GetDBAtlas(atlas_name);

		if (with_unlinker)
		{
			AtlasUnlinker unlinker = sprite.gameObject.FGetComp<AtlasUnlinker>();
			if (unlinker.atlas_name != string.Empty)
			{
				UnlinkAtlas(unlinker.atlas_name);
			}
			unlinker.atlas_name = atlas_name;
		}

		sprite.atlas = atlas;
		sprite.spriteName = atlas_name;
		sprite.MarkAsChanged();
	}
	#endregion

	#region private method
	UIAtlas LinkAtlas(string atlas_name)
	{
		AtlasInfo info;
		if (!m_atlas_infos.TryGetValue(atlas_name, out info))
		{
			info = new AtlasInfo();
			info.atlas = CreateAtlas(atlas_name);
			m_atlas_infos.Add(atlas_name, info);
		}

		++info.link_cnt;

		return info.atlas;
	}

	/// <summary>
	/// An atlas object under this manager with one material named after it.
	/// </summary>
	UIAtlas CreateAtlas(string atlas_name)
	{
		GameObject go = new GameObject(atlas_name);
		go.transform.parent = transform;

		UIAtlas atlas = go.AddComponent<UIAtlas>();
		atlas.spriteMaterial = new Material();
		atlas.spriteMaterial.name = atlas_name;

		return atlas;
	}
	#endregion
}
