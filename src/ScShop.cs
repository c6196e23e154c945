/*
 * Runs the shop screen with two tabs: a gold tab listing server shop items and a silver tab
 * offering a coin gacha over fixed item types. Awake requests the list, binds the controls and
 * opens the gold tab. Buying runs from SingleConfirm, which stores the picked row, through the
 * confirm dialog to OnBuy's checks and the buy request. A silver pull is checked in OnBtnItm,
 * answered through SilverGacha and finished in SilverAniEnd, which shares ani_go with it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScShop : MonoBehaviour
{
	public enum SHOP_STAT
	{
		/// <summary>
		/// Values double as indexes into tab_btns: GOLD is 0 and SILVER is 1, matching the array
		/// order in InitComponent.
		/// </summary>
		NONE = -1,
		GOLD,
		SILVER
	}

	private NScrollList scroll_lst;

	private NScrollList silver_lst;

	private EUIImageButton btn_charge;

	private EUIImageButton btn_back;

	private EUIImageButton btn_gold;

	private EUIImageButton btn_silver;

	private EUIImageButton[] tab_btns;

	private EUIImageButton btn_itm;

	private NScrollItem selected_itm;

	private UILabel lbl_coin;

	private GameObject ani_go;

	private UITabControl2 tab_control = new UITabControl2();

	/// <summary>
	/// Icon keys for the silver tab; AddSilverItem adds them last to first.
	/// </summary>
	private string[] item_type = new string[]
	{
		"hpo",
		"phpo",
		"rpo",
		"epo",
		"wppo",
		"lpo",
		"gti",
		"rti"
	};

	private void Awake()
	{
		App.lp.ReqShopList();
		InitComponent();
		InitScrollList();
		StartTab(SHOP_STAT.GOLD);
	}

	private void Start()
	{
		AddSilverItem();
	}

	private void InitComponent()
	{
		btn_charge.AddEvent(this, "pnl_bottom/grp_button/btn_charge", "OnBtnCharge");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		// The button returned by AddEvent is kept here because tab_btns is built from these two
		// fields.
		btn_gold = btn_gold.AddEvent(this, "pnl_mid/btn_gold", "OnBtnGold");
		btn_silver = btn_silver.AddEvent(this, "pnl_mid/btn_silver", "OnBtnSilver");
		tab_btns = new EUIImageButton[]
		{
			btn_gold,
			btn_silver
		};
		btn_itm.AddEvent(this, "pnl_mid/pnl_silver_shop/btn_itm", "OnBtnItm");
		GameObject grp_gold_select = this.GetGobj(new string[]
		{
			"pnl_mid/grp_gold_select"
		});
		GameObject grp_silver_select = this.GetGobj(new string[]
		{
			"pnl_mid/grp_silver_select"
		});
		GameObject pnl_shop_list = this.GetGobj(new string[]
		{
			"pnl_mid/pnl_shop_list"
		});
		GameObject pnl_silver_shop = this.GetGobj(new string[]
		{
			"pnl_mid/pnl_silver_shop"
		});
		lbl_coin = this.FGetComp<UILabel>(new string[]
		{
			"pnl_mid/pnl_silver_shop/grp_coin/lbl_coin"
		});
		lbl_coin.SetText(App.sv.gacha_cost.coin);
		tab_control.JoinTab(SHOP_STAT.GOLD, new GameObject[]
		{
			grp_gold_select,
			pnl_shop_list
		});
		tab_control.JoinTab(SHOP_STAT.SILVER, new GameObject[]
		{
			grp_silver_select,
			pnl_silver_shop
		});
	}

	private void InitScrollList()
	{
		scroll_lst = this.FGetComp<NScrollList>(new string[]
		{
			"pnl_mid/pnl_shop_list"
		});
		scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_shop"), 1, false);
		scroll_lst.AddConfirmEvt(base.gameObject, "SingleConfirm");
		silver_lst = this.FGetComp<NScrollList>(new string[]
		{
			"pnl_mid/pnl_silver_shop/grp_scroll_list"
		});
		silver_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_silver_shop_item"), 1, false);
		silver_lst.start_p = new Vector2(130f, 0f);
	}

	private void AddSilverItem()
	{
		// Walking backwards adds rti first and hpo last.
		for (int i = item_type.Length - 1; i >= 0; i--)
		{
			ItmSilver itm = silver_lst.Add().FGetComp<ItmSilver>();
			itm.InvalidateItemIcon(item_type[i]);
		}
	}

	public void UpdateScrollList(List<object> shop_items)
	{
		// Clearing first means each call replaces the whole list. Each entry of shop_items is
		// itself a list handed to one row.
		scroll_lst.Clear();
		for (int i = 0; i < shop_items.Count; i++)
		{
			List<object> data = shop_items.Get<List<object>>(i);
			ItmShop itm = scroll_lst.Add().FGetComp<ItmShop>();
			itm.UpdateData(data);
		}
	}

	public void UpdateCount()
	{
		List<ItmShop> items = scroll_lst.GetItems<ItmShop>();
		for (int i = 0; i < items.Count; i++)
		{
			items[i].UpdateCount();
		}
	}

	private void SingleConfirm(NScrollItem itm)
	{
		selected_itm = itm;
		// The row is kept in selected_itm because OnBuy, called from the dialog, takes no
		// argument.
		App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_BUY), new DlgSelect.VoidFn(OnBuy), null, -40f);
	}

	private void OnBtnGold()
	{
		StartTab(SHOP_STAT.GOLD);
		// Only the gold tab refreshes its row counts when selected.
		UpdateCount();
	}

	private void OnBtnSilver()
	{
		StartTab(SHOP_STAT.SILVER);
	}

	/// <summary>
	/// Hides the button of the active tab and shows the rest. For example, SILVER (1) hides
	/// btn_silver and leaves btn_gold visible, while NONE (-1) matches no index, so both stay
	/// visible.
	/// </summary>
	private void BtnShowHide(SHOP_STAT stat)
	{
		int index = (int)stat;
		for (int i = 0; i < tab_btns.Length; i++)
		{
			App.hom.SetVisible(tab_btns[i].gameObject, i != index);
		}
	}

	private void StartTab(SHOP_STAT stat)
	{
		BtnShowHide(stat);
		tab_control.SetTab(stat);
	}

	private void OnBtnItm()
	{
		// Capacity is checked before coins, so a full bag gives the full message even when coins
		// are short.
		if (FullItemCheck())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FULL_ITEM));
			return;
		}
		if (App.my.wallet_info.Get_coin() < App.sv.gacha_cost.coin)
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER));
			return;
		}
		App.lp.ReqSilverGacha("sg1", App.sv.gacha_cost.coin);
	}

	private void SilverAniEnd(Dictionary<string, object> reward)
	{
		UnityEngine.Object.Destroy(ani_go);
		App.mdm.Push("dlg_silver_shop_result", reward);
	}

	private void OnBuy()
	{
		// The confirm dialog is popped first so any message or charge dialog below opens on its
		// own.
		App.mdm.Pop();
		ItmShop shop_itm = selected_itm.FGetComp<ItmShop>();
		string m_type = shop_itm.m_type;
		// The depo item skips the cash and count checks and is allowed only when
		// today_energy_potion equals 1.
		if (m_type.Equals("depo"))
		{
			if (App.my.daily_event.today_energy_potion != 1)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.LT.UI_LOCALE, 208));
				return;
			}
		}
		else
		{
			if (shop_itm.m_cash > App.my.wallet_info.Get_cash())
			{
				App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.CASH_CAHRGE_SELECT), new DlgSelect.VoidFn(CashCharge));
				return;
			}
			int owned_count = App.my.item_info.Get_item_count(App.fn.ConvertStringToItemID(m_type));
			// A purchase may not push the stack past 99. Owning 95, buying 5 gives 100 and is
			// refused, while buying 4 gives 99 and goes through.
			if (shop_itm.m_amount + owned_count > 99)
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ITEM_COUNT_FULL));
				return;
			}
		}
		App.lp.ReqBuyShopItem(shop_itm.m_item_id, shop_itm.m_cash);
	}

	private void CashCharge()
	{
		App.fn.CashCharge();
	}

	private void OnBtnCharge()
	{
		App.sm.Hover("pnl_cash_shop");
		ScreenItem.UpNotiNInfo();
	}

	private void OnBtnBack()
	{
		App.sm.Pop();
	}

	public void SilverGacha(Dictionary<string, object> dic)
	{
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		Dictionary<string, object> reward = dic.Get<Dictionary<string, object>>("reward");
		App.my.SetWallet(wallet);
		ani_go = App.prefab.InstantiatePrefab("Motion/ani_silver_shop_gacha");
		Animan animan = ani_go.FGetComp<Animan>(new string[]
		{
			"ani_silver_shop_white_out"
		});
		// The callback is added before the animation starts and carries the reward through to
		// SilverAniEnd, which shows it.
		animan.AddCallBack(base.gameObject, "SilverAniEnd", reward);
		animan.PlayAnimation("ani_silver_shop_white_out", false, false);
		App.my.InvalidateInfoPanel();
		App.sound.Play(Def.SOUND.se_silver_shop_gacha);
	}

	private bool FullItemCheck()
	{
		// Item ids 1 to 6 are capped at 99 and the two ticket kinds at 30; reaching any cap blocks
		// the gacha.
		for (int i = 1; i <= 6; i++)
		{
			int item_count = App.my.item_info.Get_item_count((Def.ITEM_ID)i);
			if (item_count >= 99)
			{
				return true;
			}
		}
		int gacha_ticket_count = App.my.item_info.Get_item_count(Def.ITEM_ID._GACHA_TICKET);
		if (gacha_ticket_count >= 30)
		{
			return true;
		}
		int recontract_ticket_count = App.my.item_info.Get_item_count(Def.ITEM_ID._RECONTRACT_TICKET);
		return recontract_ticket_count >= 30;
	}
}
