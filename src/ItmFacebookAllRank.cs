/*
 * Shows one row of the overall ranking: either a player entry with a heart-gift button and
 * cooldown timer, or a button that loads the next page of rankers. SetItem turns the row into a
 * player entry and removes the page button group; ShowMoreButton does the reverse and removes the
 * rank info group. For other players, UpdateData loads the heart cooldown and checks it once.
 * Update then rechecks it about once a second until it ends, switching the heart sprite from black
 * to normal. OnBtnGift gates the gift request behind the daily send limit and the cooldown.
 */
using UnityEngine;

public class ItmFacebookAllRank : NScrollItem
{
    public UserInfo user_info = new UserInfo();
    GameObject grp_rank_info;
    GameObject grp_user_rank_bottom_btn;

    private EUIImageButton btn_rank_see;
    private UISprite dspr_condition;
    private int next_index;

    public bool is_me;

    /// <summary>
    /// Seconds since the last cooldown recheck. cool_down_max is a length in seconds and start_time
    /// a unix time, both set in UpdateData.
    /// </summary>
    private float cool_timer = 0f;
    private uint start_time = 0;
    private uint rest_unix_time = 0;
    private uint cool_down_max = 0;

    private UILabel lbl_timer;
    public bool is_cooldown = true;

    void Update()
    {
        if (is_cooldown == false || is_me)
            return;

        cool_timer += Time.deltaTime;


        // At most one recheck runs per frame. Subtracting 1 keeps the leftover fraction, so checks
        // stay about one second apart over time.
        if (1f < cool_timer)
        {
            InvalidateCooltime();
            cool_timer -= 1f;
        }
    }

    void InvalidateCooltime()
    {
        System.DateTime parsed_left_time = App.clock.GetDateTimeFromUnixTime(start_time);

        System.DateTime curtime = App.clock.GetSyncUtcTime();
        System.TimeSpan diff_sec = curtime - parsed_left_time;
        // If the synced clock is behind start_time, the negative span counts as no time passed.
        uint tiem = diff_sec.TotalSeconds > 0 ? (uint)diff_sec.TotalSeconds : 0;

        // Cooling ends only once the elapsed seconds exceed the maximum; at exactly the maximum
        // the timer still shows 00:00.
        if (cool_down_max < tiem)
        {
            is_cooldown = false;
            lbl_timer.SetActiveR(false);

            if (is_me == false)
                SetHeartCondition();
        }
        else
        {
            rest_unix_time = cool_down_max - tiem;
            var check_second = new System.TimeSpan(0, 0, (int)rest_unix_time);

            // The label shows the hours and minutes that remain and drops the seconds: a 3600
            // maximum with 600 elapsed leaves 3000 seconds, shown as "00:50".
            lbl_timer.SetText(string.Format("{0:00}:{1:00}", check_second.Hours, check_second.Minutes));

            is_cooldown = true;
        }
    }

    public void SetHeartCondition()
    {
        if (is_cooldown == true)
        {
            dspr_condition.spriteName = "icon_heart_sticker_black";
        }
        else
        {
            dspr_condition.spriteName = "icon_heart_sticker";
        }
    }

    void Awake()
    {
        grp_rank_info = this.GetGobj("grp_rank_info");
        grp_user_rank_bottom_btn = this.GetGobj("grp_user_rank_bottom_btn");

        btn_rank_see.AddEvent(this, "grp_user_rank_bottom_btn/btn_rank_see", "OnBtnShowMore");

        // The highlight starts hidden; OnFocused toggles it.
        grp_rank_info.GetGobj("spr_selected").SetActive(false);
    }

    public override void OnFocused(bool is_focused)
    {
        base.OnFocused(is_focused);

        // On page-button rows grp_rank_info has been destroyed, and Unity's null check then skips
        // the highlight.
        if (grp_rank_info != null)
            grp_rank_info.GetGobj("spr_selected").SetActive(is_focused);
    }

    public void SetItem(UserInfo user_info)
    {
        this.user_info = user_info;

        // Compares user ids; the player's own row gets no heart button and no timer.
        is_me = user_info._useruid.Equals(App.my.user_info._useruid);

        // A player entry never uses the page button group.
        Destroy(grp_user_rank_bottom_btn);

        var dspr_user_thumbnail = grp_rank_info.FGetComp<UISprite>("dspr_user_thumbnail");
        AppTools.ChangeCardSpriteAtlas(dspr_user_thumbnail, user_info.Get_party_leader(), Def.SPRITE_SUBSET._thumbnail_image, true);

        App.fn.SetRankNum(grp_rank_info, user_info.Get_record_rank());
        //player_name
        var lbl_name_level = grp_rank_info.FGetComp<UILabel>("lbl_name");

        lbl_name_level.SetText(user_info.Get_nickname());

        var lbl_score = grp_rank_info.FGetComp<UILabel>("lbl_score");
        lbl_score.SetText("{0} M", user_info.Get_dungeon_record());

        var dspr_power_rank = grp_rank_info.FGetComp<UISprite>("dspr_rank");
        dspr_power_rank.spriteName = App.fn.GetPowerSpriteName(user_info.Get_party_rank());

        var dspr_condition_btn = grp_rank_info.FGetComp<UIButtonMessage>("dspr_condition");
        dspr_condition_btn.AddEvent(gameObject, "OnBtnGift");

        dspr_condition = grp_rank_info.FGetComp<UISprite>("dspr_condition");
        lbl_timer = grp_rank_info.FGetComp<UILabel>("lbl_time");

        UpdateData();
    }

    void OnBtnGift()
    {
        if(is_me)
            return;

        // The daily send limit is checked before the cooldown. A player at the limit sees the
        // limit message even for someone who is still cooling down.
        if (App.my.facebook_info.EableSendHeart() == false)
        {
            string msg = string.Format( App.db.GetLocale(LOCALE_DB.UI_LOCALE.HEART_LIMMIT_OVER), App.my.facebook_info.heart_max , App.my.facebook_info.heart_max );
            App.mdm.Confirm(msg, -40);
            return;
        }

        if(is_cooldown == true)
        {
            string msg = string.Format( App.db.GetLocale(LOCALE_DB.UI_LOCALE.HEART_COOL_WARNNING), user_info.Get_nickname());
            App.mdm.Confirm(msg, -40);
            return;
        }

        var msg2 = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_SEND_HEART), user_info.Get_nickname());
        // Only the confirm action sends the request and closes the dialog; the cancel action is
        // null.
        App.mdm.SelectDlg(msg2, () =>
        {
            App.lp.ReqFacebookHeart(user_info._useruid);
            App.mdm.Pop();
        }, null, -40);
    }

    public void UpdateData()
    {
        if(is_me)
        {
            dspr_condition.SetActiveR(false);
            lbl_timer.SetActiveR(false);
        }
        else
        {
            cool_down_max = App.my.facebook_info.heart_cool_time;
            start_time = user_info._heart_receive_time;
            
            
            // Checked once here so that the timer text and is_cooldown are correct before the
            // first Update tick.
            InvalidateCooltime();

            if (is_cooldown)
                lbl_timer.SetActiveR(true);

            if (is_me == false)
                SetHeartCondition();
        }
    }

    public void ShowMoreButton(int index)
    {
        next_index = index;
        // A page button has no heart timer to tick.
        is_cooldown = false;
        // Removing the player info group leaves only the page button on this row.
        Destroy(grp_rank_info);
    }

    public void OnBtnShowMore()
    {
        // Requests a page of 30 rankers starting at next_index; for example, 31 requests ranks 31
        // through 60.
        App.lp.ReqDarknessRanker(next_index, next_index + 30 - 1);
    }
}
