/*
 * Drives the gacha lobby panel. On wake it requests jackpot data, starts the lobby music, and
 * finds buttons, labels and progress bars by hierarchy path under either the event scroll list or
 * the normal one. Each draw handler checks the draw cap and then the ticket or currency balance,
 * and either shows a dialog or passes the request to Gacha. Gacha snapshots mileage and sends the
 * request. JackPot reruns UpdateComponent, which refreshes the counters and sets the per-second
 * speed that Update uses to move the mileage bar from that snapshot toward the current mileage.
 * Update also counts down to the jackpot end time on the synced clock and asks for jackpot data
 * again once it has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScPnlGacha : MonoBehaviour
{
	/// <summary>
	/// UpdateComponent divides the mileage gap by this, so any gap is covered in about half a
	/// second.
	/// </summary>
	const float mileage_ani_time = 0.5f;	// ガチャ到着のアニメーション時間
	/// <summary>
	/// Divisor that turns mileage into a 0 to 1 slider value: 250 shows as 0.5, and 500 fills the
	/// bar, which is the state UpdateComponent checks before spawning the mileage effect.
	/// </summary>
	const float mileage_max = 500.0f;	// ガチャ到着の最大値

    EUIImageButton btn_back;

    EUIImageButton btn_card_total;
    EUIImageButton btn_cash_charge;
    UILabel lbl_card_now;
    UILabel lbl_card_total;

    EUIImageButton btn_fp_point;
    UILabel lbl_fp_now;
    UILabel lbl_fp_total;

    EUIImageButton btn_ticket_point;
    UILabel lbl_ticket_now;
    UILabel lbl_ticket_total;

    UISlider pgb_rage;
    UILabel lbl_jackpot_timer;

    UISlider pgb_mileage;

    EUIImageButton btn_event_gacha;
    EUIImageButton btn_normal_gachax1;
    EUIImageButton btn_normal_gachax10;
    EUIImageButton btn_premium_gachax1;
    EUIImageButton btn_premium_gachax10;

    /// <summary>
    /// Only UpdateComponent sets this. It stays 0 until that runs, so Update adds nothing to the
    /// snapshot before the first refresh.
    /// </summary>
    float mileage_dist; // ガチャ到着の1秒あたりの増減
    /// <summary>
    /// Created the first time the jackpot reaches one unit. After that it is only switched on and
    /// off, so repeated refreshes reuse one instance.
    /// </summary>
    GameObject jackpot_eff;
    GameObject btn_premium_gacha_jpn;

    /// <summary>
    /// Read once in InitComponent. A value of 0 hides the option point banner and skips the
    /// full-points prompt before a premium x10 draw.
    /// </summary>
    int option_point_reward;

    /// <summary>
    /// Runs before Update and JackPot, so InitComponent has bound every field they read by the time
    /// they run.
    /// </summary>
    void Awake()
    {
        App.lp.ReqJackpot();

        App.sound.Play("bg_lobby");

        InitComponent();
    }

    /// <summary>
    /// layout_base follows the event flag, so every later lookup for draw buttons, labels and
    /// banners resolves under whichever scroll list is shown. The counter buttons and progress bars
    /// sit under pnl_mid outside both lists.
    /// </summary>
    void InitComponent()
    {
        bool IsEventGacha = App.em.Is_Gacha_Event();

		btn_back.AddEvent( this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
        btn_cash_charge.AddEvent(this, "pnl_bottom/grp_button/btn_charge", "OnBtnCharge");

        // ガチャ到着数ヘルプ
        this.FGetComp<UIButtonMessage>(new string[] { "pnl_mid/grp_pgb/btn_help_1" }).AddEvent(gameObject, "OnBtnMileHelp");
        // 幸せが来る仕組みヘルプ
        this.FGetComp<UIButtonMessage>(new string[] { "pnl_mid/grp_pgb/btn_help_2" }).AddEvent(gameObject, "OnBtnFortuneHelp");

        UIPanel scroll_panel_event = this.GetComp<UIPanel>(new string[] { "pnl_mid/pnl_scroll_list_event" });
        UIPanel scroll_panel_gacha = this.GetComp<UIPanel>(new string[] { "pnl_mid/pnl_scroll_list" });

        string layout_base;
        if (IsEventGacha)
        {
            scroll_panel_event.SetActiveR(true);
            scroll_panel_gacha.SetActiveR(false);

            //イベントガチャボタンの文言
            btn_event_gacha.AddEvent(this, "pnl_mid/pnl_scroll_list_event/grp_event_banner", "btn_event_gacha", "OnEventGachaClick");

            layout_base = "pnl_mid/pnl_scroll_list_event/";
            UILabel lbl_gacha_event = this.GetComp<UILabel>(new string[] { layout_base + "grp_event_banner/btn_event_gacha/lbl_text" });
            int gacha_locale_id = App.em.GetEventGachaBtnLocale();
            lbl_gacha_event.SetText(App.db.GetLocale((LOCALE_DB.UI_LOCALE)gacha_locale_id));

            // The coin counter is shown only when the event gacha is paid in event coins;
            // otherwise its whole group is hidden.
            bool is_visible = App.em.Get_Event_Gacha_Cost_Type() == EventManager.EVT_GACHA_COST.EVENT_COIN;
            UILabel lbl_event_coin = this.GetComp<UILabel>(new string[] { layout_base + "grp_event_banner/grp_event/lbl_now" });
            UILabel lbl_event_coin_max = this.GetComp<UILabel>(new string[] { layout_base + "grp_event_banner/grp_event/lbl_sum" });
            if (is_visible)
            {
                int event_coin = App.my.wallet_info.Get_event_coin();
                lbl_event_coin.SetText(event_coin);
                int event_coin_max = App.my.wallet_info.Get_event_coin_max();
                lbl_event_coin_max.SetText("/" + event_coin_max);
            }
            else
            {
                GameObject event_coin_viewer = this.GetGobj(new string[] { layout_base + "grp_event_banner/grp_event" });
                event_coin_viewer.SetActiveR(false);
            }
        }
        else
        {
            scroll_panel_event.SetActiveR(false);
            scroll_panel_gacha.SetActiveR(true);

            layout_base = "pnl_mid/pnl_scroll_list/";
        }

        // A value of 0 hides the banner here and later turns off the full-points prompt in
        // OnPremiumGachaClickX10.
        option_point_reward = App.db.Get<int>(DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.reward, 1);

        if (option_point_reward == 0)
        {
            GameObject op_base = this.GetGobj(new string[] {layout_base+"grp_get_option_point_bg" });
            op_base.SetActiveR(false);
        }
        else
        {
            UILabel lbl_option_point_msg = this.FGetComp<UILabel>(new string[] { layout_base + "grp_get_option_point_bg/lbl_option_point_msg" });
            // The locale string is used as a format string, with the reward amount as its single
            // argument.
            lbl_option_point_msg.SetText(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_GET), option_point_reward));
        }



        btn_normal_gachax1.AddEvent( this, layout_base + "btn_normal_gachax1", "OnNormalGachaClick" );

        btn_normal_gachax10.AddEvent( this, layout_base + "btn_normal_gachax10", "OnNormalGachaClickX10" );

        btn_premium_gachax1.AddEvent( this, layout_base + "btn_premium_gachax1", "OnPremiumGachaClick" );

        btn_premium_gachax10.AddEvent( this, layout_base + "btn_premium_gachax10", "OnPremiumGachaClickX10" );

        UILabel lbl_btn_normal_gachax1 = this.GetComp<UILabel>(new string[] { layout_base + "btn_normal_gachax1/lbl_text" });
        UILabel lbl_btn_normal_gachax10 = this.GetComp<UILabel>(new string[] { layout_base + "btn_normal_gachax10/lbl_text" });
        UILabel lbl_btn_premium_gachax1 = this.GetComp<UILabel>(new string[] { layout_base + "btn_premium_gachax1/lbl_text" });
        UILabel lbl_btn_premium_gachax10 = this.GetComp<UILabel>(new string[] { layout_base + "btn_premium_gachax10/lbl_text" });

        lbl_btn_normal_gachax1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_NORMAL));
        lbl_btn_normal_gachax10.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_NORMAL_X10));
        lbl_btn_premium_gachax1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_PREMIUM));
        // Whenever every gacha is on sale, the sale label replaces the regular x10 text.
        if (App.my.daily_event.AllGachaIsSale())
        {
            lbl_btn_premium_gachax10.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FIRST_GACHA_PREMIUM_X10));
        }
        else
        {
            lbl_btn_premium_gachax10.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_PREMIUM_X10));
        }
        
        // The ticket label takes priority over the sale label. This matches the order
        // OnPremiumGachaClick spends them in: ticket first, then the daily sale.
        if(App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET)>0)
        {
            lbl_btn_premium_gachax1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GACHA_TICKT));
        }
        else if(App.my.daily_event.OneGachaIsSale())
        {
            lbl_btn_premium_gachax1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONE_DAY_100_GOLD));
        }

        btn_premium_gacha_jpn = this.GetGobj(new string[] { layout_base + "btn_premium_gacha_jpn" });

        // Japan and Taiwan show the dedicated premium button and hide the standard x1 sprite;
        // every other country does the reverse.
        if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan)
        {
            btn_premium_gacha_jpn.SetActive(false);
        }
        else
        {
            UISprite spr_premium_gachax1 = this.GetComp<UISprite>(new string[] { layout_base + "spr_premium_gachax1" });
            spr_premium_gachax1.SetActiveR(false);
        }

        // 初回無料プレミアムガチャスプライト
        UISprite gacha1 = this.FGetComp<UISprite>(new string[] { layout_base + "spr_premium_gachax1_one" });
        // The free-first-draw sprite appears only outside Japan and Taiwan, and only while
        // first_gacha is exactly 1.
        gacha1.SetActiveR(
            App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan
            && App.conf.country_code != Conf.LOCALE_COUNTRY.Japan
            && App.my.daily_event.first_gacha == 1
        );

		btn_card_total.AddEvent( this, "pnl_mid/btn_card_total", "OnBtnCardTotal" );
		lbl_card_now = this.GetComp<UILabel>(new string[] { "pnl_mid/btn_card_total", "lbl_card_now" } );
		lbl_card_total = this.GetComp<UILabel>(new string[] { "pnl_mid/btn_card_total", "lbl_card_total" } );
		
		btn_fp_point.AddEvent( this, "pnl_mid/btn_fp_point", "OnBtnFpPoint" );
		lbl_fp_now = this.GetComp<UILabel>(new string[] { "pnl_mid/btn_fp_point", "lbl_friend_now" } );
		lbl_fp_total = this.GetComp<UILabel>(new string[] { "pnl_mid/btn_fp_point", "lbl_friend_total" } );
		
		btn_ticket_point.AddEvent( this, "pnl_mid/btn_ticket_point", "OnBtnTicketPoint" );
		lbl_ticket_now = this.GetComp<UILabel>(new string[] { "pnl_mid/btn_ticket_point", "lbl_ticket_now" } );
		lbl_ticket_total = this.GetComp<UILabel>(new string[] { "pnl_mid/btn_ticket_point", "lbl_ticket_total" } );
		
		pgb_rage = this.FGetComp<UISlider>(new string[] { "pnl_mid/grp_pgb/pgb_rage" });
        // The rage bar starts empty, and nothing in this class moves it afterwards.
        pgb_rage.sliderValue = 0;

		pgb_mileage = this.FGetComp<UISlider>(new string[] { "pnl_mid/grp_pgb/pgb_mileage" });
		
		lbl_jackpot_timer = this.FGetComp<UILabel>(new string[] { "pnl_mid/grp_pgb/pgb_rage/lbl_jackpot_timer" });

        // The tutorial group is hidden on this panel in every case.
        this.GetGobj(new string[] { "pnl_mid/grp_tuto"}).SetActiveR(false);
    }

    /// <summary>
    /// Each frame raises the shared snapshot by mileage_dist times the frame time until it reaches
    /// Get_mileage. For example, a snapshot of 100 with mileage 300 gives 400 per second, so after
    /// 0.5 s the bar reads 300 / 500 = 0.6. mileage_temp lives on asset_info, so Gacha,
    /// UpdateComponent and this loop all move the same value.
    /// </summary>
    void Update()
    {
        if(App.my.asset_info.mileage_temp < App.my.asset_info.Get_mileage())
        {
            App.my.asset_info.mileage_temp += mileage_dist * Time.deltaTime;
            pgb_mileage.sliderValue = App.my.asset_info.mileage_temp / mileage_max;
        }
        else if(App.my.asset_info.mileage_temp > App.my.asset_info.Get_mileage())
        {
            // The last frame step can push the snapshot past the real mileage. Clamping it back
            // lets the bar settle on the true value.
            App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
            pgb_mileage.sliderValue = App.my.asset_info.mileage_temp / mileage_max;
            App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
        }

        // ジャックポットのカウントダウンが0になったらリロード
        DateTime end_time = App.my.asset_info.GetJackpotEndTime();        
        // A result above 0 means the end time is still ahead of the synced server clock; only then
        // is a countdown shown.
        if (end_time.CompareTo(App.clock.GetSyncUtcTime()) > 0)
        {
            TimeSpan remain = end_time - App.clock.GetSyncUtcTime();
            lbl_jackpot_timer.SetText(string.Format("{0:00} : {1:00} : {2:00}", remain.Hours, remain.Minutes, remain.Seconds));
        }
        else
        {
            // Runs on every frame while the end time is not ahead. Each time it asks for jackpot
            // data again, blanks the timer and hides any jackpot effect.
            App.lp.ReqJackpot();
            end_time = App.my.asset_info.GetNextJackpotTime();
            lbl_jackpot_timer.SetText(" ");
            if (jackpot_eff != null)
            {
                jackpot_eff.SetActiveR(false);
            }
        }
    }

    /// <summary>
    /// Clamps the snapshot down first so the speed computed next is never negative. With a snapshot
    /// of 100 and mileage 300, the speed is (300 - 100) / 0.5 = 400 per second.
    /// </summary>
    void UpdateComponent()
    {
        if (App.my.asset_info.mileage_temp > App.my.asset_info.Get_mileage())
        {
            App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();
        }

        mileage_dist = (App.my.asset_info.Get_mileage() - App.my.asset_info.mileage_temp) / mileage_ani_time;

        lbl_card_now.SetText( App.my.GetCardCountWithoutTrade() );
        lbl_fp_now.SetText( App.my.asset_info.Get_fp() );
        lbl_ticket_now.SetText( App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET) );

        // Totals carry a leading slash so each pair reads as now/total beside its current-value
        // label.
        lbl_card_total.SetText( "/" + App.my.user_info.GetMaxOwnCardCnt() );
        lbl_fp_total.SetText( "/" + App.my.user_info.GetMaxFP() );
        lbl_ticket_total.SetText( "/" + App.my.user_info.GetMaxTicket() );

        // Integer division: a raw jackpot below 10000 gives 0 and shows no effect, while 25000
        // gives 2.
        int jackpot = App.my.asset_info.Get_jackpot() / 10000;

        pgb_mileage.sliderValue = App.my.asset_info.mileage_temp / (float)mileage_max;

        //アニメの終了と判定しエフェクトをだす。
        if (pgb_mileage.sliderValue == 1.0f)
        {
            //エフェクト表示（クローン）
            GameObject mileage_eff = App.prefab.InstantiatePrefab("Particle_fx/mileage");
            mileage_eff.transform.parent = gameObject.transform;
        }

        if (jackpot >= 1)
        {
            if (jackpot_eff == null)
            {
                //エフェクト表示（クローン）
                jackpot_eff = App.prefab.InstantiatePrefab("Particle_fx/jacpot");
                jackpot_eff.transform.parent = gameObject.transform;
            }
            else
            {
                // Switches the existing effect back on after Update has hidden it on jackpot
                // expiry.
                jackpot_eff.SetActiveR(true);
            }
        }
    }

    void OnBtnBack()
    {
        App.lp.ReqMainExplore();
    }

    void OnBtnCharge()
    {
        App.fn.CashCharge();
    }

    // ガチャ到着数ヘルプ
    void OnBtnMileHelp()
    {
		App.mdm.Push( "dlg_mileage_yuki", null, -40 );
    }

    // 幸せが来る仕組みヘルプ
    void OnBtnFortuneHelp()
    {
        App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.JACKPOT_GAGE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.INFO_GACHA_DETAIL));
    }

    /// イベントガチャ
    void OnEventGachaClick()
    {
        bool is_cash_cost = App.em.Get_Event_Gacha_Cost_Type() == EventManager.EVT_GACHA_COST.CASH;
        string payment = is_cash_cost ? "cash" : "ec";
        int cash = App.em.Get_Event_Coin_Cost();
        int event_coin = App.my.wallet_info.Get_event_coin();
        // The draw count comes from the current event gacha type, not a fixed number. It feeds
        // both the cap check and the request.
        int cnt = App.fn.GetEventGachaCnt(App.em.Get_Event_Gacha_Type());

        //上限チェック＆上限エラーポップアップ
        if(App.fn.IsGachaOverMax(cnt))
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
            return;
        }

        if (!is_cash_cost 
            && event_coin < App.em.Get_Event_Coin_Cost())
        {
            //コイン不足
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVENT_COIN_INSUFFICIENT));
            return;
        }
        
        if( is_cash_cost 
            && App.my.wallet_info.Get_cash() < App.em.Get_Event_Coin_Cost())
        {
            //現金不足
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
            return;
        }

        Gacha("event_gacha", payment, cash, cnt);
    }

    void OnNormalGachaClick()
    {
        int cnt = 1;
        if (App.fn.IsGachaOverMax(cnt))
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
            return;
        }

        // A single friend-point draw needs one unit of the server fp cost and room for one card.
        if (App.my.asset_info.Get_fp() < App.sv.gacha_cost.fp)
        {
            App.fn.SetDlg_NotEnoughFP();
            return;
        }

        Gacha("fp", "fp", App.sv.gacha_cost.fp, cnt);
    }

    void OnNormalGachaClickX10()
    {
        int cnt = 10;
        if (App.fn.IsGachaOverMax(cnt))
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
            return;
        }

        // Ten draws need ten times the unit cost, while the request carries the unit cost together
        // with cnt 10.
        if (App.my.asset_info.Get_fp() < App.sv.gacha_cost.fp * cnt)
        {
            App.fn.SetDlg_NotEnoughFP();
            return;
        }

        Gacha("fp", "fp", App.sv.gacha_cost.fp, cnt);
    }

    /// <summary>
    /// Pays in priority order: a gacha ticket if one is held, else the daily sale, else regular
    /// cash. Only the first matching branch runs.
    /// </summary>
    void OnPremiumGachaClick()
    {
        int cnt = 1;
        if (App.fn.IsGachaOverMax(cnt))
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
            return;
        }

        if (App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET) > 0)
        {
            // A ticket draw pays with "gti" and a price of 1 for a single draw.
            Gacha("ticket", "gti", 1, 1);
        }
        else if (App.my.daily_event.OneGachaIsSale())
        {
            // During the daily sale the balance is checked against a fixed amount per country, 85
            // in Japan and Taiwan and 80 elsewhere, while the request sends premium_solo as its
            // price.
            int price = (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) ? 
                85 : 80;
            if (App.my.wallet_info.Get_cash() >= price)
            {
                Gacha("premium", "cash", App.sv.gacha_cost.premium_solo, 1);
            }
            else
            {
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
            }
        }
        else if (App.my.wallet_info.Get_cash() >= App.sv.gacha_cost.premium_solo)
        {
            Gacha("premium", "cash", App.sv.gacha_cost.premium_solo, 1);
        }
        else
        {
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
        }
    }

    void OnPremiumGachaClickX10()
    {
        // The draw count depends on country: 11 in Japan and Taiwan, 8 elsewhere. ScPnlGachaAll
        // uses the same rule for its redraw.
        int cnt = (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) ? 11 : 8;

        if (App.fn.IsGachaOverMax(cnt))
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
            return;
        }

        // In Japan and Taiwan during an all-gacha sale, the balance must reach 1000; in every
        // other case it must reach the server premium_group cost.
        if (
            (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) &&
            App.my.daily_event.AllGachaIsSale()
        )
        {
            if (App.my.wallet_info.Get_cash() < 1000)
            {
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
                return;
            }
        }
        else if (App.my.wallet_info.Get_cash() < App.sv.gacha_cost.premium_group)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
            return;
        }

        // With option points on and a balance of 30000 or more, the draw waits for confirmation.
        // The accept callback closes all dialogs before sending the request.
        if(option_point_reward != 0 && App.my.wallet_info.Get_op() >= 30000)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_FULL_FROM_GACHA),
                ()=>{
                    App.mdm.PopAll();
                    Gacha("premium", "cash", App.sv.gacha_cost.premium_group, cnt);
                });
            return;
        }

        Gacha("premium", "cash", App.sv.gacha_cost.premium_group, cnt);

    }

    void Gacha(string boost_id_str, string price, int cash, int cnt )
    {
        // Snapshots mileage before the request, so the next UpdateComponent animates the bar from
        // the pre-draw value toward the new mileage.
        App.my.asset_info.mileage_temp = App.my.asset_info.Get_mileage();

        // The payment kind is stored as scene context under the key "price" just before the
        // request goes out.
        var ctx = new Dictionary<string, object> { { "price", price } };
        App.sm.SetCTX(ctx);
        App.lp.ReqGacha(boost_id_str, price, cash, cnt);
    }

    /// <summary>
    /// Public refresh entry. Its only action is to rerun UpdateComponent, which recomputes the
    /// counters, the mileage speed and the effects.
    /// </summary>
    public void JackPot()
    {
        UpdateComponent();
    }

    void CashCharge()
    {
        App.fn.CashCharge();
    }
}
