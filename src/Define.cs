using UnityEngine;
using System.Collections.Generic;

using ValueType = System.Int32;

internal static class GS
{
    //-----------------------------------------------------------------------------------
    //	网络配置相关
    //-----------------------------------------------------------------------------------

    public const string PUSH_URL = "http://devhost.example:14790/dev/push/register";

    // 登陆
    public const int LOGIN = 1;
    public enum PACKET_TYPE { LOGIN = 1, ACTION = 2, RETRY = 3, LAST_PACKET = 4, ROLLING = 5, DISPATCH = 6, };
    //[ 1, 0, 0 ] // IOS	Version
    //[ 2, 0, 0 ] // Android	Version
    //[ 3, 0, 0 ] // Window	Version
    public static readonly int[] PROTOCOL_VERSION = { 1, 0, 0 };

    // Server URL : 상품 서버용
    public static string PAMPLE_SERVER_URL = "http://game.example:7788";
    public static string S_PAMPLE_SERVER_URL = "https://game.example:7744";

    // Server URL : 사내 테스트 서버용
    public static string DORLEVIO_SERVER_URL = "http://192.168.0.70:7711";
    public static string S_DORLEVIO_SERVER_URL = "https://192.168.0.70:7722";

    // 패치 URL
    public static string PATCH_SERVER_CDN = "http://cdn.example/dmkr/live_sharding";   // 컨텐츠 서버( 거의 CDN )
    public static string PATCH_SERVER_DORLEVIO = "http://devhost.example:9417/PatchGlobal";      // 디비전 서버 ( 사내에서만 사용 )

    //-----------------------------------------------------------------------------------
    //	이하 서버와 Result 동기화 처리
    //-----------------------------------------------------------------------------------        

    // RESULT( ResultCodes.cs과 동기화해야 한다 )
    public const int RESULT_OK = 0;
    public const int RESULT_GENERAL_ERROR = -1;
    public const int RESULT_TIME_OVER_RELOGIN = -2;

    /* login result error code : -100 ~ -199 */
    public const int RESULT_LOGIN_ERROR_INVALID_LOGINID = -101;
    public const int RESULT_LOGIN_ERROR_UNKNOWN_LOGINID = -102;
    public const int RESULT_LOGIN_ERROR_WRONG_PASSWORD = -103;
    public const int RESULT_LOGIN_ERROR_NOT_SECURE = -104;
    public const int RESULT_LOGIN_ERROR_NOT_MATCHED_SECUREKEY = -105;
    public const int RESULT_LOGIN_ERROR_INVALID_MEMBERNO = -106;
    public const int RESULT_LOGIN_ERROR_WITHDRAW_USER = -107;

    /* user result error code : -300 ~ -399 */
    public const int RESULT_USER_ERROR_INVALID_USERUID = -301;
    public const int RESULT_USER_ERROR_FROM_DORLEVIO = -302;
    public const int RESULT_USER_ERROR_FROM_NORTATOR = -303;

    /* friend result error code : -800 ~ -899 */
    public const int RESULT_FRIEND_MAX_EXCESS = -801;
    public const int RESULT_FRIEND_ALREADY_EXIST = -802;
    public const int RESULT_FRIEND_ALREADY_WRITE_EXIST = -803;
    public const int RESULT_FRIEND_MAIL_RECEIVER_MAX_EXCESS = -804;
    public const int RESULT_FRIEND_ERROR_NOT_FRIEND = -805;
    public const int RESULT_FRIEND_ERROR_CANNOT_ACCEPT_TO_MYSELF = -807;
    public const int RESULT_FRIEND_ERROR_CANNOT_WRITE_TO_MYSELF = -806;
    public const int RESULT_FRIEND_ALREADY_FRIENDS = -808;
    public const int RESULT_FRIEND_INVALID_USERUID = -809;
    public const int RESULT_FRIEND_EMPTY_RUSERUID = -810;

    /* Nortator 관련 친구 결과 에러  */
    public const int RESULT_FRIEND_NORTATOR_UNKNOWN_FRIEND_STATUS = -850; // 알 수 없는 상태값이 들어왔다
    public const int RESULT_FRIEND_NORTATOR_RETURN_ERROR = -851; // 팔플에서 받은 리턴값 에러
    public const int RESULT_FRIEND_ALREADY_WRITE_TO_YOU = -852; // 이미 상대방에게 친구요청을 받았습니다

    /* friend mail result error code : -1000 ~ -1099 */
    public const int RESULT_FRIENDMAIL_REMOVE_ERRORD = -1001;
    public const int RESULT_FRIENDMAIL_SENDING_ERRORD = -1021; // 메일 보내기 실패

    /* gift mail result error code : -600 ~ -699 */
    public const int RESULT_GIFTMAIL_ERROR_BAD_PARAMETER = -601;
    public const int RESULT_GIFTMAIL_ERROR_BAD_MAIL_ID = -602;
    public const int RESULT_GIFTMAIL_ERROR_MAX_LIMIT = -603;
    public const int RESULT_GIFTMAIL_TAKE_ALL_ERROR_ITEM_FULL = -604;
    public const int RESULT_GIFTMAIL_ERROR_MAIL_IS_NONE = -605;

    /* mini album result error code : -700 ~ -799 */
    public const int RESULT_MINIALBUM_ERROR_ITEM_FULL = -701;
    public const int RESULT_MINIALBUM_ERROR_CLEARED = -702;
    public const int RESULT_MINIALBUM_REWARD_ERROR_DB = -703;

    /* Gacha result error code : -500 ~ -599 */
    public const int RESULT_GACHA_ERROR_BAD_PARAMETER = -501;
    public const int RESULT_GACHA_ERROR_NOT_ENOUGH_MONEY = -502;
    public const int RESULT_GACHA_ERROR_CARD_FULL = -503;
    public const int RESULT_GACHA_ERROR_CONTROLL_FLAG_IS_OFF = -506;

    /* giftmail, friendmail result error code : -400 ~ -499 */
    public const int RESULT_MAIL_ERROR_UNKNOWN_RECEIVER = -401;
    public const int RESULT_MAIL_ERROR_NOT_ENOUGH_STICKER = -402;
    public const int RESULT_MAIL_ERROR_CANNOT_WRITE_TO_MYSELF = -403;
    public const int RESULT_MAIL_ERROR_ALREADY_GIVEN_STICKER_TODAY = -404;

    /* Card result error code : -900 ~ -999 */
    public const int RESULT_RECONTRACT_ERROR_NONE_CARD = -901;
    public const int RESULT_RECONTRACT_ERROR_TRADE = -902;
    public const int RESULT_RECONTRACT_ERROR_NOT_ENOUGH_MONEY = -903;
    public const int RESULT_RECONTRACT_ERROR_CONTROL_FLAG_IS_OFF = -905;

    /* whot result error code : -1400 ~ -1499 */
    public const int RESULT_WHOT_USER_NOT_EXIST = -1401;

    /* Story result error code : -2400 ~ -2499 */
    public const int RESULT_STORY_ERROR_CLEARED = -2401;
    public const int RESULT_STORY_ENV_ERROR = -2403;    //	quest 조건 체크 에러

    /* UseItem result error code : -1800 ~ -1899 */
    public const int RESULT_USEITEM_WRONG_PACKET = -1800;
    public const int RESULT_USEITEM_NOT_ENOUGH_POTION = -1801;
    public const int RESULT_USEITEM_NOT_THIS_STEP = -1802;
    public const int RESULT_USEITEM_ENERGY_IS_FULL = -1805;
    public const int RESULT_USEITEM_SKILLSWAP_NOT_ENOUGH_COIN = -1806;

    /* PARTY result error code : -1300 ~ -1399 */
    public const int RESULT_SETPARTY_ERROR_PACKET_ERROR = -1300;
    public const int RESULT_SETPARTY_INVALID_CARDID = -1303;

    /* dungeon result error code : -1700 ~ -1799 */
    public const int RESULT_DUNGEON_WRONG_PACKET_FORMAT = -1700;    //	Packet 오류
    public const int RESULT_PLAYDUNGEON_SESSION_NOT_EXIST = -1702;    //	Dungeon Start 전에 어뷰징 시도
    public const int RESULT_PLAYDUNGEON_CELL_IS_NOT_DONE = -1703;    //	아직 Cell 진행이 남아있다

    public const int RESULT_ENTDUN_ERROR_CONTROL_FLAG_IS_OFF = -1709;    //	contorl flag Off 됨.
    public const int RESULT_ENTDUN_CLA_SRV_NOT_MATCH = -1711;    //	미니앨범 게실 미션 풀이 시 강제인가후 게실 Overlap 현상 방지
    public const int RESULT_ENTDUN_INSUFFICIENT_COST = -1716;    // 게시 비용 에러
    public const int RESULT_ENTDUN_INSUFFICIENT_EC = -1714;    // Event Coin 부족
    public const int RESULT_ENTDUN_INSUFFICIENT_EN = -1715;    // Energy 부족
    public const int RESULT_ENTDUN_INSUFFICIENT_FP = -1713;    // Friend Point 부족
    public const int RESULT_ENTDUN_INSUFFICIENT_LEVEL = -1712;    // 레벨 부족
    public const int RESULT_ENTDUN_PACKET_ERROR = -1710;    // Packet 오류
    public const int RESULT_ENTDUN_PRECLEAR_ISNOT_CLEAR = -1717;    // PreClear 되지 않음
    public const int RESULT_ENTDUN_WRONG_TIME_DUNGEON = -1720;    // 버전 문제왈 : 리쿠르팅 되어진 게실이 ~
    public const int RESULT_ENTDUN_INSUFFICIENT_PREMIUM_COIN = -1719;    // premium_coin 부족함

    /* Dungeon Loot result error code : -1730 ~ -1739 */
    public const int RESULT_NEXTDUN_LOOTING_TYPE_ERROR = -1730;    // 루팅 종류가 다른데???
    public const int RESULT_NEXTDUN_MAKING_RAID_BOSS_FAIL = -1731;    // 레이드 하는 보상에서 없다
    /* Dungeon Result Cell error code : -1740 ~ -1749 */
    public const int RESULT_RESULTCELL_IMPROPER_STEP = -1740;    // 잘못된 스탭이 들어왔다
    public const int RESULT_RESULTCELL_WRONG_FORMAT = -1741;    // 잘못된 패킷
    public const int RESULT_RESULTCELL_LOSE_BUT_DST_ALL_DEAD = -1742;
    public const int RESULT_RESULTCELL_REVENGE_BRES_NOT_EXIST = -1743;    // 부활 타겟이 없다

    /* LoseDungeon result error code : -1750 ~ -1799 */
    public const int RESULT_LOSEDUN_ACT_TYPE_ERROR = -1750;    //	actType 에러. 스트링으로 왔다
    public const int RESULT_LOSEDUN_RETRY_PACKET_ERROR = -1751;    //	Retry Packet 에러
    public const int RESULT_LOSEDUN_RETRY_INSUFFICIENT_COST = -1752;    //	Retry 때 코스트부족.
    public const int RESULT_LOSEDUN_NOT_RETRY_STEP = -1753;
    /* result revenge error code : -1790~-1799 */
    public const int RESULT_RESULTREVENGE_WRONG_PACKET = -1791;    //	packet format 상이
    public const int RESULT_RESULTREVENGE_NOT_THIS_STEP = -1792;    //	이 스탭이 아니다
    public const int RESULT_RESULTREVENGE_UNKNOWN_BRES = -1793;    //	알수없는 병렬 타입
    /* Play Dungeon Preclear Select Friend */
    public const int RESULT_SELECTSUPPORT_FRIEND_COST_ERROR = -1770;    //	친구 비용 연산 에러
    public const int RESULT_SELECTSUPPORT_MERCENARY_COST_ERROR = -1771;    //	용병 비용 연산 에러
    public const int RESULT_SELECTSUPPORT_UNDEFINED_ACT_TYPE = -1772;    //	정의되지 않는 액션 타입
    public const int RESULT_SELECTSUPPORT_SESSION_LOST = -1773;    //	aid, acnt 불일치
    public const int RESULT_SELECTSUPPORT_COOLTIME_FRIEND = -1774;    //	쿨타임 아직 남음
    public const int RESULT_SELECTSUPPORT_NOT_STEP = -1775;    //	적합한 스탭이 아님
    public const int RESULT_SELECTSUPPORT_WRONG_PACKET = -1776;    //	패킷 잘못됨
    public const int RESULT_SELECTSUPPORT_NOT_ENOUGH_FP = -1777;
    public const int RESULT_SELECTSUPPORT_NOT_ENOUGH_CASH = -1778;
    /* Play Dungeon Preclear Select Revenge */
    public const int RESULT_SELECTREVENGE_UNKNOWN_ACT_TYPE = -1782;    //	정의되지 않는 액션 타입
    public const int RESULT_SELECTREVENGE_WRONG_FORMAT = -1783;    //	패킷 포맷 에러
    public const int RESULT_SELECTREVENGE_NOT_STEP = -1784;    //	적합한 스탭이 아님
    public const int RESULT_SELECTREVENGE_NO_FRIEND_NO_LIST = -1785;    //	선택될 친구가 없음
    public const int RESULT_SELECTREVENGE_LIST_NOT_EXIST = -1786;    //	서버와 클라 리스트 차이남
    public const int RESULT_SELECTREVENGE_NO_UID_OR_WRONG_COST = -1787;    //	replace uid 값 잘못됨
    public const int RESULT_SELECTREVENGE_NOT_ENOUGH_FP = -1788;
    public const int RESULT_SELECTREVENGE_NOT_ENOUGH_CASH = -1789;
    public const int RESULT_SELECTREVENGE_NOT_ENOUGH_COIN = -1790;

    // --------------------------------------
    // dungeon clear list를 잃어버렸다.
    // --------------------------------------	
    public const int RESULT_DUEGEONCLEARLIST_SESSION_NOT_EXIST = -1701;    //	ACBttl.m_arStepReward == null

    /* raid boss result error code : -1900 ~ -1999 */
    public const int RESULT_ENTRAIDBOSS_ERROR_CONTROL_FLAG_IS_OFF = -1900;
    public const int RESULT_ENTRAIDBOSS_PACKET_ERROR = -1901;
    public const int RESULT_ENTRAIDBOSS_LOCKED = -1902;
    public const int RESULT_ENTRAIDBOSS_DB_FAIL = -1903;
    public const int RESULT_ENTRAIDBOSS_DENIED_BY_TRY_LIMIT_TIME = -1904;
    public const int RESULT_ENTRAIDBOSS_TIME_OVER = -1905;
    public const int RESULT_ENTRAIDBOSS_ALREADY_GONE = -1906;
    public const int RESULT_ENTRAIDBOSS_UID_NOT_EXIST = -1907;
    public const int RESULT_ENTRAIDBOSS_INSUFFICIENT_EN = -1908;
    public const int RESULT_ENTRAIDBOSS_ALREADY_CLEAR = -1909;
    public const int RESULT_RESULTRAIDBOSS_PACKET_ERROR = -1908;
    public const int RESULT_RESULTRAIDBOSS_NO_BATTLE_WITH_RAIDBOSS = -1909;
    public const int RESULT_RESULTRAIDBOSS_LOSE_PROCESS_FAIL = -1910;
    public const int RESULT_RESULTRAIDBOSS_UNKNOWN_BRES_TYPE = -1911;
    public const int RESULT_RESULTRAIDBOSS_REWARD_SESSION_LOST = -1930;

    //--------------------------------------------------
    //	Arena Error Code

    public const int RESULT_ARENA_ERROR_ARENA_IS_NONE = -2521; // 아레나가 없습니다. 진짜 서버 문제!
    public const int RESULT_ARENA_ERROR_INVALID_USERUID = -2500; // 잘못된 유저 uid
    public const int RESULT_ARENA_ERROR_PACKET_ERROR = -2501; // 패킷이 잘못되었다
    public const int RESULT_ARENA_ERROR_DB_ERROR = -2502; // DB 에러!
    public const int RESULT_ARENA_ERROR_NOT_A_ARENA_TIME = -2503;
    public const int RESULT_ARENA_ERROR_DEVIL_COUNT_ERROR = -2515; // 전략 악마 숫자가 잘못되었다
    public const int RESULT_ARENA_ERROR_DUEL_LACKS_ENERGY = -2511; // 대결에 필요한 에너지가 부족
    public const int RESULT_ARENA_ERROR_DUEL_LACKS_COIN = -2517; // 대결에 필요한 센터 코인 부족
    public const int RESULT_ARENA_ERROR_ALREADY_ON_DUEL = -2512; // 이미 코인 전(다른데서 대결 중, 근데 들어갈 수 있음)
    public const int RESULT_ARENA_ERROR_MATCHING_USER_IS_NONE = -2513; // 매칭될 상대가 없다
    public const int RESULT_ARENA_ERROR_USER_CARD_ERROR = -2514; // 유저의 카드가 게임 데이터에 없다
    public const int RESULT_ARENA_ERROR_CARDID_IS_NOT_IN_GAMEDATA = -2516; // 유저의 카드가 게임 데이터에 없다
    public const int RESULT_ARENA_ERROR_NOT_IN_USER_TABLE = -2522; // 유저정보가  _user_table에 없다!
    public const int RESULT_ARENA_ERROR_RANKER_IS_NONE = -2530; // 랭커정보가  _Ranker_table에 없다!
    public const int RESULT_ARENA_ERROR_RANKER_INSTANCE_INVALID = -2531; // 랭커정보의 인스턴스가 Null!
    public const int RESULT_ARENA_ERROR_CONTROL_FLAG_IS_OFF = -2540;

    //--------------------------------------------------
    //	Trade Error Code
    public const int RESULT_TRADE_NOT_EXIST = -2601;
    public const int RESULT_TRADE_TOKEN_ERROR = -2604;
    public const int RESULT_TRADE_NO_NORMAL_STATUS = -2612;
    public const int RESULT_TRADE_MAX_EXCESS = -2631;
    public const int RESULT_TRADE_RECEIVER_MAX_EXCESS = -2632;
    public const int RESULT_TRADE_NOT_ENOUGH_FP = -2640;
    public const int RESULT_TRADE_NOT_ENOUGH_COIN = -2641;
    public const int RESULT_TRADE_NOT_ENOUGH_CASH = -2642;
    public const int RESULT_TRADE_CARD_SETTING_ERROR = -2682;

    //--------------------------------------------------
    //	Attendance Error Code
    public const int RESULT_ATTENDANCE_ERROR_ALREADY_CHECK_TODAY = -2801;
    public const int RESULT_ATTENDANCE_ERROR_DB = -2802;

    //--------------------------------------------------
    //	카드 판매 Error Code
    public const int RESULT_SELLCARD_DONT_HAVE_CARD_ERROR = -1501;
    public const int RESULT_SELLCARD_DB_ERROR = -1502;
    //--------------------------------------------------

    //--------------------------------------------------
    //	최애 스킬 변경 Error Code
    public const int RESULT_SKILLSWAP_ERROR_INVALID_USERUID = -2900; // 월래 오류
    public const int RESULT_SKILLSWAP_ERROR_PACKET_ERROR = -2901; // 수신된 패킷이 잘못되었다
    public const int RESULT_SKILLSWAP_ERROR_LACKS_COIN = -2902; // 소비 재화(credit) 부족
    public const int RESULT_SKILLSWAP_ERROR_LACKS_LUCK_POTION = -2903; // 럭충 1개 이상
    public const int RESULT_SKILLSWAP_ERROR_CARDUID_ERROR_BASECARD = -2904; // 스킬을 전했는데, 로딩해보니 없다
    public const int RESULT_SKILLSWAP_ERROR_CARDUID_ERROR_OFFERCARD = -2905; // 스킬이 링크되었다, 로딩해보니 없다
    public const int RESULT_SKILLSWAP_ERROR_STATUS_ERROR_BASECARD = -2906; // 스킬을 전했는데, 로딩해보니 없다
    public const int RESULT_SKILLSWAP_ERROR_STATUS_ERROR_OFFERCARD = -2907; // 스킬이 링크되었다, 로딩해보니 없다
    public const int RESULT_SKILLSWAP_ERROR_BASCARD_A_SKILL_LUCKPOTION_ERROR = -2908; // 스킬을 전했는데 유니크 카드의 airial_count 값이 14000을 넘는다
    public const int RESULT_SKILLSWAP_ERROR_DB_ERROR = -2909; // DB문제 발생
    public const int RESULT_SKILLSWAP_ERROR_SESSION_ERROR = -2910; // 서버로드가 10초 이상 지연되어 세션 초기화
    public const int RESULT_SKILLSWAP_ERROR_LACKS_CASH = -2911; // 소비 재화(luck potion) 부족
    public const int RESULT_SKILLSWAP_ERROR_CONTROLL_FLAG_IS_OFF = -2914; //	controll flag is off
    //--------------------------------------------------
    //	카드 조합 Error Code

    public const int RESULT_CARD_COMBINE_ERROR_CARD_NOT_EXIST = -2100;//	게임 데이터에서 card_id를 얻어 오지 못함
    public const int RESULT_CARD_COMBINE_ERROR_PACKET_ERROR = -2101;//	수신된 패킷이 잘못되었음
    public const int RESULT_CARD_COMBINE_ERROR_INVALID_USERUID = -2102;//	패킷 검증에 실패 했음
    public const int RESULT_CARD_COMBINE_ERROR_INVALID_CARDID = -2103;//	servevr 로딩과 client 정보가 다름
    public const int RESULT_CARD_COMBINE_ERROR_BASECARD_EXP_IS_FULL = -2104;//	servevr 로딩과 client 정보가 다름
    public const int RESULT_CARD_COMBINE_ERROR_CALC_EXP_ERROR = -2105;//	servevr 로딩과 client 정보가 다름
    public const int RESULT_CARD_COMBINE_ERROR_BASECARDUID_IN_OFFERLIST = -2106;//	servevr 로딩과 client 정보가 다름
    public const int RESULT_CARD_COMBINE_ERROR_LACKS_COIN = -2109; //	소비 재화(credit) 부족
    public const int RESULT_CARD_COMBINE_ERROR_CONTROL_FLAG_IS_OFF = -2110;

    //--------------------------------------------------
    //	오토 스토어 Error Code

    public const int RESULT_SHOP_ERROR_BAD_PARAMETER = -2301;        // 잘못된 패킷
    public const int RESULT_SHOP_ERROR_NOT_ENOUGH_MONEY = -2302;        // 구매하는 유저의 회폐가 부족하다(없을때)
    public const int RESULT_SHOP_ERROR_ITEM_FULL = -2303;
    public const int RESULT_SHOP_ERROR_INVAID_USERUID = -2305; // 유저정보 에러
    public const int RESULT_SHOP_ERROR_ENERGY_IS_FULL = -2306; // 에너지가 꽉 차 있다
    public const int RESULT_SHOP_ERROR_ENERGY_MAX = -2311; // Energy의 종류별 최대치를 넘어가 있다.
    public const int RESULT_SHOP_ERROR_ALREADY_USED_DEPO = -2307; // 이미 사용한 선물 상자
    public const int RESULT_SHOP_ERROR_CONTROL_FLAG_IS_OFF = -2308; //	CONTROLLER TABLE CONTROLL FLAG가 OFF 되있을때
    public const int RESULT_SHOP_ERROR_ALREADY_BUY_ITEM = -2309; //	Only One 아이템이 두번째로 산것을 요청 했을 때.
    public const int RESULT_SHOP_ERROR_ALREADY_BUY_PACKAGE_ITEM = -2312; //	이미 해당 월드에 패키지를 구매 했습니다.

    //--------------------------------------------------
    //	롤링 공지 Error Code
    public const int RESULT_ROLLING_NOTICE_ERROR_ZERO_MSG = -3100;

    //-----------------------------------------------------------------------------------
    //	아이템 재장착 / 취소 에러 코드
    public const int RESULT_ITEMEQUIP_NO_COIN = -5501; // 버전 틀어짐으로 코인이 부족하다
    public const int RESULT_ITEMEQUIP_COST_OVER = -5507; // 재장착을 하려는데 코스트가 오버 되었다

    public const int RESULT_ITEMCANCEL_NO_CASH = -5601; // 버전 틀어짐으로 캐시가 부족하다

    public const int RESULT_KAKAO_HEART_ERROR_DAILY_NUM_MAX = -5002; // 하트요청 일수갯수 초과
    public const int RESULT_KAKAO_HEART_ERROR_ALREADY_SEND = -5032; // sendable, updated_at에서 1day시간 체크 fail일경우(24시간 지나지 않은경우)
    public const int RESULT_KAKAO_HEART_FLAG_IS_OFF = -5033;                    // 하트 보내기 컨트롤러가 Off 되어 있는 경우

    public const int RESULT_FACEBOOK_INVITE_NOT_POSSIBLE_TIME = -5500;                // 페이스북 초대에 대한 제한 시간 

    public const int RESULT_FRIEND_HEART_ERROR_ALREADY_SEND = -5502; // 이미 하트를 보냈습니다.
    public const int RESULT_FRIEND_HEART_ERROR_PACKET = -5503; // 패킷오류입니다.

    public const int RESULT_DARKNESS_ERROR_RANKING_SERVER_IS_DEAD = -5101; // 랭킹 서버가 초기화중입니다.

    public const int RESULT_NORTATOR_API_ERROR = -6000; // LoginAPI에서 어떤 문제가 발생한다
    public const int RESULT_NORTATOR_API_KEY_ERROR = -6001; // LoginAPI에서 mba_key 오류.  ( mba_key 없어짐 )
    public const int RESULT_NORTATOR_API_HTTP_ERROR = -6002; // LoginAPI에서 HTTP 오류.
    public const int RESULT_NORTATOR_API_URL_ERROR = -6003; // 호출한 URL이 잘못됨.

    //-----------------------------------------------------------------------------------
    //	월드보스 관련 에러

    public const int RESULT_GLOBAL_RAID_INFO_CONTROL_FLAG_OFF = -6200; // End Point 유저의 월드보스 이벤트 정보를 얻어오는 에러
    public const int RESULT_GLOBAL_RAID_INFO_PACKET_ERR = -6201; // 월드보스 정보 패킷 오류
    public const int RESULT_GLOBAL_RAID_INFO_HP_MEMORY_LOST = -6202; // 월드보스의 HP가 없다.
    public const int RESULT_GLOBAL_RAID_SERVER_IS_DEAD = -6203; // 서버가 죽었다.

    public const int RESULT_GLOBAL_RANKER_PACKET_ERR = -6211; // 월드보스 유저 정보의 패킷 오류

    public const int RESULT_ENT_GLOBAL_RAID_CONTROL_FLAG_OFF = -6220; // 월드보스 이벤트 기간이 끝났다.
    public const int RESULT_ENT_GLOBAL_RAID_PACKET_ERR = -6221; // 월드보스 입장 요청 패킷 오류
    public const int RESULT_ENT_GLOBAL_RAID_EMPTY = -6222; // 월드보스 Game Data가 없다.
    public const int RESULT_ENT_GLOBAL_RAID_WRONG_UID = -6223; // 알 수 없는 월드보스 UID
    public const int RESULT_ENT_GLOBAL_RAID_TIMEOVER = -6224; // 해당 월드보스 이벤트가 종료되었다
    public const int RESULT_ENT_GLOBAL_RAID_DEAD = -6225; // 이벤트 보스가 이미 죽은 상태이다.
    public const int RESULT_ENT_GLOBAL_RAID_NOT_ENOUGH_COST = -6226; // 코스트가 부족함;;
    public const int RESULT_ENT_GLOBAL_RAID_MY_RANK_DB_EMPTY = -6227; // 유저의 Global Raid DB 테이블에 기록이 없다.
    public const int RESULT_ENT_GLOBAL_RAID_UNVALID_USERUID = -6228; // 유효하지 않은 유저 UID

    public const int RESULT_RESULT_GLOBAL_RAID_PACKET_ERR = -6241; // 월드보스 결과 패킷 에러
    public const int RESULT_RESULT_GLOBAL_RAID_EMPTY = -6242; // 월드보스 결과 패킷. 유저 Global Raid DB table 정보가 없다.
    public const int RESULT_RESULT_GLOBAL_RAID_WRONG_UID = -6243; // 월드보스 결과 패킷. 알 수 없는 월드보스 UID
    public const int RESULT_RESULT_GLOBAL_RAID_TIMEOVER = -6244; // 월드보스 결과 패킷. 이벤트 시간이 끝났다.
    public const int RESULT_RESULT_GLOBAL_RAID_DEAD = -6245; // 월드보스 결과 패킷. 이벤트 HP 가 0 이하이다.
    public const int RESULT_RESULT_GLOBAL_RAID_NOT_ENOUGH_COST = -6246; // 월드보스를 돌렸는데 원본 에너지가 부족하다-_-
    public const int RESULT_RESULT_GLOBAL_RAID_YOU_ARE_NOT_ON_BATTLE = -6247; // 월드보스 대결 중이 아닌데, 결과 처리가 들어왔다.
    public const int RESULT_RESULT_GLOBAL_RAID_REWARD_DB_PROCESS_FAIL = -6248; // 보상 처리 규칙에 맞지 않아 보상 못 줌

    //-----------------------------------------------------------------------------------
    //	업적 에러
    public const int RESULT_ACHIEVEMENT_CONTROL_FLAG_ERROR = -6900; // ADMIN ACHIEVEMENT gamedata contorll flag를 가져오는 중에 에러남
    public const int RESULT_ACHIEVEMENT_NOT_ENOUGH_ERROR = -6902; // 보상 받기에 필요한 업적 Point가 부족함.
    public const int RESULT_ACHIEVEMENT_MAILBOX_FULL_ERROR = -6904; // 보상 받을 메일 공간이 없다.

    public const int RESULT_INVALID_TITLE_ERROR = -6800; // 요청 data(title variation?)가 유효하지 않음 
    public const int RESULT_DB_READ_ERROR = -6801; // db read 중 에러 


    public const int HTTPERROR_SESSION_EXPIRED = 999;
    public const int HTTPERROR_GAME_DATA_NOT_COMPATIBLE = 998;
    public const int HTTPERROR_LOGINTIME_OVER = 997;
    public const int HTTPERROR_LAST_PACKET_IS_NONE = 996;
    public const int HTTPERROR_NO_SESSIONID_IN_COOKIE = 995;
    public const int HTTPERROR_SERVER_CHECK = 992;
    public const int HTTPERROR_SERVER_BUSY = 991;
    public const int HTTPERROR_SESSION_IS_NOT_MATCH = 994;
    public const int HTTPERROR_CLIENT_VERSION_IS_OLD = 993;
    public const int HTTPERROR_GENERIC_ERROR = 990;
    public const int HTTPERROR_BAD_GATEWAY = 502;
    public const int HTTPERROR_REQ_QUIT = 988;

    //--------------------------------------------------
    //	악마 전승 Error Code
    public const int RESULT_DEVILUPGRADE_INVALID_CARDUID = -3501;
    public const int RESULT_DEVILUPGRADE_ERROR_CONTROLL_FLAG_IS_OFF = -3508;


    //--------------------------------------------------
    //	실버 뽑기 Error Code
    public const int RESULT_SIVERGACHA_ERROR_CONTROLL_FLAG_IS_OFF = -3600;

    // --------------------------------------
    // TODAY CARD ERRORS
    // --------------------------------------	
    public const int TODAY_CARD_ERROR_GAMEDATA_ERROR = -3000;    // 게임 데이터 로딩중 실패
    public const int TODAY_CARD_ERROR_DONOT_SUCCESS_ERROR = -3001;    // 아직 쿠키 조건을 달성하지 못해서 안준당.
    public const int TODAY_CARD_ERROR_ALREADY_REWARDED_ERROR = -3002;    // 이미 쿠키를 준 상태
    public const int TODAY_CARD_ERROR_DB_ERROR = -3003;    // DB 에러
}

#if UNITY_EDITOR
[System.Serializable]
public class InspectorNode
{
    [SerializeField]
    public string visible_name;
    public GameObject node;
}
#endif

	// 선물함의 데이타 하나
public struct GiftData
{
	public int mailuid;
	public int wuseruid;
	public string wnickname;
    public int wuserlevel;
	public List<object> msg;
	public string atype;
	public int aqty;
	public int status;
	public int card_id;
	public uint unix_timestamp;

    public GiftData( int _mailuid, int _wuseruid, string _wnickname, int _wuserlevel, List<object> _msg, string _atype, int _aqty, int _status, int _card_id, uint _time )
    {
		mailuid   = _mailuid ;
		wuseruid  = _wuseruid ;
		wnickname = _wnickname ;
        wuserlevel = _wuserlevel;
		msg       = _msg ;
		atype     = _atype ;
		aqty      = _aqty ;
		status    = _status ;
		unix_timestamp = _time ;
		card_id = _card_id;
	}
} ;

// 던젼 하나에 대한 정보.
public class DungeonData
{
    public int dun_id;
    public int name_id;
    public int area_id;
    public bool is_cleared;
    public bool is_event;
    public int[] need_resource; // 0 : energy, 1 : fp, 2 : event coin , 3 : silver
    public int need_level;         // 게시 가능 레벨 제한
    public int clear_count; // 클리어(campleete) 횟수
    public Dictionary<string, object> clear_point; // 클리어시 선물 상자(기본/bbare)
    public int current_cnt;  // 현재 입장 카운트 : 20151006 new scene에서 추가
    public int limit_cnt;    // 입장 제한	  : 20151006 new scene에서 추가

    public enum ENTERANCE_COST
    {
        ENERGY,
        FP,
        EVENT_COIN,
        SILVER,
        MAX
    }

	public DungeonData( int id, int _name_id, int _area_id, bool clear, bool _event, int energy, int fp, int coin, int silver, int level, int count, Dictionary<string,object> _clear_point, int cur_cnt, int limit )
	{
        dun_id = id;
        name_id = _name_id;
        area_id = _area_id;
		is_cleared = clear;
		is_event = _event;
        need_resource = new int[] {energy, fp, coin, silver};
		need_level = level;
		clear_count = count;
		clear_point = _clear_point;
        current_cnt = cur_cnt;
        limit_cnt = limit;
	}	
};

//---------------------------------------------------
//
//	용병 정보
//
public class Mercenary
{
    public int id;                      // Player Card UID
    public int cost;
    public string nickname;             // Player Nickname
    public int level;                   // 현재 레벨 
    public Card card;                   // 후보의 카드 정보
    public uint utime;               // 카드가 착용된 시간

    public Mercenary( int _id, int _cost, string _nickname, int _level, Card _card, uint _utime = 0 )
    {
        id = _id;
        cost = _cost;
        nickname = _nickname;
        level = _level;
        card = _card;
        utime = _utime;
    }
}

public class Pair<T, V>
{
    public T k;
    public V v;

    public Pair( T k, V v )
    {
        this.k = k;
        this.v = v;
    }
}

public class DungeonInfo
{
	public int id;
	public int need_energy;
	public int min_user_level;
	public int length;
	public string name;
};

// 보상 갯수를 계산상 필요로 하여 StepMgr 이전에 선언후 사용
public class StepReward {

	public struct Goods
	{
		public int  coin ;
		public int  exp ;
		public int  FP ;
		public int  PP ;
		public int  fp ;
		public int  eventcoin ;
		public int  cash ;
		public int  hpo ;
		public int  phpo ;
		public int  wppo ;
		public int  epo ;
        public int lpo;
	}

	public struct Lose_Reward
	{
		public int exp;                                 // 패배 경험치.
		public int coin;                                // 패배시 보상으로 얻은 코인.
		public int fp;                                 // 패배시 보상으로 얻은 프랜드 포인트.
		public int eventcoin;                                 // 패배시 보상으로 얻은 이벤트 코인.
	}

	public bool is_player_win ;

	public DUNGEON.DUNGEON_STEP_TYPE step_type ;
	public Def.BATTLE_TYPE brt ;
	public Def.LOOTING_TYPE  lrt ;
    public Def.DISCOVERY_TYPE drt ;
    public Goods goods ;
	public Goods lose_goods ;
	public Lose_Reward lose_reward ;
	public int watchpoint ;
	public int 	pos ;
	public int 	energy ;
	public string type_string ;

	// 아이템 정보 1개만...
	// Skill Swap Card
	public Card card;

	// 치료의 물약의 효과
	public int hp_heal_without_death ; //즉사를 즉사 면역으로 판별 했을때(즉사가 없을시에도 카운트)
	public int hp_heal ;

	// 전투 결과에 대한 갯수 정보 - 주(승리), 보물(드롭 스킬 or 보석), 즉사(DeathBlow), 가차(x), 즉사 면역(전투중에 즉사 회피 했음)
	public List <int> kind_amount;

	// Boss battle Reward
	public int boss_id;

	public void Clear()
	{
		is_player_win = false;		
		goods.coin = 0;
		goods.exp = 0;
		goods.FP = 0;
		goods.PP = 0;
		goods.fp = 0;
		goods.cash = 0;
		goods.eventcoin = 0;
		goods.hpo = 0;
		goods.phpo = 0;
		goods.wppo = 0;
		goods.epo = 0;
        goods.lpo = 0;
		watchpoint = 0;
		pos = 0;
		card = null;
		hp_heal_without_death = 0;
		hp_heal = 0;
		kind_amount.Clear();
		boss_id = 0;
        energy = 0;

		// 패배 보상
		lose_reward.exp = 0;
		lose_reward.coin = 0;
		lose_reward.fp = 0;
		lose_reward.eventcoin = 0;
	}
}


//------------------------------------------------------------------------------
//
public class MiniAlbumInfo
{
	public int                album_id;
	public bool				  is_complete;
	public List<int>          album_card_ids;
	public List<int>          matchers;
	public bool has_reward;
};

//-----------------------------------------------------------
//	Kakao API 에서 가져오는 Kakao Friend 자료구조
//
public class KakaoFriend
{
	public int rank ;
	public int 	fri_rank ;						//	친구 레벨
	public int		devil_id;						//	악마랜드 id
	public string nickname ;					//	악마랜드 닉네임
	public int		process;                        //	진행도
	public long	MemberNo;						//	카카오 멤버 넘버ㅡ
	public string	party_rank;					//	파티 악마 이미지	
	public string kknick;					//	카카오 닉네임
	public string kkuid;							// 카카오의 uuid
	public string kk_URL;						//	카카오 프로파일 이미지 URL

	public int uid;

	public bool		is_giftable ;
	public bool		is_invitable = true ;
	public bool		is_kakaoMsgBlocked;
	public uint    inviteitme;                  //  마지막으로 하트를 선물 한 시간
	public uint    heartcooltime;      //	하트 쿨타임
}

public class RaidFriend
{
	public int uid;
	public string nickname;
	public int process;
	public int leader_id;
	public string party_rank;
}

public class ResolutionFixForGal2:MonoBehaviour
{
	// 기본적인 Const 정보
	private const float cameraSizeDefault = 636;

	private static ResolutionFixForGal2 p_instance = null;

	// Height 상태
	public double updateHeight;
	public double startHeight;

	// Camera CenterPos
	public Transform cameraTransform;
	public Camera cameraMain;

	// =================================================
	// Windows Instance
	// =================================================
	public static ResolutionFixForGal2 Instance{
		get{
			if( p_instance == null )	p_instance = FindObjectOfType(typeof(ResolutionFixForGal2))as ResolutionFixForGal2;
			if( p_instance == null )	{    GameObject obj = new GameObject("ResolutionFixForGal2"); p_instance = obj.AddComponent(typeof(ResolutionFixForGal2)) as ResolutionFixForGal2; }
			return p_instance;
		}
	}

	void Start()
	{
		cameraTransform = Camera.mainCamera.transform;
		cameraMain = Camera.mainCamera.camera;

		if (SystemInfo.deviceModel == "samsung SHW-M250S") {
			// Height 설정
			startHeight = Screen.height;
		} else {
			// 소유자가 아니라면 제거한다
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		p_instance = null ;        
	}

	void OnApplicationQuit()
	{ 
		p_instance = null ;        
	}

	void Update()
	{
		// 현재 Height 저장
		updateHeight = Screen.height;
		if (TouchScreenKeyboard.visible == true || updateHeight != startHeight)
		{
			float changeRate = (float)(updateHeight / startHeight);

			float visibleArea = cameraSizeDefault - (cameraSizeDefault * changeRate);

			// 카메라 사이즈를 변형
			cameraMain.orthographicSize = cameraSizeDefault * changeRate;
			cameraTransform.localPosition = new Vector3(0,visibleArea,0);

		} else {
			// 기존 크기로 유지.
			cameraMain.orthographicSize = cameraSizeDefault;
			cameraTransform.localPosition = new Vector3(0,0,0);

			this.enabled = false;
		}
	}

}

/// <summary>
/// App.def. App loads it once at start-up; nothing in the game reads a value from it.
/// </summary>
public class Define
{
	public void Load()
	{
	}
}
