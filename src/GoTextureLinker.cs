/*
 * Fills materials, UI atlases and sprites with textures loaded from local asset bundles, running
 * one coroutine per request. It can also download an image from a URL into a UITexture. The mats
 * list marks materials whose load is in progress, so a second request for the same material is
 * skipped until the first finishes. While a non-skill material loads, it uses an alpha-clip shader
 * and is switched back to the plain transparent shader afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GoTextureLinker : MonoBehaviour {
	private static GoTextureLinker s_inst;
	
	private List<Material> mats = new List<Material>();
	
	public static GoTextureLinker Inst {
		get {return s_inst;}
	}
	
	private void Awake() {
		s_inst = this;
	}
	
	public void LinkTexture(Material mat, string tex_name = "" ,bool skill_texture = false) {
		StartCoroutine(CoLinkTexture(mat, tex_name, skill_texture));
	}
	
	public void LinkTexture(UISprite sprite) {
		StartCoroutine(CoLinkTexture(sprite));
	}
	
	/// <summary>
	/// Public so that callers can yield on it and relink atlases one at a time. MarkAsDirty runs
	/// only after the texture is in place.
	/// </summary>
	public IEnumerator CoLinkTexture(UIAtlas atlas) {
		if(atlas.spriteMaterial != null) {
			yield return StartCoroutine(CoLinkTexture(atlas.spriteMaterial));
			atlas.MarkAsDirty();
		}
	}
	
	// If tex_name is empty, use material name for the texture name
	private IEnumerator CoLinkTexture(Material mat, string tex_name = "" ,bool skill_texture = false) {
		// Materials named with an "N_" prefix or an "_N" suffix are left untouched.
		if(mat.name.EndsWith("_N") || mat.name.StartsWith("N_")){
			yield break;
		}
		
		if (!mats.Contains(mat)) {
			mats.Add(mat);
			
			if(!skill_texture){
				mat.shader = Shader.Find("Unlit/Transparent Colored (AlphaClip)"); 
			}
		
			WWW www;
			if (tex_name.Equals(string.Empty)) {
				string file_name = mat.name;
				if(skill_texture){
					// Strips the " (Instance)" suffix that Unity adds to copied materials, so the
					// bundle file name matches.
					file_name = mat.name.Replace(" (Instance)", string.Empty);
				}
				www = App.patch.GetLocalTextureWWW(file_name);
			}
			else {
				www = App.patch.GetLocalTextureWWW(tex_name);
			}
			
			yield return www;
			
						
			// If the download fails or no bundle is returned, the material keeps its old texture.
			// It is still removed from mats and gets its shader restored.
			if(www.error == null) {
								
				AssetBundle bundle = www.assetBundle;
				
				if(bundle != null) {
					
					Texture texture = bundle.mainAsset as Texture;
					mat.mainTexture = texture;
					
					bundle.Unload(false);
				}
			}
			
			mats.Remove(mat);
			
			if(!skill_texture){
				mat.shader = Shader.Find("Unlit/Transparent Colored");
			}
			
		}
	}
	
	private IEnumerator CoLinkTexture(UISprite sprite) {
		// Waits for the material load to finish before marking the sprite changed, so the sprite
		// redraws with the new texture.
		yield return StartCoroutine(CoLinkTexture(sprite.material));
		sprite.MarkAsChanged();
	}
	public void KKLinkImage(UITexture kktexture, string img_url) {
		StartCoroutine(CoKKLinkImage(kktexture, img_url));
	}
	
	private IEnumerator CoKKLinkImage(UITexture kktexture, string img_url) {
		WWW www = new WWW(img_url);
		yield return www;
		
		// The texture is replaced only when the download succeeds; otherwise the UITexture is left
		// as it was.
		if(www.error == null){
			Texture2D texture = www.texture;
			kktexture.mainTexture = texture;
		}
	}
	
}
