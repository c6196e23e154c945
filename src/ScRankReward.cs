/*
 * Reward screen with two tabs, rank rewards and class rewards. Each tab owns one button, one
 * selector group and one panel in a UITabControl. The opening tab comes from the "mode" entry in
 * the scene context, and pressing a tab writes its mode back to that entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScRankReward : MonoBehaviour
{
	private EUIImageButton		m_btn_back;
	private EUIImageButton		m_btn_rank_reward;
	private EUIImageButton		m_btn_class_reward;

	private UITabControl		m_tab_control;

	private GoPnlClassReward	m_pnl_class_reward;
	private GoPnlRankReward		m_pnl_rank_reward;
	
	/// <summary>
	/// RANK_REWORD and CLASS_REWORD match tab indexes 0 and 1 in the tab control.
	/// </summary>
	public enum REWARD_TYPE {
		RANK_REWORD = 0,		// 랭킹 보상
		CLASS_REWORD,			// 클래스 보상
		TYPE_MAX
	}

	private void Awake()
	{
		InitComponent();
		// Invalidate needs the tab control set up first, because it calls SetState on it.
		Invalidate();
	}
	
	private void InitComponent()
	{
		// AddEvent's return value is kept here because these buttons are later registered as tab
		// buttons.
		m_btn_rank_reward = Extensions.AddEvent(m_btn_rank_reward, this, "pnl_mid/btn_rank_reward", "OnBtnRankReward");
		m_btn_class_reward = Extensions.AddEvent(m_btn_class_reward, this, "pnl_mid/btn_class_reward", "OnBtnClassReward");
		
		GameObject grp_rank_btn = Extensions.GetGobj(this, "pnl_mid/grp_rank_reward_select");
		GameObject grp_class_btn = Extensions.GetGobj(this, "pnl_mid/grp_class_reward_select");

		m_pnl_rank_reward = Extensions.FGetComp<GoPnlRankReward>(this, "pnl_mid/pnl_rank_reward");
		m_pnl_class_reward = Extensions.FGetComp<GoPnlClassReward>(this, "pnl_mid/pnl_class_reward");

		m_tab_control = Extensions.FGetComp<UITabControl>(this);

		Extensions.AddEvent(m_btn_back, this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");

		// tab 세팅
		m_tab_control.AddTabButton(0, m_btn_rank_reward);
		m_tab_control.AddTabObject(0, grp_rank_btn);
		m_tab_control.AddTabObject(0, m_pnl_rank_reward.gameObject);

		m_tab_control.AddTabButton(1, m_btn_class_reward);
		m_tab_control.AddTabObject(1, grp_class_btn);
		m_tab_control.AddTabObject(1, m_pnl_class_reward.gameObject);

		// Called after every tab is registered and before SetState is first used.
		m_tab_control.CompleteAdding();

	}
	
	private void Invalidate()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		// "mode" must be in the context. Any value other than RANK_REWORD opens the class tab.
		if ((int)ctx["mode"] == (int)REWARD_TYPE.RANK_REWORD) {
			m_tab_control.SetState((int)REWARD_TYPE.RANK_REWORD);
		} else {
			m_tab_control.SetState((int)REWARD_TYPE.CLASS_REWORD);
		}
	}

	private void OnBtnRankReward()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		// Writing the mode back keeps the context in step with the open tab.
		ctx ["mode"] = (int)REWARD_TYPE.RANK_REWORD;
		m_tab_control.SetState((int)REWARD_TYPE.RANK_REWORD);
	}

	private void OnBtnClassReward()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		ctx ["mode"] = (int)REWARD_TYPE.CLASS_REWORD;
		m_tab_control.SetState((int)REWARD_TYPE.CLASS_REWORD);
	}

	private void OnBtnBack()
	{
		App.sm.Pop(null);
	}
}
