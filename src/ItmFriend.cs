/*
 * Fills one row of the friend list and highlights it when focused. Awake caches the row's labels
 * and sprites, so UpdateItm must run after it. UpdateItm copies the friend's id, nickname, level
 * and party leader into public fields and fills the labels. InvalidateSendHeart turns on the
 * sent-heart mark without a full refresh.
 */
using UnityEngine;

public class ItmFriend : NScrollItem 
{
    public string m_useruid;
    public string m_nickname;
    public int m_level;
    public int m_party_leader;
    public bool is_friend;

    UISprite dspr_card_thumbnail;
    UILabel lbl_friend_now;
    UILabel lbl_friend_total;
    UILabel lbl_last_login_day;
    UILabel lbl_level;
    public UILabel lbl_user_name;
    UISprite spr_selected;
    UISprite dspr_party_rank;

	void Awake()
    {
        InitComponent();
	}

    void InitComponent()
    {
        dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
        lbl_friend_now = this.FGetComp<UILabel>("lbl_friend_now");
        lbl_friend_total = this.FGetComp<UILabel>("lbl_friend_total");
        lbl_last_login_day = this.FGetComp<UILabel>("lbl_last_login_day");
        lbl_level = this.FGetComp<UILabel>("lbl_level");
        lbl_user_name = this.FGetComp<UILabel>("lbl_name");

        spr_selected = this.FGetComp<UISprite>("spr_selected");
        // The highlight starts hidden; OnFocused toggles it.
        spr_selected.enabled = false;

        dspr_party_rank = this.FGetComp<UISprite>("dspr_rank");
    }

    /// <summary>
    /// heart_send and heart_receive show their hearts only when equal to 1. Otherwise they are hidden,
    /// so a reused row does not keep hearts shown earlier.
    /// </summary>
    public void UpdateItm(string _useruid, string nick, int pl, string pr, int lvl, int len_friend, int len_trade, uint unixTimeStamp,int heart_send, int heart_receive, int wish_1, int wish_2)
    {
        m_useruid = _useruid;
        m_nickname = nick;
        m_level = lvl;
        m_party_leader = pl;

        AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, pl, Def.SPRITE_SUBSET._thumbnail_image, true);
        lbl_level.SetText("Lv." + lvl);
        lbl_user_name.SetText(nick);
        // The friend cap comes from this friend's level and reads as now over total: 12 friends
        // under a cap of 30 show "12" and "/30".
        int total = App.fn.GetMaxFriendCnt(m_level);
        lbl_friend_total.SetText("/" + total);
        lbl_friend_now.SetText(len_friend);
        
        // Whole days since the friend's last login, turned into localized days-ago text.
        int tmp_days = App.clock.GetBetweenDays(unixTimeStamp, false);
        string syncmsg = App.fn.GetDaysAgoMsg(tmp_days);
        
        lbl_last_login_day.SetText(syncmsg);

        this.GetGobj("spr_heart_user").SetActiveR(heart_send == 1);
        this.GetGobj("spr_heart_me").SetActiveR(heart_receive == 1);

        dspr_party_rank.spriteName = App.fn.GetPowerSpriteName(pr);
    }

    public void InvalidateSendHeart()
    {
        // Shows the heart the player sent right away, for example after a send, without redrawing
        // the row.
        var heart = this.GetGobj("spr_heart_user");
        heart.SetActiveR( true);
    }

    public override void OnFocused(bool is_focused)
    {
        base.OnFocused(is_focused);
        spr_selected.enabled = is_focused;
    }
}
