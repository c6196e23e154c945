/*
 * Handles the local player's card side of a trade dialog. Awake wires the buttons and labels.
 * Start then reads the context from PeekCTX to show any card already chosen, the player's message
 * and whether input is allowed. OnCardSelect opens the own-card list panel with a parameter
 * dictionary that also carries the current context. UpdateInfo is public so a card can be applied
 * from outside. OnSubmit stores the checked message under "my_msg" in that context, which is where
 * Invalidate reads it back from.
 */
using UnityEngine;
using System.Collections.Generic;


public class GoDlgTradeMyCard : MonoBehaviour
{
	private EUIImageButton btn_basic_card_select;
	private UILabel lbl_card_level;
	private UILabel lbl_card_name;
	private UILabel lbl_msg;

	public Card card;

	/// <summary>
	/// crf is the GoCard component on grp_card_front, and gcf caches its GameObject for the Hide
	/// and Show calls.
	/// </summary>
	private GoCard crf;

	private GameObject gcf;

	private GameObject grp_card;

	/// <summary>
	/// Set the first time the card views are revealed, so later UpdateInfo calls skip the Show
	/// calls; nothing here resets it.
	/// </summary>
	private bool card_selected;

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
		btn_basic_card_select = btn_basic_card_select.AddEvent(this, "btn_basic_card_select", "OnCardSelect");
		lbl_card_level = gameObject.FGetComp<UILabel>("lbl_card_level");
		gameObject.FGetComp<UIButtonMessage>("grp_card_front").AddEvent(gameObject, "OnBtnCardDetail");

		string path = "grp_card";
		lbl_card_name = gameObject.FGetComp<UILabel>(path + "/lbl_card");

		path = "grp_msg/ipt_msg";
		lbl_msg = gameObject.FGetComp<UILabel>(path + "/lbl_msg");

		crf = gameObject.FGetComp<GoCard>("grp_card_front");
		gcf = crf.gameObject;
		grp_card = gameObject.GetGobj("grp_card");
	}

	public string GetMessage()
	{
		return lbl_msg.text;
	}

	/// <summary>
	/// Returns -1 when no card is set, otherwise the card's carduid, so callers must treat -1 as
	/// nothing chosen.
	/// </summary>
	public int GetCardId ()
	{
		if (card == null)
		{
			return -1;
		}

		return card.carduid;
	}

	#region 데이터 출력
	/// <summary>
	/// The card view starts hidden and is shown only if the context holds a card; the select
	/// button stays, as it is the only way to the first card. "my_msg" and "token_me" are cast
	/// directly, so both must be present. When token_me is false, card selection and message
	/// input are disabled.
	/// </summary>
	private void Invalidate()
	{
		App.hom.Hide(gcf);
		App.hom.Hide(lbl_card_level.gameObject);
		App.hom.Hide(grp_card);

		var ctx = App.sm.PeekCTX();
		if (ctx.ContainsKey("card") && ctx["card"] != null)
		{
			UpdateInfo((Card)ctx["card"]);
		}

		string msg = (string)ctx["my_msg"];
		lbl_msg.SetText(msg);

		bool token_me = (bool)ctx["token_me"];
		if (!token_me)
		{
			btn_basic_card_select.isEnabled = false;
			gameObject.FGetComp<UIInput>("grp_msg/ipt_msg").enabled = false;
		}
	}
	#endregion

	/// <summary>
	/// Stores the card and reveals the views on the first call only. Every call then redraws the
	/// card front, the "Lv. " level text and the name from a BattleCard built from the card.
	/// </summary>
	public void UpdateInfo(Card cd)
	{
		card = cd;

		if (!card_selected)
		{
			App.hom.Show(gcf);
			App.hom.Show(lbl_card_level.gameObject);
			App.hom.Show(grp_card);
			App.hom.Show(btn_basic_card_select.gameObject);

			card_selected = true;
		}

		BattleCard bc = new BattleCard(cd);

		crf.SetCard(cd, Def.SPRITE_SUBSET._card, 0);

		lbl_card_level.SetText("Lv. " + bc.level);
		lbl_card_name.SetText(bc.Name);
	}

	private void OnCardSelect ()
	{		
		// If the excluded uids equal the countable cards in number, for example 5 against 5 from
		// GetCardCountWithoutTrade, there is nothing to pick, so a notice is shown and the list
		// panel is not opened.
		var except_uids = App.fn.GetExceptUid(true, false, true, false, false);
		if (except_uids.Count == App.my.GetCardCountWithoutTrade())
		{
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY));
			return;
		}


		// The current context is stored under "ctx" before SetCTX installs this dictionary, which
		// keeps a reference to the trade dialog's context inside the new one.
		Dictionary<string, object> param =
			new Dictionary<string, object>{
			{ "layout", ScPnlOwnCardList.LAYOUT.SINGLE },
			{ "except_uids", except_uids },
			{ "card", card },
			{ "card_trade", true },
			{ "ctx", App.sm.PeekCTX() }
			};


		App.sm.SetCTX(param);
		App.sm.PushCom<ScPnlOwnCardList>("pnl_own_card_list", param);
	}

	private void OnBtnCardDetail()
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("card", card);
		App.mdm.Push("dlg_card_detail", param);
	}

	private void OnSubmit()
	{
		// The label text goes through CheckSlang, and the result is copied into the input field so
		// both hold the same string. Storing it under "my_msg" lets a later Invalidate restore it.
		lbl_msg.text = App.sp.CheckSlang(lbl_msg.text);

		UIInput msg_ipt = gameObject.FGetComp<UIInput>("grp_msg/ipt_msg");
		msg_ipt.text = lbl_msg.text;

		var ctx = App.sm.PeekCTX();

		ctx["my_msg"] = lbl_msg.text;
	}
}
