/*
 * Runs screen changes for a panel-based UI. Before a panel is shown, it waits until the atlases
 * and card images that panel needs have loaded, then shows the panel and may raise one queued
 * confirm dialog. CoSwap and Show turn on the loading overlay, run a PreLoading overload that gets
 * its path lists from GetPreloadingAtlases and GetPreloadingImgs (both keyed on the panel name),
 * then show the screen and turn the overlay off. The shared state is the static instance set in
 * Awake and the static pending message set through DlgMsg. Two more flows use the same preloading:
 * a tutorial panel that waits off-screen until its lists load, and a login event dialog that opens
 * after its atlases and reward cards are ready.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GoScreenManager : MonoBehaviour
{

    #region field variable
    /// <summary>
    /// Set in Awake and returned by Inst. It stays null until an instance has woken, and a later
    /// Awake overwrites it.
    /// </summary>
    static GoScreenManager s_inst;

    /// <summary>
    /// Panels that, when left, make IsNeedUnloadPanel return true, so the old screen is removed
    /// with unloading. The explicit pairs checked first in that method can override this.
    /// </summary>
    List<string> need_unload_olds = new List<string>{
        "pnl_user_info",
        "pnl_request_select",
        "pnl_card_get_result",
        "pnl_own_card_list",
        "pnl_friend_search",
        //event dungeon
        "pnl_dungeon",
        "pnl_battle_normal",
        "pnl_battle_boss",
        "pnl_battle_raid_boss",
        "pnl_explore",
        "pnl_ani_dungeon",
        "pnl_title",
        "pnl_mini_album",
        "pnl_all_card_list",
        "pnl_edit_party",
        "pnl_battle_raid_boss_big"
    };

    /// <summary>
    /// Target panels that force the unload flag whatever screen is being left, through the second
    /// half of the final check in IsNeedUnloadPanel.
    /// </summary>
    List<string> need_unload_news = new List<string>{
        "pnl_request_select",
        "pnl_own_card_list",
        "pnl_explore",
        //event dungeon
        "pnl_dungeon",
        "pnl_battle_normal",
        "pnl_battle_boss",
        "pnl_battle_raid_boss",
        "pnl_mini_album",
        "pnl_all_card_list",
        "pnl_battle_raid_boss_big"
    };
    #endregion

    #region property
    public static GoScreenManager Inst
    {
        get { return s_inst; }
    }

    /// <summary>
    /// Holds one pending message. It is shown and emptied at the end of the next CoSwap or Show.
    /// Setting it twice before then keeps only the second text, and there is no getter.
    /// </summary>
    static string dlg_msg = string.Empty;
    public static string DlgMsg
    {
        set { dlg_msg = value; }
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
    /// Returns at once. The swap itself runs over later frames inside CoSwap.
    /// </summary>
    public void StartCoSwap(ScreenItem cur_si, ScreenItem new_si)
    {
        StartCoroutine(CoSwap(cur_si, new_si));
    }

    //팝업용.
    public void StartShow(ScreenItem new_si, Vector3 pos)
    {
        // The position is applied only after preloading finishes and the new panel's Show has run,
        // so the panel appears at pos rather than moving there later.
        StartCoroutine(Show(new_si, pos));
    }
    #endregion


    #region private method
	/// <summary>
	/// Order matters here. The new panel's assets load first while the old screen is still present
	/// under the overlay, then the old screen is removed and the new one shown. With a null old_si,
	/// nothing is removed and the single-panel preload is used.
	/// </summary>
	IEnumerator CoSwap(ScreenItem old_si, ScreenItem new_si)
    {
        App.loading.On();
        //island check for release to memory.
        App.hom.Clear();
        if (old_si == null){
            yield return StartCoroutine(PreLoading(new_si));
        }else{
    		yield return StartCoroutine(PreLoading(old_si,new_si));
    		// The unload flag comes from the panel-pair rules in IsNeedUnloadPanel. For example,
    		// leaving pnl_title for any panel gives true because pnl_title is in need_unload_olds.
    		old_si.RemoveWithEffect(IsNeedUnloadPanel(old_si.pnl_name, new_si.pnl_name));
        }
		new_si.Show();
        App.loading.Off();


        #region show pop
        // Checked only after the new screen is shown. Clearing the message afterwards makes it
        // appear once, not on every later screen change.
        if (!dlg_msg.Equals(string.Empty))
        {
            App.mdm.Confirm(dlg_msg, -40f);
            dlg_msg = string.Empty;
        }
        #endregion
    }

    /// <summary>
    /// Unlike CoSwap, this removes no current screen. It skips App.hom.Clear for hover items, and
    /// it unloads unused assets and runs App.fn.GcLoop before preloading.
    /// </summary>
    IEnumerator Show(ScreenItem new_si, Vector3 pos)
    {
        App.loading.On();

        if (!new_si.is_hover)
        {
            App.hom.Clear();
        }
        
        Resources.UnloadUnusedAssets();
        App.fn.GcLoop();

        yield return StartCoroutine(PreLoading(new_si));
        new_si.Show();
        // Moves the panel's main object only after Show, so a position set by Show itself is
        // replaced by pos.
        new_si.pnl_main.transform.position = pos;

        App.loading.Off();

        #region show pop
        if (!dlg_msg.Equals(string.Empty))
        {
            App.mdm.Confirm(dlg_msg, -40f);
            dlg_msg = string.Empty;
        }
        #endregion
        
    }
    #endregion

    #region atlas preloading
    /// <summary>
    /// Paths containing "null" are logged and skipped. Paths with no "/" are treated as keys rather
    /// than atlas paths and are skipped too. Each remaining atlas is re-requested once per frame
    /// until AtlasLoad returns non-null, with no frame limit.
    /// </summary>
    IEnumerator PreLoading(ScreenItem new_si)
    {
        foreach (string pre_atlas_path in GetPreloadingAtlases(new_si.pnl_name))
        {
            if (pre_atlas_path.Contains("null")){
                Debug.LogError("Cannot found atlas of " + new_si.pnl_name);
                continue;
            }else if (!pre_atlas_path.Contains("/")){
                Debug.LogError(string.Format("Key({0}) is atlas path key", pre_atlas_path));
                continue;
            }
            UIAtlas pre_atlas = App.loader.AtlasLoad(pre_atlas_path);
            while (pre_atlas == null)
            {
                yield return null;
                pre_atlas = App.loader.AtlasLoad(pre_atlas_path);
            }
        }
    
        // 이미지들도 preload.
        //특정 경우 필요한 이미지 preload
        List<string> pre_img_lst = GetPreloadingImgs(new_si.pnl_name);
        // This loop uses the opposite filter to the atlas loop: names with "/" are skipped, so
        // only bare names go to GetDBAtlas. For example, party card 12 on a pnl_main_ panel gives
        // "card_thumnail_12", which passes and is polled each frame until it resolves.
        foreach (string pre_img_path in pre_img_lst)
        {
            if (pre_img_path.Contains("null"))
            {
                continue;
            }
            else if (pre_img_path.Contains("/"))
            {
                continue;
            }
            UIAtlas pre_atlas = App.am.GetDBAtlas(pre_img_path);
            while (pre_atlas == null)
            {
                yield return null;
                pre_atlas = App.am.GetDBAtlas(pre_img_path);
            }
                 
        }
    }

    /// <summary>
    /// Same steps as the single-panel overload, except the old panel's name is passed to
    /// GetPreloadingAtlases. The body of that method does not read old_pnl, so the lists match.
    /// </summary>
    IEnumerator PreLoading(ScreenItem old_si, ScreenItem new_si)
    {
        foreach (string pre_atlas_path in GetPreloadingAtlases(new_si.pnl_name, old_si.pnl_name))
        {
            if (pre_atlas_path.Contains("null"))
            {
                Debug.LogError("Cannot found atlas of " + new_si.pnl_name);
                continue;
            }
            else if (!pre_atlas_path.Contains("/"))
            {
                Debug.LogError(string.Format("Key({0}) is atlas path key", pre_atlas_path));
                continue;
            }
            UIAtlas pre_atlas = App.loader.AtlasLoad(pre_atlas_path);
            while (pre_atlas == null)
            {
                yield return null;
                pre_atlas = App.loader.AtlasLoad(pre_atlas_path);
            }
        }
        // 이미지들도 preload.
        //특정 경우 필요한 이미지 preload
        List<string> pre_img_lst = GetPreloadingImgs(new_si.pnl_name);
        foreach (string pre_img_path in pre_img_lst)
        {
            if (pre_img_path.Contains("null"))
            {
                continue;
            }
            else if (pre_img_path.Contains("/"))
            {
                continue;
            }
            UIAtlas pre_atlas = App.am.GetDBAtlas(pre_img_path);
            while (pre_atlas == null)
            {
                yield return null;
                pre_atlas = App.am.GetDBAtlas(pre_img_path);
            }

        }
    }
    #endregion

    #region atlas list
    /// <summary>
    /// Builds image names from the live game state at call time (party cards, battle cards or gacha
    /// results), so it must run after that state has been filled for the target screen.
    /// </summary>
    List<string> GetPreloadingImgs(string new_pnl)
    {
        // The prefix test runs before the switch, so every pnl_main_ panel gets party thumbnails
        // and never reaches a case below.
        if (new_pnl.StartsWith("pnl_main_"))
        {
            #region pnl_main_

            List<string> pre_img_lst = new List<string>();
		
			List<Card> card_party_lst = App.my.GetPartyCards();

			pre_img_lst.AddRange(card_party_lst.Select(c => string.Format("card_thumnail_{0}", c.id)));

            return pre_img_lst;

            #endregion
        }

        switch (new_pnl)
        {
			case "pnl_edit_party":
				{
					List<string> pre_img_lst = new List<string>();
			
					List<Card> card_party_lst = App.my.GetPartyCards();

					// The party editor uses the "{id}_card" form, unlike the thumbnail form used
					// for main and dungeon panels.
					pre_img_lst.AddRange(card_party_lst.Select(card => string.Format("{0}_card", card.id)));


					return pre_img_lst;
				}
			case "pnl_dungeon":
                {
                    List<string> pre_img_lst = new List<string>();
			
					List<Card> card_party_lst = App.my.GetPartyCards();

					pre_img_lst.AddRange(card_party_lst.Select(c => string.Format("card_thumnail_{0}", c.id)));

					return pre_img_lst;
                }
            case "pnl_battle_normal":
            case "pnl_battle_boss":
				{
					List<string> pre_img_lst = new List<string>();

					IEnumerable<int> ids_pc = App.my.dungeon.battle_logic.PlayerCards.Select(bc => bc.id);
					IEnumerable<int> ids_ec = App.my.dungeon.battle_logic.EnemyCards.Select(bc => bc.id);
					IEnumerable<int> ids_sc = App.my.dungeon.battle_logic.SupportCards.Select(bc => bc.id);
					IEnumerable<int> ids_tc = App.my.dungeon.battle_logic.TempCards.Select(bc => bc.id);

					// The HashSet removes ids shared across the four card groups. For player ids 3
					// and 5 and enemy id 5, the list gets "3_card" and "5_card" once each. The
					// enumeration order of the set is not defined.
					HashSet<int> ids = new HashSet<int>();
					foreach (int id in ids_pc){ids.Add(id);}
					foreach (int id in ids_ec){ids.Add(id);}
					foreach (int id in ids_sc){ids.Add(id);}
					foreach (int id in ids_tc){ids.Add(id);}
					

					pre_img_lst.AddRange(ids.Select(id => string.Format("{0}_card", id)));


					return pre_img_lst;
				}
			case "pnl_battle_raid_boss_big":
            case "pnl_battle_raid_boss":
                {
                    List<string> pre_img_lst = new List<string>();
                    // Raid screens preload only the player side's card images, not enemy or
                    // support cards.
                    IEnumerable<int> ids_pc = App.my.dungeon.battle_logic.PlayerCards.Select(bc => bc.id);
                    pre_img_lst.AddRange(ids_pc.Select(id => string.Format("{0}_card", id)));


                    return pre_img_lst;
                }
            case "pnl_card_get_result":
                {
                    List<string> pre_img_lst = new List<string>();
                    // Gacha ids are added as they come, so a card drawn twice yields its name
                    // twice and the preload loop polls it twice.
                    foreach (int gacha_id in App.sv.gacha_id_lst)
                    {
                        pre_img_lst.Add(string.Format("{0}_card", gacha_id));
                    }
                    return pre_img_lst;
                }
            default:
                return new List<string>();
        }
    }

    /// <summary>
    /// Every literal path here contains "/", so it passes the PreLoading filter. An unknown panel
    /// name gives an empty list, and the caller then loads no atlases.
    /// </summary>
    List<string> GetPreloadingAtlases(string new_pnl, string old_pnl="")
    {
        if (new_pnl.StartsWith("pnl_main_"))
        {
            List<string> atlas_lst = new List<string>();
            atlas_lst.Add("Gstar/bg/bg_main_lobby_1");
            atlas_lst.Add("Gstar/bg/bg_main_lobby_2");
            atlas_lst.Add("Gstar/bg/bg_main_lobby_3");
            atlas_lst.Add("Gstar/bg_ani/bg_main_lobby_1_effect");
            atlas_lst.Add("Gstar/bg_ani/bg_main_lobby_1_darkness_big_motion");
            return atlas_lst;
        }

        switch (new_pnl)
        {
            case "pnl_raid_boss":
                {
                    List<string> atlas_lst = new List<string>();
                    atlas_lst.Add("Gstar/text_image/text_dspr_image_text");
                    return atlas_lst;
                }
			case "pnl_title":
				{
					List<string> atlas_lst = new List<string>();
					atlas_lst.Add("Gstar/bg/bg_title");
					return atlas_lst;
				}
            case "pnl_my_info":
            case "pnl_user_info":
                {
                    List<string> atlas_lst = new List<string>();
                    atlas_lst.Add("Gstar/text_image/text_dspr_image_text");
                    return atlas_lst;
                }
            case "pnl_gacha":
                {
                    // The event state is read on each call, so the same panel can get a different
                    // list if the gacha event starts or ends between visits.
                    if (App.em.Is_Gacha_Event())
                    {
                        List<string> atlas_lst = new List<string>();
                        atlas_lst.Add("Gstar/event/event_assets");
                        atlas_lst.Add("Gstar/event/gacha_event");
                        atlas_lst.Add("Gstar/etc_image/etc_image");
                        atlas_lst.Add("Gstar/etc_image/gacha_ani_banner_premium");
                        return atlas_lst;
                    }
                    else
                    {
                        List<string> atlas_lst = new List<string>();
                        atlas_lst.Add("Gstar/etc_image/etc_image");
                        atlas_lst.Add("Gstar/etc_image/gacha_ani_banner_premium");
                        return atlas_lst;
                    }
                }
            case "pnl_explore":
                {
                    List<string> atlas_lst = new List<string>();
                    atlas_lst.Add("Gstar/bg/bg_worldmap");
                    atlas_lst.Add("Gstar/event/event_dungeon_btn");

                    atlas_lst.Add("Gstar/event/event_assets");
                    atlas_lst.Add("Gstar/bg_ani/bg_explore_effect");
                    
                    atlas_lst.Add("Gstar/btn_dungeon/btn_dungeons_1");
                    atlas_lst.Add("Gstar/btn_dungeon/btn_dungeons_2");
                    atlas_lst.Add("Gstar/btn_dungeon/btn_dungeons_3");
                    atlas_lst.Add("Gstar/btn_dungeon/btn_dungeons_twn_1");


                    return atlas_lst;
                }
            case "pnl_request_select":
                {
                    List<string> atlas_lst = new List<string>();
                    atlas_lst.Add("Gstar/request_btn_bg/request_0");
                    return atlas_lst;
                }
			case "pnl_dungeon":
				{
					List<string>  atlas_lst = new List<string>();
          			atlas_lst.Add("Gstar/UI/dungeon_event");

					if (App.em.Is_Dun_Event())
					{
						atlas_lst.Add("Gstar/event/event_assets");
						//event
						atlas_lst.Add("Gstar/event/event_dungeon_explore");
					}
					

					return atlas_lst;
				}
			case "pnl_battle_normal":
			case "pnl_battle_boss":
				{
                    List<string> atlas_lst = new List<string>();
                    atlas_lst.Add("Gstar/skill/skill_icon");
                    return atlas_lst;
				}
            case "pnl_battle_raid_boss_big":
                {
                    List<string>  atlas_lst = new List<string>();

					atlas_lst.Add("Gstar/bg/bg_raid_big");
					atlas_lst.Add("Gstar/request_btn_bg/battle_raid");
					atlas_lst.Add("Gstar/request_btn_bg/raid_boss");
					atlas_lst.Add("Gstar/text_image/text_dspr_image_text");

					return atlas_lst;
                }
            case "pnl_battle_raid_boss":
                {
                    List<string> atlas_lst = new List<string>();

					atlas_lst.Add("Gstar/bg/bg_raid");
					atlas_lst.Add("Gstar/request_btn_bg/battle_raid");

					// This needs at least one enemy card in the current battle. The boss atlas
					// name comes from the raid boss table by that card's id. If the stored value
					// has no "/", PreLoading logs it and skips it.
					int id = App.my.dungeon.battle_logic.EnemyCards[0].id;
					atlas_lst.Add(App.db.Get<string>(DATA_DB.DT.RAID_BOSS_DATA, DATA_DB.RAID_BOSS_DATA.atlas_name, id));

					return atlas_lst;      
                }
            
			case "pnl_kakao_talk":
			case "pnl_facebook":
				{
					List<string> atlas_lst = new List<string>();

					atlas_lst.Add("Gstar/bg/bg_main_lobby_1");
					atlas_lst.Add("Gstar/btn_dungeon/btn_dungeons_2");

					atlas_lst.Add("Gstar/text_image/text_dspr_image_text");
					

					return atlas_lst;
				}
            default:
                return new List<string>();
        }
    }
    #endregion

    #region 페이지 스왑 이펙트 제어
    /// <summary>
    /// The explicit pairs are checked before the two lists. Because of that, pnl_explore to
    /// pnl_ani_dungeon returns false even though pnl_explore is in need_unload_olds. Other pairs
    /// fall to the list test: pnl_gacha to pnl_title gives false, since neither name is listed on
    /// its side.
    /// </summary>
    bool IsNeedUnloadPanel(string old_pnl_name, string new_pnl_name)
    {
        if (old_pnl_name == "pnl_main_explore" && new_pnl_name == "pnl_request" )
        {
            return true;
        }
        else if (old_pnl_name == "pnl_request" && new_pnl_name == "pnl_request")
        {
            return true;
        }
         
        else if (old_pnl_name == "pnl_request" && new_pnl_name == "pnl_main_explore")
        {
            return true;
        }
        //pnl_main_explore(class ChapterSelectDlg)
        else if (old_pnl_name == "pnl_gacha" && new_pnl_name == "pnl_main_explore")
        {
            return true;
        }

        else if (old_pnl_name == "pnl_explore" && new_pnl_name == "pnl_ani_dungeon")
        {
            return false;
		}
		return need_unload_olds.Contains(old_pnl_name) || need_unload_news.Contains(new_pnl_name);
    }

    GameObject InstantiatePanelPrefab(string pnl_name)
    {
        // All pnl_main_ panels share the single pnl_main_slide prefab, and other panels load a
        // prefab named after themselves.
        string prefab_path = "Panels/" + (IsMainPnl(pnl_name) ? "pnl_main_slide" : pnl_name);

        // The instance is created far along the negative z axis, away from the visible area.
        Vector3 outer_pos = new Vector3(0f,0f, -500000f);

        GameObject pnl_prefab = Instantiate(Resources.Load("Prefabs/" + prefab_path, typeof(GameObject)), outer_pos, Quaternion.identity) as GameObject;

        return pnl_prefab;
    }

    public static bool IsMainPnl(string pnl_name)
    {
        if (pnl_name.StartsWith("pnl_main_"))
        {
            return true;
        }
        return false;
    }
    #endregion

    #region tutorial request method
    /// <summary>
    /// Assigned by TutorialPreLoading before its first yield. Because StartCoroutine runs a
    /// coroutine synchronously up to that yield, StartReqSwap already returns the new instance.
    /// </summary>
    public GameObject req_pnl;
    public GameObject StartReqSwap(string pnl_name, List<string> atlas_lst)
    {
        StartCoroutine(TutorialPreLoading(pnl_name, atlas_lst));
        return req_pnl;
    }
    public IEnumerator TutorialPreLoading(string pnl_name, List<string> atlas_lst)
    {
        req_pnl = TutoInstantiatePanelPrefab(pnl_name);
        App.loading.On();
        Resources.UnloadUnusedAssets();
        App.fn.GcLoop();

        // Names ending in "_card" are card images. They are split off so that only the other
        // entries are treated as atlas paths, and the card names go to App.am.CoPreLoading
        // afterwards.
        List<string> other_lst = atlas_lst.FindAll(a => !a.EndsWith("_card"));

        yield return StartCoroutine(PreLoading(pnl_name, other_lst));

        List<string> card_lst = atlas_lst.FindAll(a => a.EndsWith("_card"));
        yield return StartCoroutine(App.am.CoPreLoading(card_lst));

        // The panel is brought to the origin only after both the atlas and card loads have
        // finished, so it stays out of view while loading.
        req_pnl.transform.position = Vector3.zero;

        App.loading.Off();

    }

    /// <summary>
    /// Loads the panel's own atlas list followed by the caller's extra entries, applying the same
    /// "null" and "/" filters. The image loop skips "_card" names, since TutorialPreLoading loads
    /// those separately. Only names such as the main-panel thumbnails reach GetDBAtlas here.
    /// </summary>
    IEnumerator PreLoading(string name, List<string> atlas_lst)
    {
        foreach (string pre_atlas_path in GetPreloadingAtlases(name).Concat(atlas_lst))
        {
            if (pre_atlas_path.Contains("null"))
            {
                Debug.LogError("Cannot found atlas of " + name);
                continue;
            }
            else if (!pre_atlas_path.Contains("/"))
            {
                Debug.LogError(string.Format("Key({0}) is atlas path key", pre_atlas_path));
                continue;
            }
            UIAtlas pre_atlas = App.loader.AtlasLoad(pre_atlas_path);
            while (pre_atlas == null)
            {
                yield return null;
                pre_atlas = App.loader.AtlasLoad(pre_atlas_path);
            }
        }

        // 이미지들도 preload.
        //특정 경우 필요한 이미지 preload
        List<string> pre_img_lst = GetPreloadingImgs(name);
        foreach (string pre_img_path in pre_img_lst)
        {
            if (pre_img_path.Contains("null"))
            {
                continue;
            }
            else if (pre_img_path.Contains("_card"))
            {
                continue;
            }
            UIAtlas pre_atlas = App.am.GetDBAtlas(pre_img_path);
            while (pre_atlas == null)
            {
                yield return null;
                pre_atlas = App.am.GetDBAtlas(pre_img_path);
            }

        }
    }

    /// <summary>
    /// Uses the panel name directly as the prefab name, without the pnl_main_slide mapping that
    /// InstantiatePanelPrefab applies to main panels.
    /// </summary>
    GameObject TutoInstantiatePanelPrefab(string name)
    {   
        Vector3 outer_pos = new Vector3(0f, 0f, -500000f);
        GameObject pnl_prefab = Instantiate(Resources.Load("Prefabs/Panels" + "/" + name, typeof(GameObject)), outer_pos, Quaternion.identity) as GameObject;
        return pnl_prefab;
    }
    #endregion


    #region event
    public void CoOpenLoginEventDlg()
    {
        StartCoroutine(OpenLoginEventDlg());
    }

    /// <summary>
    /// The four event atlas paths are loaded without the "null" and "/" checks used elsewhere, and
    /// no loading overlay is shown. Only rewards that are cards add "{card_id}_card" names. The
    /// dialog opens after all of them have loaded.
    /// </summary>
    IEnumerator OpenLoginEventDlg()
    {
        List<string> atlas_lst = new List<string>();
        atlas_lst.Add(ET.GmEvent.MainAtlasPath);
        atlas_lst.Add(ET.GmEvent.SubAtlasPath);
        atlas_lst.Add(ET.GmBanner.BgAtlasPath);
        atlas_lst.Add(ET.GmItem.AtlasPath);

        List<DailyEvent.DailyEventReward> lst_reward = App.dem.RewardList.FindAll(r => r.IsRewardCard());
        List<string> card_lst = lst_reward.Select(r => string.Format("{0}_card", r.card_id)).ToList();

        foreach (string pre_atlas_path in atlas_lst)
        {
            UIAtlas pre_atlas = App.loader.AtlasLoad(pre_atlas_path);
            while (pre_atlas == null)
            {
                yield return null;
                pre_atlas = App.loader.AtlasLoad(pre_atlas_path);
            }
        }
        yield return StartCoroutine(App.am.CoPreLoading(card_lst));

        App.dm.GmEventDlg.Show(new GmEvent.Param());
    }
    #endregion
}
