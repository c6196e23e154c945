/*
 * Shows the cards from a finished gacha draw in a single-selection grid and offers follow-up
 * actions. Awake builds the grid and binds the buttons. Start then reads the card list and the
 * boost id from the scene context and fills the grid, which works only because Awake has already
 * created it. Selecting a card opens its detail dialog. The one-more button uses the stored boost
 * id to choose a premium, friend-point or event redraw; each is confirmed through a dialog whose
 * callback rechecks the balance and sends the request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScPnlGachaAll : MonoBehaviour
{
	EUIImageButton 			btn_back;
	EUIImageButton 			btn_edit_party;
	EUIImageButton 			btn_merge_devil;
	EUIImageButton 			btn_one_more;

	NCRGridMultiSelection 	grid;

	List<Card>				cd_list;

	/// <summary>
	/// Set in Start from the context. It starts empty, so OnBtnOneMore matches no branch before
	/// then.
	/// </summary>
	string					boost_id = string.Empty;

    /// <summary>
    /// Public switch checked first in OnBtnOneMore; when it is false the button does nothing.
    /// </summary>
    public bool enable_onemore = true;
	
	void Awake()
	{
		App.sound.Play("bg_lobby");
		InitComponent();
		InitScrollList();
	}
	
	void Start()
	{
		// Empties the shared gacha id list each time this screen starts.
		App.sv.gacha_id_lst.Clear();
		
		// The context must hold cd_list as a List<Card> and boost_id as a string. A missing key
		// throws from the dictionary indexer, and a wrong type throws from the cast.
		var ctx = App.sm.PeekCTX() as Dictionary<string,object>;
		cd_list = (List<Card>)ctx["cd_list"];
		boost_id = (string)ctx["boost_id"];
		AddItem();
	}
	
	void InitComponent()
	{
		btn_back.AddEvent( this, "pnl_bottom/grp_button/btn_back", "OnBtnBack" );

		btn_edit_party.AddEvent( this, "pnl_bottom/grp_button/btn_edit_party", "OnBtnEditParty" );

		btn_merge_devil.AddEvent( this, "pnl_bottom/grp_button/btn_merge_devil", "OnBtnMergeDevil" );
		
		btn_one_more.AddEvent( this, "pnl_bottom/grp_button/btn_one_more", "OnBtnOneMore" );
	}
	
	void InitScrollList()
	{
		// The grid calls back into this object by method name: SelectList when an item is selected
		// and OnSelectReady when a selection is ready.
		grid = transform.FindChild("pnl_mid/drag_pnl/grid").gameObject.AddComponent<NCRGridMultiSelection>();
		grid.option = NCRGridMultiSelection.MULTI_SELECT_OPTION.SINGLE_SELECTION;
		grid.receive_object = gameObject;
		grid.receive_func = "SelectList";
		grid.receive_select_ready_object = gameObject;
		grid.receive_select_ready_func = "OnSelectReady";
		grid.center_slot = 0;
		grid.item_prefab = App.prefab.LoadPrefab("ScrollList/itm_gacha_all");
		grid.limit_check_count = 1;
	}
	
	void SelectList()
	{
		// Reads the card from the selected item's ItmGachaAll and passes it to the detail dialog.
		var ctx = new Dictionary<string,object>() { { "card", grid.GetSelectedItem().FGetComp<ItmGachaAll>().card } };
		App.mdm.Push( "dlg_card_detail", ctx );
	}
	
	void AddItem()
	{
		// Clears the grid, adds one item per card in cd_list order, then calls CompleteAddItem. An
		// empty list gives an empty grid.
		grid.Clear();
		
		foreach (var card in cd_list)
		{
			var item = grid.Add();
			item.FGetComp<GoCard>().SetCard( card, Def.SPRITE_SUBSET._card );
			item.FGetComp<ItmGachaAll>().CardSet(card);
		}
		
		grid.CompleteAddItem();
	}
	
	void OnBtnBack()
	{
		App.sm.Pop();
	}
	
	void OnBtnEditParty()
	{
		var ctx = new Dictionary<string,object>() { { "edit_cards", App.my.GetPartyCards() } };
		App.sm.PushCom<ScEditParty>("pnl_edit_party", ctx );
	}
	
	void OnBtnMergeDevil()
	{
        {
            // Outside Japan and Taiwan, below level 5 only a lock help appears. Otherwise devil
            // work opens on the selected card, but only when combining is on and the card's
            // carduid is still in the player's card list. In any other case it defers to
            // PushDevilWork.
            if (App.conf.country_code != Conf.LOCALE_COUNTRY.Japan
                && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan
                && App.my.user_info.Get_lvl() < 5)
            {
                //ロック中はメッセージだけ発生させてダイアログは閉じる
                App.mdm.Help(Def.HELP_DLG.yuki, App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_TITLE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_CONTENTS));
            }
            else
            {
                App.um.InitData();

                if (
                    App.sv.control_flag.combine != 0 &&
                    App.my.cardlist.Any(c => c.carduid == grid.GetSelectedItem().FGetComp<ItmGachaAll>().card.carduid)
                )
                {
                    Dictionary<string, object> ctx = new Dictionary<string, object>()
					{
						{ "card", grid.GetSelectedItem().FGetComp<ItmGachaAll>().card },
						{ "devil_work_state", 0 },
						{ "victim_cards", null }
					};
                    App.sm.PushCom<ScDevilWork>("pnl_devil_work", ctx);
                }
                else
                {
                    App.sv.control_flag.PushDevilWork();
                }
            }
        }

	}
	
	void OnBtnOneMore()
	{
        if (enable_onemore == false)
        {
            return;
        }

		// Only the premium, fp and event_gacha ids have a redraw; any other boost id falls through
		// every branch and nothing happens.
		if( boost_id == "premium" )
		{
            // Same country rule as the gacha panel: 11 draws in Japan and Taiwan, 8 elsewhere.
            int cnt = (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) ? 11 : 8;

            // 上限チェック＆上限エラーポップアップ
            if (App.fn.IsGachaOverMax(cnt))
            {
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
				return;
			}

            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_PREMIUM_GACHA_ALL), CashUse);
		}
		else if( boost_id == "fp" )
		{
			// 上限チェック＆上限エラーポップアップ
			if( App.fn.IsGachaOverMax(10) == true )
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
				return;
			}
			
			App.mdm.SelectDlg( App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_FP_GACHA_ALL), FpUse );
		}
		else if( boost_id == "event_gacha" )
		{
			// 上限チェック＆上限エラーポップアップ
			if( App.fn.IsGachaOverMax(8) == true )
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
				return;
			}
            App.mdm.SelectDlg(App.db.GetLocale((LOCALE_DB.UI_LOCALE)App.em.GetEventGachaRetryLocale()), EventUse);
        }
	}
	
	void EventUse()
	{
        // Pops the confirmation before checking, so a shortfall dialog replaces it. The redraw
        // sends the stored boost id with a fixed count of 8.
        App.mdm.Pop();

		bool is_cash_cost = App.em.Get_Event_Gacha_Cost_Type() == EventManager.EVT_GACHA_COST.CASH;
		string payment = is_cash_cost ? "cash" : "ec";
		int cash = App.em.Get_Event_Coin_Cost();

		int event_coin = App.my.wallet_info.Get_event_coin();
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

		App.lp.ReqGacha( boost_id, payment , cash, 8 );
	}
	
	void CashUse()
	{
        App.mdm.Pop();

        int cnt = (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) ? 11 : 8;

        // 現金不足
        if (App.my.wallet_info.Get_cash() < App.sv.gacha_cost.premium_group)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), CashCharge);
            return;
        }

        // Looked up again here because this class keeps no copy of it. A value of 0 skips the
        // full-points prompt.
        int option_point_reward = App.db.Get<int>(DATA_DB.DT.OPTION_POINT_COST, DATA_DB.OPTION_POINT_COST.reward, 1);

        if (option_point_reward != 0 && App.my.wallet_info.Get_op() >= 30000)
        {
            App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.OP_FULL_FROM_GACHA),
                ()=>{
                    App.mdm.PopAll();
                    App.lp.ReqGacha("premium", "cash", App.sv.gacha_cost.premium_group, cnt);
                });

            return;
        }

		App.lp.ReqGacha( "premium", "cash" , App.sv.gacha_cost.premium_group ,cnt );
	}
	
	void FpUse()
	{
        App.mdm.Pop();

		// FP不足
		int cnt = 10;
		// Ten draws need ten times the unit fp cost, checked against the current balance.
		if( App.my.asset_info.Get_fp() < App.sv.gacha_cost.fp * cnt )
		{
			App.fn.SetDlg_NotEnoughFP();
			return;
		}

		App.lp.ReqGacha( "fp", "fp", App.sv.gacha_cost.fp, cnt );
	}

    void CashCharge()
    {
        App.fn.CashCharge();
    }
}
