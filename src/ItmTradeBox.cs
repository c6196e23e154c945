using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One trade of the trade box. The server tuple is positional: [0] trade id, then two sides of eight
/// cells each starting at 1 (the applicant) and 9 (the other user): user id, nickname, level, party
/// leader card id, item type ("card", "coin", ...), quantity, card data (first entry the card uid)
/// and message; then [17] status and [18] the user id that holds the turn ("" once it is settled).
/// The getters answer from the player's point of view: "My" is the player's side, "User" the other.
/// </summary>
public class ItmTradeBox : NScrollItem
{
	private class TradeSide
	{
		public string uid = string.Empty;
		public string nickname = string.Empty;
		public int level;
		public int party_leader;
		public string item_type = string.Empty;
		public int item_qty;
		public Card card;
		public string msg = string.Empty;
	}

	private const int SIDE_1 = 1;
	private const int SIDE_2 = 9;
	private const int STATUS = 17;
	private const int TOKEN_USER = 18;

	[System.NonSerialized]
	public bool m_token_me;
	[System.NonSerialized]
	public bool m_card_trade;

	private int m_trade_id;
	private int m_status;
	private bool m_is_my_trade;
	private TradeSide m_me = new TradeSide();
	private TradeSide m_user = new TradeSide();

	private UILabel lbl_user_name;
	private UILabel lbl_user_level;
	private UILabel lbl_msg;
	private UISprite dspr_card_thumbnail;
	private UISprite dspr_icon_new;
	private UISprite spr_selected;

	void Awake()
	{
		lbl_user_name = this.FGetComp<UILabel>("lbl_user_name");
		lbl_user_level = this.FGetComp<UILabel>("lbl_user_level");
		lbl_msg = this.FGetComp<UILabel>("lbl_msg");
		dspr_card_thumbnail = this.FGetComp<UISprite>("dspr_card_thumbnail");
		dspr_icon_new = this.FGetComp<UISprite>("dspr_icon_new");
		spr_selected = this.FGetComp<UISprite>("spr_selected");
		spr_selected.enabled = false;
	}

	public void UpdateItm(List<object> trade_info)
	{
		string my_uid = App.my.Get_useruid();

		m_trade_id = trade_info.Get<int>(0);

		TradeSide side_1 = ReadSide(trade_info, SIDE_1);
		TradeSide side_2 = ReadSide(trade_info, SIDE_2);

		// The player either opened the trade (side 1) or was asked (side 2).
		m_is_my_trade = side_1.uid.Equals(my_uid);
		m_me = m_is_my_trade ? side_1 : side_2;
		m_user = m_is_my_trade ? side_2 : side_1;

		// A card a side of the player offers is one of the player's own cards, even when the
		// tuple carries only its uid.
		if (m_me.card == null) {
			m_me.card = FindOwnCard(trade_info.Get<List<object>>((m_is_my_trade ? SIDE_1 : SIDE_2) + 6));
		}

		m_status = trade_info.Get<int>(STATUS);
		string token_uid = System.Convert.ToString(trade_info.Get<object>(TOKEN_USER)) ?? string.Empty;
		m_token_me = token_uid.Equals(my_uid);
		// A card trade is one where the player offers a card, or, before the player has offered
		// anything, one answering a card.
		string trade_kind = (m_me.item_type.Length != 0) ? m_me.item_type : m_user.item_type;
		m_card_trade = trade_kind.Equals("card");

		lbl_user_name.SetText(m_user.nickname);
		lbl_user_level.SetText("Lv." + m_user.level);
		lbl_msg.SetText(m_user.msg);
		AppTools.ChangeCardSpriteAtlas(dspr_card_thumbnail, m_user.party_leader, Def.SPRITE_SUBSET._thumbnail_image, true);
		// The new mark tells that the player has to answer this trade.
		dspr_icon_new.SetActiveR(m_token_me);
	}

	private TradeSide ReadSide(List<object> trade_info, int start)
	{
		TradeSide side = new TradeSide();

		side.uid = System.Convert.ToString(trade_info.Get<object>(start)) ?? string.Empty;
		side.nickname = trade_info.Get<string>(start + 1) ?? string.Empty;
		side.level = trade_info.Get<int>(start + 2);
		side.party_leader = trade_info.Get<int>(start + 3);
		side.item_type = trade_info.Get<string>(start + 4) ?? string.Empty;
		side.item_qty = trade_info.Get<int>(start + 5);

		// Only a full card packet can be turned into a card here; a bare uid is resolved later
		// for the player's own side.
		List<object> card_data = trade_info.Get<List<object>>(start + 6);
		if (side.item_type.Equals("card") && card_data != null && card_data.Count > 1) {
			side.card = App.fn.GetCard(card_data);
		}

		side.msg = trade_info.Get<string>(start + 7) ?? string.Empty;

		return side;
	}

	private Card FindOwnCard(List<object> card_data)
	{
		if (!m_me.item_type.Equals("card") || card_data == null || card_data.Count == 0) {
			return null;
		}

		int card_uid = card_data.Get<int>(0);
		return App.my.cardlist.Find(c => c.carduid == card_uid);
	}

	#region Getters
	public int GetTradeID()
	{
		return m_trade_id;
	}

	public string GetUserUId()
	{
		return m_user.uid;
	}

	public int GetUserLevel()
	{
		return m_user.level;
	}

	public string GetUserNickname()
	{
		return m_user.nickname;
	}

	public int GetUserPartyLeader()
	{
		return m_user.party_leader;
	}

	public string GetMyTradeItemType()
	{
		return m_me.item_type;
	}

	public int GetMyTradeItemQty()
	{
		return m_me.item_qty;
	}

	public Card GetMyTradeCard()
	{
		return m_me.card;
	}

	public string GetMyMessage()
	{
		return m_me.msg;
	}

	public string GetUserTradeItemType()
	{
		return m_user.item_type;
	}

	public int GetUserTradeItemQty()
	{
		return m_user.item_qty;
	}

	public Card GetUserTradeCard()
	{
		return m_user.card;
	}

	public string GetUserMessage()
	{
		return m_user.msg;
	}

	public bool GetTokenMe()
	{
		return m_token_me;
	}

	public int GetStatus()
	{
		return m_status;
	}

	public bool IsMyTrade()
	{
		return m_is_my_trade;
	}
	#endregion

	public override void OnFocused(bool is_focused)
	{
		base.OnFocused(is_focused);
		spr_selected.enabled = is_focused;
	}
}
