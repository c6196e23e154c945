using UnityEngine;
using System;

/// <summary>
/// Entry dialog of the boss raid: tries so far, the running combo (hits and time left) and the
/// coin cost of this try. OK runs the caller's entry callback.
/// </summary>
public class DlgSelectBossRaid : DlgSelect {
	/// <summary>
	/// combo_time is the unix time at which the running combo ends; a past time shows 00:00.
	/// </summary>
	public void Init(int try_count, uint combo_time, int hit, int cost, VoidFn ok_fn, CancelFn cancel_fn) {
		this.SetCallBack (ok_fn, cancel_fn);

		this.FGetComp<UILabel> ("lbl_try_count").SetText (try_count);
		this.FGetComp<UILabel> ("lbl_hit").SetText (hit);
		this.FGetComp<UILabel> ("lbl_price").SetText (cost);
		this.FGetComp<UILabel> ("lbl_coin").SetText (App.my.wallet_info.Get_coin ());

		TimeSpan rest = App.clock.GetDateTimeFromUnixTime (combo_time) - App.clock.GetSyncUtcTime ();
		if (rest.TotalSeconds < 0) {
			rest = TimeSpan.Zero;
		}
		this.FGetComp<UILabel> ("lbl_combo_time").SetText (string.Format ("{0:00}:{1:00}", (int)rest.TotalMinutes, rest.Seconds));
	}
}
