using UnityEngine;

/// <summary>
/// Loads the atlases that the screens preload (App.loader). The load is synchronous: the caller
/// gets the atlas at once, never null.
/// </summary>
public class AtlasLoader
{
	public AtlasLoader()
	{
	}

	/// <summary>
	/// path is relative to Resources, e.g. "Gstar/bg/bg_title". The atlas is the UIAtlas on that
	/// prefab; an atlas without a material gets one named after the atlas.
	/// </summary>
	public UIAtlas AtlasLoad(string path)
	{
		GameObject atlas_prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
		UIAtlas atlas = atlas_prefab.FGetComp<UIAtlas>();

		if (atlas.spriteMaterial == null)
		{
			atlas.spriteMaterial = new Material();
			atlas.spriteMaterial.name = atlas.name;
		}

		return atlas;
	}
}
