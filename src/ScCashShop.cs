using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cash shop (pnl_cash_shop), hovered over the screen that opened it. On opening it asks the
/// server for the cash balance (Rcashbalance puts it in the info bar) and lists the products of the
/// CASH_CHARGE table: the cash each gives and its price in this platform's store. A product's buy
/// button asks the store; the order id of a paid purchase goes to the server, whose reply adds the
/// cash (Rbuyshopcash), and an unpaid one shows the store's message. The back button closes it.
/// </summary>
public class ScCashShop : MonoBehaviour
{
	private NScrollList scroll_lst;

	private EUIImageButton btn_back;

	/// <summary>
	/// The product id of each row's buy button.
	/// </summary>
	private Dictionary<GameObject, string> products = new Dictionary<GameObject, string>();

	private void Awake()
	{
		App.lp.ReqCashBalance();
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		InitScrollList();
	}

	private void InitScrollList()
	{
		scroll_lst = this.FGetComp<NScrollList>("pnl_mid/grp_scroll_list");
		scroll_lst.Init(App.prefab.LoadPrefab("ScrollList/itm_cash_shop"), 1, false);
		foreach (string id in App.db.GetKeys(DATA_DB.DT.CASH_CHARGE))
		{
			GameObject row = scroll_lst.Add();
			row.FGetComp<UILabel>("lbl_cash").SetText(App.db.Get<int>(DATA_DB.DT.CASH_CHARGE, DATA_DB.CASH_CHARGE.gold, id));
			row.FGetComp<UILabel>("lbl_price").SetText(GetPrice(id));
			EUIImageButton btn_buy = row.FGetComp<EUIImageButton>("btn_buy");
			btn_buy.recieveObject = this;
			btn_buy.functionName = "OnBtnBuy";
			products[btn_buy.gameObject] = id;
		}
	}

	private string GetPrice(string id)
	{
		DATA_DB.CASH_CHARGE col = (Application.platform == RuntimePlatform.IPhonePlayer) ? DATA_DB.CASH_CHARGE.cash_ios : DATA_DB.CASH_CHARGE.cash_aos;
		return App.db.Get<string>(DATA_DB.DT.CASH_CHARGE, col, id);
	}

	private void OnBtnBuy(GameObject btn)
	{
		App.tv.buy_cash_id = products[btn];
		App.tv.buy_cash_price = GetPrice(App.tv.buy_cash_id);
		StoreBilling.Purchase(App.tv.buy_cash_id, App.tv.buy_cash_price, OnPurchase);
	}

	private void OnPurchase(string order_id, string msg)
	{
		if (order_id == null)
		{
			App.fn.ConfirmForPnlCash(msg);
			return;
		}
		App.lp.ReqBuyShopCash(order_id);
	}

	private void OnBtnBack()
	{
		App.sm.Pop();
	}
}
