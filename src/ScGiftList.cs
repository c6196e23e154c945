/*
 * Shows a tabbed gift inbox with three boxes keyed by Def.GIFT_TYPE, lists the current box's
 * entries from App.my.com_info.giftlist in a scroll list, and sends receive requests. Awake wires
 * buttons, labels and the tab control, then Start fills the list; each tab button sets box_state,
 * syncs tab_control and rebuilds the list. OnSelectReady stores the chosen row's gift_index in
 * sel_mid, which OnBtnAccept sends. The public ReceiveGift takes the received ids, marks the
 * matching rows, removes them from giftlist, then shows a confirm or offers a jump to a panel
 * where the item can be used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ScGiftList : MonoBehaviour
{
	/// <summary>
	/// Destination chosen by GotoPannel4UseItm; PNL_NONE means there is no destination and only the
	/// generic gift message is shown.
	/// </summary>
	public enum MOVE_PNL
	{
		PNL_NONE = 0,
		PNL_EXPLORE,
		PNL_DEVILWORK,
		PNL_GACHA,
		PNL_SELL,
	}
	/// <summary>
	/// These caps are only displayed, as "/N" in lbl_max by InvalidateScrLabel; nothing here stops
	/// a box from holding more.
	/// </summary>
	public const int MAX_GIFT_COUNT = 200;
	public const int MAX_FP_COUNT = 30;
	public const int MAX_KAKAO_COUNT = 30;
	/// <summary>
	/// Current tab. Its int value indexes giftlist and is also the tab id given to tab_control, so
	/// both must use the same numbering.
	/// </summary>
	public Def.GIFT_TYPE box_state;
	
	EUIImageButton btn_back;
	EUIImageButton btn_accept;
	EUIImageButton btn_accept_all;
	UITabControl	tab_control;
	EUIImageButton btn_gift;
	EUIImageButton btn_fp;
	EUIImageButton btn_cacao;
	GameObject grp_gift_box_select;
	GameObject grp_fp_box_select;
	GameObject grp_cacao_box_select;
	UILabel lbl_count;
	UILabel lbl_max;
	UILabel lbl_fp_count;
	UILabel lbl_gift_count;
	UILabel lbl_cacao_count;
    
	NScrollList grid_selection;
	/// <summary>
	/// gift_index of the last selected row. Reset to 0 in Awake and read by OnBtnAccept.
	/// </summary>
	int sel_mid = 0;
	
	#region UNITY FUNCTIONS

	void Awake()
	{
		// Must be set before InitComponent, which ends by calling tab_control.SetState with this
		// value.
		box_state = Def.GIFT_TYPE.GIFT;
		sel_mid = 0;
		
		InitComponent();
		InitScrollList();
	
    }
    // Use this for initialization
    void Start() 
	{
		// Runs after Awake, so the scroll list and labels already exist before the first fill.
		UpdateGiftBox();
	}
	
	#endregion
	
	void InitComponent()
	{
		string path = "pnl_bottom/grp_button";
		btn_back.AddEvent(this, path, "btn_back", "OnBtnBack");
		btn_accept = btn_accept.AddEvent(this, path, "btn_accept", "OnBtnAccept");
		btn_accept_all = btn_accept_all.AddEvent(this, path, "btn_accept_all", "OnBtnAcceptALL");

		lbl_count = transform.FindChild("pnl_mid/grp_gift/lbl_now").GetComponent<UILabel>();
		lbl_max = transform.FindChild("pnl_mid/grp_gift/lbl_max").GetComponent<UILabel>();
        lbl_fp_count = this.GetComp<UILabel>("pnl_mid/grp_icon_fp/lbl_fb_int");
        lbl_gift_count = this.GetComp<UILabel>("pnl_mid/grp_icon_gift/lbl_gift_int");
        lbl_cacao_count = this.GetComp<UILabel>("pnl_mid/grp_icon_cacao/lbl_cacao_int");

        path = "pnl_mid";
		btn_gift = btn_gift.AddEvent(this, path, "btn_gift_box", "OnBtnGift");
		btn_fp = btn_fp.AddEvent(this, path, "btn_fp_box", "OnBtnFP");
		btn_cacao = btn_cacao.AddEvent(this, path, "btn_cacao_box", "OnBtnKakao");

        grp_gift_box_select = this.GetGobj(path + "/grp_gift_box_select");
		grp_fp_box_select = this.GetGobj(path + "/grp_fp_box_select");
		grp_cacao_box_select = this.GetGobj(path + "/grp_cacao_box_select");

		// Tab ids are the GIFT_TYPE int values. CompleteAdding comes after every button and object
		// is registered and before SetState selects a tab.
		tab_control = this.FGetComp<UITabControl>();
		tab_control.AddTabButton((int)(Def.GIFT_TYPE.GIFT), btn_gift);
		tab_control.AddTabButton((int)(Def.GIFT_TYPE.FP), btn_fp);
		tab_control.AddTabButton((int)(Def.GIFT_TYPE.KAKAO), btn_cacao);

		tab_control.AddTabObject((int)(Def.GIFT_TYPE.GIFT), grp_gift_box_select);
		tab_control.AddTabObject((int)(Def.GIFT_TYPE.FP), grp_fp_box_select);
		tab_control.AddTabObject((int)(Def.GIFT_TYPE.KAKAO), grp_cacao_box_select);
		tab_control.CompleteAdding();
		tab_control.SetState((int)(box_state));

	}
    
	void InitScrollList()
	{
		grid_selection = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		// Every row is built from the itm_gift_list prefab and carries an ItmGiftList component,
		// which the other methods read back.
		grid_selection.Init(App.prefab.LoadPrefab("ScrollList/itm_gift_list"), 1, false);
	}

    void OnSelectReady()
    {
        DebugEmptyLogger.Log("select");
        // Called through the focus event that UpdateGiftBox registers after the rows are built.
        GameObject select_item = grid_selection.GetLatestSelectedItem();
        ItmGiftList gift = select_item.GetComponent<ItmGiftList>();
        sel_mid = gift.gift_index;
    }
    
	void OnBtnBack()
	{
		ClearScrollList();
		App.lp.ReqMainExplore();
	}
	
    void OnBtnAcceptALL()
    {
        // Count checks whether the list has any rows, not whether a row is selected.
        if (grid_selection.Count == 0)
        {
            App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
            return;
        }
        // AcceptAll runs only if the player confirms the dialog.
        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTBOX_GET_ALL), AcceptAll, null, -40f);
    }
    
	void AcceptAll()
	{
		// Each box sends its own argument. A box_state outside these three cases sends nothing,
		// but App.mdm.Pop() still runs.
		switch (box_state)
		{
			case Def.GIFT_TYPE.GIFT:
			App.lp.ReqReceivegiftAll(2);
			break;
			
			case Def.GIFT_TYPE.FP:
			App.lp.ReqReceivegiftAll(4);
			break;
			
			case Def.GIFT_TYPE.KAKAO:
			App.lp.ReqReceivegiftAll(5);
			break;
		}
		
		App.mdm.Pop();
	}
    
	void OnBtnAccept()
	{
		if (grid_selection.Count == 0)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}

		// A false m_value on the selected row stops the request and shows the already-received
		// message.
		if(!grid_selection.GetLatestSelectedItem().FGetComp<ItmGiftList>().m_value){
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ALREADY_GIFT_GET), -40f);
			return;
		}

		// The request takes a list, so the single selected id is wrapped in one.
		List<int> id_list = new List<int>();
		id_list.Add(sel_mid);
		App.lp.ReqReceivegift(id_list);
	}
	
	void OnBtnGift()
	{
		// Every tab handler follows the same order: set state, sync the tab visuals, rebuild the
		// list.
		box_state = Def.GIFT_TYPE.GIFT;
		tab_control.SetState((int)(box_state));
		UpdateGiftBox();
	}
	
	void OnBtnFP()
	{
		box_state = Def.GIFT_TYPE.FP;
		tab_control.SetState((int)(box_state));
		UpdateGiftBox();
	}
	
	void OnBtnKakao()
	{
		box_state = Def.GIFT_TYPE.KAKAO;
		tab_control.SetState((int)(box_state));
	    UpdateGiftBox();
	}
    
	void ClearScrollList()
	{
		grid_selection.Clear();
	}
	
	public void UpdateGiftBox()
	{
		ClearScrollList();
		// The focus handler is detached while rows are added and attached again once the list is
		// complete.
		grid_selection.AddFocusEvt(null,null);
		
		// ReceiveGift removes entries by a row's gift_index, so this dictionary's keys must match
		// the ids the rows carry.
		foreach(KeyValuePair<int, GiftData> gift in App.my.com_info.giftlist[(int)(box_state)])
		{
			GameObject grid = grid_selection.Add();
			ItmGiftList gift_it = grid.GetComponent<ItmGiftList>();
			
			// 데이터 받아오기
			GiftData gift_data = gift.Value;
			gift_it.SetItem(gift_data.mailuid, gift_data.atype, gift_data.card_id, gift_data.msg, gift_data.unix_timestamp, box_state, gift_data.aqty);
		}
		
		grid_selection.AddFocusEvt(gameObject, "OnSelectReady");
		grid_selection.MoveFront();
		
		InvalidateScrLabel();
	}
	
	public void InvalidateScrLabel()
	{
		if(lbl_count)
		{
			// A box_state of 0 is treated as GIFT and shows "/200". FP shows "/30", and any other
			// value also gives 30.
			int max_count = (int)(box_state) == 0 ? MAX_GIFT_COUNT : (box_state == Def.GIFT_TYPE.FP ? MAX_FP_COUNT : MAX_KAKAO_COUNT);
			lbl_max.SetText( "/" + max_count);
			// Counts are read from the dictionary, not the grid, so rows already marked received
			// but still shown are not counted.
			lbl_count.SetText(App.my.com_info.giftlist[(int)(box_state)].Count);
		}
        
		int gift_count = App.my.com_info.giftlist[(int)(Def.GIFT_TYPE.GIFT)].Count;
		int fp_count = App.my.com_info.giftlist[(int)(Def.GIFT_TYPE.FP)].Count;
		int cacao_count = App.my.com_info.giftlist[(int)(Def.GIFT_TYPE.KAKAO)].Count;
		
		lbl_gift_count.SetText(gift_count);
		lbl_fp_count.SetText(fp_count);
		lbl_cacao_count.SetText(cacao_count);
		
		// A box icon group is hidden when its count is zero; for example, an empty FP box hides
		// grp_icon_fp.
		this.GetGobj("pnl_mid/grp_icon_gift").SetActiveR( gift_count != 0 );
		this.GetGobj("pnl_mid/grp_icon_fp").SetActiveR( fp_count != 0 );
        this.GetGobj("pnl_mid/grp_icon_cacao").SetActiveR(cacao_count != 0);
	}
	
	public void ReceiveGift(List<int> list)
	{
		List<ItmGiftList> rcv_itms = new List<ItmGiftList>();
		
		ItmGiftList[] grid_items = grid_selection.GetItems<ItmGiftList>().ToArray();
        DebugEmptyLogger.Log("grid_itm : " + grid_items);
		// If the current box is already empty or no ids came in, rcv_itms stays empty and the
		// generic confirm is shown.
		if (App.my.com_info.giftlist[(int)(box_state)].Count > 0 && list.Count > 0)
		{
			for (int i=0;i<grid_items.Length;++i)
			{
				int id = grid_items[i].gift_index;
				// Only rows whose id is in the list are changed. They stay in the grid, marked
				// received, while their entries leave giftlist.
				if (list.Exists(b => b == id))
				{
					grid_items[i].SetReceiptState();
					App.my.com_info.giftlist[(int)(box_state)].Remove(id);
					rcv_itms.Add(grid_items[i]);
				}
			}
		}
		
		
		// The jump offer appears only for Japan or Taiwan and exactly one received item. With two
		// items received, the generic confirm is shown instead.
		if( (App.conf.country_code == Conf.LOCALE_COUNTRY.Japan || App.conf.country_code == Conf.LOCALE_COUNTRY.Taiwan) && rcv_itms.Count == 1)
		{
			var item = rcv_itms[0];
			GotoPannel4UseItm(item.gift_type, item.card_id);
		}
		else
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT), -40f);
		}
	}

    void GotoPannel4UseItm(string type, int card_id)
    {
        // Types not matched below, and card classes other than E, M, U or S, stay PNL_NONE and end
        // in the generic gift message.
        MOVE_PNL panel = MOVE_PNL.PNL_NONE;
        switch (type)
        {
            case "hpo":   // HP회복도구
            case "phpo":  // 대HP회복도구 
            case "epo":   // 모든이상상태회복도구
            case "wppo":  // 모든장비(STR,VIT,INT,AGI,DEX)치회복도구
            case "rpo":   // 부활도구
                panel = MOVE_PNL.PNL_EXPLORE;
                break;

            case "gti":   // 가챠 사용권
                panel = MOVE_PNL.PNL_GACHA;
                break;

            case "lpo":   // 라이프포션
            case "rti":   // 만마각성 사용권
                panel = MOVE_PNL.PNL_DEVILWORK;
                break;
                
            case "card":  // 카드
                // The card's class comes from the card_classfiy column of the CARD_BIRTH table for
                // card_id.
                Def.CLASSIFY clsf = App.fn.GetStringToClassify(
                    App.db.Get<string>(DATA_DB.DT.CARD_BIRTH, DATA_DB.CARD_BIRTH.card_classfiy, card_id));
                
                if ( clsf == Def.CLASSIFY.E || clsf == Def.CLASSIFY.M || clsf == Def.CLASSIFY.U ) {
                    panel = MOVE_PNL.PNL_DEVILWORK;
                }
                else if (clsf == Def.CLASSIFY.S)
                {
                    // These three S-class ids lead to the sell panel. Every other S-class card
                    // leads to devil work.
                    if (card_id == 10003 || card_id == 10004 || card_id == 10005)
                    {
                        panel = MOVE_PNL.PNL_SELL;
                    }
                    else
                    {
                        panel = MOVE_PNL.PNL_DEVILWORK;
                    }
                }
                break;
        }

        switch (panel)
        {
            case MOVE_PNL.PNL_EXPLORE:
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTLIST_MOVE_EXPLORE), () =>
                {
                    // When the dungeon control flag is 0, the server-off message is shown and no
                    // dungeon list request is sent.
                    if (App.sv.control_flag.dungeon == 0)
                    {
                        App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
                        return;
                    }

                    App.fn.PlaySoundSituation (Def.SOUND_SITUATION.EXPLORE_TO_ENTER_EXPLORE, true);
                    App.lp.ReqDungunList(0);                                                               
                }, null, -40f);
                break;

            case MOVE_PNL.PNL_DEVILWORK:
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTLIST_MOVE_DEVILWORK), () =>
                {
                    // Each jump dialog runs its navigation only when confirmed, then calls
                    // App.mdm.Pop().
                    App.sv.control_flag.PushDevilWork();
                    App.mdm.Pop();
                }, null, -40f);
                break;

            case MOVE_PNL.PNL_GACHA:
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTLIST_MOVE_GACHA), () =>
                {
                    App.sm.PushCom<ScPnlGacha>("pnl_gacha");
                    App.mdm.Pop();
                }, null, -40f);
                break;

            case MOVE_PNL.PNL_SELL:
                App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GIFTLIST_MOVE_SELL), () =>
                {
                    App.sm.Push("pnl_card_sell");
                    App.mdm.Pop();
                }, null, -40f);
                break;

            case MOVE_PNL.PNL_NONE:
                App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT), -40f);
                break;
        }
    }

    public void ShowErrorMsg()
    {
        // This text is written inline rather than taken from the locale database, so it is the
        // same in every language.
        App.mdm.Confirm("Inventory is Pull!!\n Attempt to empty the Inventory please", -40f);
    }
}
