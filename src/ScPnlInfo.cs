using UnityEngine;

/// <summary>
/// Top info bar: the player's nickname, level and exp, coins, cash, energy, friendship points and
/// party points. UpdateMyInfo redraws it from a My; the energy label also follows the refill once a
/// second.
/// </summary>
public class ScPnlInfo : MonoBehaviour {

	UILabel		lbl_nick_name;
	UILabel		lbl_level;
	UILabel		lbl_exp;
	UISlider	pgb_exp;

	UILabel		lbl_coin;
	UILabel		lbl_cash;
	UILabel		lbl_event_coin;
	GameObject	grp_event_coin;

	UILabel		lbl_energy_now;
	UILabel		lbl_fp_now;
	UILabel		lbl_fp_total;
	UILabel		lbl_pp_now;
	UILabel		lbl_pp_total;

	EUIImageButton btn_cash_charge;

	void Awake() {
		InitComponent();
	}

	void Start() {
		UpdateMyInfo(App.my);
		InvokeRepeating("UpdateEnergy", 1f, 1f);
	}

	void InitComponent() {
		string path = "grp_info";
		lbl_nick_name	= this.FGetComp<UILabel>(path, "lbl_nick_name");
		lbl_level		= this.FGetComp<UILabel>(path, "lbl_level");
		lbl_exp			= this.FGetComp<UILabel>(path, "lbl_exp");
		pgb_exp			= this.FGetComp<UISlider>(path, "pgb_exp");

		path = "grp_asset";
		lbl_coin		= this.FGetComp<UILabel>(path, "lbl_coin");
		lbl_cash		= this.FGetComp<UILabel>(path, "lbl_cash");
		grp_event_coin	= this.GetGobj(path, "grp_event_coin");
		lbl_event_coin	= this.FGetComp<UILabel>(path, "grp_event_coin/lbl_event_coin");
		lbl_energy_now	= this.FGetComp<UILabel>(path, "lbl_energy_now");
		lbl_fp_now		= this.FGetComp<UILabel>(path, "lbl_fp_now");
		lbl_fp_total	= this.FGetComp<UILabel>(path, "lbl_fp_total");
		lbl_pp_now		= this.FGetComp<UILabel>(path, "lbl_pp_now");
		lbl_pp_total	= this.FGetComp<UILabel>(path, "lbl_pp_total");

		btn_cash_charge = btn_cash_charge.AddEvent(this, path + "/btn_cash_charge", "OnBtnCashCharge");
	}

	/// <summary>
	/// Redraws every label from the given player state.
	/// </summary>
	public void UpdateMyInfo(My my) {
		if (my == null) return;

		UserInfo ui = my.user_info;
		int lvl = ui.Get_lvl();
		lbl_nick_name.SetText(ui.Get_nickname());
		lbl_level.SetText("Lv." + lvl);
		UpdateExp(lvl, ui.Get_exp());

		lbl_coin.SetText(my.wallet_info.Get_coin());
		lbl_cash.SetText(my.wallet_info.Get_cash());

		// The event coin is shown only while an event that uses it runs.
		bool is_event_coin = App.em.Is_EventCoinView();
		if (grp_event_coin != null) grp_event_coin.SetActiveR(is_event_coin);
		if (is_event_coin) {
			lbl_event_coin.SetText(string.Format("{0}/{1}", my.wallet_info.Get_event_coin(), my.wallet_info.Get_event_coin_max()));
		}

		lbl_energy_now.SetText(my.energy_info.GetCurrEnerge());

		lbl_fp_now.SetText(my.asset_info.Get_fp());
		lbl_fp_total.SetText("/" + ui.GetMaxFP());
		lbl_pp_now.SetText(my.asset_info.Get_pp());
		lbl_pp_total.SetText("/" + ui.GetMaxPP());
	}

	/// <summary>
	/// The gauge is the share of the current level's exp span, as on the profile screen; at the
	/// level cap it stays empty.
	/// </summary>
	void UpdateExp(int lvl, int exp) {
		if (lvl >= 60) {
			pgb_exp.sliderValue = 0f;
			lbl_exp.SetText("0%");
			return;
		}

		int min_exp = App.fn.GetMinExp(lvl);
		int max_exp = App.fn.GetMaxExp(lvl);
		float perc = (max_exp > min_exp) ? (float)(exp - min_exp) / (float)(max_exp - min_exp) : 0f;
		perc = Mathf.Clamp01(perc);

		pgb_exp.sliderValue = perc;
		lbl_exp.SetText(string.Format("{0}%", System.Math.Truncate(perc * 100)));
	}

	/// <summary>
	/// Energy refills with time, so only its label is redrawn each second.
	/// </summary>
	void UpdateEnergy() {
		lbl_energy_now.SetText(App.my.energy_info.GetCurrEnerge());
	}

	void OnBtnCashCharge() {
		App.sm.Hover("pnl_cash_shop");
	}
}
