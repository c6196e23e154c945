/*
 * Acts as a lightweight scroll-list slot for the friend ranking and creates its heavy row content
 * only while the list reports the slot loaded. Awake registers OnLoad as the load callback and
 * loads the row prefab once into a static field shared by every slot. OnLoad instantiates an
 * ItmFacebookFriendRank child from that prefab when loaded and destroys the child when not. A slot
 * is set up either by SetItem as a player entry or by SetMoreBtn as a page button, which never
 * gets a child.
 */
using UnityEngine;

public class ItmFacebookRankCover : NScrollItem
{
    [System.NonSerialized]
    public UserInfo user_info;
    GameObject child;
    GoFacebookFriendRank parent;
    private UISprite spr_selected;

    [System.NonSerialized]
    public UILabel lbl_timer;
    [System.NonSerialized]
    public UISprite dspr_condition;

    [System.NonSerialized]
    public bool is_me;
    public int rank;

    private EUIImageButton btn_rank_see;

    private bool is_page_item = false;
    // 현재 페이지의 순위임
    private int page = -1;
    
	void Awake()
    {
        onLoaded = OnLoad;

        // Only the first slot loads the prefab; later slots reuse it until ItmDestroy clears the
        // static field.
        if(pref == null)
            pref = App.prefab.LoadPrefab("ScrollList/itm_facebook_rank");


        spr_selected = this.FGetComp<UISprite>("grp_frank_info/spr_selected");
        spr_selected.enabled = false;
        // The cover owns the timer label and the heart sprite; the child borrows them to show its
        // cooldown.
        lbl_timer = this.FGetComp<UILabel>("grp_frank_info/lbl_time");
	}

    public override void OnFocused(bool is_focused)
    {
        base.OnFocused(is_focused);

        spr_selected.enabled = is_focused;
    }

    public void SetItem(UserInfo user_info, int rank, GoFacebookFriendRank parent)
    {
        // A player entry never shows the page button.
        Destroy(this.GetGobj("grp_frank_bottom_btn"));
        this.user_info = user_info;
        this.parent = parent;
        this.rank = rank;
        is_me = user_info._useruid.Equals(App.my.user_info._useruid);

        Updateinfo();
    }
    static GameObject pref = null;

    public override void ItmDestroy()
    {
        pref = null;
    }


    public void Updateinfo()
    {
        // The player's own row hides the heart. The gift handler is bound regardless and returns
        // early for is_me.
        dspr_condition = this.FGetComp<UISprite>("grp_frank_info/dspr_condition");
        if (is_me)
        {
            dspr_condition.SetActiveR(false);
        }

        var dspr_condition_btn = this.FGetComp<UIButtonMessage>("grp_frank_info/dspr_condition");
        dspr_condition_btn.AddEvent(gameObject, "OnBtnGift");
    }

    public void OnLoad(bool is_loaded)
    {
        if (is_loaded && is_page_item == false)
        {
            // child == null stops a repeated load call from creating a duplicate; without
            // user_info there is nothing to show.
            if (user_info != null && child == null)
            {
                child = Instantiate(pref) as GameObject;
                gameObject.AddChild(child);

                var itm_facebook_rank = child.FGetComp<ItmFacebookFriendRank>();
                itm_facebook_rank.UpdateItem(user_info, this);
            }
                
        }
        else
        {
            // 캐시 용량을 위해 로드가 안 됬을 경우 객체를 취소시킴
            if(child != null)
            {
                Destroy(child);
                child = null;
            }
        }
    }

    /// <summary>
    /// Rebuilds the child only if one is currently live, so its cooldown and labels come from the
    /// current user_info. Unloaded slots pick up the data on their next load.
    /// </summary>
    public void UpdateChild()
    {
        
        if(child != null)
        {
            Destroy(child);
            child = null;
            OnLoad(true);
        }
    }

    void OnBtnGift()
    {
        if (is_me)
            return;

        // The cooldown state lives on the child, so a slot without one ignores the tap.
        if (child == null)
            return;

        if (App.my.facebook_info.EableSendHeart() == false)
        {
            string msg = string.Format( App.db.GetLocale(LOCALE_DB.UI_LOCALE.HEART_LIMMIT_OVER), App.my.facebook_info.heart_max , App.my.facebook_info.heart_max );
            App.mdm.Confirm(msg, -40);
            return;
        }

        if (child.FGetComp<ItmFacebookFriendRank>().is_cooldown == true)
        {
            string msg = string.Format( App.db.GetLocale(LOCALE_DB.UI_LOCALE.HEART_COOL_WARNNING), user_info.Get_nickname());
            App.mdm.Confirm(msg, -40);
            return;
        }

        var msg2 = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_SEND_HEART), user_info.Get_nickname());
        App.mdm.SelectDlg(msg2, () =>
        {
            App.lp.ReqFacebookHeart(user_info._useruid);
            App.mdm.Pop();
        }, null, -40);
    }

    public void SetMoreBtn( int page ,GoFacebookFriendRank parent)
    {
        Destroy(this.GetGobj("grp_frank_info"));
        // is_page_item makes OnLoad skip child creation, since the info group the child would fill
        // is gone.
        this.is_page_item = true;
        this.page = page;
        this.parent = parent;

        btn_rank_see.AddEvent(this, "grp_frank_bottom_btn/btn_frank_more", "OnBtnFrankMore");
    }

    void OnBtnFrankMore()
    {
        // Hands the stored page number to the owning list.
        parent.UpdateScrollListPage(page);
    }
}
