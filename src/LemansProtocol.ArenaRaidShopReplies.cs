/*
 * Handles server replies for revenge, arena, skill swap, attendance, main explore, raid boss, item
 * use, support selection and shop calls. Each R-method receives the parsed reply dictionary,
 * usually calls CheckError first and stops on a non-zero result. It then copies fields into shared
 * client state (App.my, App.acm, App.em, App.sv) and drives the screen stack App.sm or the modal
 * stack App.mdm. Many replies are positional lists read by fixed index, so field order must match
 * the server. State is written before screens are pushed or invalidated, so the UI reads the new
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class LemansProtocol : HttpCaller
{
  #region for revenge

  /// <summary>
  /// Parses the revenge cell's reward into a StepReward, then advances the dungeon through
  /// NextCell_Revenge. The wallet is applied first so balances are current when the next cell is
  /// shown.
  /// </summary>
  void RselectRevenge(Dictionary<string, object> dic)
  {
    // A non-zero result from CheckError means the reply carried an error, and nothing is updated.
    if (CheckError(dic) != 0)
      return;

    var wallet = dic.Get<Dictionary<string, object>>("wallet");
    App.my.SetWallet(wallet);

    var cell = dic.Get<Dictionary<string, object>>("cell");

    var type = cell.Get<string>("type");
    
    var reward = cell.Get<Dictionary<string, object>>("reward");
    var sr = new StepReward();
    // Reward fields are read only when the cell carries a reward dictionary; otherwise the
    // StepReward keeps its defaults.
    if (reward != null)
    {
      sr.watchpoint = reward.Get<int>("wp");
      sr.goods.exp = reward.Get<int>("exp");
      sr.goods.fp = reward.Get<int>("fp");
      sr.goods.eventcoin = reward.Get<int>("ec");
      sr.goods.PP = reward.Get<int>("pp");
      sr.goods.coin = reward.Get<int>("coin");
      sr.energy = reward.Get<int>("en");

      var card = reward.Get<List<object>>("card");
      if (card != null)
        sr.card = App.fn.GetCard(card);

      sr.type_string = type;
      sr.step_type = DUNGEON.DUNGEON_STEP_TYPE.REVENGE;
      // The battle type is derived from the same "type" string that is stored in type_string.
      sr.brt = App.fn.ConvertStringToBattleType(type);
    }

    if (cell != null)
      NextCell_Revenge(cell);
  }

  #endregion for revenge

  #region arena

  /// <summary>
  /// Reads the player's arena record from the positional "myinfo" list and opens the arena main
  /// screen.
  /// </summary>
  void RarenaMyinfo(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    // Indexes 4 through 9 are fixed positions in the server list; indexes 0-3 are not read here.
    var myinfo = dic.Get<List<object>>("myinfo");
    var win = myinfo.Get<int>(4); //승리
    var lose = myinfo.Get<int>(5); //패배
    var rem_fp = myinfo.Get<int>(6); //남은 fight point
    var ml_fp = myinfo.Get<int>(7); //max_last_fp
    var rem_rep = myinfo.Get<int>(8); //남은 arena point
    var ml_rep = myinfo.Get<int>(9); //max_last_arena point

    var rt = dic.Get<int>("resulttime"); //랭킹 결과 나온 시간.

    // Init takes its arguments in a different order than the list: max-last arena point comes
    // first and remaining arena point last.
    App.my.arena_info.Init(
      ml_rep, win, lose, rem_fp, ml_fp, rem_rep);

    App.my.arena_info.SetResultTime((uint)rt);

    // The screen is pushed only after arena_info is populated, so ScArenaMain can read it when it
    // opens.
    App.sm.PushCom<ScArenaMain>("pnl_arena_main", null);
  }

  /// <summary>
  /// Handles the arena duel reply. The arena main screen is unfrozen on both error and success, and
  /// the arena queue opens only on success.
  /// </summary>
  void RarenaDuel(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
    {
      // Expects the arena screen on top of the screen stack; FreezeOff releases it even on failure
      // so the player can act again.
      var sc = App.sm.PeekComp<ScArenaMain>();
      sc.FreezeOff();
      return;
    }

    var wallet = dic.Get<Dictionary<string, object>>("wallet");
    App.my.SetWallet(wallet);

    App.my.InvalidateInfoPanel();
    App.my.arena_info.SetResultTime((uint)dic.Get<int>("resulttime"));

    var com = App.sm.PeekComp<ScArenaMain>();
    com.FreezeOff();
    com.OpenArenaQueue();
  }

  void RarenaResult(Dictionary<string, object> dic)
  {
    // This handler reads "res" itself instead of calling CheckError, so no generic error handling
    // runs.
    int res = dic.Get<int>("res");
    switch (res)
    {
      // res 0 means success. Every other code, including -2521, only clears the fighting state
      // through ResetFighting.
      case 0:
        // result ok
        var wallet = dic.Get<Dictionary<string, object>>("wallet");
        App.my.SetWallet(wallet);

        int n_arena_rank = dic.Get<int>("arenarank");
        int n_arena_cls = dic.Get<int>("arenaclass");

        var reward = dic.Get<Dictionary<string, object>>("reward");
        // "arep" in reward is passed to the dialog as winpoint. The wallet's own "arep" value is
        // what UpdateInfo receives below.
        int win_p = reward.Get<int>("arep"); //승리포인트
        int en = reward.Get<int>("en");
        int fp = reward.Get<int>("fp");

        var result = dic.Get<Dictionary<string, object>>("result");
        var n_win = result.Get<int>("win");
        var n_lose = result.Get<int>("lose");
        var enemylist = result.Get<List<object>>("enemylist");

        // logic 1 : dlg_rank_result
        var arena_list = new List<DlgRankResult.ResultData>();
        // Each enemy entry is a positional list: index 0 is the result, and 3-7 are nickname,
        // party leader, level, class and rating. Indexes 1 and 2 are skipped.
        for (int i = 0; i < enemylist.Count; ++i)
        {
          var tuple = enemylist.Get<List<object>>(i);

          var rd = new DlgRankResult.ResultData();
          rd.m_result = tuple.Get<int>(0);
          rd.m_nickname = tuple.Get<string>(3);
          rd.m_party_leader = tuple.Get<int>(4);
          rd.m_level = tuple.Get<int>(5);
          rd.m_class = tuple.Get<int>(6);
          rd.m_rating = tuple.Get<int>(7);
          arena_list.Add(rd);
        }

        // logic 2 : 승리 포인트의 변화..
        var data = new Dictionary<string, object>();
        data.Add("result_data", arena_list);
        data.Add("en", en);
        data.Add("fp", fp);
        data.Add("winpoint", win_p);

        var dlg = App.mdm.PushComp<DlgRankResult>("dlg_rank_result", data);
        // UpdateData is called right after the push so the dialog fills from the context just
        // passed.
        dlg.UpdateData();
        // The achievement is credited with the number of enemy entries as its count.
        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.ARENA_ENTER, -1, arena_list.Count);

        App.my.arena_info.Add_Win(n_win);
        App.my.arena_info.Add_Lose(n_lose);
        // Wins and losses are added as deltas, while rank, arena points and class are passed to
        // UpdateInfo.
        App.my.arena_info.UpdateInfo(n_arena_rank, wallet.Get<int>("arep"), n_arena_cls);

        // UI 변경
        App.sm.PeekComp<ScArenaMain>().InvalidateInfo();
        App.my.InvalidateInfoPanel();

        break;
      case -2521:
      default:
        App.my.arena_info.ResetFighting();
        break;
    }
  }

  /// <summary>
  /// Builds ranker rows from the positional "ranker" list. It then either refreshes the open rank
  /// screen in place or pushes that screen.
  /// </summary>
  void RarenaRanker(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    // ranker를 만든다.
    var rankerinfos = dic.Get<List<object>>("ranker");
    var rankerlist = new List<ScRankInfo.RankerInfo>();

    for (int i = 0; i < rankerinfos.Count; ++i)
    {
      var rankinfo = rankerinfos.Get<List<object>>(i);

      var ranker = new ScRankInfo.RankerInfo();
      // Positional layout: 0 rank, 1 user id, 2 rating, 3 name, 4 party leader, 5 party rank as a
      // string, 6 level, 7 class, 8 win, 9 lose.
      ranker._user_id = rankinfo.Get<int>(1);
      ranker._name = rankinfo.Get<string>(3);
      ranker._party_leader = rankinfo.Get<int>(4);
      ranker._party_rank = rankinfo.Get<string>(5);
      ranker._class = rankinfo.Get<int>(7);
      ranker._rating = rankinfo.Get<int>(2);
      ranker._level = rankinfo.Get<int>(6);
      ranker._rank = rankinfo.Get<int>(0);
      ranker._win = rankinfo.Get<int>(8);
      ranker._lose = rankinfo.Get<int>(9);
      rankerlist.Add(ranker);
    }

    //랭킹의 마지막인지 아닌지.
    var next = dic.Get<int>("next");

    // If the rank info screen is already on top, its context is overwritten rather than pushing a
    // second copy.
    if (App.sm.Peek().pnl_name.Equals("pnl_rank_info") == true)
    {
      //있으면 array 형태로 받는다.
      var ctx = App.sm.PeekCTX();
      var info = ctx.Get<List<ScRankInfo.RankerInfo>>("ranker_info");
      // The old list is cleared before the context entry is reassigned to the new list.
      info.Clear();

      ctx["ranker_info"] = rankerlist;
      ctx["next"] = next;

      // The screen redraws only after both "ranker_info" and "next" are written, so it sees a
      // matching page and end flag.
      App.sm.PeekComp<ScRankInfo>().InvalidateRankList();
    }
    else
    {
      var data = new Dictionary<string, object>();
      data.Add("ranker_info", rankerlist);
      data.Add("next", next);
      // A fresh push supplies the same two keys that the in-place path writes.
      App.sm.Push("pnl_rank_info", data);
    }
  }

  #endregion

  #region for skillswap

  // 스킬 스왑 예비 테스트..
  void RpreSkillswap(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    // The reply is forwarded unparsed, and the skill swap group reads the preview fields itself.
    App.sm.PeekComp<ScDevilWork>().grp_skill_swap.SwapPre(dic);
  }

  void Rskillswap(Dictionary<string, object> dic)
  {
    // GetOut is passed to CheckError as an extra argument, unlike the other handlers here.
    if (CheckError(dic, GetOut) != 0)
      return;

    // The success sound plays before the result screen processes the reply.
    App.sound.Play(Def.SOUND.se_skill_success);
    App.sm.PeekComp<ScSkillSwapResult>().SkillSwapReq(dic);
  }

  #endregion

  #region 새로 추가된 call

  /// <summary>
  /// On res 0, stores attendance, daily flags, sticker count and recontract counts, then rebuilds
  /// the achievement lists grouped by type. Other res values are ignored.
  /// </summary>
  void Rcheckattendance(Dictionary<string, object> dic)
  {
    var res = dic.Get<int>("res");
    if (res == 0)
    {
      var att = dic.Get<int>("attendance");
      App.my.daily_event.daily_evt_check_cnt = att;
      // The login event dialog opens right after the attendance count is stored, before the
      // remaining fields are read.
      GoScreenManager.Inst.CoOpenLoginEventDlg();

      var first_darkness = dic.Get<int>("firstdarkness");
      App.my.daily_event.first_darkness = first_darkness;

      var st = dic.Get<int>("sticker");
      App.my.wallet_info.Set_sticker(st);

      var dailycount = dic.Get<Dictionary<string, object>>("dailycount");
      App.my.SetOptRecontractCnt(dailycount);

      var achieve = dic.Get<Dictionary<string, object>>("achieve");
      var doings = achieve.Get<List<object>>("doings");
      var dones = achieve.Get<List<object>>("dones");

      // Completed achievement ids arrive as boxed objects and are unboxed to int; a non-int
      // element would throw InvalidCastException.
      App.acm.complete_achieve_lst 
        = dones.ConvertAll<int>(new Converter<object,int>(o => (int)o));

      var main_achieves = new List<AchieveManager.Achieve>();
      var daily_achieves = new List<AchieveManager.Achieve>();
      var normal_achieves = new List<AchieveManager.Achieve>();

      // Each doings entry is a list of the achievement index followed by a list of int values.
      foreach (List<object> cell in doings)
      {
        var index = cell.Get<int>(0);
        var achieves = cell.Get<List<object>>(1).ConvertAll(o => (int)o);
        var achieve_item = new AchieveManager.Achieve(index, achieves);

        // The category comes from the local achievement table, keyed by the index the server sent.
        // Categories other than DAILY, NORMAL and MAIN are dropped.
        Def.ACHIEVE_TYPE type = (Def.ACHIEVE_TYPE)
          App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST,
                          DATA_DB.ACHIEVEMENT_LIST.type, index);
        switch (type)
        {
          case Def.ACHIEVE_TYPE.DAILY:
            daily_achieves.Add(achieve_item);
            break;
          case Def.ACHIEVE_TYPE.NORMAL:
            normal_achieves.Add(achieve_item);
            break;
          case Def.ACHIEVE_TYPE.MAIN:
            main_achieves.Add(achieve_item);
            break;
        }
      }
      App.acm.m_achieve_lst = main_achieves;
      // Subtracting ids sorts in ascending order; for example, ids 7 and 3 give 4, so 3 comes
      // first.
      App.acm.m_achieve_lst.Sort((x, y) => x.id - y.id);
      App.acm.d_achieve_lst = daily_achieves;
      App.acm.d_achieve_lst.Sort((x, y) => x.id - y.id);
      App.acm.n_achieve_lst = normal_achieves;
      App.acm.n_achieve_lst.Sort((x, y) => x.id - y.id);
    }
  }

  /// <summary>
  /// Only checks the reply for an error; nothing else happens on success.
  /// </summary>
  void RtodaycardReward(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;
  }

  #endregion

  /// <summary>
  /// Processes the main explore reply: counters, server control flags, event setup and a monthly
  /// reward reset. It then navigates to the main explore screen and shows at most one tutorial
  /// prompt or requests an attendance check.
  /// </summary>
  void RmainExplore(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    //mailcount, tradecount, raidbosscount, jackpot
    var mlist = dic.Get<List<object>>("mailcount");
    // mailcount is positional: mail, request, event and notice, plus a fifth count that is passed
    // last to InitInfo.
    var n_mail = mlist.Get<int>(0);
    var n_req = mlist.Get<int>(1);
    var n_evt = mlist.Get<int>(2);
    var n_noti = mlist.Get<int>(3);
    var n_100m = mlist.Get<int>(4);
    var trade_c = dic.Get<int>("tradecount");
    var raid_c = dic.Get<int>("raidbosscount");
    var jackpot = dic.Get<int>("jackpot");
    var root_of_darkness = dic.Get<int>("root_of_darkness");
    App.my.user_info.Set_dungeon_record(root_of_darkness);
    // server_time is read as uint and used for both the month check and the day-change check
    // below.
    var stime = dic.Get<uint>("server_time");
    var globalraid = dic.Get<int>("globalraid");
    App.my.SetBossRaidState(globalraid);
    var grb_season_id = dic.Get<int>("grb_season_id");
    App.my.raid_season_id = grb_season_id;

    // 서버 컨트롤 값 입력..
    var cflag = dic.Get<Dictionary<string, object>>("control_flag");
    int open_dungeon = cflag.Get<int>("dungeon");
    int open_shop = cflag.Get<int>("shop");
    int open_gacha = cflag.Get<int>("gacha");
    int open_combine = cflag.Get<int>("combine");
    int open_recontract = cflag.Get<int>("recontract");
    int open_skillswap = cflag.Get<int>("skillswap");
    int open_unlock_devil_upgrade = cflag.Get<int>("devilupgrade");
    int open_unlock_six_star = cflag.Get<int>("sixstarupgrade");
    int open_unlock_orpview = cflag.Get<int>("orpview");
    int open_cash_charge = cflag.Get<int>("cash_charge");
    int open_achieve = cflag.Get<int>("achievement");

    App.sv.control_flag.Init(open_dungeon, open_shop, open_gacha, open_combine, open_recontract, open_skillswap,
      open_unlock_devil_upgrade, open_unlock_six_star, open_unlock_orpview, open_cash_charge, open_achieve);

    App.my.com_info.InitInfo(n_mail, n_req, n_evt, n_noti, trade_c, raid_c, jackpot, n_100m);

    var eventinfo = dic.Get<Dictionary<string, object>>("event");

    var main_event_id = eventinfo.Get<int>("main");
    var daily_event_id = eventinfo.Get<int>("gacha");
    var event_banner_id = eventinfo.Get<int>("event_banner_id");
    var daily_card_exp = eventinfo.Get<int>("daily_card_exp");
    var main_event_type = eventinfo.Get<int>("main_event_type");
    var event_gacha_type = eventinfo.Get<int>("event_gacha_type");
    var daily_devilpoint = eventinfo.Get<int>("daily_devilpoint");

    string discnt_ev_itm_id = string.Empty;
    int discnt_ev_itm_cost = 0;
    Dictionary<string, object> dic_disc = eventinfo.Get<Dictionary<string, object>>("event_gacha_cost");
    // Only the first key of event_gacha_cost is used. When the dictionary is empty, the item id
    // stays empty and the cost stays 0.
    if (dic_disc.Keys.Count != 0)
    {
      discnt_ev_itm_id = dic_disc.Keys.First();
      discnt_ev_itm_cost = dic_disc.Get<int>(discnt_ev_itm_id);
  }

    App.em.Init(main_event_id, daily_event_id, event_banner_id, discnt_ev_itm_id, discnt_ev_itm_cost, daily_card_exp, main_event_type, event_gacha_type, daily_devilpoint);

    // The month comes from server time converted to local time. When CheckNextMonth reports a
    // change, this_month is updated and the monthly rewards are rebuilt from that date.
    DateTime now = App.clock.GetServerLocalTime(stime);
    if (App.my.daily_event.CheckNextMonth(now.Month))
    {
      App.my.daily_event.this_month = now.Month;
      App.my.daily_event.InitReward(now);
    }

    bool need_explore_attd = false;
    var curr_pnl_name = App.sm.Peek().pnl_name;

    // From the title or request screen, the top screen is replaced by main explore; from anywhere
    // else, the stack is popped back to it.
    switch (curr_pnl_name)
    {
      case "pnl_title":
      case "pnl_request":
        need_explore_attd = true;
        break;
    }
    
    if (need_explore_attd)
    {
      App.sm.Replace("pnl_main_explore");
    }  
    else
    {
      App.sm.PopUntil("pnl_main_explore");
    }
    App.clock.show_main = true;

    // The else-if chain shows at most one tutorial prompt, checked from the lowest level up. For
    // example, at level 12 with request 10001 cleared and 10002 not cleared, the arena tutorial
    // shows.
    if(App.my.user_info.Get_lvl() >= 5 && !App.my.story_info.IsClearRequest(10001))
    {
      App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_MERGE_START), App.sm.PeekGobj(), "TutorialMergeStart");
    }
    else if(App.my.user_info.Get_lvl() >= 10 && !App.my.story_info.IsClearRequest(10002))
    {
      App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_ARENA_START), App.sm.PeekGobj(), "TutorialArenaStart");
    }
    else if(App.my.user_info.Get_lvl() >= 15 && !App.my.story_info.IsClearRequest(10003))
    {
      App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_SKILLSWAP_START), App.sm.PeekGobj(), "TutorialSkillSwapStart");
    }
    else if (App.clock.CheckDayChanged(stime))
      ReqCheckAttendance();
  }

  #region for raid boss
  /// <summary>
  /// Builds Finder entries from positional boss rows. The "echo" flag decides whether to push the
  /// raid list screen or pop back to an existing one with the new data.
  /// </summary>
  void RraidBosslist(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    List<object> boss_list = dic.Get<List<object>>("boss_list");
    var finders = new List<Finder>();

    bool isecho = dic.Get<bool>("echo");

    foreach (var cell in boss_list)
    {
      // Each row is read as a list; indexes 0-12 map to the finder fields in the order written,
      // and index 12 holds reward cards as a raw list.
      List<object> finder = cell as List<object>;
      finders.Add(new Finder
      {
          uid = finder.Get<int>(0),
          name = finder.Get<string>(1),
          leader_id = finder.Get<int>(2),
          utime = finder.Get<uint>(3),
          raid_boss_uid = finder.Get<int>(4),
          raid_boss_id = finder.Get<int>(5),
          raid_boss_lvl = finder.Get<int>(6),
          raid_boss_hp_max = finder.Get<int>(7),
          raid_boss_hp_cur = finder.Get<int>(8),
          join_cnt = finder.Get<int>(9),
          lvl = finder.Get<int>(10),
          status = finder.Get<int>(11),
          reward_cards = finder.Get<List<object>>(12),
      });
    }

    var data = new Dictionary<string, object>()
    {
      { "finders", finders }
    };
    
    if (isecho == false)
      App.sm.Push("pnl_raid_main_list", data);
    else
      App.sm.PopUntil("pnl_raid_main_list", data);
  }

  void RentraidBoss(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    App.sm.PeekComp<ScRaidMainList>().EntRaidBoss(dic);
  }

  /// <summary>
  /// Records a raid boss result: the wallet if present, the level-up flag and the raid achievement.
  /// It then routes to the raid list screen when echo is set, or to the dungeon screen otherwise.
  /// </summary>
  void RresultraidBoss(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    var wallet = dic.Get<Dictionary<string, object>>("wallet");
    if (wallet != null)
    {
      App.my.SetWallet(wallet);
    }

    var isecho = dic.Get<bool>("echo");
    var isLvup = dic.Get<bool>("levelup");

    // The level-up flag is stored before either screen reacts, so they can read it.
    App.my.dungeon.is_levelup = isLvup;

    App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.RAID_ENTER);

    if (isecho == true)
    {
      // The PeekComp result is tested as a Unity object, so the call is skipped when that
      // component isn't found.
      if (App.sm.PeekComp<ScRaidMainList>())
        App.sm.PeekComp<ScRaidMainList>().ResultRaidBoss();
    }
    else
    {
      if (App.sm.PeekComp<ScDungeon>())
        App.sm.PeekComp<ScDungeon>().EvtBattleRaidBoss();
    }

    App.my.InvalidateInfoPanel();
  }
  #endregion

  /// <summary>
  /// Applies the wallet, then branches on every key present in it. Each recognised potion key runs
  /// its own UI effect, so a wallet holding several such keys runs several branches.
  /// </summary>
  void Ruseitem(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    var wallet = dic.Get<Dictionary<string, object>>("wallet");
    App.my.SetWallet(wallet);

    // Wallet keys that match no case pass through the switch without effect.
    foreach (var key in wallet.Keys)
    {
      switch (key)
      {
        // Health potion: the party is updated from "cell", and the potion select dialog and the
        // dungeon screen each refresh if present.
        case "hpo":
          var hpo_cell = dic.Get<Dictionary<string, object>>("cell");
          UpdatePartyInfo(hpo_cell);
          var hpo_target = dic.Get<int>("target");
          var p_hpo = App.mdm.PeekComp<DlgPotionSelect>();
          if (p_hpo != null)
          {
            p_hpo.ApplyPotion(hpo_target);
          }

          ScDungeon p_hpo_dungeon = App.sm.PeekComp<ScDungeon>();
          if (p_hpo_dungeon != null)
          {
            p_hpo_dungeon.UpdatePartyStatus();
            p_hpo_dungeon.InvalidatePotionLabel();
          }

          DebugEmptyLogger.Log("item use : " + key);
          break;

        case "phpo":
          var phpo_cell = dic.Get<Dictionary<string, object>>("cell");
          UpdatePartyInfo(phpo_cell);

          ScDungeon p_phpo = App.sm.PeekComp<ScDungeon>();
          if (p_phpo != null)
          {
            p_phpo.ApplyPotion_Without_Death(0);

            p_phpo.UpdatePartyStatus();
            p_phpo.InvalidatePotionLabel();
          }
          DebugEmptyLogger.Log("item use : " + key);
          break;

        case "wppo":
          ScDungeon p_wppo = App.sm.PeekComp<ScDungeon>();

          // Watch point is set directly to 100 rather than taken from the reply.
          App.my.dungeon.watch_point = 100;
          if (p_wppo != null)
          {
            p_wppo.UpdateDungeonStatus();
            p_wppo.InvalidatePotionLabel();
          }
          App.sound.Play(Def.SOUND.se_dungeon_full_charge);
          DebugEmptyLogger.Log("Get Watch Point : 100!");

          break;

        case "rpo":
          var rpo_cell = dic.Get<Dictionary<string, object>>("cell");
          UpdatePartyInfo(rpo_cell);
          var rpo_target = dic.Get<int>("target");
          ScDungeon p_rpo = App.sm.PeekComp<ScDungeon>();
          if (p_rpo != null)
          {
            p_rpo.ApplyPotion(rpo_target);
            p_rpo.UpdatePartyStatus();
            p_rpo.InvalidatePotionLabel();
          }
          DebugEmptyLogger.Log("item use : " + key);
          break;

        case "epo":
          // The current modal is popped before the confirmation is shown.
          App.mdm.Pop();
          App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_POTION_USE), -40f);
          
          // The shop count is refreshed only when the shop is the top screen.
          if (App.sm.Peek().pnl_name == "pnl_shop")
            App.sm.PeekComp<ScShop>().UpdateCount();

          App.sound.Play(Def.SOUND.se_tatoo);
          DebugEmptyLogger.Log("item use : " + key);
          break;

        case "lpo":
          var dlg_luck_potion = App.mdm.PeekComp<DlgLuckPotion>();
          // The luck potion dialog receives the whole reply and is expected to be on the modal
          // stack.
          dlg_luck_potion.UseLuckPotion(dic);
          break;
      }
    }

    // The info panel refreshes once, after all branches have run.
    App.my.InvalidateInfoPanel();
  }

  /// <summary>
  /// On res 0, updates the own party, converts enemy and supporter cards to BattleCard, initialises
  /// the dungeon and pops the dialog. Otherwise it unlocks the boss battle dialog button and shows
  /// a message chosen by res.
  /// </summary>
  void RselectSupport(Dictionary<string, object> dic)
  {
    var res = dic.Get<int>("res");

    if (res == 0)
    {
      var cell = dic.Get<Dictionary<string, object>>("cell");

      var wallet = dic.Get<Dictionary<string, object>>("wallet");
      if (wallet != null)
        App.my.SetWallet(wallet);
      App.my.InvalidateInfoPanel();

      var src_party = cell.Get<List<object>>("src_party");
      var dst_party = cell.Get<List<object>>("dst_party");
      var supporters = cell.Get<List<object>>("support_party");

      foreach (var compo in src_party)
      {
        var item = compo as List<object>;
        var n = 0;
        // n is incremented after each read, so the fields come from indexes 0-5 in order: slot,
        // card id, level, exp, skill level and fusion.
        var slot = item.Get<int>(n++);
        var card_id = item.Get<int>(n++);
        var lvl = item.Get<int>(n++);
        var exp = item.Get<int>(n++);
        var skl_lvl = item.Get<int>(n++);
        var fusion = item.Get<int>(n++);

        App.my.UpdatePartyCard(slot, card_id, lvl, exp, skl_lvl, fusion);
      }
      var enmy_inf = new List<Card>();
      foreach (var compo in dst_party)
      {
        var item = compo as List<object>;
        enmy_inf.Add(App.fn.GetCard(item));
      }

      var sc_dungeon = App.sm.PeekComp<ScDungeon>();
      // Enemies and supporters are assigned before InitDungeon is called.
      sc_dungeon.enemy_list = 
        enmy_inf.ConvertAll<BattleCard>(bc => new BattleCard(bc));

      var supporter_cards = new List<Card>();
      foreach (var supporter in supporters)
      {
        var item = supporter as List<object>;
        supporter_cards.Add(App.fn.GetCard(item));
      }

      sc_dungeon.supporters = 
        supporter_cards.ConvertAll<BattleCard>(bc => new BattleCard(bc));

      sc_dungeon.InitDungeon();

      // The modal is closed only after the dungeon is initialised.
      App.mdm.Pop();
    }
    else
    {
      // On failure the button is re-enabled so the player can try again.
      var com = App.mdm.PeekComp<DlgPnlBossBattleEvt>();
      if (com)
        com.SetButtonLocked(false);

      switch (res)
      {
        default:
          App.mdm.Confirm("Error : " + res, -40f);
          break;
        case -1770: // FRIEND_COST_ERROR
          App.mdm.Confirm("RESULT_SELECTSUPPORT_FRIEND_COST_ERROR", -40f);
          break;
        case -1771: // MY_COST_ERROR
          App.mdm.Confirm("RESULT_SELECTSUPPORT_FRIEND_COST_ERROR", -40f);
          break;
        case -1772: // UNDEFINED_ACT_TYPE
          App.mdm.Confirm("RESULT_SELECTSUPPORT_UNDEFINED_ACT_TYPE", -40f);
          break;
        case -1773: // SESSION_LOST
          var dlg_confirm = App.mdm.Confirm("RESULT_SELECTSUPPORT_SESSION_LOST", -40f);
          // After the player dismisses the session-lost confirmation, the connection closes and
          // the game returns to the title.
          dlg_confirm.AddOutEndEvent(() => {
            CloseNet();
            GotoTitle();
          });
          break;
        case -1774: // COOLDOWN
          App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SUPPORTOR_COOLDOWN), -40f);
          break;
        case -1775: // NOT_STEP
          App.mdm.Confirm("RESULT_SELECTSUPPORT_NOT_STEP", -40f);
          break;
        case -1776: // NOT_VALID
          App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PACKET_ERROR), -40f);
          break;
        case -1777: // NOT_VALID_FP
          // A fight point shortage goes through the shared not-enough-FP dialog instead of a
          // confirm.
          App.fn.SetDlg_NotEnoughFP();
          break;
        case -1778: // NOT_VALID_COIN
          // 코인 부족하다는 메시지를 띄웁니다.
          App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_CASH), -40f);
          break;
      }
    }
  }

  /// <summary>
  /// Rebuilds a boss battle from a cell with the same party update as RselectSupport. The
  /// difference is that each enemy's hp is restored after conversion, and supporters may be absent.
  /// </summary>
  void RetryBossBattle(Dictionary<string, object> cell)
  {
    var src_party = cell.Get<List<object>>("src_party");
    var dst_party = cell.Get<List<object>>("dst_party");
    var supporters = cell.Get<List<object>>("support_party");

    foreach (var compo in src_party)
    {
      var item = compo as List<object>;
      var n = 0;
      var slot = item.Get<int>(n++);
      var card_id = item.Get<int>(n++);
      var lvl = item.Get<int>(n++);
      var exp = item.Get<int>(n++);
      var skl_lvl = item.Get<int>(n++);
      var fusion = item.Get<int>(n++);
      App.my.UpdatePartyCard(slot, card_id, lvl, exp, skl_lvl, fusion);
    }
    var enemy_list = new List<Card>();
    var enemy_list_hp = new List<int>();
    foreach (var compo in dst_party)
    {
      var item = compo as List<object>;
      enemy_list.Add(App.fn.GetCard(item));

      // Enemy hp is taken from index 25 of each enemy row, to be applied after conversion to
      // BattleCard.
      var hp = item.Get<int>(25);
      enemy_list_hp.Add(hp);
    }

    var sc_dungeon = App.sm.PeekComp<ScDungeon>();
    // UpdateDungeon runs before the new enemy and supporter lists are assigned.
    sc_dungeon.UpdateDungeon();

    sc_dungeon.enemy_list =
      enemy_list.ConvertAll<BattleCard>(bc => new BattleCard(bc));
    var cnt = 0;
    // cnt pairs each BattleCard with the hp at the same position. Both lists come from one loop,
    // so they have equal length.
    foreach (var enemy in sc_dungeon.enemy_list)
    {
      enemy.hp = enemy_list_hp[cnt];
      cnt++;
    }

    var supporter_cards = new List<Card>();
    // A null support_party gives an empty supporter list.
    if (supporters != null)
    {
      foreach (var supporter in supporters)
      {
        var item = supporter as List<object>;
        supporter_cards.Add(App.fn.GetCard(item));
      }
    }

    sc_dungeon.supporters = supporter_cards.ConvertAll<BattleCard>(bc => new BattleCard(bc));

    sc_dungeon.InitDungeon();
  }

  /// <summary>
  /// Applies the wallet, then passes the raw shop item list to the shop screen.
  /// </summary>
  void Rshoplist(Dictionary<string, object> dic)
  {
    if (CheckError(dic) != 0)
      return;

    var wallet = dic.Get<Dictionary<string, object>>("wallet");
    App.my.SetWallet(wallet);

    var data = dic.Get<List<object>>("shopitems");
    App.sm.PeekComp<ScShop>().UpdateScrollList(data);
  }

  /// <summary>
  /// After a purchase, applies the wallet and refreshes counts. It stores today's energy potion
  /// count if present and shows a confirmation built from the first reward entry.
  /// </summary>
  void Rbuyshopitem(Dictionary<string, object> dic)
  {  
    if (CheckError(dic) != 0)
      return;

    var wallet = dic.Get<Dictionary<string, object>>("wallet");
    App.my.SetWallet(wallet);
    App.my.InvalidateInfoPanel();
    App.sm.PeekComp<ScShop>().UpdateCount();

    // The ContainsKey guard keeps the previous value when the reply lacks the field.
    if(dic.ContainsKey("today_energy_potion"))
    {
      App.my.daily_event.today_energy_potion = dic.Get<int>("today_energy_potion");
    }

    var reward = dic.Get<Dictionary<string, object>>("reward");
    // Only the first reward key and value are shown, and the value is unboxed directly to int.
    var itemString = App.fn.GetItemLocale(reward.Keys.First());
    var i = (int)reward.Values.First();
    // Locale entry 149 is formatted with the item name and the amount as the first and second
    // format arguments.
    App.mdm.Confirm(
      string.Format(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 149), itemString, i), -40f
      );
  }
}
