/*
 * Builds and pages the friend ranking. UpdateFriendRank_from_SDK stores the SDK friend list.
 * UpdateFriendRank matches server rows to those friends, adds the player's own entry, sorts by
 * progress and numbers the ranks. UpdateScrollListPage then shows one page of 100 entries with
 * previous and next buttons. Other methods patch single entries in place, toggle the gift setting
 * through a confirmation dialog, send a Kakao message and request a friend link with the selected
 * user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GoKakaoFriendRank : MonoBehaviour
{
    private EUIImageButton btn_mate_ask;

    private NScrollList scroll_list;

    private List<KakaoFriend> friend_Rank_list = new List<KakaoFriend>();
    private List<KakaoFriend> katok_friend_list = new List<KakaoFriend>();

    [NonSerialized]
    public KakaoFriend send_user = new KakaoFriend();

    private const int KAKAO_FRANK_SHOWING_CNT = 100;

    void Awake()
    {
        UIButtonMessage msg = this.FGetComp<UIButtonMessage>("grp_on_off");
        msg.AddEvent(this.gameObject, "SelectDlgToggleMyAllowGift");

        this.btn_mate_ask.AddEvent(this, "btn_mate_ask", "OnBtnMateAsk");

        scroll_list = this.FGetComp<NScrollList>("grp_grid");
        scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_kakao_friend_rank_cover"), 1, true);
    }

    public void SetTab(bool is_set)
    {

        if (is_set){
            // Always opens at the first page; friend_Rank_list must already be filled by
            // UpdateFriendRank, otherwise the page call returns without drawing.
            UpdateScrollListPage(0);
        }else{
            scroll_list.Clear();
        }
    }

    public void UpdateFriendRank_from_SDK(List<KakaoFriend> f_list)
    {
        katok_friend_list.Clear();
        // The list passed in is kept by reference, so later changes by the caller show up here.
        katok_friend_list = f_list;
    }

    public void UpdateFriendRank(List<object> list)
    {
        // Rows are matched to friends by member number at index 5; a row with no match is
        // skipped.
        friend_Rank_list.Clear();

        if (list != null)
        {
            foreach (object _item in list)
            {
                List<object> data = _item as List<object>;
                KakaoFriend _temp_scroll_item = katok_friend_list.Find(fri => fri.MemberNo == Extensions.Get<int>(data, 5));
                if (_temp_scroll_item == null)
                    continue;

                // These fields are written onto the SDK friend objects themselves, so
                // katok_friend_list sees the server values too.
                _temp_scroll_item.uid = Extensions.Get<int>(data, 0);
                _temp_scroll_item.nickname = Extensions.Get<string>(data, 1);
                _temp_scroll_item.process = Extensions.Get<int>(data, 2);

               
                _temp_scroll_item.heartcooltime = (uint)Extensions.Get<int>(data, 3);
                _temp_scroll_item.is_giftable = Extensions.Get<int>(data, 4) > 0 ? true : false;
                _temp_scroll_item.party_rank = Extensions.Get<string>(data, 6);

                friend_Rank_list.Add(_temp_scroll_item);
            }
        }

        {
            // The player's own entry is added even when list is null, so the ranking holds at
            // least that entry.
            App.my.kakao_info.mykko.nickname = App.my.user_info.Get_nickname();
            App.my.kakao_info.mykko.uid = Convert.ToInt32(App.my.Get_useruid());
            App.my.kakao_info.mykko.party_rank = App.my.user_info.Get_party_rank();
            this.friend_Rank_list.Add(App.my.kakao_info.mykko);
            // Sorts by progress, highest first, then numbers positions from 1: progress values 80,
            // 50 and 30 give ranks 1, 2 and 3.
            this.friend_Rank_list.Sort((x, y) => y.process - x.process);

            int fri_rank = 1;
            this.friend_Rank_list.ForEach(x => x.fri_rank = fri_rank++);
        }
    }

    public void UpdateHeartCooltime(int uid, uint time)
    {
        // Looks up by uid in the ranked data; if that friend's item is on the current page it is
        // found by object identity and redrawn, otherwise only the stored cooldown changes.
        var f_info = this.friend_Rank_list.Find(itm => itm.uid == uid);
        if (f_info != null)
        {
            f_info.heartcooltime = time;
            var items = scroll_list.GetItems<ItmKakaoFriendRankCover>();
            var myitm = items.Find(c => c.kkfriend == f_info);
            if (myitm != null)
            {
                myitm.UpdateChild();
            }
        }
    }

    public void SendKakaoMsg()
    {

        // The format gets the player's Kakao nickname first and the recipient's second; send_user
        // must already hold the recipient.
        var kakao_msg = string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_HEART_SEND_MSG),
                App.my.kakao_info.mykko.kknick,
                send_user.kknick);

        App.pc.SendMessage(send_user.kkuid, kakao_msg);
        
    }

    public void SelectDlgToggleMyAllowGift()
    {
        string locale_text = App.my.kakao_info.mykko.is_giftable
            ? App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_ALLOW_GIFT_OFF)
            : App.db.GetLocale(LOCALE_DB.UI_LOCALE.KAKAO_ALLOW_GIFT_ON);
        App.mdm.SelectDlg(locale_text,
            () =>
            {
                App.mdm.Pop();
                // Sends the inverse of the current flag, 0 to turn gifting off or 1 to turn it on;
                // the local flag and sprite are left untouched here.
                int i = App.my.kakao_info.mykko.is_giftable ? 0 : 1;
                App.lp.ReqSetHeartFlag(i);
            }, offset_y: -40f);
    }

    public void UpdateMyInfo_item()
    {
        
        // Searches only the items now in the scroll list, so if the player's row is on another
        // page nothing is updated.
        var myitm = scroll_list.GetAllItems().Find(itm => itm.FGetComp<ItmKakaoFriendRankCover>().is_me == true);
        if (null != myitm)
        {
            var itm = myitm.FGetComp<ItmKakaoFriendRankCover>();
            itm.kkfriend.is_giftable = App.my.kakao_info.mykko.is_giftable;
            itm.Updateinfo();
        }
    }

    public void SetMyAllowGift(bool is_allowed)
    {
        UISprite mySpr = this.FGetComp<UISprite>("grp_on_off/dspr_on_off");
        mySpr.spriteName = is_allowed ? "btn_kakao_onoff_on" : "btn_kakao_onoff_off";
    }

    public void UpdateScrollListPage(int page)
    {
        // With 250 entries, page 1 starts at 100 and shows entries 100 to 199 with buttons to
        // pages 0 and 2; page 2 shows the last 50 and no next button.
        int start_idx = page * KAKAO_FRANK_SHOWING_CNT;
        // An out-of-range page, including page 0 of an empty ranking, leaves the current scroll
        // list as it is.
        if(start_idx < 0 || start_idx >= friend_Rank_list.Count)
        {
            DebugEmptyLogger.Log("out of idx");
            return;
        }

        List<KakaoFriend> show_list = friend_Rank_list.Skip(start_idx).Take(KAKAO_FRANK_SHOWING_CNT).ToList();
        int plus_idx = start_idx + show_list.Count;

        scroll_list.Clear();
        if(start_idx != 0)
        {
            scroll_list.Add().FGetComp<ItmKakaoFriendRankCover>().SetMoreBtn(page - 1, this);
        }

        foreach (var show_item in show_list)
        {
            scroll_list.Add().FGetComp<ItmKakaoFriendRankCover>().SetItem(show_item,this);
        }

        if(plus_idx < friend_Rank_list.Count)
        {
            scroll_list.Add().FGetComp<ItmKakaoFriendRankCover>().SetMoreBtn(page + 1, this);
        }
        
        scroll_list.MoveFront();
        scroll_list.PreOnLoad(0, 10);

        App.fn.UpdateKakaoMyInfo(this.GetGobj("my_rank_info"), Def.KAKAO_STATE.FRIEND_RANKING);
    }

    void OnBtnMateAsk()
    {
        var item = this.scroll_list.GetLatestSelectedItem<ItmKakaoFriendRankCover>();
        if (item == null)
            return;

        var add_user_uid = item.kkfriend.uid.ToString();
        // Blocks a request to oneself by comparing the selected uid as text with the player's uid.
        if (add_user_uid == App.my.Get_useruid())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.DONT_SELF_FRIEND_REQUEST), offset_y: -40f);
            return;
        }

        if (App.my.com_info.friends.Count == App.my.user_info.GetMaxFriendCnt())
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.MY_FRIEND_MAX), offset_y: -40f);
            return;            
        }

        App.lp.ReqWriteFriendMail(add_user_uid, false);
    }
}
