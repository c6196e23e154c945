/*
 * Runs a scripted tutorial over a slide grid of three main panels: community, explore and
 * management (my room). Outside callers invoke the public step methods in a fixed order, starting
 * with StartPos, which caches panel, button, arrow and modal references. Each Move* step shows an
 * arrow, hides a modal and records a Tutostat stage. OnSlide, registered as the slide control's
 * callback, then finishes that stage: it often destroys the panel left behind and saves its
 * localPosition in temp_pos, so a later step can instantiate a fresh prefab copy in the same slot.
 * Btn*Show steps move bottom buttons forward one at a time. Btn*Active steps spawn a pointer
 * effect and route the target button to a one-shot handler and the other buttons to a confirm
 * dialog.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuiTutoMainSlide : MonoBehaviour
{
    /// <summary>
    /// Slide control on "grid"; InitComponent points its callback at OnSlide, so every finished
    /// slide runs that method.
    /// </summary>
    NCRPanelControlSlide control_slide;
    GameObject cm_eff_right;
    GameObject ex_eff_left;
    GameObject ex_eff_right;
    GameObject mm_eff_left;
    GameObject btn_myinfo;
    GameObject btn_friend;
    GameObject btn_user_pvp;
    GameObject btn_mail_box;
    GameObject btn_explore;
    GameObject btn_request;
    GameObject btn_gacha;
    GameObject btn_menu;
    GameObject btn_edit_party;
    GameObject btn_merge_devil;
    GameObject btn_sale_devil;
    GameObject btn_shop;
    GameObject ex_modal;
    GameObject cm_modal;
    GameObject mm_modal;
    GuiTutoExplore gte;
    GameObject management;
    GameObject explore;
    GameObject community;
    GameObject eff;
    /// <summary>
    /// Local position of the most recently removed panel. MoveMainExplore, MoveManagement2 and
    /// MoveMainExplore3 place new prefab copies here, so each copy takes the slot of the panel it
    /// replaces.
    /// </summary>
    Vector3 temp_pos;
    /// <summary>
    /// Stage waiting for the next slide. NONE matches no case in OnSlide, so a slide before the
    /// first Move* step only plays the sound.
    /// </summary>
    enum Tutostat{NONE=-1,MOVECOM,MOVEMAIN,MOVEMANAGE,MOVEMAIN2,MOVEMANAGE2,MOVEMAIN3,TUTO2MOVEMANAGE,TUTOSSMOVEMANAGE,TUTOARENAMOVECOM}
    Tutostat ts = Tutostat.NONE;
    /// <summary>
    /// One-shot guards, one per tap handler. The first tap sets the flag and later taps on the same
    /// button return at once, so the effect is destroyed and the next screen requested only once.
    /// </summary>
    bool on_explore = false;
    bool on_gacha = false;
    bool on_edit = false;
    bool on_explore_2 = false;
    bool on_skill_swap = false;
    bool on_merge = false;
    bool arena = false;

    /// <summary>
    /// Entry point; must run before any other step because every step reads fields filled in by
    /// InitComponent.
    /// </summary>
    public void StartPos(string grid_name)
    {
        InitComponent();
        SetSlide(grid_name);

        // ローカライズ適用
        this.FGetComp<UILabel>("grid/pnl_main_explore/pnl_mid/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 7));
        // The management and community panels here are the scene originals; prefab copies made
        // later get their message label set again in MoveManagement2.
        this.FGetComp<UILabel>("grid/pnl_main_management/pnl_mid/dlg_secratary/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 23));
        this.FGetComp<UILabel>("grid/pnl_main_community/pnl_mid/dlg_secratary/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 15));
    }

    void InitComponent()
    {
        var grid = this.FGetComp<NCRPanelControlSlide>("grid");
        // receive_object and receive_func name this object and the method "OnSlide" as the target
        // for slide notifications.
        control_slide = this.GetComp<NCRPanelControlSlide>("grid");
        control_slide.receive_object = gameObject;
        control_slide.receive_func = "OnSlide";

        string grid_path;

        // 共通
        grid_path = "grid/pnl_main_community/";
        // The arrow starts hidden and is switched on by MoveMainExplore when the player must slide
        // back from community.
        cm_eff_right = this.GetGobj(grid_path+"ani_tutorial_effect_arrow_right");

        cm_eff_right.SetActiveR(false);

        btn_myinfo = this.GetGobj(grid_path+"pnl_bottom/grp_button/grp_z_my_info/btn_myinfo");
        btn_friend = this.GetGobj(grid_path+"pnl_bottom/grp_button/grp_z_friend/btn_firend");
        btn_user_pvp = this.GetGobj(grid_path+"pnl_bottom/grp_button/grp_z_user_pvp/btn_user_pvp");
        btn_mail_box = this.GetGobj(grid_path+"pnl_bottom/grp_button/grp_z_mail_box/btn_mail_box");

        cm_modal = this.GetGobj(grid_path+"spr_modal");

        // The community counters are fixed text ("0/1" friends, "0/1000" points) and do not come
        // from player data.
        this.FGetComp<UILabel>(grid_path+"btn_friend_total/lbl_friend_now").SetText("0");
        this.FGetComp<UILabel>(grid_path+"btn_friend_total/lbl_friend_total").SetText("/1");
        this.FGetComp<UILabel>(grid_path+"btn_fp_point/lbl_friend_now").SetText("0");
        this.FGetComp<UILabel>(grid_path+"btn_fp_point/lbl_friend_total").SetText("/1000");

        // 探索
        grid_path = "grid/pnl_main_explore/";
        ex_eff_left = this.GetGobj(grid_path+"ani_tutorial_effect_arrow_left");
        ex_eff_right = this.GetGobj(grid_path+"ani_tutorial_effect_arrow_right");

        ex_eff_left.SetActiveR(false);
        ex_eff_right.SetActiveR(false);

        btn_explore = this.GetGobj(grid_path+"pnl_bottom/grp_button/grp_z_explore/btn_explore");
        btn_request = this.GetGobj(grid_path+"pnl_bottom/grp_button/grp_z_request/btn_request");
        btn_gacha = this.GetGobj(grid_path+"pnl_bottom/grp_button/grp_z_gacha/btn_gacha");
        btn_menu = this.GetGobj(grid_path+"pnl_bottom/grp_button/grp_z_menu/btn_menu");
        ex_modal = this.GetGobj(grid_path+"spr_modal");

        // マイルーム
        grid_path = "grid/pnl_main_management/";

        // Panels are cached as objects because later steps destroy and replace them; the fields
        // are reassigned whenever a replacement copy is made.
        management = this.GetGobj("grid/pnl_main_management");
        explore = this.GetGobj("grid/pnl_main_explore");
        community = this.GetGobj("grid/pnl_main_community");
        // Seeds temp_pos with the original management slot before MoveCommunity or
        // TutoArenaMoveCom destroys that panel.
        temp_pos = management.transform.localPosition;

        // These lookups are relative to the management object and are repeated for each copy made
        // by MoveMainExplore and MoveManagement2.
        mm_eff_left = management.GetGobj("ani_tutorial_effect_arrow_left");
        mm_eff_left.SetActiveR(false);
        btn_edit_party = management
            .GetGobj("pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party");
        btn_merge_devil = management
            .GetGobj("pnl_bottom/grp_button/grp_z_merge_devil/btn_merge_devil");
        btn_sale_devil = management
            .GetGobj("pnl_bottom/grp_button/grp_z_sale_devil/btn_sale_devil");
        btn_shop = management
            .GetGobj("pnl_bottom/grp_button/grp_z_devil_contest/btn_devil_contest");
        mm_modal = management.GetGobj("spr_modal");
    }

    /// <summary>
    /// Finishes whichever stage the last Move* step recorded; ts is never reset here, so a later
    /// slide with no new step repeats the same case.
    /// </summary>
    void OnSlide(GameObject go)
    {
        App.sound.Play(Def.SOUND.se_slide);

        switch(ts)
        {
            // Arrived at community: clear the explore-side arrow that pointed right.
            case Tutostat.MOVECOM:
                ex_eff_right.SetActiveR(false);
                App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
                break;
            // Back on explore from community: remove the community panel and put the explore modal
            // up again.
            case Tutostat.MOVEMAIN:
                Destroy(this.GetGobj("grid/pnl_main_community"));
                ex_modal.SetActiveR(true);
                App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
                break;
            case Tutostat.MOVEMANAGE:
                ex_eff_left.SetActiveR(false);
                App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
                break;
            // Back on explore from the first management copy: that copy is destroyed, and
            // MoveManagement2 builds a new one from temp_pos.
            case Tutostat.MOVEMAIN2:
                ex_modal.SetActiveR(true);
                Destroy(management);
                App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
                break;
            // Arrived at the second management copy: explore's slot is saved first so
            // MoveMainExplore3 can recreate explore there, then the original explore is destroyed.
            case Tutostat.MOVEMANAGE2:
                ex_eff_left.SetActiveR(false);
                App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
                temp_pos = explore.transform.localPosition;
                Destroy(explore);
                break;
            // Back on a new explore copy: its button paths carry the "(Clone)" suffix Unity gives
            // instantiated objects. The explore button goes to BtnOnExplore2 and the other three
            // to the confirm dialog.
            case Tutostat.MOVEMAIN3:
                temp_pos = management.transform.localPosition;
                Destroy(management);

                    // The pointer effect is parented to this object and placed at the world
                    // position of btn_explore, which MoveMainExplore3 re-pointed to the copy's
                    // button.
                    eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
                    gameObject.AddChild(eff);
                    eff.transform.position = btn_explore.transform.position;
                    Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore(Clone)/pnl_bottom/grp_button/grp_z_explore/btn_explore", "BtnOnExplore2");
                    Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore(Clone)/pnl_bottom/grp_button/grp_z_request/btn_request", "BtnTutorialConfirm");
                    Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore(Clone)/pnl_bottom/grp_button/grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
                    Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore(Clone)/pnl_bottom/grp_button/grp_z_menu/btn_menu", "BtnTutorialConfirm");

                break;
            case Tutostat.TUTO2MOVEMANAGE:
                temp_pos = explore.transform.localPosition;
                Destroy(explore);
                App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
                break;
            case Tutostat.TUTOSSMOVEMANAGE:
                temp_pos = explore.transform.localPosition;
                Destroy(explore);
                App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
                break;
            case Tutostat.TUTOARENAMOVECOM:
                temp_pos = explore.transform.localPosition;
                Destroy(explore);
                App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
                break;
        }
    }

    public void SetSlide(string slide_name)
    {
        // Chooses which child panel the grid starts on; StartPos passes its grid_name argument
        // through.
        control_slide.SetStartChildPanelName(slide_name);
    }

    // メインチュートリアルで使うスライド関数
    // パネルを動かす
    public void MoveCommunity()
    {
        ex_modal.SetActiveR(false);
        ex_eff_right.SetActiveR(true);

        // Keeps the management slot before destroying it, so MoveMainExplore can rebuild
        // management at the same place.
        temp_pos = management.transform.localPosition;
        Destroy(management);

        ts = Tutostat.MOVECOM;
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnMyInfoShow()
    {
        // Bottom buttons sit in four slots 180 apart (x −270, −90, 90, 270). The button being
        // introduced moves to z −10.
        btn_myinfo.transform.localPosition = new Vector3(-270f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnFriendShow()
    {
        // The previously introduced button returns to z −6 while the next one moves to −10, so
        // only one community button is at −10 at a time.
        btn_myinfo.transform.localPosition = new Vector3(-270f,0f,-6f);
        btn_friend.transform.localPosition = new Vector3(-90f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnArenaShow()
    {
        btn_friend.transform.localPosition = new Vector3(-90f,0f,-6f);
        btn_user_pvp.transform.localPosition = new Vector3(90f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    public void BtnMailBoxShow()
    {
        btn_user_pvp.transform.localPosition = new Vector3(90f,0f,-6f);
        btn_mail_box.transform.localPosition = new Vector3(270f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // パネルを動かす
    public void MoveMainExplore()
    {
        // Starts the return from community: the community modal drops and its right arrow shows.
        // The management panel destroyed earlier is rebuilt from its prefab at temp_pos.
        cm_modal.SetActiveR(false);
        cm_eff_right.SetActiveR(true);

        management = App.prefab.InstantiatePrefab("Panels/pnl_main_management");
        this.GetGobj("grid").AddChild(management);
        management.transform.localPosition = temp_pos;

        mm_eff_left = management.GetGobj("ani_tutorial_effect_arrow_left");
        mm_eff_left.SetActiveR(false);
        btn_edit_party = management
                                    .GetGobj("pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party");
        btn_merge_devil = management
                                    .GetGobj("pnl_bottom/grp_button/grp_z_merge_devil/btn_merge_devil");
        btn_sale_devil = management
                                    .GetGobj("pnl_bottom/grp_button/grp_z_sale_devil/btn_sale_devil");
        btn_shop = management
                                    .GetGobj("pnl_bottom/grp_button/grp_z_devil_contest/btn_devil_contest");
        mm_modal = management.GetGobj("spr_modal");

        // The copy shows fixed counts (5/42 cards, 60/70 points) instead of player data;
        // MoveManagement2 and BtnOnEdit later show 7/42 and then 8/42 with 70/70.
        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("5");
        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText("60");
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/70");

        ts = Tutostat.MOVEMAIN;
    }

    // パネルを動かす
    public void MoveManagement()
    {
        // No panel is created here; the management copy made in MoveMainExplore already sits in
        // the grid.
        ex_eff_left.SetActiveR(true);
        ex_modal.SetActiveR(false);

        ts = Tutostat.MOVEMANAGE;
    }

    // ボタンを有効化する
    public void BtnEditPartyShow()
    {
        btn_edit_party.transform.localPosition = new Vector3(-270f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnMergeDevilShow()
    {
        // Management buttons follow the same slot pattern, but the one stepped back goes to z −1
        // rather than −6.
        btn_edit_party.transform.localPosition = new Vector3(-270f,0f,-1f);
        btn_merge_devil.transform.localPosition = new Vector3(-90f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnSellCardShow()
    {
        btn_merge_devil.transform.localPosition = new Vector3(-90f,0f,-1f);
        btn_sale_devil.transform.localPosition = new Vector3(90f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnShopShow()
    {
        btn_sale_devil.transform.localPosition = new Vector3(90f,0f,-1f);
        btn_shop.transform.localPosition = new Vector3(270f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // パネルを動かす
    public void MoveMainExplore2()
    {
        // Shows the left arrow on the management copy; OnSlide at MOVEMAIN2 destroys that copy
        // once the player is back on explore.
        mm_modal.SetActiveR(false);
        mm_eff_left.SetActiveR(true);

        ts = Tutostat.MOVEMAIN2;
    }

    // ボタンを有効化する
    public void BtnExploreShow()
    {
        btn_explore.transform.localPosition = new Vector3(-270f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnStoryShow()
    {
        // Explore buttons step back to z 0 after their turn at −10.
        btn_explore.transform.localPosition = new Vector3(-270f,0f,0f);
        btn_request.transform.localPosition = new Vector3(-90f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnGachaShow()
    {
        btn_request.transform.localPosition = new Vector3(-90f,0f,0f);
        btn_gacha.transform.localPosition = new Vector3(90f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    // ボタンを動かす
    public void BtnMenuShow()
    {
        btn_gacha.transform.localPosition = new Vector3(90f,0f,0f);
        btn_menu.transform.localPosition = new Vector3(270f,0f,-10f);

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    public void BtnExploreActive()
    {
        // Explore becomes the only panel left in the grid. The Destroy calls target the cached
        // fields, which by this point may hold the management copy and a community panel already
        // removed in OnSlide.
        Destroy(management);
        Destroy(community);

        // The menu button returns to z 0, ending the explore button sequence before the explore
        // button itself is made tappable.
        btn_menu.transform.localPosition = new Vector3(270f,0f,0f);
        ex_modal.SetActiveR(false);

        {
            eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
            gameObject.AddChild(eff);
            eff.transform.position = btn_explore.transform.position;
            // Paths here have no "(Clone)", so they address the original explore panel. Its
            // explore button goes to BtnOnExplore, and request, gacha and menu open the confirm
            // dialog.
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_explore/btn_explore", "BtnOnExplore");
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_request/btn_request", "BtnTutorialConfirm");
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_menu/btn_menu", "BtnTutorialConfirm");
        }
    }

    void BtnTutorialConfirm()
    {
        // Shown whenever the player taps a bottom button other than the one the current step
        // points at; −40f is passed to Confirm as its second argument.
        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON),-40f);
    }

    void BtnOnExplore()
    {
        if(on_explore)
            return;

        on_explore = true;

        // The modal goes back up and the pointer effect is removed before the "dial_out" animation
        // plays and loading starts.
        ex_modal.SetActiveR(true);
        Destroy(eff);
        gameObject.FGetComp<UIPanelAlpha>();
        var ani = gameObject.FGetComp<Animan>();
        ani.PlayAnimation("dial_out");
        StartCoroutine(CoDelay());
    }

    IEnumerator CoDelay()
    {
        // Waits until TutorialPreLoading finishes loading "pnl_explore" with the atlases from
        // GoRequestFuncMgr, then reads the loaded panel from req_pnl.
        yield return StartCoroutine(GoScreenManager.Inst.TutorialPreLoading("pnl_explore",
                                                                            App.sm.PeekComp<GoRequestFuncMgr>().GetExploreAtlases()));
        var go = GoScreenManager.Inst.req_pnl;
        App.tr.t_res.Add(go);
        // gte is set only here, so BtnDungeonActive works only after this coroutine has run past
        // this line.
        gte = go.FGetComp<GuiTutoExplore>();

        App.sm.PeekComp<GoRequestFuncMgr>().IsTutorialSet(false);
    }

    // ボタンを有効化する
    public void BtnDungeonActive()
    {
        // Forwards to the explore screen loaded by CoDelay.
        gte.BtnDungeonActive();
    }

    // ボタンを有効化する
    public void BtnGachaActive()
    {
        ex_modal.SetActiveR(false);

        {
            eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");

            gameObject.AddChild(eff);
            eff.transform.position = btn_gacha.transform.position;
            // Only gacha and explore are rebound here. Request and menu keep the confirm handler
            // bound in BtnExploreActive.
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_gacha/btn_gacha", "BtnOnGacha");
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_explore/btn_explore", "BtnTutorialConfirm");
        }
    }

    void BtnOnGacha()
    {
        if(on_gacha)
            return;
        
        on_gacha = true;

        ex_modal.SetActiveR(true);
        Destroy(eff);
        gameObject.FGetComp<UIPanelAlpha>();
        var ani = gameObject.FGetComp<Animan>();
        ani.PlayAnimation("dial_out");
        // Unlike the explore tap, no loading is done here; GoRequestFuncMgr's TutorialGachaShow
        // takes over after the fade.
        App.sm.PeekComp<GoRequestFuncMgr>().TutorialGachaShow();
    }

    // パネルを動かす
    public void MoveManagement2()
    {
        ex_modal.SetActiveR(false);
        ex_eff_left.SetActiveR(true);

        // Second management copy, rebuilt at the slot MoveMainExplore3's predecessor saved. The
        // field lookups from MoveMainExplore are repeated because the previous copy was destroyed
        // at MOVEMAIN2.
        management = App.prefab.InstantiatePrefab("Panels/pnl_main_management");
        this.GetGobj("grid").AddChild(management);
        management.transform.localPosition = temp_pos;

        mm_eff_left = management.GetGobj("ani_tutorial_effect_arrow_left");
        mm_eff_left.SetActiveR(false);
        btn_edit_party = management
            .GetGobj("pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party");
        btn_merge_devil = management
            .GetGobj("pnl_bottom/grp_button/grp_z_merge_devil/btn_merge_devil");
        btn_sale_devil = management
            .GetGobj("pnl_bottom/grp_button/grp_z_sale_devil/btn_sale_devil");
        btn_shop = management
            .GetGobj("pnl_bottom/grp_button/grp_z_devil_contest/btn_devil_contest");
        mm_modal = management.GetGobj("spr_modal");

        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("7");
        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText("60");
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/70");


        ts = Tutostat.MOVEMANAGE2;

        // Gacha was rebound to BtnOnGacha in BtnGachaActive and is switched back to the confirm
        // dialog. Three of the copy's buttons confirm; edit party is left for BtnEditPartyActive.
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management(Clone)/pnl_bottom/grp_button/grp_z_merge_devil/btn_merge_devil", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management(Clone)/pnl_bottom/grp_button/grp_z_sale_devil/btn_sale_devil", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management(Clone)/pnl_bottom/grp_button/grp_z_devil_contest/btn_devil_contest", "BtnTutorialConfirm");

        // The fresh copy's secretary message is set here, because StartPos set it only on the
        // original panel.
        this.FGetComp<UILabel>("grid/pnl_main_management(Clone)/pnl_mid/dlg_secratary/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE,23));

        // Party slots 1 to 5 get fixed card thumbnails by number; slot 6 only has its frame
        // hidden.
        management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_6/grp_jpn_frame").SetActiveR(false);

        var c2 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_1/dspr_card_battle");
        var c5 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_2/dspr_card_battle");
        var c6 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_3/dspr_card_battle");
        var c10 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_4/dspr_card_battle");
        var c13 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_5/dspr_card_battle");
        c2.ChangeCardSpriteAtlas(198, Def.SPRITE_SUBSET._thumbnail_image, true);
        c5.ChangeCardSpriteAtlas(3, Def.SPRITE_SUBSET._thumbnail_image, true);
        // Japan and Taiwan use a different set of card numbers for slots 3 to 5; slots 1 and 2 are
        // the same in every country.
        if (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan)
        {
            c6.ChangeCardSpriteAtlas(39, Def.SPRITE_SUBSET._thumbnail_image, true);
            c10.ChangeCardSpriteAtlas(57, Def.SPRITE_SUBSET._thumbnail_image, true);
            c13.ChangeCardSpriteAtlas(96, Def.SPRITE_SUBSET._thumbnail_image, true);
        }else
        {
            c6.ChangeCardSpriteAtlas(6, Def.SPRITE_SUBSET._thumbnail_image, true);
            c10.ChangeCardSpriteAtlas(9, Def.SPRITE_SUBSET._thumbnail_image, true);
            c13.ChangeCardSpriteAtlas(18, Def.SPRITE_SUBSET._thumbnail_image, true);
        }
    }

    // ボタンを有効化する
    public void BtnEditPartyActive()
    {
        mm_modal.SetActiveR(false);

        {
            eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
            gameObject.AddChild(eff);
            eff.transform.position = btn_edit_party.transform.position;
            // Only the edit button is rebound. The other management buttons already open the
            // confirm dialog from MoveManagement2.
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management(Clone)/pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party", "BtnOnEdit");
        }
    }

    void BtnOnEdit()
    {
        if(on_edit)
            return;
        
        on_edit = true;


        mm_modal.SetActiveR(true);
        Destroy(eff);
        gameObject.FGetComp<UIPanelAlpha>();
        var ani = gameObject.FGetComp<Animan>();
        ani.PlayAnimation("dial_out");

        // Counts change to 8/42 cards and 70/70 points, and party slot 2 gets a new thumbnail, so
        // the panel reflects the party edit before GoRequestFuncMgr shows the edit screen.
        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText("8");
        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText("70");
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/70");

        var c10 = management.FGetComp<UISprite>("pnl_mid/pnl_party_view/grp_card_party_image_2/dspr_card_battle");
        c10.ChangeCardSpriteAtlas(207, Def.SPRITE_SUBSET._thumbnail_image, true);

        App.sm.PeekComp<GoRequestFuncMgr>().TutorialEditShow();
    }

    // パネルを動かす
    public void MoveMainExplore3()
    {
        mm_modal.SetActiveR(false);
        mm_eff_left.SetActiveR(true);

        // Recreates explore at the slot saved at MOVEMANAGE2. All explore fields are re-pointed at
        // this copy so OnSlide at MOVEMAIN3 works on it.
        explore = App.prefab.InstantiatePrefab("Panels/pnl_main_explore");
        this.GetGobj("grid").AddChild(explore);
        explore.transform.localPosition = temp_pos;

        this.FGetComp<UILabel>("grid/pnl_main_explore(Clone)/pnl_mid/lbl_message").SetText(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE,7));

        ex_eff_left = explore.GetGobj("ani_tutorial_effect_arrow_left");
        ex_eff_right = explore.GetGobj("ani_tutorial_effect_arrow_right");

        ex_eff_left.SetActiveR(false);
        ex_eff_right.SetActiveR(false);

        btn_explore = explore.GetGobj("pnl_bottom/grp_button/grp_z_explore/btn_explore");
        btn_request = explore.GetGobj("pnl_bottom/grp_button/grp_z_request/btn_request");
        btn_gacha = explore.GetGobj("pnl_bottom/grp_button/grp_z_gacha/btn_gacha");
        btn_menu = explore.GetGobj("pnl_bottom/grp_button/grp_z_menu/btn_menu");
        ex_modal = explore.GetGobj("spr_modal");
        // The copy's modal is hidden at once, unlike the arrows, which stay hidden until needed.
        ex_modal.SetActiveR(false);

        ts = Tutostat.MOVEMAIN3;

        // Edit party has finished its tutorial turn, so it now opens the confirm dialog.
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management(Clone)/pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
    }

    void BtnOnExplore2()
    {
        if(on_explore_2)
            return;

        on_explore_2 = true;

        ex_modal.SetActiveR(true);
        Destroy(eff);
        gameObject.FGetComp<UIPanelAlpha>();
        var ani = gameObject.FGetComp<Animan>();
        ani.PlayAnimation("dial_out");
        StartCoroutine(CoDelay2());
    }

    /// <summary>
    /// Same loading as CoDelay, but the explore screen is driven straight to BtnDungeonActive2
    /// instead of being cached in gte.
    /// </summary>
    IEnumerator CoDelay2()
    {
        //ゲームマネージャから必要なシーン名を取得してここでロードします
        yield return StartCoroutine(GoScreenManager.Inst.TutorialPreLoading("pnl_explore",
                                                                            App.sm.PeekComp<GoRequestFuncMgr>().GetExploreAtlases()));
        var go = GoScreenManager.Inst.req_pnl;
        App.tr.t_res.Add(go);
        go.FGetComp<GuiTutoExplore>().BtnDungeonActive2();
    }

    // 2回目マイルームを動かす
    public void Tuto2MoveManage()
    {
        ex_modal.SetActiveR(false);
        ex_eff_left.SetActiveR(true);

        Destroy(community);

        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(App.my.cardlist.Count);
        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText(App.my.asset_info.Get_pp());
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/" + App.my.user_info.GetMaxPP());

        ts = Tutostat.TUTO2MOVEMANAGE;

        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_explore/btn_explore", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_request/btn_request", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_menu/btn_menu", "BtnTutorialConfirm");

        // Collects party slots 1 to 6 from the original management panel.
        var party_view = new List<GoGrpCardParty>();
        for(int i=1; i <= 6; i++){
            party_view.Add(this.GetGobj(string.Format("grid/pnl_main_management/pnl_mid/pnl_party_view/grp_card_party_image_{0}",i))
                .FGetComp<GoGrpCardParty>());
        }
        var battle_cards = App.my.GetPartyBattleCards();
        int count = 0;
        // Fills the slots in party order. This relies on GetPartyBattleCards returning at most six
        // cards; if it returns fewer, the remaining slots are left as they were.
        battle_cards.ForEach((BattleCard bc)=>{
            party_view[count++].UpdateCard(bc);
        });
    }

    // ボタンを有効化する
    public void Tuto2DevilBtnActive()
    {
        mm_modal.SetActiveR(false);

        {
            eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
            gameObject.AddChild(eff);
            // The pointer sits on the merge button. The other three management buttons open the
            // confirm dialog.
            eff.transform.position = btn_merge_devil.transform.position;
            Extensions.AddEvent((EUIImageButton)null, this,
                "grid/pnl_main_management/pnl_bottom/grp_button/grp_z_merge_devil/btn_merge_devil",
                "BtnOnMerge");
            Extensions.AddEvent((EUIImageButton)null, this,
                "grid/pnl_main_management/pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
            Extensions.AddEvent((EUIImageButton)null, this,
                "grid/pnl_main_management/pnl_bottom/grp_button/grp_z_sale_devil/btn_sale_devil",
                "BtnTutorialConfirm");
            Extensions.AddEvent((EUIImageButton)null, this,
                "grid/pnl_main_management/pnl_bottom/grp_button/grp_z_devil_contest/btn_devil_contest",
                "BtnTutorialConfirm");
        }
    }

    void BtnOnMerge()
    {
        if(on_merge)
            return;
        
        on_merge = true;


        mm_modal.SetActiveR(true);
        Destroy(eff);
        gameObject.FGetComp<UIPanelAlpha>();
        var ani = gameObject.FGetComp<Animan>();
        ani.PlayAnimation("dial_out");

        // GoRequestFuncMgr takes over with Tuto2Merge once the fade starts.
        App.sm.PeekComp<GoRequestFuncMgr>().Tuto2Merge();
    }

    // 2回目マイルームを動かす
    public void TutoSkillSwapMoveManage()
    {
        ex_modal.SetActiveR(false);
        ex_eff_left.SetActiveR(true);

        Destroy(community);

        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(App.my.cardlist.Count);
        management.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/" + App.my.user_info.GetMaxOwnCardCnt());
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_now").SetText(App.my.asset_info.Get_pp());
        management.FGetComp<UILabel>("pnl_mid/btn_pp_point/lbl_pp_total").SetText("/" + App.my.user_info.GetMaxPP());
        ts = Tutostat.TUTOSSMOVEMANAGE;

        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_explore/btn_explore", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_request/btn_request", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_menu/btn_menu", "BtnTutorialConfirm");

        var party_view = new List<GoGrpCardParty>();
        for(int i=1; i <= 6; i++){
            party_view.Add(this.GetGobj(string.Format("grid/pnl_main_management/pnl_mid/pnl_party_view/grp_card_party_image_{0}",i))
                .FGetComp<GoGrpCardParty>());
        }
        var battle_cards = App.my.GetPartyBattleCards();
        int count = 0;
        battle_cards.ForEach((BattleCard bc)=>{
            party_view[count++].UpdateCard(bc);
        });
    }

    // ボタンを有効化する
    public void TutoSkillSwapBtnActive()
    {
        mm_modal.SetActiveR(false);

        {
            eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
            gameObject.AddChild(eff);
            // The skill swap step also points at the merge button, routing its tap to
            // BtnOnSkillSwap instead of BtnOnMerge.
            eff.transform.position = btn_merge_devil.transform.position;
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management/pnl_bottom/grp_button/grp_z_merge_devil/btn_merge_devil", "BtnOnSkillSwap");
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management/pnl_bottom/grp_button/grp_z_edit_party/btn_edit_party", "BtnTutorialConfirm");
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management/pnl_bottom/grp_button/grp_z_sale_devil/btn_sale_devil", "BtnTutorialConfirm");
            Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_management/pnl_bottom/grp_button/grp_z_devil_contest/btn_devil_contest", "BtnTutorialConfirm");
        }
    }

    void BtnOnSkillSwap()
    {
        if(on_skill_swap)
            return;
        
        on_skill_swap = true;


        mm_modal.SetActiveR(true);
        Destroy(eff);
        gameObject.FGetComp<UIPanelAlpha>();
        var ani = gameObject.FGetComp<Animan>();
        ani.PlayAnimation("dial_out");

        App.sm.PeekComp<GoRequestFuncMgr>().TutoSkillSwap();
    }

    /// <summary>
    /// Arena run: slides from explore to community. Management's slot is kept and the panel
    /// destroyed; at TUTOARENAMOVECOM, OnSlide then also removes explore.
    /// </summary>
    public void TutoArenaMoveCom()
    {
        ex_modal.SetActiveR(false);
        ex_eff_right.SetActiveR(true);

        temp_pos = management.transform.localPosition;
        Destroy(management);



        ts = Tutostat.TUTOARENAMOVECOM;


        // While the player is on community, every explore button opens the confirm dialog.
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_explore/btn_explore", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_request/btn_request", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_gacha/btn_gacha", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_explore/pnl_bottom/grp_button/grp_z_menu/btn_menu", "BtnTutorialConfirm");
    }

    public void ArenaBtnActive()
    {
        // Three community buttons open the confirm dialog; the PvP button is bound to BtnOnArena
        // below.
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_community/pnl_bottom/grp_button/grp_z_my_info/btn_myinfo", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_community/pnl_bottom/grp_button/grp_z_friend/btn_firend", "BtnTutorialConfirm");
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_community/pnl_bottom/grp_button/grp_z_mail_box/btn_mail_box", "BtnTutorialConfirm");

        cm_modal.SetActiveR(false);

        eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
        gameObject.AddChild(eff);
        // The pointer effect is placed on the PvP button found by InitComponent in the original
        // community panel.
        eff.transform.position = btn_user_pvp.transform.position;
        Extensions.AddEvent((EUIImageButton)null, this, "grid/pnl_main_community/pnl_bottom/grp_button/grp_z_user_pvp/btn_user_pvp", "BtnOnArena");
    }

    void BtnOnArena()
    {
        if(arena)
            return;
        
        arena = true;

        // Restores the community modal and removes the pointer before GoRequestFuncMgr's
        // TutoArenaShow takes over.
        cm_modal.SetActiveR(true);
        Destroy(eff);
        gameObject.FGetComp<UIPanelAlpha>();
        var ani = gameObject.FGetComp<Animan>();
        ani.PlayAnimation("dial_out");

        App.sm.PeekComp<GoRequestFuncMgr>().TutoArenaShow();
    }
}
