/// <summary>
/// 다른 컨트롤에 의해 진행되는 입력 상태
/// </summary>
public enum INPUT_STATUS
{
    /// <summary>
    /// The members are numbered 0 onward in declaration order.
    /// </summary>
    SCREEN_MGR_OUT = 0,     // screen_mgr ani out 이벤트의 일반 버전
    BACK_BTN_DLG_IN,        // 백버튼 팝업, 외부 컨트롤에 의한 추가 고지창 in 이벤트
    BACK_BTN_DLG_OUT,       // 백버튼 팝업, 외부 컨트롤에 의한 추가 고지창 out 이벤트
    DLG_COMP_IN,            // 알림창, 팝업창 등장 이벤트
    DLG_COMP_OUT,           // 알림창, 팝업창 퇴장 이벤트
    LOGIN_ANI_IN,           // login 애니메이션 in 이벤트검사
    CALLER_GOTO_TITLE,      // caller에 의한 타이틀로 이동.
};

/// <summary>
/// NONE comes first, so default(BATTLE_WINNER) is NONE.
/// </summary>
public enum BATTLE_WINNER
{
    NONE,
    PLAYER,
    ENEMY,
}
