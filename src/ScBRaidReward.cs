/*
 * Reward screen with three tabs, for the try, damage-rank and season-rank rewards, each shown in
 * its own panel. Awake binds the back and tab buttons and registers each panel with tab_control
 * under its REWARD value; Start then opens the try tab. Choosing a tab switches to its panel,
 * hides that tab's own button and shows the other two. Back pops the screen.
 */
using UnityEngine;

public class ScBRaidReward : MonoBehaviour {
    /// <summary>
    /// The values 0 to 2 also serve as positions in tab_btns in BtnShowHide, so this order must
    /// match the array.
    /// </summary>
    private enum REWARD
    {
        TRY,        //도전
        DAMAGE,     //딜량 
        SEASON,     //시즌 랭킹
    }

    private EUIImageButton btn_back;

    private EUIImageButton[] tab_btns;          //탭 버튼 - 3개
    private EUIImageButton btn_try;
    private EUIImageButton btn_damage;
    private EUIImageButton btn_season;

    private GameObject pnl_try_reward;
    private GameObject pnl_damage_reward;
    private GameObject pnl_season_reward;

    private UITabControl2 tab_control = new UITabControl2();  //탭 콘트롤러
    
	// Use this for initialization
    void Awake () {
        InitComponent();
	}

	void Start () {
        StartSubTab(REWARD.TRY);
	}

    #region Init
    void InitComponent()
    {
        Extensions.AddEvent(btn_back, this, "pnl_bottom/grp_button/btn_back", "OnBack");

        btn_try = Extensions.AddEvent(btn_try, this, "pnl_mid/btn_raid_try_reward", "OnTryR");
        btn_damage = Extensions.AddEvent(btn_damage, this, "pnl_mid/btn_raid_damagerank_reward", "OnDamageR");
        btn_season = Extensions.AddEvent(btn_season, this, "pnl_mid/btn_raid_seasonrank_reward", "OnSeasonR");

        tab_btns = new EUIImageButton[]
        {
            btn_try,
            btn_damage,
            btn_season,
        };


        //---------------
        var cgoTryR = this.FGetComp<GoPnlTryReward>("pnl_mid/pnl_raid_try_reward");
        var cgoDamageR = this.FGetComp<GoPnlDmgReward>("pnl_mid/pnl_raid_damagerank_reward");
        var cgoSeasonR = this.FGetComp<GoPnlSeasonReward>("pnl_mid/pnl_raid_seasonrank_reward");

        pnl_try_reward = this.GetGobj("pnl_mid/pnl_raid_try_reward");
        pnl_damage_reward = this.GetGobj("pnl_mid/pnl_raid_damagerank_reward");
        pnl_season_reward = this.GetGobj("pnl_mid/pnl_raid_seasonrank_reward");

        // Each REWARD value is tied to its panel so that SetTab can switch between them.
        tab_control.JoinTab(REWARD.TRY, pnl_try_reward);
        tab_control.JoinTab(REWARD.DAMAGE, pnl_damage_reward);
        tab_control.JoinTab(REWARD.SEASON, pnl_season_reward);
    }
    #endregion

    #region Utils
    void OnTryR()
    {
        StartSubTab(REWARD.TRY);
    }

    void OnDamageR()
    {
        StartSubTab(REWARD.DAMAGE);
    }

    void OnSeasonR()
    {
        StartSubTab(REWARD.SEASON);
    }

    private void OnBack()
    {
        App.sm.Pop();
    }

    void BtnShowHide(REWARD stat)
    {
        var n_stat = (int)stat;

        // For example, DAMAGE, which is 1, hides btn_damage and shows btn_try and btn_season.
        for (int i = 0; i < tab_btns.Length; ++i)
        {
            App.hom.SetVisible(tab_btns[i].gameObject, i != n_stat);
        }

    }

    void StartSubTab(REWARD stat)
    {
		// The panel is switched first, then the tab buttons are updated to match.
		tab_control.SetTab(stat);
		BtnShowHide(stat);
    }
    #endregion

}
