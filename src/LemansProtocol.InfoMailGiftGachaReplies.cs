/*
 * Handles server replies for the player's own data, other users' profiles, user search, mail, card
 * selling, gifts, gacha and friend lists, as private handlers in a partial HttpCaller subclass.
 * Each handler reads a reply dictionary and checks its "res" code, either through CheckError or
 * through its own switch. It then unpacks positional lists and named keys, writes the results into
 * app-wide state (App.my, App.acm, App.em, App.sv), and drives the screen stack through App.sm.
 * Many handlers call PeekComp for a specific screen component, so they rely on that panel being on
 * top of the stack when the reply arrives. Rmyinfo fills most of the player state in one pass and
 * then runs Rgachacost and Rstorylist on the same reply, so that reply must also carry their keys.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public partial class LemansProtocol : HttpCaller
{
    /// <summary>
    /// Unpacks the full player state from one reply. Only res 0, -302 and -303 reach the parsing
    /// below. For -302 and -303 a server-error dialog is shown, but those cases break rather than
    /// return, so parsing still runs. Any other code goes to CheckError with ReqMyInfo as its
    /// callback and returns before touching state.
    /// </summary>
    private void Rmyinfo(Dictionary<string, object> dic)
    {
        int res = dic.Get<int>("res");
        switch (res)
        {
            case 0:
                break;
            case -302:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40);
                break;
            case -303:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_ERROR), -40);
                break;
            default:
                CheckError(dic, ReqMyInfo);
                return;
        }

        My my = App.my;
        // i is a running cursor into the positional userinfo list. Every read below must match the
        // server's field order exactly, because inserting or removing one read shifts every later
        // field.
        int i = 0;

        //setinfo
        List<object> user_res = dic.Get<List<object>>("userinfo");
        string name = user_res.Get<string>(i++);
        string cp = user_res.Get<string>(i++);
        int item_max = user_res.Get<int>(i++);
        string tuid = user_res.Get<string>(i++);
        int medal = user_res.Get<int>(i++);
        int stage = user_res.Get<int>(i++);
        int grade = user_res.Get<int>(i++);
        int normal_armor = user_res.Get<int>(i++);
        int rare_armor = user_res.Get<int>(i++);
        int stat_hp = user_res.Get<int>(i++);
        int max_team = user_res.Get<int>(i++);
        int gold = user_res.Get<int>(i++);
        int normal_exp_pot = user_res.Get<int>(i++);
        int common_exp_pot = user_res.Get<int>(i++);
        int stat_at = user_res.Get<int>(i++);
        int energy = user_res.Get<int>(i++);
        int energy_charge_timer = user_res.Get<int>(i++);
        int bronze = user_res.Get<int>(i++);
        int gem = user_res.Get<int>(i++);
        int crystal = user_res.Get<int>(i++);
        int mileage = user_res.Get<int>(i++);
        int arena = user_res.Get<int>(i++);
        int arena_charge_cnt = user_res.Get<int>(i++);
        int arena_max = user_res.Get<int>(i++);
        int arena_point = user_res.Get<int>(i++);
        int arena_resume = user_res.Get<int>(i++);
        int inm_point = user_res.Get<int>(i++);
        int event_point = user_res.Get<int>(i++);
        int loyalty_point = user_res.Get<int>(i++);
        int normal_potion = user_res.Get<int>(i++);
        int rare_potion = user_res.Get<int>(i++);
        int json_resume = user_res.Get<int>(i++);
        int normal_weapon = user_res.Get<int>(i++);
        int rare_weapon = user_res.Get<int>(i++);
        // Skips the seven trailing entries of userinfo. The shown code does not read i after this,
        // so the skip only matters if more positional reads are appended below.
        i += 7; 

        // These daily flags are read by key from the top level of the reply, not from the userinfo
        // list. They are copied into daily_event further down.
        int firstgacha = dic.Get<int>("firstgacha");
        int first_cash = dic.Get<int>("first_cash");
        int root_of_darkness = dic.Get<int>("root_of_darkness");
        int today_energy_potion = dic.Get<int>("today_energy_potion");
        int firstdarkness = dic.Get<int>("firstdarkness");

        // Both values are read as uint and later handed to App.clock. The month and the daily
        // reward below are derived from this server time, not from the device clock.
        uint server_time = dic.Get<uint>("server_time");
        uint timezone = dic.Get<uint>("timezone");

        List<object> maxcardnum = dic.Get<List<object>>("maxcardnum");
        List<object> item_cardnum = dic.Get<List<object>>("item_cardnum");
        List<object> jackpot_time = dic.Get<List<object>>("jackpot_time");

        // jackpot_time is passed through without the null check that maxcardnum gets below.
        App.my.asset_info.SetJackpotTime(jackpot_time);

        // Each element is unboxed with a direct (int) cast, so every entry must be a boxed int. A
        // boxed long or double would throw InvalidCastException.
        App.my.item_cardnum = item_cardnum.ConvertAll(item => (int)item);
        
        // card count
        if (maxcardnum != null)
        {
            // maxcardnum is read positionally as [default, per level, additional]. The default and
            // the additional amounts are summed into one base value. For example, [50, 2, 10] sets
            // the default maximum to 60 and the per-level increase to 2.
            int card_max_default = maxcardnum.Get<int>(0);
            int card_max_per_level = maxcardnum.Get<int>(1);
            int card_max_additional = maxcardnum.Get<int>(2);
            App.my.user_info.Set_DEFAULT_CARD_MAX(card_max_default + card_max_additional);
            App.my.user_info.Set_CARD_MAX_PER_LVL(card_max_per_level);
        }

        int title = dic.Get<int>("title");
        my.user_info.Set_Title(title);
        List<object> title_list = dic.Get<List<object>>("title_list");
        // The title list is only applied when the key is present. Otherwise whatever list App.my
        // already holds is left in place.
        if (title_list != null)
        {
            App.my.SetTitleList(title_list);
        }

        // Set to my class
        my.user_info.Init(my.Get_useruid(), stage, grade, name, cp, item_max, tuid, root_of_darkness, 0, 0, 0);
        my.asset_info.Init(gold, gem, crystal, medal, bronze);
        // The first argument is always 0 here; the remaining arena values come from the positional
        // userinfo fields.
        my.arena_info.Init(0, arena, arena_max, arena_charge_cnt, arena_point, arena_resume);
        my.item_info.Init(inm_point, event_point, loyalty_point, normal_potion, rare_potion, normal_weapon, rare_weapon, json_resume);
        my.wallet_info.Init(normal_armor, rare_armor, normal_exp_pot, common_exp_pot, stat_at, stat_hp, max_team);
        // Energy is initialised with the stage as well as the energy value. The charge timer is
        // cast to uint, so a negative value from the server would wrap to a very large number.
        my.energy_info.Init(stage, energy, (uint)energy_charge_timer);

        App.my.asset_info.Set_mileage(mileage);

        // daily event
        my.daily_event.first_gacha = firstgacha;
        my.daily_event.first_cash = first_cash;
        my.daily_event.today_energy_potion = today_energy_potion;
        my.daily_event.first_darkness = firstdarkness;

        // The server clock is synced before the month and daily rewards are computed from the same
        // server_time.
        App.clock.SyncServerTime(server_time, timezone);

        var local_time = App.clock.GetServerLocalTime(server_time);
        App.my.daily_event.this_month = local_time.Month;
        App.my.daily_event.InitReward(local_time);
        
        // event info
        Dictionary<string, object> event_dic = dic.Get<Dictionary<string, object>>("event");
        int e_num_main        = event_dic.Get<int>("main");
        int e_num_gacha       = event_dic.Get<int>("gacha");
        int e_banner_id       = event_dic.Get<int>("event_banner_id");
        int daily_card_exp    = event_dic.Get<int>("daily_card_exp");
        int main_event_type   = event_dic.Get<int>("main_event_type");
        int event_gacha_type  = event_dic.Get<int>("event_gacha_type");
        int daily_devilpoint  = event_dic.Get<int>("daily_devilpoint");

        //event_gacha_cost
        string e_item_gacha = string.Empty;
        int e_cost_gacha = 0;

        Dictionary<string, object> event_gacha_cost = event_dic.Get<Dictionary<string, object>>("event_gacha_cost");
        // Only one cost entry is used, with its key taken as the item and its value as the cost.
        // When the dictionary is empty, the item stays an empty string and the cost stays 0. When
        // it holds several keys, the one picked is whichever the dictionary enumerates first.
        if (event_gacha_cost.Keys.Count != 0)
        {
            e_item_gacha = event_gacha_cost.Keys.First();
            e_cost_gacha = event_gacha_cost.Get<int>(e_item_gacha);
        }
        App.em.Init(e_num_main, e_num_gacha, e_banner_id, e_item_gacha, e_cost_gacha, daily_card_exp, main_event_type, event_gacha_type, daily_devilpoint);

        Dictionary<string, object> achievement_dic = dic.Get<Dictionary<string, object>>("achieve");

        List<object> doings = achievement_dic.Get<List<object>>("doings");
        List<object> dones = achievement_dic.Get<List<object>>("dones");
        // dones is a flat list of finished achievement ids. Each element is unboxed to int, so the
        // same boxed-int requirement applies as for item_cardnum.
        App.acm.complete_achieve_lst = dones.ConvertAll(o => (int)o);

        List<AchieveManager.Achieve> achievement_lst = new List<AchieveManager.Achieve>();
        List<AchieveManager.Achieve> d_achieve_lst = new List<AchieveManager.Achieve>();
        List<AchieveManager.Achieve> n_achieve_lst = new List<AchieveManager.Achieve>();

        // Each doings entry is [id, [progress values...]]. An entry is kept only if its id exists
        // in the ACHIEVEMENT_LIST table; unknown ids are logged and skipped.
        foreach (List<object> item in doings)
        {
            int achieve_id = item.Get<int>(0);
            List<int> achieve_data = item.Get<List<object>>(1).ConvertAll(o => (int)o);

            List<string> achievement_lst_ids = App.db.GetKeys(DATA_DB.DT.ACHIEVEMENT_LIST);

            // The id is compared to the table keys as a string. For example, 7 matches a key "7"
            // but would not match "07".
            if (achievement_lst_ids.Find(id => id.Equals(achieve_id.ToString())) != null)
            {
                AchieveManager.Achieve achieve = new AchieveManager.Achieve(achieve_id, achieve_data);

                Def.ACHIEVE_TYPE type = (Def.ACHIEVE_TYPE)App.db.Get<int>(DATA_DB.DT.ACHIEVEMENT_LIST, DATA_DB.ACHIEVEMENT_LIST.type, achieve_id);

                // Only DAILY, NORMAL and MAIN types are sorted into lists. An achievement of any
                // other type is built but then dropped without a log.
                switch(type)
                {
                    case Def.ACHIEVE_TYPE.DAILY:
                        d_achieve_lst.Add(achieve);
                        break;
                    case Def.ACHIEVE_TYPE.NORMAL:
                        n_achieve_lst.Add(achieve);
                        break;
                    case Def.ACHIEVE_TYPE.MAIN:
                        achievement_lst.Add(achieve);
                        break;
                }
            }
            else
            {
                DebugEmptyLogger.Log("업적 : 존재하지않는 id :" + achieve_id);
            }
        }

        // Each list replaces the manager's previous list outright and is then sorted by ascending
        // id. For example, ids 12, 3, 8 become 3, 8, 12.
        App.acm.m_achieve_lst = achievement_lst;
        App.acm.m_achieve_lst.Sort((x, y) => x.id - y.id);
        App.acm.d_achieve_lst = d_achieve_lst;
        App.acm.d_achieve_lst.Sort((x, y) => x.id - y.id);
        App.acm.n_achieve_lst = n_achieve_lst;
        App.acm.n_achieve_lst.Sort((x, y) => x.id - y.id);

        //노티스 시간설정과 시작

        int rolling_noticetime = (int)dic.Get<int>("rnoticetime");
        GoRollingNoticeManager.Inst.Set_CoolTime(rolling_noticetime);
        GoRollingNoticeManager.Inst.Set_Start(true);

        // card inventory
        List<object> cardlist = dic.Get<List<object>>("cardlist");
        List<Card> cards = new List<Card>();
        // Each card entry is cast with as, so a non-list entry reaches GetCard as null.
        foreach (var card_res in cardlist)
        {
            cards.Add(App.fn.GetCard(card_res as List<object>));
        }
        // The whole card inventory is replaced, not merged with any cards already held.
        my.cardlist = cards;

        //덱 정보
        List<object> members = dic.Get<List<object>>("members");
        int sel_party_slot = dic.Get<int>("selectpartyslot");
        List<object> partyslotlist = dic.Get<List<object>>("partyslotlist");
        // Deck data is the selected slot index plus the slot list and member list, all passed to
        // deck_info as received.
        App.my.deck_info.Init(sel_party_slot, partyslotlist, members);

        // friend list
        List<string> friends = dic.Get<List<object>>("friendsuidlist").ConvertAll(f => (string)f);
        my.com_info.friends = friends;

        // collection
        var col = from m in dic.Get<List<object>>("collections") select (int)m;
        // Collection ids go into a HashSet, so duplicate ids from the server collapse into one
        // entry.
        my.collections = new HashSet<int>(col);
        
        List<object> rewarded_album_ids = dic.Get<List<object>>("albumlist");
        // Rewarded album ids are stored before CheckNewAlbumReward runs, so that check sees the
        // server's current list.
        App.my.SetRewardedAlbumIds(rewarded_album_ids);

        App.my.CheckNewAlbumReward();

        // dailycnt
        Dictionary<string, object> dailycount = dic.Get<Dictionary<string, object>>("dailycount");
        // The dailycount dictionary is handed over as is for the recontract counter.
        App.my.SetOptRecontractCnt(dailycount);

        // Gacha prices and the story list are parsed from this same reply, so it must also carry
        // the "gachacost" key that Rgachacost reads.
        Rgachacost(dic);
        Rstorylist(dic);
    }


    /// <summary>
    /// Shows another user's profile. SIMPLE verbosity does nothing, and any verbosity value other
    /// than SIMPLE or ALL is ignored as well.
    /// </summary>
    private void Ruserinfo(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != 0)
            return;

        string useruid = dic.Get<string>("useruid");
        int verbosity = dic.Get<int>("verbosity");

        switch (verbosity)
        {
            case (int)Def.USER_VERBOSITY.SIMPLE:
                break;
            case (int)Def.USER_VERBOSITY.ALL:

                //setinfo
                List<object> user_res = dic.Get<List<object>>("userinfo");
                // This userinfo list has its own field order, which differs from the one in
                // Rmyinfo (grade comes before stage, and a deck list sits in the middle). Reads
                // must follow this order exactly.
                int i = 0;
                string name = user_res.Get<string>(i++);
                int grade = user_res.Get<int>(i++);
                int stage = user_res.Get<int>(i++);
                int gold = user_res.Get<int>(i++);
                int arena = user_res.Get<int>(i++);
                int arena_max = user_res.Get<int>(i++);
                List<object> deckdata = user_res.Get<List<object>>(i++);
                int member_max = user_res.Get<int>(i++);
                int stat_at = user_res.Get<int>(i++);
                int stat_hp = user_res.Get<int>(i++);
                int bonus_rate = user_res.Get<int>(i++);
                int bonus_loevl = user_res.Get<int>(i++);
                int friend_max = user_res.Get<int>(i++);
                int title = user_res.Get<int>(i++);
                string tuid = user_res.Get<string>(i++);
                int exp = user_res.Get<int>(i++);
                int card_cnt = user_res.Get<int>(i++);
                string cp = user_res.Get<string>(i++);

                // dst_title is read from the top-level "title" key, separately from the title
                // field inside the userinfo list.
                App.my.dst_title = dic.Get<int>("title");
                //unit
                User unit = new User(useruid, grade, stage, name, tuid, card_cnt, cp, gold, arena, arena_max, deckdata, member_max, stat_at, stat_hp, bonus_rate, bonus_loevl, friend_max, title, exp);

                // The profile panel receives the built User under the key "User".
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("User", unit);

                App.sm.Push("pnl_user_info", param);
                break;
        }
    }

    /// <summary>
    /// Forwards the search results to the friend-search screen, which must be the top panel when
    /// this reply arrives.
    /// </summary>
    private void Rwho(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != 0)
            return;

        List<object> users = dic.Get<List<object>>("users");

        ScFriendSearch scr = App.sm.PeekComp<ScFriendSearch>();
        scr.AddSearch(users);
    }

    /// <summary>
    /// Passes the raw mail list to the letter-list screen on top of the stack; parsing is left to
    /// that screen.
    /// </summary>
    private void Rmaillist(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != 0)
            return;

        List<object> maillist = dic.Get<List<object>>("maillist");

        ScLetterList scr = App.sm.PeekComp<ScLetterList>();
        scr.AddMailList(maillist);
    }

    /// <summary>
    /// On an error, CheckError is given GetOut as its callback. On success, the sell screen on top
    /// of the stack reads the whole reply itself.
    /// </summary>
    private void Rsellcard(Dictionary<string, object> dic)
    {
        if (CheckError(dic, GetOut) != 0)
            return;

        ScCardSell scr = App.sm.PeekComp<ScCardSell>();
        scr.Sell(dic);
    }

    /// <summary>
    /// Handled the same way as Rsellcard, but the reply goes to the upgrade-point screen, which
    /// must be on top.
    /// </summary>
    private void RsellCardForPoint(Dictionary<string, object> dic)
    {
        if (CheckError(dic, GetOut) != 0)
            return;
        //sell 과 다를 것 같지만 당장은 같음
        ScUpgradePointGet scr = App.sm.PeekComp<ScUpgradePointGet>();
        scr.Sell(dic);
    }

    /// <summary>
    /// Parses the three gift lists, each stored under its own gift type, using the list overload of
    /// Rgift. That overload does not navigate, so the gift screen is opened once below rather than
    /// three times.
    /// </summary>
    private void Rgiftlist(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != 0)
            return;

        List<object> mail_list = dic.Get<List<object>>("giftlist");
        Rgift(mail_list, Def.GIFT_TYPE.GIFT);

        List<object> fp_mail_list = dic.Get<List<object>>("fpgiftlist");
        Rgift(fp_mail_list, Def.GIFT_TYPE.FP);

        List<object> kakao_mail_list = dic.Get<List<object>>("kakaogiftlist");
        Rgift(kakao_mail_list, Def.GIFT_TYPE.KAKAO);

        // When the special flag is set, it is cleared and the gift screen replaces the top panel.
        // Otherwise the gift screen is pushed on top.
        if (App.kakao.is_kakao_special == true)
        {
            App.kakao.is_kakao_special = false;
            App.sm.Replace("pnl_gift_list");
        }
        else
        {
            App.sm.Push("pnl_gift_list");
        }
    }

    private void Rfpgiftlist(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != 0)
            return;

        // The dictionary overload reads "maillist" from the reply and also opens the gift screen
        // itself.
        Rgift(dic, Def.GIFT_TYPE.FP);
    }

    private void RkakaoGiftlist(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != 0)
            return;

        Rgift(dic, Def.GIFT_TYPE.KAKAO);
    }
        
    /// <summary>
    /// Parses one gift list from the reply's "maillist" and then opens the gift screen, with the
    /// same replace-or-push rule as Rgiftlist.
    /// </summary>
    private void Rgift(Dictionary<string, object> dic, Def.GIFT_TYPE type)
    {
        List<object> mail_list = dic.Get<List<object>>("maillist");
        List<GiftData> gift_list = new List<GiftData>();

        foreach (object item in mail_list)
        {
            List<object> map = item as List<object>;
            int i = 0;
            // Each mail entry is positional: index, pID, title, send time, reward list, filename,
            // isread, isattach, expir, end time. Note that the GiftData constructor takes expir
            // before isattach, unlike this read order.
            int index = map.Get<int>(i++);
            int pID = map.Get<int>(i++);
            string title = map.Get<string>(i++);
            int s_time = map.Get<int>(i++);
            List<object> reward = map.Get<List<object>>(i++);
            string filename = map.Get<string>(i++);
            int isread = map.Get<int>(i++);
            int isattach = map.Get<int>(i++);
            int expir = map.Get<int>(i++);
            uint e_time = map.Get<uint>(i++);

            GiftData gift = new GiftData(index, pID,  title,  s_time, reward,
             filename,  isread,  expir, isattach, e_time);

            gift_list.Add(gift);

        }
        // Stores the list under the given type, then navigates.
        App.my.com_info.UpdateGiftList(gift_list, type);

        if(App.kakao.is_kakao_special == true)
        {
            App.kakao.is_kakao_special = false;
            App.sm.Replace("pnl_gift_list");
        }
        else
        {
            App.sm.Push("pnl_gift_list");
        }
    }

    /// <summary>
    /// Same positional parsing as the dictionary overload, but it only stores the list and never
    /// touches the screen stack.
    /// </summary>
    private void Rgift(List<object> mail_list, Def.GIFT_TYPE type)
    {
        List<GiftData> gift_list = new List<GiftData>();

        foreach (object item in mail_list)
        {
            List<object> map = item as List<object>;
            int i = 0;
            int index       = map.Get<int>(i++);
            int pID         = map.Get<int>(i++);
            string title    = map.Get<string>(i++);
            int s_time      = map.Get<int>(i++);
            List<object> reward = map.Get<List<object>>(i++);
            string filename = map.Get<string>(i++);
            int isread      = map.Get<int>(i++);
            int isattach    = map.Get<int>(i++);
            int expir       = map.Get<int>(i++);
            uint e_time     = map.Get<uint>(i++);

            GiftData gift = new GiftData(index, pID, title, s_time, reward,
             filename, isread, expir, isattach, e_time);

            gift_list.Add(gift);
        }
        App.my.com_info.UpdateGiftList(gift_list, type);
    }
    
    /// <summary>
    /// Reward and wallet are read before res is checked. On success, each reward key is a mail id
    /// in string form, converted with Convert.ToInt32, so a non-numeric key throws FormatException.
    /// A "card" entry in a reward is built and added to the inventory.
    /// </summary>
    private void Rreceivegift(Dictionary<string, object> dic)
    {
        int res = dic.Get<int>("res");
        //최초 하나의 리스트로 받았으나 변경되면서 두개로 바뀜
        Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
        Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

        switch (res)
        {
            case 0:
                List<int> id_list = new List<int>();
                foreach (KeyValuePair<string, object> item in reward)
                {
                    id_list.Add(Convert.ToInt32(item.Key));
                    Dictionary<string, object> map_list = (Dictionary<string, object>)item.Value;
                    if (map_list.ContainsKey("card"))
                    {
                        List<object> card_res = (List<object>)map_list["card"];
                        Card card = App.fn.GetCard(card_res);
                        App.my.AddCard(card, false);
                    }

                }

                // The gift screen drops the received ids and refreshes its label. The wallet is
                // applied and the info panel refreshed only after the cards are added.
                ScGiftList scr = App.sm.PeekComp<ScGiftList>();
                scr.ReceiveGift(id_list);
                scr.InvalidateScrLabel();

                App.my.SetWallet(wallet);
                App.my.InvalidateInfoPanel();
                break;

            case -604:
                // For -604, the item-full dialog appears only when the wallet is empty. With a
                // non-empty wallet, nothing is shown or applied.
                if (wallet.Keys.Count == 0)
                {
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL), -40f);
                    return;
                }
                break;

            case -602:
                App.mdm.Confirm("bad mail id", -40f);
                break;

            //이미 타유저가 빼갔을때
            case -605:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_GIFT_GET), -40f);
                break;

            default:
                App.mdm.Confirm("Error : " + res, -40f);
                break;
        }
    }

    /// <summary>
    /// Receives all gifts at once. A full success is processed like Rreceivegift and then confirmed
    /// with a dialog.
    /// </summary>
    private void RreceivegiftAll(Dictionary<string, object> dic)
    {
        int res = dic.Get<int>("res");
        //최초 하나의 리스트로 받았으나 변경되면서 두개로 바뀜
        Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
        Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
        switch (res)
        {
            case 0:
                List<int> id_list = new List<int>();
                foreach (KeyValuePair<string, object> item in reward)
                {
                    id_list.Add(Convert.ToInt32(item.Key));
                    Dictionary<string, object> map_list = (Dictionary<string, object>)item.Value;
                    if (map_list.ContainsKey("card"))
                    {
                        List<object> card_res = (List<object>)map_list["card"];
                        Card card = App.fn.GetCard(card_res);
                        App.my.AddCard(card, false);
                    }

                }

                ScGiftList scr = App.sm.PeekComp<ScGiftList>();
                scr.ReceiveGift(id_list);
                scr.InvalidateScrLabel();

                App.my.SetWallet(wallet);
                App.my.InvalidateInfoPanel();
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFT_ALL_RECEIVE), -40f);
                break;

            //인벤이 꽉찼을 때
            case -604:
                // -604 means the inventory filled partway through. An empty reward means nothing
                // fit, so only the item-full dialog is shown. Otherwise the part that did fit is
                // processed as in a success. For example, with five gifts and room for three,
                // reward holds three ids, and only those three leave the list.
                if (reward.Keys.Count == 0 )
                {
                    App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL), -40f);
                    return;
                }


                List<int> id_list_res = new List<int>();
                foreach (KeyValuePair<string, object> item in reward)
                {
                    id_list_res.Add(Convert.ToInt32(item.Key));
                    Dictionary<string, object> map_list = (Dictionary<string, object>)item.Value;
                    if (map_list.ContainsKey("card"))
                    {
                        List<object> card_res = (List<object>)map_list["card"];
                        Card card = App.fn.GetCard(card_res);
                        App.my.AddCard(card, false);
                    }

                }

                ScGiftList scr_res = App.sm.PeekComp<ScGiftList>();
                scr_res.ReceiveGift(id_list_res);
                scr_res.InvalidateScrLabel();

                App.my.SetWallet(wallet);
                App.my.InvalidateInfoPanel();
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SOME_ITEM_RECEIVE), -40f);
                break;

            //이미 타유저가 빼갔을때
            case -605:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_GIFT_GET), -40f);
                break;
            default:
                App.mdm.Confirm("Error : " + res, -40f);
                break;
        }
    }

    /// <summary>
    /// Reads the four gacha prices by key into App.sv.gacha_cost. Rmyinfo also calls this with its
    /// own reply.
    /// </summary>
    private void Rgachacost(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != 0)
            return;

        Dictionary<string, object> price = dic.Get<Dictionary<string, object>>("gachacost");
        int premium_solo = price.Get<int>("premium_solo");
        int premium_group = price.Get<int>("premium_group");
        int fp = price.Get<int>("fp");
        int coin = price.Get<int>("coin");
        App.sv.gacha_cost.Init(premium_solo, premium_group, fp, coin);
    }

    /// <summary>
    /// Handles a gacha draw. On success, it records each drawn card's user card id (index 1 of the
    /// card list), applies the wallet and mileage, stops the background music, and plays a reveal
    /// movie whose callback opens the result screen.
    /// </summary>
    private void Rgacha(Dictionary<string, object> dic)
    {
        int res = dic.Get<int>("res");

        switch (res)
        {
            case 0:
                Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");

                List<object> cards = reward.Get<List<object>>("card");

                string gachaid = dic.Get<string>("gachaid");
                Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");

                int mileage = (int)dic.Get<int>("mileage");  

                foreach (var card in cards)
                {
                    int user_card_id = ((List<object>)card).Get<int>(1);
                    App.sv.gacha_id_lst.Add(user_card_id);
                }

                App.my.SetWallet(wallet);
                App.sound.StopBgm();
                App.my.asset_info.Set_mileage(mileage);

                // Captured before the movie plays, so the callback chooses between push and
                // replace based on the panel that was on top when the reply arrived.
                bool is_pnl_gacha = App.sm.Peek().pnl_name == "pnl_gacha";

                // Exactly one card opens the single-card result screen with "card". Any other
                // count opens the multi-card screen with "cd_list".
                if (cards.Count == 1)
                {
                    if (gachaid == "premium")
                    {
                        // A single premium draw uses up the one-draw sale only while that sale is
                        // active.
                        if (App.my.daily_event.OneGachaIsSale() == true)
                        {
                            App.my.daily_event.OneSaleGachaUse();
                        }
                    }

                    // "fp" draws count toward NORMAL_GACHA, and "premium" or "ticket" draws count
                    // toward PREMIUM_GACHA. Each is incremented by 1 here and by the card count in
                    // the multi branch.
                    if (gachaid == "fp")
                    {
                        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.NORMAL_GACHA, -1, 1);
                    }
                    
                    // 프리미엄 뽑기
                    if (gachaid == "premium" || gachaid == "ticket")
                    {
                        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.PREMIUM_GACHA, -1, 1); // 프리미엄 뽑기 뽑은 횟수
                    }

                    Card card = App.fn.GetCard(cards[0] as List<object>);
                    App.my.AddCard(card, isdispatch: false);
                    // && binds tighter than ||, so this reads as (rank >= 4 and rarity >= SR) or
                    // rank >= 5. For example, rank 4 SR vibrates, rank 4 below SR does not, and
                    // rank 5 vibrates at any rarity.
                    if (card.rank >= 4 && card.rarity >= Rarity.SR || card.rank >= 5)
                    {
                        App.vibration.Play();
                    }

                    App.movie.PlayExternal(App.fn.GetGachaAniFname(gachaid, card), () =>
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>()
                        {
                            { "boost_id", gachaid }, { "card", card }
                        };

                        if (is_pnl_gacha)
                        {
                            App.sm.PushCom<ScCardGetResult1>("pnl_card_get_result", param);
                        }
                        else
                        {
                            // When the draw came from outside pnl_gacha, the top panel is taken to
                            // be the gacha result panel. Its card is removed, and that panel is
                            // then replaced by the new result.
                            App.sm.PeekComp<GoPnlResultGacha>().CardRemove();
                            App.sm.ReplaceCom<ScCardGetResult1>("pnl_card_get_result", param);
                        }
                    });
                }
                else
                {
                    if (gachaid == "premium")
                    {
                        if (App.my.daily_event.AllGachaIsSale() == true)
                        {
                            App.my.daily_event.AllSaleGachaUse();
                        }
                    }

                    if (gachaid == "fp")
                    {
                        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.NORMAL_GACHA, -1, cards.Count);
                    }
                    
                    // 프리미엄 뽑기
                    if (gachaid == "premium" || gachaid == "ticket")
                    {
                        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.PREMIUM_GACHA, -1, cards.Count); // 프리미엄 뽑기 뽑은 횟수
                    }

                    List<Card> cd_list = cards.Select(c => App.fn.GetCard(c as List<object>)).ToList();
                    App.my.AddCards(cd_list, isdispatch: false);

                    // The reveal animation for a multi draw is chosen from the first card in the
                    // list.
                    App.movie.PlayExternal(App.fn.GetGachaAniFname(gachaid, cd_list[0]), () =>
                    {
                        Dictionary<string, object> param = new Dictionary<string, object>()
                        {
                            { "boost_id", gachaid }, { "cd_list", cd_list }
                        };

                        if (is_pnl_gacha)
                        {
                            App.sm.PushCom<ScCardGetResult10>("pnl_card_get_result", param);
                        }
                        else
                        {
                            App.sm.ReplaceCom<ScCardGetResult10>("pnl_card_get_result", param);
                        }
                    });
                }
                break;

            // After the retry dialog, the prices are requested again.
            case -501:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NEED_RETRY), -40f);
                ReqGachaCost();
                break;

            case -502:
                // Offers a cash-charge dialog; CashCharge runs if the user confirms.
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
                break;

            case -503:
                // Disables the one-more button on whichever gacha panel is on top. When the dialog
                // ends, EnableGachaRetry turns it back on.
                if (App.sm.Peek().pnl_name.Contains("pnl_gacha_all") )
                {
                    App.sm.PeekComp<ScPnlGachaAll>().enable_onemore = false;
                }
                if (App.sm.Peek().pnl_name.Contains("pnl_result_gacha"))
                {
                    App.sm.PeekComp<GoPnlResultGacha>().enable_onemore = false;
                }

                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 157), -40f).AddInEndEvent(EnableGachaRetry);
                break;

            case -506:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40f);
                break;

            default:
                App.mdm.Confirm("Error : " + res, -40f);
                break;
        } 
    }

    /// <summary>
    /// Checks the top panel at the moment the dialog closes, matching by substring of the panel
    /// name, and re-enables one-more on the matching component.
    /// </summary>
    private void EnableGachaRetry()
    {
        if (App.sm.Peek().pnl_name.Contains("pnl_gacha_all"))
        {
            App.sm.PeekComp<ScPnlGachaAll>().enable_onemore = true;
        }
        if (App.sm.Peek().pnl_name.Contains("pnl_result_gacha"))
        {
            App.sm.PeekComp<GoPnlResultGacha>().enable_onemore = true;
        }
    }

    /// <summary>
    /// Wraps App.fn.CashCharge so it can be passed as the dialog callback.
    /// </summary>
    private void CashCharge()
    {
        App.fn.CashCharge();
    }

    /// <summary>
    /// On success, the shop screen on top of the stack handles the whole reply. -502 and -3600 map
    /// to their own dialogs, and any other code shows the raw error number.
    /// </summary>
    private void Rsilvergacha(Dictionary<string, object> dic)
    {
        int res = dic.Get<int>("res");
        switch (res)
        {
            case 0:
                ScShop scr = App.sm.PeekComp<ScShop>();
                scr.SilverGacha(dic);
                break;

            case -502:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40f);
                break;

            case -3600:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CANT_USING_NOW), -40f);
                break;
            default:
                App.mdm.Confirm("Error : " + res, -40f);
                break;
        }

    }

    /// <summary>
    /// Performs no res check and forwards the friend list straight to the friend-search screen,
    /// which must be on top.
    /// </summary>
    private void Rfriendlist(Dictionary<string, object> dic)
    {
        List<object> res_frds = dic.Get<List<object>>("friends");

        ScFriendSearch scr = App.sm.PeekComp<ScFriendSearch>();
        scr.AddFriend(res_frds);
    }
    
    /// <summary>
    /// Routes the send-mail result to the screen it was sent from, chosen by the exact name of the
    /// top panel. Any other panel is treated as the user-info screen, and its component is fetched
    /// from the top of the stack.
    /// </summary>
    private void Rwritemail(Dictionary<string, object> dic)
    {
        if (CheckError(dic) != 0)
            return;

        if (App.sm.Peek().pnl_name == "pnl_friend_search")
        {
            ScFriendSearch scr = App.sm.PeekComp<ScFriendSearch>();
            scr.SendMail(dic);
        }
        else if (App.sm.Peek().pnl_name == "pnl_mail_list")
        {
            ScLetterList scr = App.sm.PeekComp<ScLetterList>();
            scr.SendMail(dic);
        }
        else
        {
            //원래 프로필에서 보내는 행위는 하지 않도록 버튼 제거..
            ScUserInfo scr = App.sm.PeekComp<ScUserInfo>();
            scr.SendMail(dic);
        }
    }

}
