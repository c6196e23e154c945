using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Turns cards into upgrade points: the same screen as card selling, but each card gives upgrade
/// points and costs coins, and the cards go through ReqsellCardForPoint.
/// </summary>
public class ScUpgradePointGet : ScCardSell {

	/// <summary>
	/// Only cards that can be upgraded are worth points, so the upgrade exclusions apply as well.
	/// </summary>
	protected override List<Card> GetSellableCards() {
		List<int> except_uids = App.fn.GetExceptUid(true, true, true, true, false);
		return App.my.cardlist.FindAll(c => !except_uids.Contains(c.carduid)
			&& c.status != Def.CARD_STATE.IN_TARDE
			&& c.status != Def.CARD_STATE.IN_PARTY);
	}

	/// <summary>
	/// The label shows the points gained.
	/// </summary>
	protected override int GetPrice(List<Card> cards) {
		return cards.Sum(c => App.fm.GetCardUpgradeExchangePoint(c));
	}

	int GetCost(List<Card> cards) {
		return cards.Sum(c => App.fm.GetCardUpgradeExchangeCost(c));
	}

	protected override void SendSell(List<Card> cards) {
		int cost = GetCost(cards);
		if (cost > App.my.wallet_info.Get_coin()) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER), -40f);
			return;
		}
		App.lp.ReqsellCardForPoint(cards.Select(c => c.carduid).ToList(), cost);
	}

	/// <summary>
	/// Back on the devil work upgrade tab, the owned upgrade points are shown again.
	/// </summary>
	protected override void OnBtnBack() {
		App.sm.Pop();
		ScDevilWork devil_work = App.sm.PeekComp<ScDevilWork>();
		if (devil_work != null) devil_work.grp_upgrade.InvalidateSlot();
	}
}
