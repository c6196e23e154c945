/*
 * Shows the global ranking in pages of 30. SetTab(true) requests ranks from 1 and resets the page
 * start. UpdateRankList rebuilds rank_list from raw rows, takes the first row's rank as the page
 * start and calls OnSetting. OnSetting fills the scroll list with an optional previous-page
 * button, one item per rank and an optional next-page button. SetTab(false) clears the list
 * through OnDisable.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoKakaoAllRank : MonoBehaviour
{
    private NScrollList scroll_list;

    int my_rank = 0;
    int start_index = 1;
    bool exsit_next;
    List<KakaoFriend> rank_list = new List<KakaoFriend>();

    void Awake()
    {
        scroll_list = this.FGetComp<NScrollList>("grp_grid");
        scroll_list.Init(App.prefab.LoadPrefab("ScrollList/itm_kakao_all_rank"), 1, false);

        start_index = 1;
    }

    public void SetTab(bool is_set)
    {
        if (is_set)
        {
            App.lp.ReqDarknessRanker(1, 30);
            start_index = 1;
        }
        else 
        {
            OnDisable();
        }
    }

    void OnSetting()
    {
        App.fn.UpdateKakaoMyInfo(this.GetGobj("my_rank_info"), Def.KAKAO_STATE.TOTAL_RANKING);

        List<KakaoFriend> list = this.rank_list;

        // First Item
        if (start_index > 30)
        {
            // Previous-page button: a page starting at rank 31 passes 1, the start of the page
            // before it.
            int more_btn_idx = start_index - 30;
            scroll_list.Add().FGetComp<ItmKakaoAllRank>().ShowMoreButton(more_btn_idx);
        }

        // + Btn idx
        int plus_idx = start_index + 30;

        foreach (var data in list)
        {
            if(data.uid == App.my.kakao_info.mykko.uid)
            {
                // For the player's own row, keeps the higher of the locally stored progress and
                // the server value, so the row never shows less than the local value.
                data.process = App.my.kakao_info.mykko.process > data.process ? App.my.kakao_info.mykko.process : data.process;
            }

            scroll_list.Add().FGetComp<ItmKakaoAllRank>().SetItem(data);
        }

        //Final Item
        if (exsit_next)
        {
            // Next-page button: for a page starting at rank 31 it passes 61.
            scroll_list.Add().FGetComp<ItmKakaoAllRank>().ShowMoreButton(plus_idx);
        }

        scroll_list.MoveFront();
    }

    void OnDisable()
    {
        if (scroll_list != null)
        {
            scroll_list.Clear();
        }
    }

    public void UpdateRankList(List<object> list, bool exist)
    {
        scroll_list.Clear();
        this.rank_list.Clear();

        if (list != null && list.Count > 0)
        {
            foreach (object _item in list)
            {
                List<object> data = _item as List<object>;

                KakaoFriend _temp_scroll_item = new KakaoFriend();

                // Each row is a list whose positions 0 to 5 hold rank, uid, progress, nickname,
                // devil_id and party_rank.
                _temp_scroll_item.rank = Extensions.Get<int>(data, 0);
                _temp_scroll_item.uid = Extensions.Get<int>(data, 1);
                _temp_scroll_item.process = Extensions.Get<int>(data, 2);
                _temp_scroll_item.nickname = Extensions.Get<string>(data, 3);

                _temp_scroll_item.devil_id = Extensions.Get<int>(data, 4);
                _temp_scroll_item.party_rank = Extensions.Get<string>(data, 5);
                DebugEmptyLogger.Log(string.Format("{0} : {1}", _temp_scroll_item.nickname, _temp_scroll_item.rank));
                rank_list.Add(_temp_scroll_item);
            }

            // The page start comes from the first returned rank, so it matches whatever page the
            // server sent; a null or empty list keeps the previous start.
            this.start_index = rank_list.Count > 0 ? this.rank_list[0].rank : 1;
        }

        this.exsit_next = exist;
        this.OnSetting();

        DebugEmptyLogger.Log(my_rank);
    }

}
