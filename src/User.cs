using System.Collections.Generic;

public class User
{
  public int root_of_darkness = 0;

  // 서버로 부터 받는 정보들을 묶음으로써 가독성 향상 및 확장성 고려
  public UserInfo user_info = new UserInfo();
  public AssetInfo asset_info = new AssetInfo();
  public ArenaInfo arena_info = new ArenaInfo();
  public RaidInfo raid_info = new RaidInfo();

  public User()
  {}

  /// <summary>
  /// maxcardnum must hold at least three entries; the default card limit is entries 0 and 2 added,
  /// e.g. 50 and 10 give 60, and entry 1 is the per-level increase.
  /// </summary>
  public User(string useruid, int lvl, int exp, string nickname, string greeting,
              int party_leader, string party_rank, int fp, int numfriend, int numcard, List<object> maxcardnum, int pp, int tradebox, int _class, int rating, int rank, int win, int lose, int dr)
  {
    // The last three user fields start at zero because the server data here does not supply them.
    user_info.Init(useruid, lvl, exp, nickname, greeting, party_leader, party_rank, dr, 0, 0, 0);
    asset_info.Init(fp, numfriend, numcard, pp, tradebox);
    arena_info.Init(0, _class, rating, rank, win, lose);
    user_info.Set_DEFAULT_CARD_MAX(maxcardnum.Get<int>(0) + maxcardnum.Get<int>(2));
    user_info.Set_CARD_MAX_PER_LVL(maxcardnum.Get<int>(1));
  }

  public string Get_useruid() {return user_info._useruid;}
  public void Set_useruid(string useruid) {user_info._useruid = useruid;}


  /// <summary>
  /// Resets the user ID.
  /// 로그 아웃시 계정이 바꼇을 때 RequestGetUser()함수의 m_user_id 가 이전 값이 유지되어 true 가 되는 것을 방지하기 위함
  /// </summary>
  public void ResetUserID() {
    user_info._useruid = string.Empty;
  }
}
