/*
 * Shows the tutorial arena's party panel: current and maximum points, a rank badge from the summed
 * strength of the selected deck, and attack, defense and health totals over the party. It also
 * shows one card image per party slot. Start looks up the controls, then runs UpdateInfo and
 * UpdatePartyView, which both read the player's cached data.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiTutoArenaInfo : MonoBehaviour
{
	private UILabel m_lbl_pp_now;

	private UILabel m_lbl_pp_total;

	private UISprite m_dspr_rank;

	private GoGrpCardParty[] m_party_view;

	private UISprite m_dspr_ap;

	private UISprite m_dspr_dp;

	private UISprite m_dspr_hp;

	private UILabel m_lbl_ap;

	private UILabel m_lbl_dp;

	private UILabel m_lbl_hp;

	private void Start()
	{
		InitComponent();
		UpdateInfo();
		UpdatePartyView();
	}

	private void InitComponent()
	{
		m_lbl_pp_now = this.GetComp<UILabel>(new string[]
		{
			"grp_pp_point/lbl_pp_now"
		});
		m_lbl_pp_now.SetText(0);
		m_lbl_pp_total = this.GetComp<UILabel>(new string[]
		{
			"grp_pp_point/lbl_pp_total"
		});
		m_dspr_rank = this.GetComp<UISprite>(new string[]
		{
			"grp_rank/dspr_rank"
		});
		List<GoGrpCardParty> party_view_list = new List<GoGrpCardParty>();
		// Slots are named grp_card_image_1 to grp_card_image_6 and stored in that order, so index
		// 0 is slot 1.
		for (int i = 1; i <= 6; i++)
		{
			GoGrpCardParty party_view = this.FGetComp<GoGrpCardParty>(new string[]
			{
				"grp_party_view/grp_card_image_" + i
			});
			party_view_list.Add(party_view);
		}
		m_party_view = party_view_list.ToArray();
		m_lbl_ap = this.GetComp<UILabel>(new string[]
		{
			"grp_rank/lbl_ap"
		});
		m_lbl_dp = this.GetComp<UILabel>(new string[]
		{
			"grp_rank/lbl_dp"
		});
		m_lbl_hp = this.GetComp<UILabel>(new string[]
		{
			"grp_rank/lbl_hp"
		});
	}

	public void UpdateInfo()
	{
		AssetInfo asset_info = App.my.asset_info;
		int pp = asset_info.Get_pp();
		m_lbl_pp_now.SetText(pp);
		m_lbl_pp_total.SetText("/" + App.my.user_info.GetMaxPP());
		List<Card> selectedDeckCards = App.my.GetSelectedDeckCards();
		int party_strength = 0;
		for (int i = 0; i < selectedDeckCards.Count; i++)
		{
			party_strength += App.fm.GetPartyStrength(selectedDeckCards[i]);
		}
		// Strength is summed over the selected deck, not over the party cards used for the totals
		// below.
		Def.PARTY_RANK power = App.fn.GetPartyRank(party_strength);
		m_dspr_rank.ChangeUISpriteAtlas("Gstar/text_image/text_dspr_image_text", App.fn.GetPowerSpriteName(power));
		int total_ap = 0;
		int total_dp = 0;
		long total_hp = 0L;
		List<Card> partyCards = App.my.GetPartyCards();
		// Null party entries are dropped, so with no cards all three totals read 0.
		List<Card> filled_cards = partyCards.FindAll((Card c) => c != null);
		for (int j = 0; j < filled_cards.Count; j++)
		{
			total_ap += filled_cards[j].ap;
			total_dp += filled_cards[j].dp;
			total_hp += filled_cards[j].hp;
		}
		m_lbl_ap.SetText(total_ap.ToString());
		m_lbl_dp.SetText(total_dp.ToString());
		m_lbl_hp.SetText(total_hp.ToString());
	}

	public void UpdatePartyView()
	{
		List<BattleCard> partyBattleCards = App.my.GetPartyBattleCards();
		int i = 0;
		// The captured counter i puts the n-th battle card into the n-th slot, so the list must
		// hold no more than the six slots.
		partyBattleCards.ForEach(delegate(BattleCard bc)
		{
			m_party_view[i++].UpdateCard(bc);
		});
	}
}
