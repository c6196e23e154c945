/*
 * Starts the app in Start: initializes the prefs store, applies saved volume and vibration
 * options, fetches controller components, initializes crypto and UI text, pushes a splash screen
 * chosen by country and sets the patch type to tutorial. Prefs are flushed on quit and when focus
 * is lost. On pause, textures are stripped from atlas materials that are not excepted, and unused
 * assets are unloaded. On resume, the same stripping runs, and then those textures are relinked
 * through GoTextureLinker behind a cover object. Update polls the Android back button and the
 * day-change clock.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PreviewLabs; 


public class GuiEntryPoint : MonoBehaviour {
	
	bool is_first_app_open = true;
	/// <summary>
	/// These are matched against each atlas's sprite material name, not the atlas name. Materials
	/// listed here keep their textures through a pause.
	/// </summary>
	List<string> except_names = new List<string>() {
		"nanum",
		"patch_character",
		"patch_bg",
		"splash_screen",
		"secretary_character",
		"ui",
		"ui_2",
		"ui_3",
		"ui_battle_1",
		"ui_battle_2",
		"ui_detail",
		"mini_star",
		"ui_loading",
		"ui_detail_2",
		"ui_raid",
		"ui_btn",
		"ui_eye_jpn",
		"ui_detail_3",
		"ui_raid",
		"patch_yuki_face",
		"card_jpn_card",
		"card_jpn_frame_battle_image",
		"card_jpn_frame_thumbnail_image",
		"ui_detail_4"
	};
	
	void Start () {
		// Runs before the Option reads that follow.
		PreviewLabs.PlayerPrefs.Init();
		App.sound.SetMasterVolume(Option.GetFloat("master_volume", 1) );
		App.sound.SetBgmVolume(Option.GetFloat("bgm_volume", 0.6f ));
		App.sound.SetEffectVolume(Option.GetFloat("effect_volume", 1.0f ));
		
		App.vibration.is_vibrate_on = Option.GetBool("vibrate_on", true);
		
		GameObject.Find("ReceiverObject").FGetComp<NortatorController>();
		App.pc = GameObject.Find("Manager").FGetComp<NortatorContainer>();
		
		GameObject.Find("Manager").FGetComp<PostOfficeTest>();
		
		App.crypto.Init();
		
		App.ui_locale.Load();

		if(App.conf.country_code != Conf.LOCALE_COUNTRY.English) {
			App.sm.PushCom<ScSplashScreenFirst>("pnl_splash_screen_1");
		}else {
			App.sm.PushCom<ScSplashScreen>("pnl_splash_screen_2");
		}
		
		App.patch.SetPatchType(Def.PATCHTYPE.TUTORIAL);
	}
	
	void OnApplicationQuit() {
		DebugEmptyLogger.Close();
		
		PreviewLabs.PlayerPrefs.Flush();
	}
	
	void OnApplicationFocus (bool is_focused) {
		if(!is_focused) {
			PreviewLabs.PlayerPrefs.Flush();
		}
		
	}
	
	void OnApplicationPause (bool is_paused) {
		// The first pause callback after launch is ignored, so the atlas work runs only on later
		// pause and resume events.
		if (is_first_app_open) {
			is_first_app_open = false;
			return;
		}
		
		// 퀵 b 화면이고 켜지면 해당 이벤트 날림
		if ( App.sm.Peek().pnl_name.Equals("pnl_request")){
			App.sm.PeekComp<ScRequest>().SetQuick(false);
		}
		
        if ( !is_paused ) {
            
            List<UIAtlas> need_update_atlases = new List<UIAtlas>();
            
            // FindObjectsOfTypeAll also returns inactive objects. Atlases that App.am has info for
            // are skipped.
            UIAtlas[] atlases = Resources.FindObjectsOfTypeAll(typeof(UIAtlas)) as UIAtlas[];
			if(atlases.Length == 0) return;
			
            foreach(UIAtlas atlas in atlases) {
				if (App.am.HasAtlasInfo(atlas.name))
					continue;
				
				Material mat = atlas.spriteMaterial;
				if(!except_names.Contains(mat.name)) {
					if (!need_update_atlases.Contains(atlas)) {
						need_update_atlases.Add(atlas);
						// Clearing mainTexture before UnloadUnusedAssets lets the old texture be
						// released. The list stops the same atlas from being queued twice.
						mat.mainTexture = null;
					}
				}
            }
			
			
			Resources.UnloadUnusedAssets();
			
            // The relink runs as a coroutine. The server time request below is sent right away,
            // without waiting for the relink to finish.
            StartCoroutine(CoOnApplicationResume(need_update_atlases));
            
            // Event Check
			App.lp.ReqServerTime();

        }
        else {
			
			// Strips textures the same way, but records nothing. They are restored only by the
			// relink in the resume branch, which picks up every non-excepted atlas again.
			UIAtlas[] atlases = Resources.FindObjectsOfTypeAll(typeof(UIAtlas)) as UIAtlas[];
			if(atlases.Length == 0) return;
			
            foreach(UIAtlas atlas in atlases) {
				
				if (App.am.HasAtlasInfo(atlas.name))
					continue;
				
				Material mat = atlas.spriteMaterial;
				if(!except_names.Contains(mat.name)) {
					mat.mainTexture = null;
				}
			}
			
			Resources.UnloadUnusedAssets();
        }
	}
		
	private IEnumerator CoOnApplicationResume(List<UIAtlas> need_update_atlases) {
		
		// With nothing to relink, no cover object is created.
		if(need_update_atlases.Count == 0) yield break;
		
		Object resume_prefab = Resources.Load("Prefabs/App/resume_cover", typeof(GameObject));
        // The cover stays up while each atlas is relinked in turn, every one waiting for its
        // bundle, and is destroyed after all sprites are marked changed.
        GameObject resume_go = Instantiate(resume_prefab, new Vector3(0f, 0f, -150f), Quaternion.identity) as GameObject;
				
		foreach(UIAtlas atlas in need_update_atlases) {
			yield return StartCoroutine(GoTextureLinker.Inst.CoLinkTexture(atlas));
			
			atlas.MarkAsDirty();
		}
		
		// link하면 아틀라스 하위에 있던 스프라이트의 매테리얼은 아틀라스와 공유가 안된다. (새로운 인스턴스가 됨)
		// 해당 스프라이트를 하나하나 리스트 up해서 갱신해줌으로써 해결 
        UISprite[] sprites = Resources.FindObjectsOfTypeAll(typeof(UISprite)) as UISprite[];
        foreach(UISprite sprite in sprites) {
			sprite.MarkAsChanged();
        }
		
		Destroy(resume_go);
		
	}
	
	// Update is called once per frame
	void Update () {
		if (App.android.IsPushedBackButton)
			App.android.BackButtonAction();

		App.clock.CheckDayChanged();
	}
}
