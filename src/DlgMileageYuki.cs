/*
 * Shows the player's mileage progress and a scrollable list of mileage rewards. Awake sets the
 * progress bar and prepares the list with its row prefab, and Start adds one row per entry of the
 * sorted reward table.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgMileageYuki : MonoBehaviour {
    /// <summary>
    /// Mileage value that fills the bar completely; a mileage_temp of 250 gives a slider value of
    /// 0.5.
    /// </summary>
    private const float		mileage_max = 500f;

	private NScrollList		scroll_list;
    private UISlider		pgb_mileage;
    private UILabel			lbl_text1;
    private EUIImageButton	btn_close;

    void Awake() {
        this.InitComponent ();
        this.InitScrollList ();
    }

    void Start() {
        this.AddItemList ();
    }

    private void InitComponent() {
        this.pgb_mileage = this.FGetComp<UISlider> ("pgb_mileage");
        // Reads mileage_temp, which DlgNavigator copies from the current mileage before opening
        // the gacha panel.
        this.pgb_mileage.sliderValue = App.my.asset_info.mileage_temp / DlgMileageYuki.mileage_max;

        this.lbl_text1 = this.FGetComp<UILabel> ("grp_yuki/lbl_text1");
        this.lbl_text1.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WHAT_PREMIUM_GACHA));

        this.btn_close.AddEvent (this, "grp_yuki/btn_close", "OnBtnBack");
    }

	private void InitScrollList() {
		this.scroll_list = this.FGetComp<NScrollList> ("grp_scroll_list");
		GameObject itm_mileage_reward = App.prefab.LoadPrefab("ScrollList/itm_mileage_reward");
		this.scroll_list.Init(itm_mileage_reward, 1, false);
	}

	private void AddItemList() {
		// Rows follow the order GetSortTable returns; each row receives only the value list of its
		// pair, not the key.
		List< Pair<int, List<object> > > ps = App.fn.GetSortTable(DATA_DB.DT.MILEAGE_REWARD);

		foreach(Pair<int, List<object> > p in ps) {
			List<object>	data = p.v;
			ItmMileageReward itm_mileage_reward = this.scroll_list.Add().FGetComp<ItmMileageReward>();
			itm_mileage_reward.UpdateItm(data);
		}
	}

    private void OnBtnBack() {
        App.mdm.Pop ();
    }
}
