/*
 * Displays the other trader's coin amount and message, read once in Start from "user_item_qty" and
 * "user_msg" in the context; both keys are cast directly, so a missing key or wrong type throws.
 */
using UnityEngine;

public class GoDlgTradeUserCoin : MonoBehaviour
{
	private UILabel lbl_coin;
	private UILabel lbl_msg;

	private void Awake()
	{
		InitComponent();
	}

	private void Start ()
	{
		Invalidate();
	}

	private void InitComponent()
	{
		lbl_coin = gameObject.FGetComp<UILabel>("grp_coin/lbl_coin");
		lbl_msg = gameObject.FGetComp<UILabel>("grp_msg/lbl_msg");
	}

	#region 데이터 출력
	private void Invalidate()
	{
		var ctx = App.sm.PeekCTX();

		int user_item_qty = (int)ctx["user_item_qty"];
		string user_msg = (string)ctx["user_msg"];

		lbl_coin.SetText(user_item_qty.ToString());
		lbl_msg.SetText(user_msg);
	}
	#endregion
}
