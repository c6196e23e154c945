/// <summary>
/// Static container of game-wide constants and enums. It holds no state, so every value is fixed at
/// compile time and is shared by every screen that reads it.
/// </summary>
public class Def {
	public enum FEED_TYPE {
		RANK_INFO,
		FRIEND_INVITE,
		CARD_GET,
		REQ_FP,
	}

	public enum MAIL_TYPE
	{
		GIFT		= 2,
		FP_GIFT		= 4,
		KAKAO_GIFT	= 5,
	}

	public enum GIFT_TYPE
	{
		GIFT,
		FP,
		KAKAO,		//카카오톡 전송
		/// <summary>
		/// GIFT_TYPE_MAX is the count of real gift types (3). Keep it last so loops and array sizes
		/// stay correct.
		/// </summary>
		GIFT_TYPE_MAX
	}

	public const int MAX_PARTY_MEMBER				= 6;						// 파티에서 관리하는 최대 인원 수.
	public const int MAX_CARD_LEVEL					= 40;						// 카드가 가질 수 있는 최대 레벨.
	public const int MAX_USER_LEVEL					= 60;						// 유저가 가질 수 있는 최대 레벨.
	public const int MAX_FRIEND_CNT					= 30;						// 친구 최대수
	public const int MAX_DUNGEON_CELL_CNT			= 100;						// 던전 초기화에 사용될 최대 cell 갯수.
	/// <summary>
	/// Jackpot odds use 10000 as the whole. For example, a value of 250 means 2.5%.
	/// </summary>
	public const int MAX_JACKPOT					= 10000;					// 잭팟 확률
	public const int MAX_FP							= 1000;						// fp 보유량.
	public const int MAX_OP							= 30000;					// 옵션재계약 보유량
	public const int MAX_TICKET_CNT					= 30;						// 뽑기 티겟 최대 보유량
	public const int MAX_TRADE_CNT					= 5;						// 교환권 최대 보유량
	public const int MAX_STORY_COUNT				= 28;						// 스토리 카드 수
	public const int MAX_CARD_NUM_ITEM				= 11;						// 아이템 카드 수
	public const int MAX_ITEM_UPGRADE				= 5;						// 스킬아이템 강화치 최대치
	/// <summary>
	/// Special card ids start at 0, and this offset moves them into their own range: special card 3
	/// is referred to as 10003.
	/// </summary>
	public const int SPECIAL_CARD_ID_BEGIN			= 10000;					// 특수카드 id가 0부터 시작인데 부를 때 느낌상 이걸로 바꾸어 부름
	public const int WORNING_CARD_STACK_OVERFLOW    = 10;						// 메세지가 쌓이면 적당한 타이밍에 삭제
	/// <summary>
	/// 99 is the shared cap for every potion type. Ticket and FP caps equal MAX_TICKET_CNT and
	/// MAX_FP, so keep each pair equal.
	/// </summary>
	public const int POTION_POSSESION_LIMIT			= 99;						// 물약 보유량 최대치 - 다른 물약들도 이걸 보고
	public const int TICKET_POSSESION_LIMIT			= 30;						// 소환티켓 보유량 최대치 - 재계약티켓도 이걸 보고
	public const int FP_POSSESION_LIMIT				= 1000;						// FP 보유량 최대치

	/// <summary>
	/// Current stats stay within 0.7x to 1.5x of base. For example, a base AP of 1000 is kept
	/// between 700 and 1500.
	/// </summary>
	public const float MAX_CARD_STATUS_LIMIT		= 1.5f;						// 현재 HP/AP/DP 최대 증가 제한.
	public const float MIN_CARD_STATUS_LIMIT		= 0.7f;						// 현재 HP/AP/DP 최대 감소 제한.

	public const int NORMAL_DUNGEON_AREA_CNT		= 9;						// 일반 던전 에리어의 수
	public const int NARAK_DUNGEON_ID				= 1000;						// 나락 던전 ID
	/// <summary>
	/// Dungeon id bases are spaced apart (1000, 10000, 20000, 30000, 100000), so an id's range
	/// tells its dungeon kind. Ids within one kind must stay below the next base.
	/// </summary>
	public const int DARKNESS_DUNGEON_ID			= 10000;					// 다크니스 던전
	public const int DAY_DUNGEON_ID					= 20000;					// 요일 던전
	public const int DAY_DUNGEON_COUNT				= 3;						// 요일 던전 개수
	public const int TIME_DUNGEON_ID				= 30000;					// 시간 던전
	public const int EVENT_DUNGEON_ID				= 100000;					// 이벤트 던전
	public const int NUMBER_OF_CLEAR_MAX			= 99;						// 던전 클리어 숫자
    /// <summary>
    /// A base critical chance of 0.05 means 5% per hit. A critical multiplies damage by 1.5, so 200
    /// becomes 300.
    /// </summary>
    public const float CARD_CRITICAL_RATE           = 0.05f;                    // 카드기본 크리티컬 확률
    public const float CARD_CRITICAL_DMG_AMOUNT     = 1.5f;                     // 카드기본 크리티컬 배율 1.5배
    /// <summary>
    /// 0.25 is a fraction. For example, a penalty applied to 400 is 100.
    /// </summary>
    public const float BattleLosePenalty            = 0.25f;                    // 배틀 패배시 패널티;

	public const int RAIDBOSS_TRY_COOLTIME			= 2;						// 레이드 보스 조우 쿨타임(시간).
	/// <summary>
	/// A rank gap larger than 20000 is shown as out of ranking instead of as a number.
	/// </summary>
	public const int RAIDBOSS_OUT_OF_RANK			= 20000;					// 20000위 넘게 등수차이 나면 '랭킹 밖' 으로 표시

	/// <summary>
	/// Tutorial ids 10000-10003 are compared with values kept on the server, so they must not be
	/// renumbered on the client alone.
	/// </summary>
	public const int FIRST_TUTORIAL					= 10000; 					// 최초 튜토리얼 아이디 값 (서버와 일치)
	public const int MERGE_TUTORIAL					= 10001; 					// 정령결합 튜토리얼 아이디 값 (서버와 일치)
	public const int ARENA_TUTORIAL					= 10002; 					// 마당결투 튜토리얼 아이디 값 (서버와 일치)
    public const int SKILLSWAP_TUTORIAL             = 10003;                    // 기술스왑 튜토리얼(서버와 일치)
    /// <summary>
    /// Unlock levels rise 5, 10, 15 and all sit within MAX_USER_LEVEL (60).
    /// </summary>
    public const int MERGE_TUTORIAL_LEVEL           = 5;                        // 정령결합 튜토리얼 레벨 값
    public const int ARENA_TUTORIAL_LEVEL           = 10 ;                      // 마당결투 튜토리얼 레벨 값
    public const int SKILLSWAP_TUTORIAL_LEVEL       = 15 ;                      // 기술스왑 튜토리얼 레벨값 값

	public const float VOICE_DELAY_TIME				= 1f;						// 음성 딜레이 시간 1초
	public const float PATCH_VOICE_DELAY				= 5f;						// 음성 없는 패치 딜레이 시간 5초
	public const float DOTS_WIDTH						= 23.47826f;					// 래프트 타임 한 점 길이
	
	public const float RETRY_GET_S_PATCH_WAIT_SEC	= 3f;						// 실패시 다음 스토리 파일리스트를 가져올때까지 대기해야 하는 시간.[초]

	public const float SEARCH_COOL_TIME			= 5.0f;						// 숨겨진 길 찾기 쿨타임
	public const float PUSH_OPT_COOL_TIME		= 3.0f;						// 옵션 재계약 누르는 시간

	/// <summary>
	/// Y positions of the battle zones, from enemy (450) through whole-field (55) down to player
	/// (-290). Effects are placed by these values.
	/// </summary>
	public const int BATTLE_ENEMY_ZONE_Y = 450;
	public const int BATTLE_WHOLE_ZONE_Y = 55;		// 이펙트가 쿠션호면 50
	public const int BATTLE_PLAYER_ZONE_Y = -290;

	public const int DEFAULT_ENERGY_VAL = 42;		// 기본 에너지 량
	public const int DEFAULT_PP_CNT = 70;			// 기본 PP 량
	/// <summary>
	/// One point (ENERGY_REFILL_VAL) comes back every 180 seconds. For example, refilling the
	/// default 42 points from empty takes 42 * 180 = 7560 seconds.
	/// </summary>
	public const int ENERGY_REFILL_SEC = 180;		// 찰 PP * 3번 지났음 찰 시간
	public const int ENERGY_REFILL_VAL = 1;			// * 60 지났을 때 마다 채워질 수치
	public const int LVL_UP_ENERGY_CNT = 2;			// 레벨업 당 오를 토탈 수치
	/// <summary>
	/// PP per level-up is 6 below level 50 and 2 after it (LVL_50_OVER_UP_PP_CNT). Both constants
	/// feed the same growth, so change them together.
	/// </summary>
	public const int LVL_UP_PP_CNT = 6;				// 50레벨 전까지 레벨업 당 오르는 PP량
	public const int LVL_50_OVER_UP_PP_CNT = 2;		// 50레벨 이후 레벨업 당 오르는 PP량
	public const int LVL_UP_FRIEND_CNT = 1;			// 1렙마다 증가하는 친구 수

	public const int GACHA_PREMIUM_FIRST_COST = 80;		// 악마의 소환 첫 구매 가격
	public const int OPTION_RECONTRACT_COST_ID = 1;		// 옵션 재계약비용 id
	/// <summary>
	/// Same id as CASH_COST_TYPE.PULL_OUT (46). Change both together.
	/// </summary>
	public const int CARD_ITEM_DELETE_COST_ID = 46;		// 하급호문 폐기 비용

	public const int MAX_SKILL_CNT      = 3;		// 스킬 최대 개수
	/// <summary>
	/// Both unlock levels are at or below MAX_CARD_LEVEL (40). Skill 3 opens exactly at the level
	/// cap, so it is reachable only by a card at max level.
	/// </summary>
	public const int SKILL_2_LEVEL_LIMIT = 20;		// 스킬 2 해금 레벨
	public const int SKILL_3_LEVEL_LIMIT = 40;		// 스킬 3 해금 레벨


	#region PARTY STRENGTH
	/// <summary>
	/// Grade thresholds are scaled by 100, e.g. C = 400 * 100 = 40000 and XD = 3800 * 100 = 380000.
	/// They rise strictly from C to XD, so a grade check can test them in order. The largest stays
	/// far below int.MaxValue.
	/// </summary>
	public const int PARTY_STRENGTH_C = 400 * 100;
	public const int PARTY_STRENGTH_B = 800 * 100;
	public const int PARTY_STRENGTH_A = 1300 * 100;
	public const int PARTY_STRENGTH_S = 1800 * 100;
	public const int PARTY_STRENGTH_SS = 2200 * 100;
	public const int PARTY_STRENGTH_SSS = 2700 * 100;
	public const int PARTY_STRENGTH_X = 3200 * 100;
	public const int PARTY_STRENGTH_XD = 3800 * 100;
	#endregion

	public const int ONE_PAGE_CNT = 30;									// 페이지 1개당 카드 수
	public const int USER_INFO_REQ_UNIT_DATA_SIZE = 30;					// rankers per page request (ReqDarknessRanker(1, 30))

	public const int EVENT_GACHA_BTN_LOCALE		= 100000;				// 이벤트 뽑기 버튼의 로컬
	public const int EVENT_LOOTING_LOCALE		= 100001;				// 이벤트 상품 획득의 로컬
	public const int EVENT_GACHA_RETRY_LOCALE	= 100002;				// 이벤트 뽑기 다시 뽑기의 로컬
	public const int EVENT_DUNGEON_BG_ID		= 100100;				// 이벤트 던전 배경 ID
	/// <summary>
	/// With 2 free decks out of a maximum of 5, up to 3 decks can be bought (DECK_COST).
	/// </summary>
	public const int DECK_MAX_CNT = 5;	// 덱 맥스
	public const int FREE_DECK_CNT = 2; 	//  덱 무료 개수
	/// <summary>
	/// Fusion can at most double AP or DP (2.0x). AP can drop to 0.7x, and DP can drop to 0.
	/// </summary>
	public const float AP_MAXIMUM_INCREASE = 2.0f;	 // 정령결합 AP 최대치
    public const float DP_MAXIMUM_INCREASE = 2.0f; // 정령결합 DP 최대치

    public const float AP_MAXIMUM_DECREASE = 0.7f; // 정령결합 AP 최소치 ( % 수치)
    public const float DP_MINIMUM = 0; // 정령결합 DP 최소치

    public const int REVIVE_LIMIT = 5;	// 부활 상한횟수
	/// <summary>
	/// Rarity_Table : 어빌리티 확률 적용시 Rarity를 계산할 때 사용됨.
	/// </summary>
    public static readonly int[] RARITY_TABLE = { 233, 234, 235, 236 }; // Normal 0, uncommon 1, rare 2, unique 3

	/// <summary>
	/// common..unique are 0..3, matching the four entries of RARITY_TABLE in order. none is -1, so
	/// it must be filtered out before it is used as an index.
	/// </summary>
	public enum RARITY {
		none		= -1,
		common		= 0,
		uncommon	= 1,
		rare		= 2,
		unique		= 3,
	}

	public enum ACHIEVE_TYPE {
		DAILY	= 0,
		NORMAL	= 1,
		MAIN	= 2,
	}

	public enum ACHIEVE_CLEAR_TYPE {
		DUNGEON_CLEAR			= 0, // 특정 던전 클리어
		RANDOM_DUNGEON_CLEAR	= 1, // 아무 던전 클리어
		RANDOM_CARD_GET			= 2, // 정령/악마를 하나 획득 (정령카드인지 악마카드인지 타입 구분 없이)
		CARD_GET				= 3, // 특정 정령/악마 획득
		PVP_ENTER				= 4, // 결투 진입
		PVP_WIN					= 5, // 결투 승리
		ARENA_ENTER				= 6, // 아레나 리그에 진입
		BOSS_RAID_ENTER			= 7, // 레이드 보스에 진입
		STRONG_BOSS_RAID_ENTER	= 8, // 강레이드 보스에 진입
		RAID_ENTER				= 9, // 레이드 보스 or 강레이드 보스에 진입
		ENERGY_USE				= 10,// 에너지 소모
		NORMAL_GACHA			= 11,// 평범한 악마소환
		PREMIUM_GACHA			= 12,// 프리미엄 악마소환
		START_CLEAR				= 13,// (65/64) 스토리 시작 하기 > 1 스테이지 지정된 곳 이동 이벤트 트리거 처리(튜토리얼)
		PVP_LOSE				= 14,// 결투에서 패배
		CARD_ENCHANT			= 15,// 정령강화 수행
		SKILL_SWAP				= 16,// 악마조율로 특수 스킬 교체
		SKILL_SWAP_POTION		= 17,// 교39 노멀 스왑 물약으로 특수 스킬 교체
		UPGRADE_PT_GET			= 18,// (78/77) 업그레이드 재료획득
		FUSION_UPGRADE			= 19,// (79/78) 정령결합 강화
		OPTION_RECONTRACT_POINT = 20,// (80/79) 맴버십 포인트 재계약 (재계약권)
		OPTION_RECONTRACT_CASH	= 21,// (80/79) 젬 재계약 (젬)
		RECONTRACT_TICKET		= 22,// (80/79) 정령재계약 (재게약권)
		RECONTRACT_CASH			= 23,// (80/79) 젬 재계약 (젬)
		ACHIEVE_LV				= 24,// (90/89) 옵션 2개인 일반 정령을 OL까지 재계약
		DARKNESS_DISTANCE		= 25,// (96/95) 암흑의 이계 이동 (스페셜 던전은 초코렛 깨기로 처리)
		DUGEON_ENTER			= 26,// (108/107) 카드별 던전에 입장하기
		ITEM_EQUIP				= 27,// (114/113) 특수스킬 아이템 세팅하기
		ITEM_ENGHANT			= 28,// (115/114) 특수스킬 아이템 강화하기
	}

	public enum CLASSIFY {
		N, // 노말 screen/burf_normal
		B, // 보스 screen/burf_boss
		S, // 스토리 screen/burf_normal
		R, // 레어 screen/burf_boss
		M, // 미니 screen/burf_normal
		U, // 유니크 screen/burf_normal
		E, // 이벤트 screen/burf_normal
		RD,// 레이드 screen/boss_raid_boss
	}

	public enum KIND {
		outer	,
		heaven	,
		devildom,
	}

	public enum POWER {
		S,
		A,
		B,
		C,
		D,
	}

	/// <summary>
	/// Numbering starts at 1, so FP_COST_MAX is 11 while there are 10 real entries. An array
	/// indexed by this enum needs FP_COST_MAX slots, and slot 0 goes unused.
	/// </summary>
	public enum FP_COST_TYPE {
		SEND_HEART = 1,			// 하트 보내기
		REICIVE_HEART,			// 하트 받기

		N_GACHA,				// 악마 소환
		MERCANARY_REQ,			// 정령 호출 요청
		MERCANARY_REWARD,		// 정령 호출 보상
		REVENGE_REQ_BASE,       // 도전장 발송 (숙제 알림 토스트가 기본 4개에 멤버쉽 보너스 시 5, 수호정령 착용시 8)
		REVENGE_REWARD_BASE,	// 도전장 보상가 FP 최대획득 가능 수치는 8

		ARENA_REWARD,			// 마당결투 보상
		RAID_BOSS_COST,			// 보스 레이드 지원물자 소비
		GLOBAL_RAID_BOSS_COST,			// 강력한 레이드 지원물자 소비
		FP_COST_MAX,
	}

	#region 옵션 강화재계약
	public enum RECONTRACT_OPT_TYPE {
		POINT		= 0,		// 재계약권
		CASH		= 1,		// 젬(캐쉬)
	}
	#endregion

	public enum CARD_STATE {
		NORMAL,		// 그냥 보관중
		IN_PARTY,	// 파티에 참가중
		IN_TARDE,	// 교환 목록에 있음
		IN_WISH,	// 소원 목록에 있음
	}

	public enum HELP_DLG {
		bell,
		nana,
		yuki,
	}

	#region COST
	public enum OPT_RECONTRACT_TYPE {
		POINT = 1,	// 재계약 포인트
		GOLD = 2,	// 골드

	}

	/// <summary>
	/// Values are explicit cost ids with a gap before SKILL_PREVIEW (219). New entries need their
	/// own explicit id.
	/// </summary>
	public enum CASH_COST_TYPE {	// 젬 (캐쉬) 소비

		RETRY					= 16,	// 배틀 재시도 비용
		RECONTRACT				= 17,	// 정령 재계약 일회 비용
		H_POTION				= 18,	// 힐링물약 구입
		H_POTION_10				= 19,	// 힐링물약 10개 구입.
		P_H_POTION				= 20,	// 파티 힐링물약 구입.
		P_H_POTION_10			= 21,	// 파티 힐링물약 10개 구입.
		L_POTION				= 22,	// 행운물약 구입.
		L_POTION_10				= 23,	// 행운물약 10개 구입.
		E_POTION				= 24,	// 활력물약 구입.
		E_POTION_10				= 25,	// 활력물약 10개 구입.
		R_POTION				= 26,	// 보호물약 구입.
		R_POTION_10				= 27,	// 보호물약 10개 구입.
		W_POTION				= 28,	// 전조물약 구입.
		W_POTION_10				= 29,	// 전조물약 10개 구입.
		DAILY_E_POTION			= 30,	// 일일 활력물약 구입.
		FIRST_GACHA				= 31,	// 최초 뽑기.
		P_GACHA					= 32,	// 전설뽑기 구입.
		P_GACHA_SET				= 33,	// 전설뽑기 3회
		E_POTION_S				= 34,	// 활력물약 소 구입
		E_POTION_M				= 35,	// 활력물약 대 구입
		INVENTORY_LIMMIT_1		= 36,	// 호문쿠르스 인벤토리 갯수 확장 1
		INVENTORY_LIMMIT_2		= 37,	// 호문쿠르스 인벤토리 갯수 확장 2
		INVENTORY_LIMMIT_3		= 38,	// 호문쿠르스 인벤토리 갯수 확장 3
        INVENTORY_LIMMIT_4      = 39,	// 호문쿠르스 인벤토리 갯수 확장 4
		INVENTORY_LIMMIT_5		= 40,	// 호문쿠르스 인벤토리 갯수 확장 5
		INVENTORY_LIMMIT_6		= 41,	// 호문쿠르스 인벤토리 갯수 확장 6
		INVENTORY_LIMMIT_7		= 42,	// 호문쿠르스 인벤토리 갯수 확장 7
		INVENTORY_LIMMIT_8		= 43,	// 호문쿠르스 인벤토리 갯수 확장 8
		SUPPORT_KIT				= 44,	// 정령 소환 강화 패키지
		CARD_PREVIEW			= 45,	// 악마전 카드 미리보기
		PULL_OUT				= 46,	// 하급호문 폐기 비용
		OPTION_RECONTRACT		= 47,	// 옵션 재계약 비용
		DECK_COST				= 48,	// 덱 구매
        SKILL_PREVIEW			= 219,  // 특수스킬 미리보기 스킬 구매
    };

	public enum COIN_COST_TYPE {	// 코인 소비

		DEVIL_MERGE		= 1,	// 악마 결합 비용
		SKILL_SWAP		= 2,	// 악마 조율 비용
		ARENA_1			= 3,	// 아레나 1부 참여 비용
		LUCK_MARKET		= 4,	// 행운시장 비용
		DARKNESS_JUMP_1	= 5,	// 다크니스 이계이동(1부) 비용
		DARKNESS_JUMP_2	= 6,	// 다크니스 이계이동(2부) 비용
		COP_BATTLE		= 7,	// 복수전 비용
		ARENA_2			= 8,	// 아레나 2부 참여 비용
	}

	#endregion

	#region ITEM
	public enum OWN_CARD_LIST_SORT_OPT {
		OWNED_DATE,
		RANK_DESCENDING,
		RANK_ASCENDING,
		LEVEL_DESCENDING,
		LEVEL_ASCENDING,
		COST_DESCENDING,
		COST_ASCENDING,

		OUTER,
		HEAVEN,
		DEVILDOM,
	}

	public enum OWN_TITLE_LIST_SORT_OPT
	{
		ID_ASCENDING,
		POSSESSION,
		EPIC,
		RARE,
		UNCOMMON,
		COMMON,
	}

	// ITEM_ID로 아이템 생성
	public enum ITEM_ID {
		_ITEM_NONE		= 0,		//0000 -
		_HEALTH_POTION	= 1,		//0001 -
		_P_HEALTH_POTION= 2,		//0002 -
		_REVIVE_POTION	= 3,		//0003 -
		_ENERGY_POTION	= 4,		//0004 -
		_WATCH_POTION	= 5,		//0005 -
		_FORTUNE_POTION	= 6,		//0006 -
		_GACHA_TICKET	= 7,		//0007 -
		_RECONTRACT_TICKET=8,		//0008 -
		/// <summary>
		/// _ITEM_MAX follows _RECONTRACT_TICKET and so equals 9. It counts ids 0..8 including
		/// _ITEM_NONE.
		/// </summary>
		_ITEM_MAX			,		// -
	}

	// 타입 지정 enum
	public enum ITEM_TYPE {
		_TYPE_NONE		= 0,
		_POTION			= 6,
		_TICKET			= 8,
	}

	// 메일 코드 enum
	public enum ITEM_KEYS {
		/// <summary>
		/// Values 1..8 repeat the ITEM_ID numbers for the same items, so a value can be cast
		/// between the two enums. NONE is -1, not 0 as in ITEM_ID.
		/// </summary>
		NONE = -1,	//아이템 없음
		hpo   = 1,	//0001 - Health Potion (체력 물약)
		phpo  = 2,	//0002 - Party Healing Potion (파티 힐링 물약)
		rpo   = 3,	//0003 - Revival Potion (부활 물약)
		epo   = 4,	//0004 - Energy Potion (활력 물약)
		wppo  = 5,	//0005 - Watch Point Potion (전조의 물약)
		lpo   = 6,	//0006 - Luck Potion (행운의 물약)
		gti   = 7,	//0007 - Gacha Ticket (악마강림 티켓)
		rti   = 8,	//0008 - Recontract Ticket (재계약 티켓)
		coin  = 9,	//코인
		cash  = 10,	//젬 (라커 캐쉬)
		fp    = 11,	//우정 포인트
		/// <summary>
		/// evt_item_max is implicitly 12, one past fp.
		/// </summary>
		evt_item_max,
	}

	/// <summary>
	/// Implicit values line up with ITEM_KEYS: health potion = 1 through friend point = 11. An icon
	/// can therefore be picked by casting an item key. Reordering this list breaks that pairing.
	/// ITEM_MAX here is 14.
	/// </summary>
	public enum ITEM_ICON_FILE_NAME {
		icon_menu_help			= 0,
		icon_item_health_potion,
		icon_item_party_health_potion,
		icon_item_revive_potion,
		icon_item_energy_potion,
		icon_item_watch_point_potion,
		icon_item_lucky_potion,
		icon_item_gacha_ticket,
		icon_item_recontract_ticket,
		icon_coin,
		icon_Cash,
		icon_friend_point,
		icon_item_today_energy_potion,
		icon_item_newbie_pack,
		ITEM_MAX	,
	}

	#endregion

	public enum OPT_REQUIRE {
		NONE,						// 조건 없음.
		HIGHER_RANKER		,		// 서열이 높을때적용
		LOWER_RANKER		,		// 서열이 낮을때 적용
		SAME_RANKER			,		// 서열이 같을때 적용
		NORMAL				,		// 일반공격
		SKILL				,		// 스킬공격
		HIGHER_AP			,		// 공격자의 AP가 대상보다 높을때
		LOWER_AP			,		// 공격자의 AP가 대상보다 낮을때
		HP_90PER			,		// 공격자의 현재체력이 90퍼센트이상일때
		HP_HALF				,		// 50퍼 이상일때
		HP_15PER			,		// 15퍼 이상일때
		RARITY_UQ_R			,		// 희귀도 비교
		RARITY_C_UC			,		// 했을때
		KIND_OUTER			,		// 술식 체크 했을때
		KIND_HEAVEN			,
		KIND_DEVILDOM		,
		DIED				,		// 방어자가 사망시
	}

	public enum OPT_CONDITION {
		CONDITION_NONE = 0,
		MY_AP_PROPOTIN,
		MY_DP_PROPOTIN,
		MY_HP_PROPOTIN,
		ENEMY_AP_PROPOTION,				// 상대방 정령의 공격력 비율
		ENEMY_DP_PROPOTION,				// 상대방 정령의 방어력 비율
		ENEMY_HP_PROPOTION,				// 상대방 정령의 체력 비율
		ATTACK_DMG_PROPOTION,			// 공격자의 들어갈 대미지 양의 비율
		VICTIM_DMG_PROPOTION,			// 방어자의 실제 받는 대미지 양의 비율
	}

	public enum OPT_DMG_BASE {
		NONE = 0,
		ATTACKER_AP_PER		,
		VICTIM_AP_PER		,
		ATTACKER_DP_PER		,
		VICTIM_DP_PER		,
		ATTACKER_HP_PER		,
		VICTIM_HP_PER		,
		ATTACKER_DMG_PER	,
		VICTIM_DMG_PER		,
	}

	public enum OPT_EFFECT_TYPE {
		EFFECT_NONE = 0,
		DAMAGE_UP,                                  // 대미지량업
		DP_PENETRATE,                               // DP관통
		IGNORE_REACTION,                            // 반격무효
		DAMAGE_DOWN,								// 대미지량 감소
		FLEE,										// 필살확률 감소
		REFLECTION,									// 대미지 반사
		REBIRTH,									// 부활
	}

	public enum OPT_TRIGGER_TYPE {
		ACTIVE  = 0,               //액티브
		REACTIVE,                  //리액티브
		PASSIVE,                   //패시브
		ITM_ACTIVE,				   // 아이템 장비 액티브
		ITM_REACTIVE,			   // 아이템 장비 리액티브
		ITM_PASSIVE,			   // 아이템 장비 패시브
		COP_ACTIVE,				   // 카피 액티브
		COP_REACTIVE,			   // 카피 리액티브
		COP_PASSIVE,			   // 카피 패시브
		SET_ACTIVE,				   // 세트 액티브
		SET_REACTIVE,			   // 세트 리액티브
		SET_PASSIVE,			   // 세트 패시브
	}

	public enum OPT_APPLY_REQ{
		NONE = 0,
	}

	public enum _TARGET {
		MYSELF          = 0,	// 자기 자신(스스로에게 스킬 사용 필요성이 없음)
		PARTY_ONE       = 1,	// 자신의 파티에 있는 아군 중 한 명
		PARTY_ALL       = 2,	// 자신의 파티에 있는 아군 전체
		ATTACKER        = 3,	// 자신을 공격한 적
		ENEMY_TARGET    = 4,	// 자신이 선택한 적
		ENEMY_RANDOM    = 5,	// 적 중 랜덤하게 선택
		ENEMY_ALL       = 6,	// 적 전체
		EVERYONE        = 7,    // 맵 전체

		NORMAL_ATT_TARGET = 8,  // 일반 공격이 들어가는 대상 
		SKILL_ATT_TARGET = 9,   // 스킬 공격 이펙트 타겟팅 대상 [2] 
		ALL_ATT_TARGET = 10,    // 4, 5 대상에게 모두 딜링이 들어가는 경우 
	}

	public enum _EFFECT_POS {
		NONE = 0,
		SINGLE = 1,		// 하나에게만
		GROUP = 2,		// 한 그룹에게만
		WHOLE = 3,		// 적아군 구분 없이 전체에게
	}

	public enum _BENEFIT_TYPE {
		NONE = -1,
		AP = 0,					// AP 증감량
		DP = 1,					// DP 증감량
		HP = 2,					// HP 증감량
		DMG = 3,				// 데미지 증감량
		AP_PER = 4,				// AP 증감비(%)
		DP_PER = 5,				// DP 증감비(%)
		HP_PER = 6,				// HP 증감비(%)
        DMG_PER = 7,			// 데미지 증감비(%)
		CRITICAL_RATE = 8,		// 크리티컬 비율
		CRITICAL_DMG = 9,		// 크리티컬 대미지
		SKILL_OPERATING_RATE = 10, // 스킬 발동 비율
        IGNORE_REACTION = 11, // 리엑션 무시 
	}

	#region 옵션강화
	public enum ACHIEVEMENT_STAT {
		NORMAL = 0,		///< 일반.
		COMPLATE = 1,	///< 업적 달성.
	}

	/// <summary>
	/// Each value is the column position of that field in an achievement record, from 0 to 12.
	/// Columns must keep these positions.
	/// </summary>
	public enum ACHIEVEMENT_LIST	: int {
		id				= 0,	///< 업적ID.
		type			= 1,	///< 업적종류. (일일/누적/메인)
		clear_type		= 2,	///< 업적 클리어 타입.
		value			= 3,	///< 업적에서 설정한 밸류.
		value_count		= 4,	///< 업적에서 설정한 밸류의 개수.
		normal_reward	= 5,	///< 일반 보상.
		card_reward		= 6,	///< 정령 보상.
		card_cnt		= 7,	///< 정령 개수.
		boost_reward	= 8,	///< 호법문장 보상.
		title_reward	= 9,	///< 업적 완료시 얻을 수 있는 타이틀.
		desc_locale		= 10,	///< 업적 정보 관련 로컬값.
		condition_locale= 11,	///< 조건 관련 로컬값.
		clear_locale	= 12,	///< 엑션 관련 로컬값.
	}

	public enum ACHIEVEMENT_REWARD_TYPE : int {
		NONE = -1,		// 보상 없음.
		NORMAL = 0,		// 일반.
		BOOST_ITEM,	// 호법문장(강화 재료).
		TITLE,			// 칭호.
	}
	#endregion

	public enum PATCHTYPE {
		TUTORIAL,
		GAMEIMAGE,
		SOUND,
	}

	public enum SKILL_EXCEPTION {
		NONE = 0,
		DP_ZERO,			// 방어력이 0이면 고정 대미지
	}

	public enum SKILL_REQ_SPECIALIZE {
		NONE = -1,
		ATTRIBUT_OUTER				,	// 속성-외법
		ATTRIBUT_HEAVEN				,   // 속성-천법
		ATTRIBUT_DEVILDOM			,   // 속성-주법
	}

	public enum SKILL_SPECIAL_APPLY_TYPE {
		NONE	= 0,
		STATIC	= 1,	// 고정을 적용
		PERCENT = 2,	// 비율 적용
	}

	public enum SKILL_DAMAGE_BASE {
		AP = 0,			// 공격력 비례
		DP = 1,			// 수비력 비례
		HP = 2,			// 체력 비례
		STATIC = 3,		// 고정 대미지
	}

	public enum SKILL_IGNORE_DP {
		NONE = 0,
		CONST = 1,
		PROPORTION = 2,
		IGNORE = 3,
	}

	public enum SKILL_BENEFIT_DMG_BASE {
		NONE = 0,
		MY_AP_PER,
		MY_DP_PER,
		MY_HP_PER,
		TARGET_AP_PER,
		TARGET_DP_PER,
		TARGET_HP_PER,
	}

	#region BOSS RAID
	/// <summary>
	/// SPECIAL_NONE and SPECIAL use 10 and 11, separate from the basic 0/1 states. A check for a
	/// special raid can therefore test for values of 10 and above.
	/// </summary>
	public enum BOSS_RAID_STATE {			///< Boss Raid State : 보스 Raid 상태.
		NONE = 0,			///< 없음.
		ING = 1,			///< 진행중.
		SPECIAL_NONE = 10,	///< 강조볼륨 2 보스 (이벤트 첫등장 상태)
		SPECIAL = 11,		///< 강조볼륨 2 보스
	}

	public enum BOSS_RAID_RANK_STATE {	///< Boss Raid Rank State : 보스 Raid 순위.
		ALLRANK		= 0,	///< 마스터 (모든 유저).
		MYRANK		= 1,	///< 한달력 (자신 제외).
		KAKAORANK	= 2,	///< 두달력 (카카오 친구).
	}

	#endregion

	#region SNS

	public enum FACEBOOK_UI_STATE {
		NONE = -1,		///< 없음.
		FRIEND_RANKING,	///< 친구 랭킹.
		TOTAL_RANKING,	///< 전체 랭킹.
		FACEBOOK_INVITE,///< 페이스북 초대.
	}

	public enum KAKAO_STATE {
		NONE = -1,		///< 없음.
		FRIEND_RANKING,	///< 친구 랭킹.
		TOTAL_RANKING,	///< 전체 랭킹.
		KAKAO_INVITE,	///< 카카오톡 초대.
		RAID_RANK,		///< 레이드 랭킹
	}

	#endregion

	#region 도감
	public enum MINI_ALBUM_STATE	: int
	{
		NO_COMPLETE	= 0,		// 미 달성.
		COMPLETE	= 1,		// 도감 구매.
	}
	#endregion

	#region BATTLE
	/// <summary>
	/// SKILL_1..SKILL_3 are 0..2, so they can index a skill array of MAX_SKILL_CNT entries. NONE is
	/// -1 and must not be used as an index.
	/// </summary>
	public enum ACTION_TYPE : int
	{
		NONE					= -1,
		SKILL_1					= 0,
		SKILL_2					= 1,
		SKILL_3					= 2,
		NORMAL_ATTACK			= 3,
		BOSS_SPECIAL_ATTACK		= 4,
		CRITICAL_ATTACK			= 5,
		REACTION				= 6,
	}

	public enum BATTLE_TYPE {
		NONE = 0,
		NORMAL,		// 일반.
		RARE,		// 레어.
		BOSS,		// 보스.
		RAID,		// 레이드.
		B_RAID,		// 강력한 레이드.
	}

	public enum BATTLE_MODE
	{
		BATTLE,	////< 스토리, 악마전, 마당결투, 복수전, 레이드,
		REQUEST,	////< 정령호출.
		LOOTING,	////< 룰렛.
	}

	public enum ARENA_LEVEL
	{
		LEVEL_NONE	= 0,
		LEVEL_1		= 1,
		LEVEL_2		= 2,
		LEVEL_3		= 3,
		LEVEL_4		= 4,
		LEVEL_5		= 5,
	}
	#endregion

	#region 스토리 던전
	public enum LOOTING_TYPE
	{
		/// <summary>
		/// none is kept at 0 instead of using null, so an empty entry can be detected and warned
		/// about.
		/// </summary>
		none			= 0,	//none	NULL로 처리하기보다 none으로 비워두고 빈 놈을 접근했을 때 Warning 처리. 
		coin			= 1,	//coin	스펠 주문서
		user_exp		= 2,	//user_exp	법서
		card			= 3,	//story_card	Default_Burf만 사용되는 정령. 선택된 정령(최대 5개).
		event_coin		= 4,	//evn_item_max
		hp_potion		= 5,	//
		party_hp_potion	= 6,	//
		watch_potion	= 7,	//
		energy_potion	= 8,	//
		transfer_potion	= 9,	//
		cash			= 10,	//젬
	}
	#endregion 스토리 던전

	#region 자연분출
	/// <summary>
	/// Values 7-9 follow the order of KIND (outer, heaven, devildom) from 0 to 2, offset by 7.
	/// </summary>
	public enum DISCOVERY_TYPE : int {
		none							= 0,
		hp_heal_without_death			= 1,	// 사망한 카드 만 회복
		hp_heal_all						= 2,	// 파티 전체 회복
		hp_heal_all_max					= 3,	// 파티 전체 회복, 최대 hp 초과
		watchpoint						= 4,	// 전조점수 +
		watchpoint_max					= 5,	// 전조점수 + max 초과
		pos								= 6,	// 특정 곳으로 순간이동.
		hp_by_kind_outer				= 7,	// 파티멤버 순환형태로 사라짐. 외법 속성 +0.3
		hp_by_kind_heaven				= 8,	// 파티멤버 순환형태로 사라짐. 천법 속성 +0.3
		hp_by_kind_devildom				= 9,	// 파티멤버 순환형태로 사라짐. 주법 속성 +0.3
	}
	#endregion

	#region 알림
	/// <summary>
	/// Declared from strongest (XD = 0) to weakest (D = 8), the reverse of the PARTY_STRENGTH
	/// constants. Code that maps between the two by ordinal must invert the order, and inserting a
	/// grade shifts every later value.
	/// </summary>
	public enum PARTY_RANK {
		XD,
		X,
		SSS,
		SS,
		S,
		A,
		B,
		C,
		D
	}
	#endregion

	#region 튜토리얼
	public enum TUTO_PLAY {
		NONE = 0,
		PLAYING,
		PLAYED,
	}
	#endregion

	#region 사운드
	// 사운드는 상황별로 인덱스를 찾기 용이하게 하기 위해 그룹번호를 index로 설정
	public enum SOUND : int {
		se_none							= 0,	// 0         NULL
		se_dungeon_full_charge			= 1,	// 1         _get_point
		se_lucky_skill_potion			= 2,	// 2         _get_point
		se_tatoo						= 3,	// 3         -
		se_alarm						= 9,	// 9         -
		se_battle						= 10,	// 10        _battle_down
		se_battle_start					= 11,	// 11        _battle_up
		se_bback						= 12,	// 12        _<judge> 이펙트 백 사운드 추가 (UIJudgeEffect.cs : 001 라인)  (원본 : B-Back)
		se_book							= 13,	// 13        _book
		se_cancel						= 16,	// 16        _click_cancel
		se_cardbreak					= 17,	// 17        _<drop>
		se_cardcome						= 18,	// 18        _<battle_fix>
		se_cardobversion				= 19,	// 19        _<battle_damage>
		se_close						= 20,	// 20        - (없앰)
		se_coinbag						= 21,	// 21        _tacick
		se_cri_damage					= 22,	// 22        _criDamage
		se_cutin						= 23,	// 23        _battle_appeal
		se_dungeon_name					= 25,	// 25        _<camp_prepare>
		se_levelup						= 27,	// 27        _<lvup>
		se_list							= 28,	// 28        -
		se_lose							= 29,	// 29        _lose
		se_mass_normal_damage			= 30,	// 30        _<scratch>
		se_meet_friend					= 31,	// 31        _<over_the_wall>
		se_normal_damage				= 39,	// 39        _<armor> 이펙트 번호 확인 (원본에 숫자 안 붙음)
		se_nothing						= 40,	// 40        NULL
		se_point						= 41,	// 41        -
		se_potion						= 42,	// 42        -
		se_recovery						= 43,	// 43        _<hp_recover>
		se_run							= 45,	// 45        _battle_cleared
		se_select						= 46,	// 46        _title
		se_slide						= 47,	// 47        -
		se_story_clear					= 48,	// 48        _battle_down
		se_walk							= 50,	// 50        _<walk> 테스트 편의 100번대는 그로스 버전. 원본은 미리 음량 키워서 조정
		se_warning						= 51,	// 51        -
		se_win							= 52,	// 52        _point
		se_yes							= 53,	// 53        _accept
		se_click						= 124,	// 124
		se_silver_shop_gacha			= 126,	// 126       _silver_shop_gacha
		se_raid_battle_start			= 127,	// 127       _<raid_battle_start>
		se_party						= 128,	// 128       _<party>
		se_burf							= 129,	// 129       _<devil_appeal>
		se_card_get						= 130,	// 130       _<contract>
		se_raid_boss_battle				= 131,	// 131       _<raid_boss_battle>
		se_raid_boss_demolition			= 132,	// 132       _<raid_boss_demolition>
		se_rotate_event					= 120,	// 120       _roulette
		se_mileage_max					= 121,	// 121       _full_charge_devil
		se_skill_success				= 122,	// 122       _devil_camon
		se_jackpot_max					= 123,	// 123       _full_charge_devil_b
	}

	public enum SOUND_SITUATION : int {
		TOUCH_MANAGEMENT_CHARACTER			= 1,
		TOUCH_EXPLORE_CHARACTER				= 2,
		TOUCH_COMMUNITY_CHARACTER			= 3,
		MANAGEMENT_TO_ENTER_DEVEL_MERGE		= 4,
		EXPLORE_TO_ENTER_EXPLORE			= 5,
		COMMUNITY_TO_ENTER_ARENA			= 6,
		ENTER_TITLE							= 7,
		PUSH_EVENT							= 8,
	}
	#endregion

	#region HUD
	public enum SPRITE_SUBSET : int {
		NONE = 0,
		_battle_image,
		_card,
		_cardmax_image,
		_character_image,
		_cutin_image,
		_thumbnail_image,
		_mini_card,		// 기본 카드 사이즈의 절반
	}
	#endregion

	#region 이벤트 정규화

	public enum MOVIE
	{
		intro				= 0,		//intro
		merge_devil			= 1,		//merge_devil
		normal_card_get		= 2,		//normal
		normal_gacha		= 3,		//normal
		premium_gacha		= 4,		//premium
		premium_gacha_alpha	= 5,		//premium_alpha
		recontract			= 6,		//recontract
		skill_swap			= 7,		//skill_swap
		upgrade				= 8,		//upgrade
	}
	#endregion

	#region 장비 아이템 강화재계약
	public enum RECONTRACTSTAT
	{
		POWER = 0,
		OPTION = 1,
	}


	#endregion

	/// <summary>
	/// Day of the server's wday, in System.DayOfWeek order (SUN = 0).
	/// </summary>
	public enum WEEK_INFO {
		SUN = 0,
		MON,
		TUE,
		WED,
		THU,
		FRI,
		SAT,
	}

	/// <summary>
	/// Detail level of a user info request (ReqUserInfo); ALL opens the profile screen.
	/// </summary>
	public enum USER_VERBOSITY {
		SIMPLE	= 1,
		ALL		= 2,
	}

	#region 장비 아이템 강화재계약
	public enum DEVIL_WORK_STATE {
		NONE	= -1,
		MERGE_DEVIL = 0,	// 악마결합
		SKILL_SWAP = 1,		// 악마조율
		RECONTRACT  = 2,	// 재계약
		UPGRADE = 3,		// 업그레이드
	}
	#endregion
}
