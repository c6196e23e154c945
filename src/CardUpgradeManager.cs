using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CardUpgradeManager : MonoBehaviour {
	private Def.DEVIL_WORK_STATE state;
	private bool is_single_layout;

	public struct UPGRADE_INFO {
		public int table_id;			// 카드 강화 테이블 id
		public int meterial_id;			// 재료 카드 id
		public int meterial_cnt;		// 재료 카드 갯수
		public int cost;				// 강화 비용
		public int upgrade_point;		// 강화 포인트
		public string upgrade_text;		// 강화에 대한 설명 텍스트

		public void InitInfo(int id, int m_id, int m_cnt, int _cost, int _upgrade_point, string _upgrade_text) {
			table_id = id;
			meterial_id = m_id;
			meterial_cnt = m_cnt;
			cost = _cost;
			upgrade_point = _upgrade_point;
			upgrade_text = _upgrade_text;
		}
	}

	// 강화에 사용할 데이터 구조체
	private UPGRADE_INFO upgrade_info;
	private List<Card> own_meterial_list;

	// 강화할 기준 카드
    public Card base_card;

	void Awake() {
		own_meterial_list = new List<Card>();
		state = Def.DEVIL_WORK_STATE.NONE;
		is_single_layout = true;
	}

	public void InitData() {
		state = Def.DEVIL_WORK_STATE.NONE;
		base_card = null;

		// 강화 정보 초기화
        upgrade_info.InitInfo(0, 0, 0, 0, 0, string.Empty);

        if (own_meterial_list != null)
            own_meterial_list.Clear();
	}

	public void InitUpgradeData() {
		base_card = null;

		// 강화 정보 초기화
        upgrade_info.InitInfo(0, 0, 0, 0, 0, string.Empty);

        if (own_meterial_list != null)
            own_meterial_list.Clear();
	}

	public void SetDevilWorkState(Def.DEVIL_WORK_STATE _state) {
		state = _state;
	}

	public void SetListLayout(bool is_single) {
		is_single_layout = is_single;
	}

	public void SetSelectedSlotCard(Card card) {
		base_card = card;
		SetUpgradeInfo();
	}

	public Card GetCard() {
		return base_card;
	}

	public Def.DEVIL_WORK_STATE GetDevilWorkState() {
		return state;
	}

	public bool GetListLayout() {
		return is_single_layout;
	}

	public UPGRADE_INFO GetUpgradeInfo() {
		return upgrade_info;
	}

	public void RemoveBaseCard() {
		App.my.cardlist.Remove(base_card);
	}

	// 정렬된 카드 리스트 반환
	public List<Card> GetShowedCardList() {
		List<Card> card_list = new List<Card>(App.my.cardlist);

        // 장착 혹은 안밝힌 카드는 재료 카드로 사용할 수 없다.
        List<int> except_uids = App.fn.GetExceptUid(true, true, true, true, false);
        if(except_uids != null)
        	card_list = card_list.FindAll(c => !except_uids.Contains(c.carduid));

		return card_list;
	}

	// 강화 가능한지 체크
	public bool CheckEnableUpgade() {
		if (base_card == null) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SLOT_IS_EMPTY_FOR_UPGRADE), -40);
			return false;
		}

		if (upgrade_info.table_id == 0)
			return false;

		if (CheckOwnMeterialCnt() < upgrade_info.meterial_cnt) {
			// 재료가 부족해서 강화를 할 수 없습니다.
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.A_LACK_OF_MATERIAL), -40);
			return false;
		}
		if (App.my.wallet_info.Get_upgradepoint() < upgrade_info.upgrade_point) {
			// 강화포인트가 부족합니다.
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_UPGRADE_POINT), -40);
			return false;
		}
		if (App.my.wallet_info.Get_coin() < upgrade_info.cost) {
			// 실버가 부족합니다.
			App.mdm.Confirm( App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40);
			return false;
		}

		return true;
	}

	// 강화 요청 메세지 전송
	public void SendReqUpgradeMsg() {
		int base_uid = base_card.carduid;
		List<int> meterial_param = new List<int>();
		meterial_param.Add(upgrade_info.meterial_id);
		meterial_param.Add(upgrade_info.meterial_cnt);
		App.lp.ReqDevilUpgrade(base_uid, meterial_param, upgrade_info.cost, upgrade_info.upgrade_point);
	}

	// 강화 인덱스 계산
	private int CalUpgradeTableIndex(Card card) {
		if (card.rank == 6 && card.rarity == Def.RARITY.rare)
			return 0;
		else
			return ((card.rank - 1) * 9) + ((int)card.rarity * 3) + (int)card.kind + 1;
	}

	public int CheckOwnMeterialCnt() {
        if(own_meterial_list == null)
            return 0;

		return own_meterial_list.Count;
	}

	// 희귀도에 따른 강화 설명 텍스트 반환
	public string GetUpgradeMsg(Def.RARITY r) {
		switch (r) {
			case Def.RARITY.common:
				break;
			case Def.RARITY.uncommon:
				break;
			case Def.RARITY.rare:
				break;
		}

		return string.Empty;
	}

	// 강화 재료 설정
	public void SetUpgradeInfo() {
		if (base_card == null)
			return;

		// 강화 정보 초기화
		upgrade_info.InitInfo(0, 0, 0, 0, 0, string.Empty);
		if (own_meterial_list != null)
			own_meterial_list.Clear();

		// 6성 강화가 막혀 있으면 5성 레어는 강화 불가
		if (App.sv.control_flag.sixstarupgrade == 0 && base_card.rank == 5 && base_card.rarity == Def.RARITY.rare)
			upgrade_info.table_id = 0;
        else 
			upgrade_info.table_id = CalUpgradeTableIndex(base_card);
        
		if (upgrade_info.table_id != 0) {
			upgrade_info.meterial_id = App.db.Get<int>(DATA_DB.DT.CARD_UPGRADE, DATA_DB.CARD_UPGRADE.meterial_id, upgrade_info.table_id);
			upgrade_info.meterial_cnt = App.db.Get<int>(DATA_DB.DT.CARD_UPGRADE, DATA_DB.CARD_UPGRADE.meterial_cnt, upgrade_info.table_id);
			upgrade_info.cost = App.db.Get<int>(DATA_DB.DT.CARD_UPGRADE, DATA_DB.CARD_UPGRADE.cost, upgrade_info.table_id);
			upgrade_info.upgrade_point = App.db.Get<int>(DATA_DB.DT.CARD_UPGRADE, DATA_DB.CARD_UPGRADE.need_point, upgrade_info.table_id);

			// 가지고 있는 재료
			own_meterial_list = App.my.cardlist.FindAll(m_card => m_card.id == upgrade_info.meterial_id);
			own_meterial_list.Sort((x, y) => x.level - y.level);

			switch (base_card.rarity) {
				case Def.RARITY.common:
					upgrade_info.upgrade_text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.UPGRADE_MSG_COMMON);
					break;
				case Def.RARITY.uncommon:
					upgrade_info.upgrade_text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.UPGRADE_MSG_UNCOMMON);
					break;
				case Def.RARITY.rare:
					upgrade_info.upgrade_text = App.db.GetLocale(LOCALE_DB.UI_LOCALE.UPGRADE_MSG_RARE);
					break;
				default:
					upgrade_info.upgrade_text = string.Empty;
					break;
			}
		}
		else 
#if UNITY_EDITOR
        {
            Debug.LogError("CardUpgradeManager : Wrong Table ID = " + upgrade_info.table_id);
        }
#else
        {
            DebugEmptyLogger.Log("CardUpgradeManager : Wrong Table ID = " + upgrade_info.table_id);
        }
#endif
	}
}
