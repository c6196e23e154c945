using UnityEngine;

/// <summary>
/// Offers to show the next explore cards face up for cash, on the retry dialog's layout: the price
/// and the cash held. OK sends the preview request, whose reply turns the cards over; without
/// enough cash it says so instead.
/// </summary>
public class DlgCardPreView : DlgRetry {
	protected override Def.CASH_COST_TYPE GetCostType() {
		return Def.CASH_COST_TYPE.CARD_PREVIEW;
	}

	protected override void SendRequest(int cost) {
		App.lp.ReqExploreCardpreview (cost);
	}
}
