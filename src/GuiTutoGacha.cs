/*
 * Runs the tutorial gacha screen. Start shows the tutorial group, hides both scroll lists, writes
 * fixed counts (1 ticket, 7 of /42 cards) and sends back and charge to a confirm prompt.
 * ButtonActive wires the single premium draw to OnBtn and adds a highlight effect; OnBtn plays
 * dial_out, plays the gacha movie, then spawns the result panel, destroys this screen and passes
 * the panel to GoRequestFuncMgr.
 */
using UnityEngine;

public class GuiTutoGacha : MonoBehaviour
{
	private EUIImageButton button;
	private EUIImageButton btn_back;
	private EUIImageButton btn_charge;
	private GameObject eff;
	private GameObject modal;

	void Start()
	{
		this.GetGobj("pnl_mid/grp_tuto").SetActiveR(true);
		this.GetGobj("pnl_mid/grp_tuto/btn_premium_gacha_jpn").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_scroll_list").SetActiveR(false);
		this.GetGobj("pnl_mid/pnl_scroll_list_event").SetActiveR(false);
		this.FGetComp<UILabel>("pnl_mid/btn_ticket_point/lbl_ticket_now").SetText(1);
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_now").SetText(7);
		this.FGetComp<UILabel>("pnl_mid/btn_card_total/lbl_card_total").SetText("/42");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
		btn_charge.AddEvent(this, "pnl_bottom/grp_button/btn_charge", "TutorialConfirm");
	}

	void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON));
	}

	public void ButtonActive()
	{
		button.AddEvent(this, "pnl_mid/grp_tuto/btn_premium_gachax1", "OnBtn");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		Extensions.AddChild(this.gameObject, eff);
		// Sets the world position rather than a local position.
		eff.transform.position = new Vector3(0f, 0f, -20f);
	}

	void OnBtn()
	{
		Destroy(eff);
		UIPanelAlpha up = this.gameObject.FGetComp<UIPanelAlpha>();
		Animan an = this.gameObject.FGetComp<Animan>();
		an.PlayAnimation("dial_out");
		App.movie.PlayExternal(Def.MOVIE.normal_gacha,()=>
		{
			GameObject res = App.prefab.InstantiatePrefab("Panels/pnl_card_get_result");
			App.tr.t_res.Add(res);
			GuiTutoGachaAni pna = res.FGetComp<GuiTutoGachaAni>();
			// Unity defers Destroy to the end of the frame, so the next line still runs inside
			// this callback.
			Destroy(this.gameObject);
			App.sm.PeekComp<GoRequestFuncMgr>().GameObjectSetting(res);
		});
	}
}
