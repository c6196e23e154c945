/*
 * Shows the mini album covers in two tabs, split by whether each album is complete, with a badge
 * that stays visible while any album still has an unclaimed reward. Awake finds the UI parts and
 * registers one tab button and one panel per MINI_ALBUM_STATE value. Start builds the shared
 * mini_album_infos list from App.my.collections and App.my.rewared_album_ids, then opens the
 * not-complete tab. TabSwitch filters that list, rebuilds the scroll list and scrolls to the first
 * cover with a pending reward. Tapping a cover opens a complete or incomplete dialog, and Rewarded
 * clears one album's reward flag and refreshes the badge.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScMiniAlbum : MonoBehaviour {

    EUIImageButton btn_back;
    UILabel        lbl_card_int_now;
    NScrollList    scroll_list;
    UITabControl   tab_control;
    EUIImageButton btn_complete;
    EUIImageButton btn_no_complete;
    UISprite       dspr_new_icon;
    List<MiniAlbumInfo> mini_album_infos;

    void Awake() {
        btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
        lbl_card_int_now = this.FGetComp<UILabel>("pnl_mid/grp_card_int/lbl_card_int_now");
        dspr_new_icon    = this.FGetComp<UISprite>("pnl_mid/dspr_new_icon");
        scroll_list      = this.FGetComp<NScrollList>("pnl_mid/pnl_scroll_list");
        scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_mini_cover"), 1);
        // The handler is given by name as a string, so renaming OnConfirmed would silently stop
        // cover taps.
        scroll_list.AddConfirmEvt(gameObject, "OnConfirmed");

        tab_control = this.FGetComp<UITabControl>();
        btn_complete = btn_complete.AddEvent(this, "pnl_mid/btn_complete", "OnBtnComplete");
        GameObject grp_complete = this.GetGobj("pnl_mid/grp_complete_select");
        // The tab id registered here must match the value TabSwitch passes to SetState, so that
        // each button shows its own panel.
        tab_control.AddTabButton((int)Def.MINI_ALBUM_STATE.COMPLETE, btn_complete);
        tab_control.AddTabObject((int)Def.MINI_ALBUM_STATE.COMPLETE, grp_complete);
        btn_no_complete = btn_no_complete.AddEvent(this, "pnl_mid/btn_no_complete", "OnBtnNoComplete");
        GameObject grp_no_complete = this.GetGobj("pnl_mid/grp_no_complete_select");
        tab_control.AddTabButton((int)Def.MINI_ALBUM_STATE.NO_COMPLETE, btn_no_complete);
        tab_control.AddTabObject((int)Def.MINI_ALBUM_STATE.NO_COMPLETE, grp_no_complete);
        tab_control.CompleteAdding();
    }

    void Start() {
        List<int> no_bt_album = App.my.rewared_album_ids;
        // The list is only built when it is still null, so a list that is already set is kept as
        // it is.
        if (mini_album_infos == null) {
            mini_album_infos = App.fn.GetMiniAlbumInfos(App.my.collections, no_bt_album);
        }
        dspr_new_icon.enabled = (mini_album_infos.Find(info => info.has_reward) != null); // 보상 수령안한게 있다.
        TabSwitch(Def.MINI_ALBUM_STATE.NO_COMPLETE);
    }

    public void Rewarded(int reward_album_id) {
        // Only the flag in mini_album_infos is cleared; the scroll list is not rebuilt here.
        mini_album_infos.Find(info => info.album_id == reward_album_id).has_reward = false;
        dspr_new_icon.enabled = (mini_album_infos.Find(info => info.has_reward) != null); // 보상 수령안한게 있다.
    }

    void OnBtnComplete() {
        TabSwitch(Def.MINI_ALBUM_STATE.COMPLETE);
    }
    void OnBtnNoComplete() {
        TabSwitch(Def.MINI_ALBUM_STATE.NO_COMPLETE);
    }

    public void TabSwitch(Def.MINI_ALBUM_STATE stat) {
        tab_control.SetState((int)stat);
        bool is_need_complete_lst = (stat == Def.MINI_ALBUM_STATE.COMPLETE);
        // A cover is kept when is_complete equals the chosen tab; for example, with three albums
        // of which one is complete, the COMPLETE tab lists one and the label reads 1.
        List<MiniAlbumInfo> album_infos = mini_album_infos.FindAll(info => is_need_complete_lst == info.is_complete);
        lbl_card_int_now.SetText(album_infos.Count);
        scroll_list.Clear();
        foreach (var info in album_infos) {
            ItmMiniAlbumCover itm = scroll_list.Add().FGetComp<ItmMiniAlbumCover>();
            itm.UpdateItm(info);
        }
        scroll_list.PreOnLoad(0, 4);

        // 리워드 달린 미니앨범이 있으면 해당 미니앨범이 보여지는 리스트가 되도록 한다.
        List<ItmMiniAlbumCover> items = scroll_list.GetItems<ItmMiniAlbumCover>();
        bool is_move = false;
        if (items != null) {
            foreach (var itm in items) {
                // The first cover in list order that has a pending reward wins; if none has one,
                // is_move stays false and the list goes to the front.
                if (itm.mini_album_info.has_reward) {
                    int idx = scroll_list.GetItmIdx(itm);
                    scroll_list.MoveTo(idx);
                    is_move = true;
                    break;
                }
            }
        }
        if (false == is_move) {
            scroll_list.MoveFront();
        }
    }

    void OnConfirmed(ItmMiniAlbumCover itm) {
        int album_id = itm.mini_album_info.album_id;
        bool has_reward = itm.mini_album_info.has_reward;
        // Complete albums open a dialog that also receives has_reward, while incomplete ones get
        // only the id.
        if (itm.mini_album_info.is_complete) {
            App.mdm.Push("dlg_album_complete");
            // Peek returns the dialog that was just pushed, so Push has to come first.
            App.mdm.Peek().FGetComp<DlgAlbumComplete>().Invalidate(album_id, has_reward);
        } else {
            App.mdm.PushComp<DlgAlbumUncomplete>("dlg_album_uncomplete").Invalidate(album_id);
        }

    }
    void OnBtnBack() {
        App.sm.Pop();
    }

}
