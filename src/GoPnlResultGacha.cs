/*
 * Shows the result of a single gacha draw. It reads the drawn card and the draw type (boost_id)
 * from the top scene context, puts a shrunken card front into pnl_mid and wires the bottom
 * buttons. Tapping the card opens a detail dialog, and the buttons go back, open party editing or
 * open merging. The one-more button picks a confirm dialog from boost_id and the player's items.
 * The chosen callback closes that dialog, checks the matching balance, and then either offers a
 * top-up or sends a new draw request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GoPnlResultGacha : MonoBehaviour {
	private EUIImageButton btn_back;
	private EUIImageButton btn_edit_party;
	private EUIImageButton btn_merge_devil;
	private EUIImageButton btn_onemore;
	private EUIImageButton btn_view_back;
	private GameObject m_dlg_card_front;
	
	/// <summary>
	/// Drawn card from the scene context; OnBtnMergeDevil also uses its carduid to check whether
	/// the player still owns it.
	/// </summary>
	private Card card;
	/// <summary>
	/// Draw type from the context; OnBtnOneMore only acts on "ticket", "premium", "event_gacha" and
	/// "fp".
	/// </summary>
	private string boost_id = string.Empty;
	private int cost;
	
	public bool enable_onemore = true;
	
	void Start(){
		App.sv.gacha_id_lst.Clear();
		InitComponent();
	}
	
	void InitComponent(){
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		card = (Card)ctx["card"];
		boost_id = (string)ctx["boost_id"];

		//	카드 UI	
		GameObject pnl_mid = transform.FindChild("pnl_mid").gameObject;
		
		m_dlg_card_front = App.prefab.InstantiatePrefab("Dial/dlg_card_front");
		GoCard go_card = m_dlg_card_front.FGetComp<GoCard>();
		
		go_card.SetCard(card, Def.SPRITE_SUBSET._card, 390);

		pnl_mid.AddChild(m_dlg_card_front);


		Vector3 pos = m_dlg_card_front.transform.localPosition;
		pos.z -= 1;
		m_dlg_card_front.transform.localPosition = pos;
		
		Vector3 scale = m_dlg_card_front.transform.localScale;
		scale.x = 0.7f;
		scale.y = 0.7f;
		m_dlg_card_front.transform.localScale = scale;
		
		// A tap on the card itself calls ViewResult on this panel by name, so renaming ViewResult
		// silently breaks the tap.
		UIButtonMessage bm = m_dlg_card_front.AddComponent<UIButtonMessage>();
		bm.target = gameObject;
		bm.functionName = "ViewResult";
		
		//	버튼
		string path = "pnl_bottom/grp_button";
		btn_back.AddEvent(this, path, "btn_back","OnBtnBack");
		btn_edit_party.AddEvent(this, path, "btn_edit_party", "OnBtnEditParty");
		btn_merge_devil.AddEvent(this, path, "btn_merge_devil", "OnBtnMergeDevil");
		btn_onemore.AddEvent(this, path, "btn_onemore", "OnBtnOneMore");

		path = "pnl_mid";
		btn_view_back.AddEvent(this, path, "btn_view_back", "OnViewBack");
	}

	void ViewResult(){
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		Dictionary<string, object> receive_ctx = new Dictionary<string, object>{
			{"card", (Card)ctx["card"]}
		};
		
		// The detail dialog gets a fresh context holding only the card.
		App.mdm.Push("dlg_card_detail", receive_ctx,-40f);
	}
	
	void OnBtnBack(){
		this.GetGobj(new string[]{"star_loop"}).SetActiveR(false);
		App.sm.Pop();
	}
	
	void OnBtnEditParty(){
		this.GetGobj(new string[]{"star_loop"}).SetActiveR(false);
		Dictionary<string, object> ctx = new Dictionary<string, object>{
			{"edit_cards", App.my.GetPartyCards()}
		};
		App.sm.PushCom<ScEditParty>("pnl_edit_party", ctx);
	}

	void OnBtnMergeDevil(){
		// Merging is locked below level 5 except in Japan and Taiwan: a level 4 player elsewhere
		// gets the help dialog, while a level 1 player in Japan goes on.
		if(App.conf.country_code != Conf.LOCALE_COUNTRY.Japan && App.conf.country_code != Conf.LOCALE_COUNTRY.Taiwan && App.my.user_info.Get_lvl() < 5){ 
			 //합성 LOCK !
			App.mdm.Help(Def.HELP_DLG.yuki,App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_TITLE), App.db.GetLocale(LOCALE_DB.UI_LOCALE.MERGEDEVIL_LOCK_HELP_CONTENTS));
		}else{
			App.um.InitData();
			
			this.GetGobj(new string[]{"star_loop"}).SetActiveR(false);
			
			// The devil work scene is pushed here only when the combine flag is nonzero and the
			// drawn card is still in the player's card list; otherwise control_flag.PushDevilWork
			// takes over.
			if(App.sv.control_flag.combine != 0 && App.my.cardlist.Any(c => c.carduid == card.carduid)){
				Dictionary<string, object> ctx = new Dictionary<string, object>();
				ctx.Add("card", this.card);
				ctx.Add("devil_work_state", 0);
				ctx.Add("victim_cards", null);
				App.sm.PushCom<ScDevilWork>("pnl_devil_work", ctx);
			}else{
				App.sv.control_flag.PushDevilWork();
			}

		}		
	}
	
	void OnBtnOneMore(){
		// Public switch; when false the button does nothing.
		if(!enable_onemore) return;
		
		if(App.fn.IsGachaOverMax(1)){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_FULL));
			return;
		}

		// BGM stops before a dialog is chosen; a boost_id outside the handled values opens no
		// dialog after it.
		App.sound.StopBgm();
		
		// Ticket and premium draws share a path: an owned gacha ticket is offered first, then the
		// sale dialog if OneGachaIsSale, else the normal cash dialog.
		if(boost_id == "ticket" || boost_id == "premium"){
			if(App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET) > 0 ){
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_TICKET_GACHA), TicketUse);
			}else{
				if(App.my.daily_event.OneGachaIsSale()){
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_PREMIUM_FIRST_GACHA), FirstCashUse);
				}
				else{
					App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_PREMIUM_GACHA), CashUse);
				}
			}
		}else if(boost_id == "event_gacha"){
			string comment = App.db.GetLocale((LOCALE_DB.UI_LOCALE)App.em.GetEventGachaRetryLocale());
			App.mdm.SelectDlg(comment, EventUse);
		}else if(boost_id == "fp"){
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ONEMORE_FP_GACHA), FpUse);
		}
	}
	
	void TicketUse(){
		// Each callback first pops the confirm dialog that called it, then checks the balance.
		App.mdm.Pop();
		App.lp.ReqGacha("ticket", "gti", 1, 1);
	}
	
	void FirstCashUse(){
		App.mdm.Pop();
		// Threshold is 85 in Japan and Taiwan and 80 elsewhere: with 82 cash a player in Japan
		// gets the charge prompt while one elsewhere gets the draw, whose request uses
		// premium_solo.
		int premium_gacha_1cost = (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan ? 85 : 80);
		if(App.my.wallet_info.Get_cash() < premium_gacha_1cost){
			//캐쉬 충전 팝업
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), this.CashCharge);
		}else{
			App.lp.ReqGacha("premium", "cash", App.sv.gacha_cost.premium_solo, 1);
		}
	}
	
	void CashUse(){
		App.mdm.Pop();
		if(App.my.wallet_info.Get_cash() < App.sv.gacha_cost.premium_solo){
			//캐쉬 충전 팝업
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), this.CashCharge);
		}else{
			App.lp.ReqGacha("premium", "cash", App.sv.gacha_cost.premium_solo, 1);
		}
	}
	
	void FpUse(){
		App.mdm.Pop();
		if(App.my.asset_info.Get_fp() < App.sv.gacha_cost.fp){
			App.fn.SetDlg_NotEnoughFP();
		}else{
			App.lp.ReqGacha("fp", "fp", App.sv.gacha_cost.fp, 1);
		}
	}
	
	void EventUse(){
		App.mdm.Pop();
		// The single Get_Event_Coin_Cost value is compared against event coins or cash, by cost
		// type, and sent as the request's cost with category "ec" or "cash"; short coins get a
		// notice, short cash a top-up offer.
		bool is_cash = App.em.Get_Event_Gacha_Cost_Type() == EventManager.EVT_GACHA_COST.CASH;
		string cat = is_cash ? "cash" : "ec";
		int event_gacha_kind = App.em.Get_Event_Coin_Cost();
		int event_coin = App.my.wallet_info.Get_event_coin();
		if(!is_cash && event_coin < App.em.Get_Event_Coin_Cost()){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.EVENT_COIN_INSUFFICIENT));
		}else if(is_cash && App.my.wallet_info.Get_cash() < App.em.Get_Event_Coin_Cost()){
			App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), this.CashCharge);
		}else{
			App.lp.ReqGacha(boost_id, cat, event_gacha_kind, 1);
		}
	}
	
	void OnViewBack(){
	}
	
	//	카드가 head에 의해 가려졌을 때 depth를 유지시키기 위해 제거합니다.
	public void CardRemove(){
		Destroy(this.m_dlg_card_front);
	}
	
	void CashCharge(){
		App.fn.CashCharge();
	}
}
