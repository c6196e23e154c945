/*
 * Shows and edits the local player's coin offer and message in a trade dialog, reading
 * "my_item_qty", "my_msg" and "token_me" from the context in Start. SetCoin writes the amount back
 * under "my_item_qty" and updates the label, while GetCoin parses the label text, so both stay in
 * step through SetCoin.
 */
using UnityEngine;

public class GoDlgTradeMyCoin : MonoBehaviour
{
	public UILabel lbl_coin;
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
		lbl_msg = gameObject.FGetComp<UILabel>("grp_msg/ipt_msg/lbl_msg");

		gameObject.FGetComp<UIButtonMessage>("grp_icon_coin").AddEvent(
			gameObject, "InputCoin");

		gameObject.FGetComp<UIButtonMessage>("grp_coin").AddEvent(
			gameObject, "InputCoin");
	}

	#region 데이터 출력
	private void Invalidate()
	{
		var ctx = App.sm.PeekCTX();

		// All three keys are cast without a check, so each must be present with the matching type
		// or the cast throws.
		int my_item_qty = (int)ctx["my_item_qty"];
		string my_msg = (string)ctx["my_msg"];

		lbl_coin.SetText(my_item_qty.ToString());
		lbl_msg.SetText(my_msg);

		bool token_me = (bool)ctx["token_me"];
		// When token_me is false, both coin tap targets and the message input are disabled,
		// leaving the values read-only.
		if (!token_me)
		{
			gameObject.FGetComp<UIButtonMessage>("grp_icon_coin").enabled = false;
			gameObject.FGetComp<UIButtonMessage>("grp_coin").enabled = false;
			gameObject.FGetComp<UIInput>("grp_msg/ipt_msg").enabled = false;
		}
	}
	#endregion

	public string GetMessage()
	{
		return lbl_msg.text;
	}

	public int GetCoin()
	{
		// Convert.ToInt32 throws on text that is not a whole number, so the label must only hold
		// numbers set by Invalidate or SetCoin.
		return System.Convert.ToInt32(lbl_coin.text);
	}

	public void SetCoin(int coin)
	{
		var ctx = App.sm.PeekCTX();
		ctx["my_item_qty"] = coin;

		lbl_coin.SetText(coin.ToString());
	}

	private void InputCoin()
	{
		App.mdm.Push("dlg_input_coin");
	}

	private void OnSubmit()
	{
		lbl_msg.text = App.sp.CheckSlang(lbl_msg.text);

		UIInput msg_ipt = gameObject.FGetComp<UIInput>("grp_msg/ipt_msg");
		msg_ipt.text = lbl_msg.text;
	}
}
