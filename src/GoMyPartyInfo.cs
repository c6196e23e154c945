using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's party panel on the arena screen: party points, party rank, total AP/DP/HP of the
/// party and the party card thumbnails.
/// </summary>
public class GoMyPartyInfo : MonoBehaviour
{
	private UILabel m_lbl_pp_now;
	private UILabel m_lbl_pp_total;
	private UISprite m_dspr_rank;
	private UILabel m_lbl_ap;
	private UILabel m_lbl_dp;
	private UILabel m_lbl_hp;
	private GoGrpCardParty[] m_party_view;

	void Awake()
	{
		InitComponent();
	}

	void Start()
	{
		UpdateInfo();
	}

	private void InitComponent()
	{
		m_lbl_pp_now = this.FGetComp<UILabel>("grp_pp_point/lbl_pp_now");
		m_lbl_pp_total = this.FGetComp<UILabel>("grp_pp_point/lbl_pp_total");
		m_dspr_rank = this.FGetComp<UISprite>("grp_rank/dspr_rank");
		m_lbl_ap = this.FGetComp<UILabel>("grp_rank/lbl_ap");
		m_lbl_dp = this.FGetComp<UILabel>("grp_rank/lbl_dp");
		m_lbl_hp = this.FGetComp<UILabel>("grp_rank/lbl_hp");

		List<GoGrpCardParty> list = new List<GoGrpCardParty>();
		for (int i = 1; i <= 6; i++) {
			list.Add(this.FGetComp<GoGrpCardParty>("grp_party_view/grp_card_image_" + i));
		}
		m_party_view = list.ToArray();
	}

	public void UpdateInfo()
	{
		if (m_lbl_pp_now == null) InitComponent();

		m_lbl_pp_now.SetText(App.my.asset_info.Get_pp());
		m_lbl_pp_total.SetText("/" + App.my.user_info.GetMaxPP());

		// The rank comes from the strength of the selected deck.
		int strength = 0;
		foreach (Card c in App.my.GetSelectedDeckCards()) {
			strength += App.fm.GetPartyStrength(c);
		}
		Def.PARTY_RANK rank = App.fn.GetPartyRank(strength);
		m_dspr_rank.ChangeUISpriteAtlas("Gstar/text_image/text_dspr_image_text", App.fn.GetPowerSpriteName(rank));

		// Totals skip empty party slots; HP is summed as a long like the card's own HP.
		int total_ap = 0;
		int total_dp = 0;
		long total_hp = 0L;
		foreach (Card c in App.my.GetPartyCards().FindAll(c => c != null)) {
			total_ap += c.ap;
			total_dp += c.dp;
			total_hp += c.hp;
		}
		m_lbl_ap.SetText(total_ap);
		m_lbl_dp.SetText(total_dp);
		m_lbl_hp.SetText(total_hp);

		List<BattleCard> party = App.my.GetPartyBattleCards();
		for (int i = 0; i < party.Count && i < m_party_view.Length; i++) {
			m_party_view[i].UpdateCard(party[i]);
		}
	}
}
