/*
 * Sets up the KakaoTalk dialog: on Awake it finds child objects by path, binds the tab, gift,
 * dungeon and close buttons to handler methods, and registers the total-ranking tab with a tab
 * control so that pressing its button switches to that tab.
 */
using UnityEngine;

public class DlgKakaoTalk : MonoBehaviour
{
    private GameObject grp_all_rank;

    private GameObject grp_friends_rank;
    private GameObject grp_kakao_invite;

    private EUIImageButton btn_all_rank_tab;
    private EUIImageButton btn_friends_rank_tab;
    private EUIImageButton btn_kakao_invite_tab;

    private GameObject grp_all_rank_select;
    private GameObject grp_friends_rank_select;
    private GameObject grp_kakao_invite_select;

    private EUIImageButton btn_gift;
    private EUIImageButton btn_darkness_dungeon;
    private EUIImageButton btn_close;

    private UITabControl2 tab_control = new UITabControl2();

    void Awake()
    {
        // Init Elements
        InitElements();
    }

    void InitElements()
    {
        grp_all_rank = this.GetGobj("grp_all_rank");

        // Tab buttons and their selection markers sit under this shared parent path.
        var ui_btn_base = "grp_tap_btn/";

        // Handlers are passed as method-name strings, so renaming OnAllRankTab, OnGift,
        // OnDarknessDungeon or OnClose means updating these strings too.
        this.btn_all_rank_tab = this.btn_all_rank_tab.AddEvent(this, ui_btn_base + "btn_all_rank_tab", "OnAllRankTab");

        this.grp_all_rank_select = this.GetGobj(ui_btn_base + "grp_all_rank_select");

        this.btn_gift = this.btn_gift.AddEvent(this, "grp_gift/btn_gift", "OnGift");
        this.btn_darkness_dungeon = this.btn_darkness_dungeon.AddEvent(this, "btn_darkness_dungeon", "OnDarknessDungeon");
        this.btn_close = this.btn_close.AddEvent(this, "anc_noti/offset/btn_close", "OnClose");

        // Pairs TOTAL_RANKING with its content group and selection marker so the SetTab call in
        // OnAllRankTab can select it.
        this.tab_control.JoinTab(Def.KAKAO_STATE.TOTAL_RANKING, grp_all_rank, grp_all_rank_select);
    }

    private void OnAllRankTab()
    {
        this.tab_control.SetTab(Def.KAKAO_STATE.TOTAL_RANKING);
    }

    private void OnGift()
    {
    }

    private void OnDarknessDungeon()
    {
    }

    private void OnClose()
    {
    }

    void Start()
    {
    }

    void Update()
    {

    }
}
