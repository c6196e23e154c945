/*
 * Fills the content of one friend-ranking row that ItmFacebookRankCover instantiates, and runs
 * that row's heart-gift cooldown. UpdateItem must run first: it stores the cover, borrows the
 * cover's timer label and heart sprite, and checks the cooldown once. Update then rechecks it
 * about once a second until it ends or until the row turns out to be the player's own. The cover
 * reads is_cooldown from here when the heart is tapped.
 */
using UnityEngine;

public class ItmFacebookFriendRank : MonoBehaviour
{
    ItmFacebookRankCover parent;

    float cool_timer = 0;
    uint start_time = 0;
    uint rest_unix_time = 0;
    uint cool_down_max = 0;
    [System.NonSerialized]
    public bool is_cooldown = true;

    private UILabel lbl_timer;

    void Update()
    {
        // parent is set only by UpdateItem, so this reads the cover's is_me.
        if (is_cooldown == false || parent.is_me)
            return;

        cool_timer += Time.deltaTime;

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
        uint tiem = diff_sec.TotalSeconds > 0 ? (uint)diff_sec.TotalSeconds : 0;

        // Same rule as the overall ranking: cooling ends when the elapsed seconds exceed
        // heart_cool_time, and the remainder is shown as hours and minutes. For example, a 7200
        // maximum with 60 elapsed shows "01:59".
        if (cool_down_max < tiem)
        {
            is_cooldown = false;
            lbl_timer.SetActiveR(false);

            if (parent.is_me == false)
                SetHeartCondition();
        }
        else
        {
            rest_unix_time = cool_down_max - tiem;
            var check_second = new System.TimeSpan(0, 0, (int)rest_unix_time);

            lbl_timer.SetText(string.Format("{0:00}:{1:00}", check_second.Hours, check_second.Minutes));

            is_cooldown = true;
        }
    }

    public void SetHeartCondition()
    {
        if(is_cooldown == true)
        {
            parent.dspr_condition.spriteName = "icon_heart_sticker_black";
        }
        else
        {
            parent.dspr_condition.spriteName = "icon_heart_sticker";
        }
    }

    public void UpdateItem(UserInfo user_info, ItmFacebookRankCover parent)
    {
        this.parent = parent;

        App.fn.SetRankNum(gameObject, parent.rank);

        var lbl_name = this.FGetComp<UILabel>("lbl_name");
        lbl_name.SetText(user_info.Get_nickname());

        var dspr_thumbnail = this.FGetComp<UISprite>("dspr_user_thumbnail");
        AppTools.ChangeCardSpriteAtlas(dspr_thumbnail, user_info.Get_party_leader(), Def.SPRITE_SUBSET._thumbnail_image, true);

        var lbl_score = this.FGetComp<UILabel>("lbl_score");
        // Unlike the overall ranking, there is no space before the unit: a record of 1200 shows
        // "1200M".
        lbl_score.SetText(user_info.Get_dungeon_record().ToString() + "M");


        lbl_timer = parent.lbl_timer;
        cool_down_max = App.my.facebook_info.heart_cool_time;
        start_time = user_info._heart_receive_time;

        InvalidateCooltime();

        // The timer label belongs to the cover, so this shows it on the cover while the cooldown
        // runs.
        if (is_cooldown)
            lbl_timer.SetActiveR( true);

        var dspr_rank = this.FGetComp<UISprite>("dspr_rank");
        dspr_rank.spriteName = App.fn.GetPowerSpriteName(user_info.Get_party_rank());

        if (parent.is_me == false)
            SetHeartCondition();
        
    }
}
