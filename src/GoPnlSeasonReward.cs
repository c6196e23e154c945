/*
 * Fills a scroll list with one item per row of the season reward table, with no filtering. Awake
 * loads the item prefab and registers the confirm handler by name, then Start adds the rows.
 * Confirming an item that carries a card opens the card detail dialog for a passive-applied copy
 * of that card.
 */
using UnityEngine;
using System.Collections.Generic;

// 레이드 보유카드에 딸린 시즌보상 스크롤릿스트
public class GoPnlSeasonReward : MonoBehaviour {
    private NScrollList scroll_lst;

    private void Awake() {
        InitScrollList();
    }

    private void Start() {
        UpdateScrollList();
    }

    private void InitScrollList() {
        scroll_lst = this.FGetComp<NScrollList>("pnl_scroll_list");
        scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_boss_result_season"), 1, false);

        scroll_lst.AddConfirmEvt(this.gameObject, "SingleConfirm");
    }

    private void UpdateScrollList() {
        List<Pair<int, List<object>>> list = App.fn.GetRaidSeasonRewardTable();

        // Row order in the table becomes display order.
        for (int i = 0; i < list.Count; i++) {
            ItmRaidSeasonReward itm = scroll_lst.Add().FGetComp<ItmRaidSeasonReward>();
            List<object> lst_org = list[i].v;

            itm.UpdateData(lst_org);

        }
    }

    // SingleConfirm
    private void SingleConfirm(NScrollItem itm) {
        ItmRaidSeasonReward card = itm.FGetComp<ItmRaidSeasonReward>();

        // Items without a card do nothing when confirmed.
        if (card.card == null)
            return;

        BattleCard bc = new BattleCard(card.card);
        bc.ApplyPassive();
        App.mdm.Push("dlg_card_detail", new Dictionary<string, object>() {
            {"battle_card", bc},
            {"included_option", false}
        });
    }
}
