/*
 * Fills a scroll list with try reward items and opens a card detail dialog when an item is
 * confirmed. Awake loads the item prefab and registers SingleConfirm by name, then Start reads the
 * try reward table. Start keeps only rows whose type column matches the type chosen from the
 * current raid state.
 */
using UnityEngine;
using System.Collections.Generic;

// 레이드 보유카드에 딸린 도전보상 스크롤릿스트
public class GoPnlTryReward : MonoBehaviour {
    private NScrollList scroll_lst;

    private void Awake() {
        InitScrollList();
    }

    private void Start() {
        UpdateScrollList();
    }

    private void InitScrollList() {
        scroll_lst = this.FGetComp<NScrollList>("pnl_scroll_list");
        scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_boss_result_try"), 1, false);

        scroll_lst.AddConfirmEvt(this.gameObject, "SingleConfirm");
    }

    private void UpdateScrollList() {
        List<Pair<int, List<object>>> list = App.fn.GetRaidTryRewardTable();

        for (int i = 0; i < list.Count; i++) {

			// The state is read again for every row. Raid states 0 and 1 choose type 1, and any
			// other state chooses type 2.
			int type = 1;
			//0 : 일반레이드
			//1 : 글로벌레이드 진행중
			//그 외 : 글로벌레이드 토벌후, 실패후
			int raidState = (int)App.my.GetBossRaidState();
				
			if ((raidState == 0)
				|| (raidState == 1)) {
					type = 1; //토벌이나 실패표시 카드
			} else {
					type = 2; //시즌(승리기여, 도전)표시 카드
			}			
            List<object> lst_org = list[i].v;

            // Rows of the other type are skipped, so the list can end up empty.
            if (lst_org.Get<int>(DATA_DB.RAID_DAMAGE_REWARD.type) == type) {
                scroll_lst.Add().FGetComp<ItmRaidTryReward>().UpdateData(lst_org);
            }
        }
    }

    // SingleConfirm
    private void SingleConfirm(NScrollItem itm) {
        ItmRaidTryReward card = itm.FGetComp<ItmRaidTryReward>();

        // Items without a card ignore the tap.
        if (card.card == null)
            return;

        BattleCard bc = new BattleCard(card.card);
        // Passives are applied to the copy so the detail dialog shows their effect, and options
        // are excluded.
        bc.ApplyPassive();
        App.mdm.Push("dlg_card_detail", new Dictionary<string, object>() {
            {"battle_card", bc},
            {"included_option", false}
        });
    }
}
