/*
 * Runs the owned-card list panel: it reads layout, excluded uids and preselected uids from the
 * context returned by App.sm.PeekCTX, filters App.my.cardlist, sorts it by the option saved in
 * PreviewLabs.PlayerPrefs and fills an NScrollList. The layout decides whether the list takes one
 * selection or up to thirty, and which of three detail sub-panels is visible. Focus events refresh
 * the large card preview. Confirming either pops the scene with the chosen card or cards written
 * into the context, stores the card through App.um, or, in ITEM layout, asks for confirmation and
 * sends an equip request through App.lp. ItemEquip applies a result dictionary to the local card
 * list, party info and wallet. Awake must run before Start and SortOwnCardList, because they use
 * the labels, preview and sub-panels it looks up.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScPnlOwnCardList : MonoBehaviour {
	private UILabel lbl_card_now;
	private UILabel lbl_card_total;
	private UILabel lbl_card_sort;
	private EUIImageButton btn_card_total;

	//カードソートボタン
	private EUIImageButton btn_card_sort;

	private EUIImageButton btn_back;
	//決定ボタン

	private EUIImageButton btn_decision;

	private GameObject grp_card_select;

	private GoCard card_front;

	private GoOwnCardListSub1 grp_own_card_list_sub_1;

	private GoOwnCardListSub2 grp_own_card_list_sub_2;

	private GoOwnCardListSub3 grp_own_card_list_sub_3;

	/// <summary>
	/// SINGLE, PARTY and ITEM select one card. MERGE, SELL and UPPOINT allow multiple selections
	/// and share sub-panel 2.
	/// </summary>
	public enum LAYOUT {
		SINGLE,
		MERGE,
		SELL,
		PARTY,
		UPPOINT,
		ITEM,
	}

	public ScPnlOwnCardList.LAYOUT layout;

	//マージ・売却--------
	private const int MULTI_SELECT_CNT = 30;

	private NScrollList scroll_lst;

	private List<Card> card_lst;

	private Card focused_card;

	/// <summary>
	/// Card uids to show as already selected when rows are rebuilt; it is null in the App.um branch
	/// of Start.
	/// </summary>
	private List<int> selected_uid; // 複数選択された時のみ利用

	//クリッピング関連--------
	private int unload_uid = 0;

	/// <summary>
	/// Stays true unless the context carries enable_equip_item.
	/// </summary>
	public bool enable_equip_item = true;

	//Awake
	//スクリプトのインスタンスがロードされたときに実行されます
	void Awake() {

		//現在カードボタン
		btn_card_total.AddEvent( this, "pnl_mid/btn_card_total", "OnBtnCardTotal" );
		//カードソートボタン
		btn_card_sort.AddEvent( this, "pnl_mid/btn_card_sort", "OnBtnCardSort" );
		//ソートしているラベル
		lbl_card_sort = this.FGetComp<UILabel>("pnl_mid/btn_card_sort/lbl_card_sort");

		//現在カードラベル
		lbl_card_now = this.FGetComp<UILabel>("pnl_mid/btn_card_total", "lbl_card_now");
		//最大カードラベル
		lbl_card_total = this.FGetComp<UILabel>("pnl_mid/btn_card_total", "lbl_card_total");
		//カードボックス
		card_front = this.FGetComp<GoCard>("grp_card_select/grp_card_front");
		//詳細イベントを付ける
		card_front.FGetComp<UIButtonMessage>().AddEvent(base.gameObject, "OnBtnDetailInfo");
		//選択されたカード詳細
		grp_card_select = this.GetGobj("grp_card_select");
		// Hidden until a card is focused; UpdateFocusedCard shows it.
		App.hom.Hide(grp_card_select);

		//レイアウト切替---------
		//カードのステータス(カードのマージ)とか売却ボタン
		grp_own_card_list_sub_1 = this.FGetComp<GoOwnCardListSub1>("grp_card_sub/grp_own_card_list_sub_1");
		//カードのステータス(カード売却)とか売却ボタン
		grp_own_card_list_sub_2 = this.FGetComp<GoOwnCardListSub2>("grp_card_sub/grp_own_card_list_sub_2");
		//アイテム装備の情報
		grp_own_card_list_sub_3 = this.FGetComp<GoOwnCardListSub3>("grp_card_sub/grp_own_card_list_sub_3");
		//戻るボタン
		btn_back.AddEvent( this, "pnl_bottom/grp_button/btn_back", "OnBtnBack" );
		//決定ボタン
		btn_decision.AddEvent( this, "pnl_bottom/grp_button/btn_decision", "OnBtnDecision" );
	}

	//Start
	//最初を実行する
	void Start() {
		this.GetGobj("pnl_mid/grp_tuto").SetActiveR( false );
		//引数取得---------
		Dictionary<string, object> ctx = App.sm.PeekCTX(); ;
		if(ctx != null) {
			if(ctx.ContainsKey("layout")) {
				// A null value stored under layout falls back to 0, which is SINGLE.
				layout = (LAYOUT)((LAYOUT?)ctx["layout"] ?? 0);
			}
			if(ctx.ContainsKey("enable_equip_item")) {
				enable_equip_item = (bool)ctx["enable_equip_item"];
			}
		}

		// The context-driven path runs for ITEM layout, or whenever the devil work state is not
		// UPGRADE. Otherwise the cards and the single/multi choice come from App.um, and the
		// SINGLE sub-panel is shown.
		if( layout == LAYOUT.ITEM || App.um.GetDevilWorkState() != Def.DEVIL_WORK_STATE.UPGRADE ) {
			bool is_single;
			if( layout == LAYOUT.SINGLE || layout == LAYOUT.PARTY || layout == LAYOUT.ITEM ) {
				is_single = true;
			} else {
				is_single = false;
			}
			//カード一覧取得
			card_lst = new List<Card>( App.my.cardlist );

			//除外リストの取得---------
			List<int> except_uids = ctx != null && ctx.ContainsKey("except_uids") ? (List<int>)ctx["except_uids"] : null;
			//選択されたカードを記憶アイテムわ選択画面でもここに記憶
			selected_uid = ctx != null && ctx.ContainsKey("selected_uids") ? (List<int>)ctx["selected_uids"] : null;

			//マージ元カードを除外
			if( except_uids != null ) {
				// Removes cards whose uid is listed in except_uids.
				card_lst = card_lst.FindAll( (Card c) => { return ! except_uids.Contains( c.carduid ); } );
			}
			//取引中を除外
			card_lst = card_lst.FindAll( (Card c) => { return c.status != Def.CARD_STATE.IN_TARDE; } );
			//リストの初期化
			InitCardList( is_single );
			//表示更新
			UpdateGui( layout );

			//カード合体時のコスト表示-------
			if( layout == LAYOUT.PARTY ) {
				// PARTY layout requires edit_cards and party_idx in the context, and slots may be
				// null.
				List<Card> pcards = (List<Card>)ctx["edit_cards"];
				List<Card> edit_cards = pcards.FindAll( ( Card c ) => { return c != null; } ).ToList();
				int idx = (int)ctx["party_idx"];

				int total_cost = 0;
				foreach( Card c in edit_cards ) {
					total_cost += c.cost;
				}
				// Cost without the slot being replaced. For example, slot costs 5, null and 8 with
				// party_idx 2 give a total of 13 and a current cost of 13 - 8 = 5; a null slot
				// keeps the full total.
				int cul_cost = pcards[idx] != null ? total_cost - pcards[idx].cost : total_cost;
				int pp = App.my.user_info.GetMaxPP();

				// The user's max PP is passed as the second argument and shown as the denominator.
				InvalidateCostLabel( cul_cost, pp );
			}
		} else {
			//見せてる一覧のみ
			bool is_single_layout = App.um.GetListLayout();
			// No preselection on this path, so each added row just refreshes the multi-select
			// cost.
			card_lst = App.um.GetShowedCardList();
			selected_uid = null;

			InitCardList( is_single_layout );
			UpdateGui( LAYOUT.SINGLE );
		}
	}

	//InitCardList
	//List作成とか初期化処理
	private void InitCardList( bool is_single_select ) {
		DebugEmptyLogger.Log("InitCard");
		scroll_lst = this.FGetComp<NScrollList>( "pnl_mid/pnl_list" );
		scroll_lst.start_p = new Vector2( 180f, 0f );

		// Each row is an instance of this prefab. Init gets a selection capacity of 1 in single
		// layouts and MULTI_SELECT_CNT (30) otherwise.
		GameObject itm = App.prefab.LoadPrefab( "ScrollList/itm_own_card_list" );

		//スクロールリストの初期化(子オブジェクト)
		scroll_lst.Init( itm, is_single_select ? 1 : MULTI_SELECT_CNT, true );

		// Stores 0 on first run, so GetInt here and the comparison in SortOwnCardList read a saved
		// value.
		if(!PreviewLabs.PlayerPrefs.HasKey("OWN_CARD_LIST_SORT_OPT")){
			PreviewLabs.PlayerPrefs.SetInt("OWN_CARD_LIST_SORT_OPT", 0 );
		}
		Def.OWN_CARD_LIST_SORT_OPT opt = (Def.OWN_CARD_LIST_SORT_OPT)PreviewLabs.PlayerPrefs.GetInt("OWN_CARD_LIST_SORT_OPT");
		SortOwnCardList( opt );
	}

	//UpdateGui
	//表示の更新
	private void UpdateGui( LAYOUT layout ) {
		//カードの所持枚数
		My m = App.my;
		//現在カード
		lbl_card_now.SetText( m.GetCardCountWithoutTrade() );
		//最大カード
		lbl_card_total.SetText( "/" + m.user_info.GetMaxOwnCardCnt() );

		//レイアウト切替(シングルレイアウト)
		App.hom.SetVisible( grp_own_card_list_sub_1.gameObject, layout == LAYOUT.SINGLE || layout == LAYOUT.PARTY );
		//レイアウト切替(マージ・売却レイアウト)
		App.hom.SetVisible( grp_own_card_list_sub_2.gameObject, layout == LAYOUT.MERGE || layout == LAYOUT.SELL || layout == LAYOUT.UPPOINT );
		//レイアウト切替(アイテムレイアウト)
		App.hom.SetVisible( grp_own_card_list_sub_3.gameObject, layout == LAYOUT.ITEM );
	}

	//UpdateFocusedCard
	//フォーカスされたカードの情報を更新
	private void UpdateFocusedCard( Card card, bool is_selected ) {
		if( card == null )
			return;

		//選択状態のイメージ
		UISprite spr_select = this.FGetComp<UISprite>("grp_card_select/spr_select_mark");
		// The selection mark shows only in multi-select layouts, and only when the focused row is
		// selected.
		spr_select.enabled =
			layout != LAYOUT.SINGLE &&
			layout != LAYOUT.PARTY &&
			layout != LAYOUT.ITEM &&
			is_selected;

		//フォーカスされたカードをセットします
		card_front.SetCard( card, Def.SPRITE_SUBSET._cardmax_image, 390 );

		//選択状態の詳細情報を表示
		App.hom.Show( grp_card_select );

		if( layout == LAYOUT.SINGLE || layout == LAYOUT.PARTY ) {
			//シングル選択モードの場合
			grp_own_card_list_sub_1.SetCard( card, Def.SPRITE_SUBSET._card, 0 );
		} else if( layout == LAYOUT.ITEM ){
			// ITEM layout requires base_card and itm_idx in the context. itm_idx is 1-based, and
			// the cost is worked out from the item currently in that slot and the focused card.
			Dictionary<string, object> ctx = App.sm.PeekCTX();
			Card base_card = (Card)ctx["base_card"];
			int itm_idx = (int)ctx["itm_idx"];
			int cost = App.fm.GetCardItemEquipCost( base_card.equiped_item[itm_idx-1], card );

			grp_own_card_list_sub_3.SetItemInfo( card.own_item, 0 );
			grp_own_card_list_sub_3.SetCostInfo( cost );
		} else {
			//複数選択の詳細情報のコンポーネントをセット・更新
			grp_own_card_list_sub_2.SetCard( card, layout );
		}
	}

	// ----------------------------

	//OnBtnCardTotal
	//現在カードの文字ボタンを押した場合
	private void OnBtnCardTotal() {
	}

	//OnBtnCardSort
	//カードのソートボタンを押した場合(ソートウインドウを表示)
	private void OnBtnCardSort() {
		// Opens the sort dialog and, once its in-end event fires, moves the wheel to the saved
		// sort option.
		DlgWheelingList dlg = App.mdm.PushComp<DlgWheelingList>( "dlg_wheeling_list", null, -40f );
		App.mdm.Peek().AddInEndEvent( () => {
			dlg.Move( PreviewLabs.PlayerPrefs.GetInt( "OWN_CARD_LIST_SORT_OPT" ) );
		} );
	}

	//OnBtnDetailInfo
	//カードの詳細的なことを表示する
	private void OnBtnDetailInfo() {
		if( focused_card == null )
			return;
		App.mdm.Push("dlg_card_detail", new Dictionary<string, object>(){
			{ "card", focused_card }
		}, -40f);
	}

	//OnBtnDecision
	//決定ボタンを押した場合(遷移条件があえればシーンを遷移または、カードコンポーネントに値を送って親スクリプトのメソッドを動かす)
	private void OnBtnDecision() {
		// In single mode the latest selected row is confirmed; with none, nothing happens. In
		// multi mode MultiConfirm runs even when nothing is selected.
		if(scroll_lst.IsSingleSelect()){
			ItmOwnCardList comp = scroll_lst.GetLatestSelectedItem<ItmOwnCardList>();
			if(comp == null) {
				return;
			}
			SingleConfirm( comp );
		} else {
			//複数選択の場合は0枚選択の時もあり得るためコールする
			MultiConfirm();
		}
	}

	//OnBtnBack
	//戻るボタンを押した場合
	private void OnBtnBack() {
		//アイテム選択時は詳細画面に戻る
		if(layout == LAYOUT.ITEM){
			// ITEM layout reopens the detail dialog for the base card before the scene is popped.
			App.mdm.Push("dlg_card_detail", new Dictionary<string, object>(){
				{ "card", (Card)App.sm.PeekCTX()["base_card"] }
			}, -40f);
			App.mdm.PeekComp<DlgCardDetail>().ShowBackFromCardList();
		}

		App.sm.Pop(null);
	}

	//OnFocusEvt
	//フォーカスされたときの挙動
	private void OnFocusEvt( ItmOwnCardList itm ) {
		// focused_card is later read by the detail button, DecisionItemEuqip and ItemEquip.
		focused_card = itm.card;
		UpdateFocusedCard( focused_card, itm.is_selected );
	}

	//CoClippingUnload
	//クリッピング
	private IEnumerator CoClippingUnload( int uid ) {
		//1秒後以下を実行
		yield return new WaitForSeconds( 1f );
		//クリック間隔抑止のチェック
		if( unload_uid != uid )
			yield break;

		//ガベージコレクションを行う
		AsyncOperation op = Resources.UnloadUnusedAssets();
		//読み込みが終わるまでブロック
		while( ! op.isDone && unload_uid == uid ) {
			// Waits one frame at a time until the unload finishes, or until a newer uid in
			// unload_uid ends this coroutine early.
			yield return 0;
		}
	}

	//MultiSelect
	//複数選択の選択状況に変化があった場合
	private void MultiSelect() {
		//選択リスト
		List<ItmOwnCardList> list = scroll_lst.GetSelectedItems<ItmOwnCardList>();
		// A null list means no selection; the cost is refreshed with an empty list so the panel
		// resets.
		if( list == null ) {
			List<Card> selected = new List<Card>();
			grp_own_card_list_sub_2.UpdateCost( selected, layout );
			return;
		}
		List<Card> selected_card = list.Select( ( ItmOwnCardList comp ) => { return comp.card; } ).ToList();
		//複数選択の情報をセットします
		grp_own_card_list_sub_2.UpdateCost( selected_card, layout );
	}

	//SingleConfirm
	//単数選択の決定
	private void SingleConfirm( ItmOwnCardList itm ) {
		// Called directly by OnBtnDecision and, by name, through the scroll list's confirm event.
		Card card = itm.card;
		if( layout == LAYOUT.ITEM ) {
			//アイテム装備、強化
			Dictionary<string, object> ctx = App.sm.PeekCTX();
			Card base_card = (Card)ctx["base_card"];
			int itm_idx = (int)ctx["itm_idx"];
			int cost = App.fm.GetCardItemEquipCost( base_card.equiped_item[itm_idx-1], card );

			// Stops with a message when the equip cost exceeds the coins held.
			if( cost > App.my.wallet_info.Get_coin() ) {
				//コインが足りない
				App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER ) );
				return;
			}
			string locale = string.Empty;
			// equip and enchant share the ITEM_EQUIP text and change uses ITEM_CHANGE; any other
			// value leaves the prompt empty.
			string state = (string)App.sm.PeekCTX()["itm_btn"];
			if( state == "equip" || state == "enchant" ) locale = App.db.GetLocale( LOCALE_DB.UI_LOCALE.ITEM_EQUIP );
			else if( state == "change" ) locale = App.db.GetLocale( LOCALE_DB.UI_LOCALE.ITEM_CHANGE );

			//装備・おかえする・強化確認
			App.mdm.SelectDlg( locale, () => {
				DecisionItemEuqip( state );
			} );

		} else if( App.um.GetDevilWorkState() != Def.DEVIL_WORK_STATE.UPGRADE ) {
			Dictionary<string, object> ctx = App.sm.PeekCTX();
			//contextの設定
			if(ctx.ContainsKey("ctx")) {
				// When the context wraps another dictionary under ctx, the card is written into
				// that inner dictionary, and that dictionary is what Pop receives.
				ctx = (Dictionary<string, object>)ctx["ctx"];
			}
			ctx["card"] = card;

			App.sm.Pop( ctx );

			// After the pop, if the scene now on top is pnl_trade_user, its accept state is reset.
			if( App.sm.Peek().pnl_name.Equals( "pnl_trade_user" ) ) {
				App.sm.PeekComp<DlgTrade>().ResetAccept();
			}

		} else {
			// Under the UPGRADE state, the card goes to App.um instead of the context.
			App.um.SetSelectedSlotCard( card );

			App.sm.Pop( null );
		}
	}

	/// <summary>
	/// Recomputes the cost at confirm time from focused_card, then sends the base uid, the 1-based
	/// slot index, the material uid, the cost and the itm_btn state.
	/// </summary>
	private void DecisionItemEuqip(string state) {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		Card base_card = (Card)ctx["base_card"];
		int itm_idx = (int)ctx["itm_idx"];
		int cost = App.fm.GetCardItemEquipCost( base_card.equiped_item[itm_idx-1], focused_card );

		App.lp.ReqItemEquip(base_card.carduid, itm_idx, focused_card.carduid, cost, state);
	}

	public void ItemEquip(Dictionary<string,object> dic) {
		Def.ACHIEVE_CLEAR_TYPE type;
		string state = (string)App.sm.PeekCTX()["itm_btn"];
		// equip and change count as ITEM_EQUIP achievements; every other state counts as
		// ITEM_ENGHANT.
		if( state == "equip" || state == "change" ) type = Def.ACHIEVE_CLEAR_TYPE.ITEM_EQUIP;
		else type = Def.ACHIEVE_CLEAR_TYPE.ITEM_ENGHANT;
		App.acm.CheckAchieve(type);

		//カードリストから、消耗カードのみ抜き取る
		App.my.cardlist.Remove( focused_card );
		List<object> array = dic.Get<List<object>>( "basecard" );
		Card new_card = App.fn.GetCard( array );
		// The base card is found by uid and re-initialised in place, so the list keeps the same
		// object.
		Card base_card = App.my.cardlist.Find( (Card c) => { return c.carduid == new_card.carduid; } );
		base_card.init( new_card );

		string rank = dic.Get<string>("partyrank");
		// The party rank is updated only when the response carries a non-empty value.
		if(rank != string.Empty && rank != null) {
			App.my.user_info.Set_party_rank(rank);
		}
		int party_point = dic.Get<int>("partypoint");
		App.my.asset_info.Set_pp(party_point);

		Dictionary<string,object> wallet = dic.Get<Dictionary<string,object>>("wallet");
		App.my.SetWallet(wallet);

		App.my.InvalidateInfoPanel();

		// Closes the dialog, pops this scene, then reopens the detail dialog on the updated base
		// card.
		App.mdm.Pop();
		App.sm.Pop( null );

		App.mdm.Push("dlg_card_detail", new Dictionary<string, object>(){
			{ "card", base_card }
		}, -40f);
		App.mdm.PeekComp<DlgCardDetail>().ShowBackFromCardList();
	}

	//MultiConfirm
	//複数選択の決定
	private void MultiConfirm() {
		List<ItmOwnCardList> comp = scroll_lst.GetSelectedItems<ItmOwnCardList>();
		// Null means nothing is selected; a message is shown and the scene stays.
		if( comp == null ) {
			//複数選択のチェック()
			App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM ) );
			return;
		}

		List<Card> selected_card = comp.Select( ( ItmOwnCardList itm ) => { return itm.card; } ).ToList();
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		// Selected cards go back to the previous scene under cd_list in the current context.
		ctx["cd_list"] = selected_card;
		App.sm.Pop( ctx );
	}

	//InvalidateCostLabel
	//合計値を表示するラベルを書き換えます
	//引数は合計値、パーティポイント
	private void InvalidateCostLabel( int cul_cost, int total_cost ) {
		// For example, arguments 5 and 40 display "5" and "/40".
		GameObject grp_cost = this.GetGobj("pnl_mid/grp_cost");
		grp_cost.SetActiveR(true);
		UILabel lbl_pp_now = grp_cost.FGetComp<UILabel>("lbl_pp_now");
		UILabel lbl_pp_total = grp_cost.FGetComp<UILabel>("lbl_pp_total");
		lbl_pp_now.SetText( cul_cost );
		lbl_pp_total.SetText( "/" + total_cost );
	}

	public void SortOwnCardList(Def.OWN_CARD_LIST_SORT_OPT opt, bool from_sort = false) {
		// Saves and flushes only when the option differs from the stored one.
		if ((int)opt != PreviewLabs.PlayerPrefs.GetInt("OWN_CARD_LIST_SORT_OPT")) {
			PreviewLabs.PlayerPrefs.SetInt("OWN_CARD_LIST_SORT_OPT", (int)opt);
			PreviewLabs.PlayerPrefs.Flush();
		}

		DebugEmptyLogger.Log("SortCardList+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++-");
		List<Card> sorted_card_lst = SortCardList(opt);
		DebugEmptyLogger.Log("SortCardList----------------------------------------------------------------");
		lbl_card_sort.SetText( App.fn.GetSortOptLocale(opt) );

		// カード一覧表示更新
		bool is_single = layout == LAYOUT.SINGLE || layout == LAYOUT.PARTY || layout == LAYOUT.ITEM;
		// Rows are rebuilt from scratch. When called from the sort dialog, the focus event is
		// first set to a null target, and it is attached again after the loop.
		scroll_lst.Clear();

		if( from_sort ) scroll_lst.AddFocusEvt( null, string.Empty );
		DebugEmptyLogger.Log("Cardloop+++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
		foreach( Card card in sorted_card_lst ) {
			ItmOwnCardList comp = scroll_lst.Add().FGetComp<ItmOwnCardList>();
			comp.UpdateItmOwnCard( card, is_single );

			if( selected_uid != null ) {
				// List.Find returns 0 when no uid matches, so a non-zero result marks a
				// preselected card. The row is clicked as selected and the cost is refreshed.
				if( selected_uid.Find( ( int sc ) => { return sc == card.carduid; } ) != 0 ) {
					comp.FixedOnClick();
					MultiSelect();
				}
			} else {
				MultiSelect();
			}
		}
		DebugEmptyLogger.Log("Cardloop---------------------------------------------------------------------");

		scroll_lst.SetDragAmount(75f);

		// スクロールリストのコールバック設定
		if( is_single ) {
			// Callbacks are bound by method name on this gameObject, so renaming SingleConfirm,
			// MultiSelect or OnFocusEvt breaks them.
			scroll_lst.AddConfirmEvt( base.gameObject, "SingleConfirm" );
		} else {
			scroll_lst.AddSelectEvt( base.gameObject, "MultiSelect" );
		}
		scroll_lst.AddFocusEvt( base.gameObject, "OnFocusEvt" );

		// Preloads MULTI_SELECT_CNT rows from index 0, then scrolls to the front.
		scroll_lst.PreOnLoad(0, MULTI_SELECT_CNT);
		scroll_lst.MoveFront();
	}

	//SortCardList
	//所持カードのソート
	//カード一覧を取得して、ソートしたカード一覧を返してもらいます
	private List<Card> SortCardList( Def.OWN_CARD_LIST_SORT_OPT opt ) {
		// Sorts a copy, so card_lst keeps its filtered order. Descending cases swap the arguments
		// to the comparer, and the default case returns the copy unsorted.
		var card_sorted_lst = new List<Card>(card_lst);

		switch( opt ) {
		//所持日時順(新しい順)
		case Def.OWN_CARD_LIST_SORT_OPT.OWNED_DATE:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpTimeSort( y, x );
			} );
			break;
		//ランク降順
		case Def.OWN_CARD_LIST_SORT_OPT.RANK_DESCENDING:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpRankSort( y, x );
			} );
			break;
		//ランク昇順
		case Def.OWN_CARD_LIST_SORT_OPT.RANK_ASCENDING:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpRankSort( x, y );
			} );
			break;
		//レベル降順
		case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_DESCENDING:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpLevelSort( y, x );
			} );
			break;
		//レベル昇順
		case Def.OWN_CARD_LIST_SORT_OPT.LEVEL_ASCENDING:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpLevelSort( x, y );
			} );
			break;
		//コスト降順
		case Def.OWN_CARD_LIST_SORT_OPT.COST_DESCENDING:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpCostSort( y, x );
			} );
			break;
		//コスト昇順
		case Def.OWN_CARD_LIST_SORT_OPT.COST_ASCENDING:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpCostSort( x, y );
			} );
			break;
		case Def.OWN_CARD_LIST_SORT_OPT.OUTER:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpOuterSort( x, y );
			} );
			break;
		case Def.OWN_CARD_LIST_SORT_OPT.HEAVEN:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpHeavenSort( x, y );
			} );
			break;
		case Def.OWN_CARD_LIST_SORT_OPT.DEVILDOM:
			card_sorted_lst.Sort( ( Card x, Card y ) => {
				return App.fm.CmpDevildomSort( x, y );
			} );
			break;
		default:
			break;
		}

		return card_sorted_lst;
	}

	/// <summary>
	/// Forwards to the single-layout sub-panel.
	/// </summary>
	public void ShowSkillPreview( int skill_id ) {
		grp_own_card_list_sub_1.ShowSkillPreview( skill_id );
	}
}
