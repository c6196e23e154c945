/*
 * Fills a scroll list with damage reward items and opens a card detail dialog when an item is
 * confirmed. Awake loads the item prefab and registers the confirm handler, then Start reads the
 * damage reward table. Start adds only rows whose type matches the current raid state.
 */
using UnityEngine;
using System.Collections.Generic;

// 레이드 보유카드에 딸린 데미지보상 스크롤릿스트
public class GoPnlDmgReward : MonoBehaviour {
    private NScrollList scroll_lst;

    private void Awake() {
        InitScrollList();
    }

    private void Start() {
        UpdateScrollList();
    }

    private void InitScrollList() {
        scroll_lst = this.FGetComp<NScrollList>("pnl_scroll_list");
        scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_boss_result_damage"), 1, false);

        // The handler is bound by its name as a string, so SingleConfirm must keep that name.
        scroll_lst.AddConfirmEvt(this.gameObject, "SingleConfirm");
    }

    private void UpdateScrollList() {
        List<Pair<int, List<object>>> list = App.fn.GetRaidDamageRewardTable();

        for (int i = 0; i < list.Count; i++) {
            List<object> lst_org = list[i].v;

			// Raid states 0 and 1 select type 1 rows, and any other state selects type 2. For
			// example, state 2 gives type 2, so only rows with type 2 are listed.
			int type = 1;
			//0 : 일반레이드
			//1 : 글로벌레이드 진행중
			//그 외 : 글로벌레이드 토벌후, 실패후
			int raidState = (int)App.my.GetBossRaidState();
				
			if ((raidState == 0)
				|| (raidState == 1)) {
					type = 1;  //토벌이나 실패표시 카드
			} else {
					type = 2;  //시즌(승리기여, 도전)표시 카드
			}
            if (lst_org.Get<int>(DATA_DB.RAID_RANK_REWARD.type) == type) {
                scroll_lst.Add().FGetComp<ItmRaidDmgReward>().UpdateData(lst_org);
            }

        }
    }

    // SingleConfirm
    private void SingleConfirm(NScrollItem itm) {
        ItmRaidDmgReward card = itm.FGetComp<ItmRaidDmgReward>();

        // Items that carry no card ignore the tap.
        if (card.card == null)
            return;

        BattleCard bc = new BattleCard(card.card);
        // Passives are applied to the copy before the detail dialog shows it, and options are
        // excluded.
        bc.ApplyPassive();
        App.mdm.Push("dlg_card_detail", new Dictionary<string, object>() {
            {"battle_card", bc},
            {"included_option", false}
        });
    }
}
