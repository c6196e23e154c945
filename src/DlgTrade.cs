using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The trade screen ("pnl_trade_user"): the other player, the player's offer (a card or coins)
/// and the other player's offer, from the screen context. A new trade is sent as an apply; on an
/// open trade whose turn is the player's, the decision either answers with the player's offer or,
/// with "accept" ticked, takes the other offer. The player may also call the trade off.
/// </summary>
public class DlgTrade : MonoBehaviour {
	private Dictionary<string, object> ctx;

	private GoDlgTradeMyCard	my_card;
	private GoDlgTradeMyCoin	my_coin;

	private EUIImageButton		btn_decision;
	private EUIImageButton		btn_accept;
	private EUIImageButton		btn_cancel;
	private EUIImageButton		btn_back;
	private UISprite			spr_accept_check;

	private bool				is_reply;
	private bool				token_me;
	private bool				is_accept;

	void Awake() {
		this.ctx = App.sm.PeekCTX ();
		if (this.ctx == null) {
			this.ctx = new Dictionary<string, object> ();
		}
		// Back from the card list without a choice, the context is still the list's, with this
		// screen's own under "ctx" (GoDlgTradeMyCard.OnCardSelect).
		if (this.ctx.ContainsKey ("ctx")) {
			this.ctx = (Dictionary<string, object>)this.ctx["ctx"];
			App.sm.SetCTX (this.ctx);
		}

		this.InitCTX ();
		this.InitComponent ();
		this.InitOffers ();
		this.InitUserInfo ();

		this.ResetAccept ();
	}

	/// <summary>
	/// The offer panels read these keys directly, so a new trade starts with an empty offer of the
	/// player's turn.
	/// </summary>
	private void InitCTX() {
		if (!this.ctx.ContainsKey ("my_msg") || this.ctx["my_msg"] == null) this.ctx["my_msg"] = string.Empty;
		if (!this.ctx.ContainsKey ("user_msg") || this.ctx["user_msg"] == null) this.ctx["user_msg"] = string.Empty;
		if (!this.ctx.ContainsKey ("token_me")) this.ctx["token_me"] = true;
		if (!this.ctx.ContainsKey ("my_item_qty")) this.ctx["my_item_qty"] = 0;
		if (!this.ctx.ContainsKey ("user_item_qty")) this.ctx["user_item_qty"] = 0;

		this.is_reply = this.ctx.Get<bool> ("reply");
		this.token_me = (bool)this.ctx["token_me"];
	}

	private void InitComponent() {
		string path = "pnl_bottom/grp_button/";

		this.btn_decision = this.btn_decision.AddEvent (this, path + "btn_decision", "OnBtnDecision");
		this.btn_accept = this.btn_accept.AddEvent (this, path + "btn_accept", "OnBtnAccept");
		this.btn_cancel = this.btn_cancel.AddEvent (this, path + "btn_cancel", "OnBtnCancel");
		this.btn_back = this.btn_back.AddEvent (this, path + "btn_back", "OnBtnBack");
		this.spr_accept_check = this.FGetComp<UISprite> (path + "btn_accept/spr_check");

		// Only the player whose turn it is may answer; only an open trade can be accepted or called
		// off.
		this.btn_decision.isEnabled = this.token_me;
		this.btn_accept.SetActiveR (this.is_reply && this.token_me);
		this.btn_cancel.SetActiveR (this.is_reply);
	}

	/// <summary>
	/// Shows the card or coin panel of each side, as each side's item type says.
	/// </summary>
	private void InitOffers() {
		bool my_card_trade = this.ctx.Get<bool> ("card_trade");

		GameObject grp_my_card = this.GetGobj ("pnl_mid/grp_my_card");
		GameObject grp_my_coin = this.GetGobj ("pnl_mid/grp_my_coin");

		if (my_card_trade) {
			this.my_card = grp_my_card.FGetComp<GoDlgTradeMyCard> ();
			grp_my_coin.SetActiveR (false);
		} else {
			this.my_coin = grp_my_coin.FGetComp<GoDlgTradeMyCoin> ();
			grp_my_card.SetActiveR (false);
		}

		GameObject grp_user_card = this.GetGobj ("pnl_mid/grp_user_card");
		GameObject grp_user_coin = this.GetGobj ("pnl_mid/grp_user_coin");
		string user_item_type = this.ctx.Get<string> ("user_item_type");

		// A new trade has no offer from the other side yet.
		if (!this.is_reply || string.IsNullOrEmpty (user_item_type)) {
			grp_user_card.SetActiveR (false);
			grp_user_coin.SetActiveR (false);
		} else if (user_item_type.Equals ("card")) {
			grp_user_card.FGetComp<GoDlgTradeUserCard> ();
			grp_user_coin.SetActiveR (false);
		} else {
			grp_user_coin.FGetComp<GoDlgTradeUserCoin> ();
			grp_user_card.SetActiveR (false);
		}
	}

	private void InitUserInfo() {
		string path = "pnl_top/grp_user_info/";

		this.FGetComp<UILabel> (path + "lbl_user_name").SetText (this.ctx.Get<string> ("nickname") ?? string.Empty);
		this.FGetComp<UILabel> (path + "lbl_user_level").SetText ("Lv." + this.ctx.Get<int> ("level"));

		int party_leader = this.ctx.Get<int> ("party_leader");
		if (party_leader != 0) {
			this.FGetComp<UISprite> (path + "dspr_card_thumbnail").ChangeCardSpriteAtlas (party_leader, Def.SPRITE_SUBSET._thumbnail_image, true);
		}
	}

	/// <summary>
	/// Clears the "accept" tick, e.g. after the player changed the offered card: a changed offer is
	/// answered, not accepted.
	/// </summary>
	public void ResetAccept() {
		this.is_accept = false;
		this.spr_accept_check.enabled = false;
	}

	#region offer
	private string GetMyMessage() {
		if (this.my_card != null) return this.my_card.GetMessage ();
		return this.my_coin.GetMessage ();
	}

	private string GetMyItemType() {
		return (this.my_card != null) ? "card" : "coin";
	}

	/// <summary>
	/// The offered amount; for a card, the card's uid. -1 when no card is chosen yet.
	/// </summary>
	private int GetMyItemQty() {
		if (this.my_card != null) return this.my_card.GetCardId ();
		return this.my_coin.GetCoin ();
	}
	#endregion

	#region buttons
	private void OnBtnDecision() {
		if (!this.token_me) return;

		int trade_id = this.ctx.Get<int> ("trade_id");

		if (this.is_reply && this.is_accept) {
			// Accepting costs cash; the reply closes this question whatever its result.
			App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CONFIRM_BUY), this.SendAccept);
			return;
		}

		int qty = this.GetMyItemQty ();
		if (qty <= 0) {
			// Nothing offered yet: no card chosen or no coins entered.
			App.mdm.Confirm (App.db.GetLocale (LOCALE_DB.UI_LOCALE.NO_SELECTED_ITEM), -40f);
			return;
		}

		if (this.is_reply) {
			App.lp.ReqTradeReply (trade_id, this.GetMyMessage (), this.GetMyItemType (), qty);
		} else {
			App.lp.ReqTradeApply (this.ctx.Get<string> ("useruid"), this.GetMyMessage (), this.GetMyItemType (), qty);
		}
	}

	private void SendAccept() {
		App.lp.ReqTradeAccept (this.ctx.Get<int> ("trade_id"), this.GetMyMessage ());
	}

	private void OnBtnAccept() {
		this.is_accept = !this.is_accept;
		this.spr_accept_check.enabled = this.is_accept;
	}

	private void OnBtnCancel() {
		App.lp.ReqTradeCancel (this.ctx.Get<int> ("trade_id"));
	}

	private void OnBtnBack() {
		App.sm.Pop ();
	}

	/// <summary>
	/// Sent by the result message of an apply, reply, accept or cancel once it is closed: the
	/// trade is done here, so the screen goes back to where it came from.
	/// </summary>
	private void ConfirmEnd() {
		App.sm.Pop ();
	}
	#endregion
}
