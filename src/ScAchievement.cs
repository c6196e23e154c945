using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Achievement list (pnl_achievement_list) with daily, normal and main tabs taken from App.acm.
/// A cleared achievement's reward is claimed with ReqAchieveReward; the reply reorders the lists
/// (ReorderAchieveList) and shows what was received (ReceiptConfirmMsg).
/// </summary>
public class ScAchievement : MonoBehaviour {

	public enum TAB {
		DAILY = 0,
		NORMAL = 1,
		MAIN = 2,
	}

	UITabControl	tab_control;
	TAB				m_tab = TAB.DAILY;

	EUIImageButton	btn_daily;
	EUIImageButton	btn_normal;
	EUIImageButton	btn_main;
	EUIImageButton	btn_back;

	NScrollList		grid;

	/// <summary>
	/// Receive button of each row → the achievement it claims.
	/// </summary>
	Dictionary<GameObject, int> receive_btns = new Dictionary<GameObject, int>();

	/// <summary>
	/// Set while a claim is in flight, so a second tap does not send it twice.
	/// </summary>
	bool is_receiving = false;

	void Awake() {
		InitComponent();
	}

	void Start() {
		// The tab with something to claim opens first.
		if (App.acm.d_achieve_lst.Exists(a => a.clear)) m_tab = TAB.DAILY;
		else if (App.acm.n_achieve_lst.Exists(a => a.clear)) m_tab = TAB.NORMAL;
		else if (App.acm.m_achieve_lst.Exists(a => a.clear)) m_tab = TAB.MAIN;
		SetTab(m_tab);
	}

	void InitComponent() {
		string path = "pnl_mid/grp_tab/";
		btn_daily = btn_daily.AddEvent(this, path + "btn_daily", "OnBtnDaily");
		btn_normal = btn_normal.AddEvent(this, path + "btn_normal", "OnBtnNormal");
		btn_main = btn_main.AddEvent(this, path + "btn_main", "OnBtnMain");
		btn_back = btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");

		tab_control = this.FGetComp<UITabControl>();
		tab_control.AddTabButton((int)TAB.DAILY, btn_daily);
		tab_control.AddTabButton((int)TAB.NORMAL, btn_normal);
		tab_control.AddTabButton((int)TAB.MAIN, btn_main);
		tab_control.CompleteAdding();

		grid = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		grid.Init(App.prefab.LoadPrefab("ScrollList/itm_achievement_list"), 1, false);
	}

	#region list
	List<AchieveManager.Achieve> GetTabList(TAB tab) {
		switch (tab) {
			case TAB.DAILY: return App.acm.d_achieve_lst;
			case TAB.NORMAL: return App.acm.n_achieve_lst;
			default: return App.acm.m_achieve_lst;
		}
	}

	void SetTab(TAB tab) {
		m_tab = tab;
		tab_control.SetState((int)tab);
		UpdateList();
	}

	/// <summary>
	/// One row per achievement of the tab, cleared ones first: description, condition, progress
	/// and the receive button on cleared rows.
	/// </summary>
	void UpdateList() {
		grid.Clear();
		receive_btns.Clear();

		List<AchieveManager.Achieve> lst = new List<AchieveManager.Achieve>(GetTabList(m_tab));
		// Cleared first, then by id.
		lst.Sort((x, y) => (x.clear != y.clear) ? (x.clear ? -1 : 1) : x.id - y.id);

		foreach (AchieveManager.Achieve a in lst) {
			GameObject row = grid.Add();
			row.FGetComp<UILabel>("lbl_desc").SetText(App.db.GetLocale(LOCALE_DB.LT.ACHIEVEMENT_DESC_LOCALE, a.id));
			row.FGetComp<UILabel>("lbl_condition").SetText(App.db.GetLocale(LOCALE_DB.LT.ACHIEVEMENT_CONDITION_LOCALE, a.id));

			int now = 0;
			int total = 0;
			for (int i = 0; i < a.clear_count_lst.Count; i++) {
				total += a.clear_count_lst[i];
				now += (a.count_lst != null && i < a.count_lst.Count) ? Mathf.Min(a.count_lst[i], a.clear_count_lst[i]) : 0;
			}
			row.FGetComp<UILabel>("lbl_count").SetText(string.Format("{0}/{1}", now, total));

			GameObject spr_clear = row.GetGobj("spr_clear");
			if (spr_clear != null) spr_clear.SetActiveR(a.clear);

			UIButtonMessage btn_receive = row.FGetComp<UIButtonMessage>("btn_receive");
			btn_receive.AddEvent(gameObject, "OnBtnReceive");
			btn_receive.gameObject.SetActiveR(a.clear);
			receive_btns[btn_receive.gameObject] = a.id;
		}

		grid.MoveFront();
	}

	void OnBtnDaily() {
		SetTab(TAB.DAILY);
	}

	void OnBtnNormal() {
		SetTab(TAB.NORMAL);
	}

	void OnBtnMain() {
		SetTab(TAB.MAIN);
	}

	void OnBtnReceive(GameObject btn) {
		if (is_receiving) return;
		int id;
		if (btn == null || !receive_btns.TryGetValue(btn, out id)) return;

		AchieveManager.Achieve a = GetTabList(m_tab).Find(x => x.id == id);
		if (a == null || !a.clear) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ACHIEVE_UNQUALIFIED), -40f);
			return;
		}

		is_receiving = true;
		App.lp.ReqAchieveReward(id);
	}

	void OnBtnBack() {
		App.sm.Pop();
	}
	#endregion

	#region packet
	/// <summary>
	/// The claimed achievement (echo) is done and leaves the lists; the achievements it unlocks
	/// (new_ids) join them.
	/// </summary>
	public void ReorderAchieveList(int echo, List<int> new_ids) {
		is_receiving = false;

		App.acm.d_achieve_lst.RemoveAll(a => a.id == echo);
		App.acm.n_achieve_lst.RemoveAll(a => a.id == echo);
		App.acm.m_achieve_lst.RemoveAll(a => a.id == echo);
		if (App.acm.complete_achieve_lst == null) App.acm.complete_achieve_lst = new List<int>();
		App.acm.CompleteAchieveAdd(echo);

		if (new_ids != null) {
			foreach (int id in new_ids) {
				App.acm.AddAchieve(new AchieveManager.Achieve(id, false));
			}
		}

		UpdateList();
	}

	/// <summary>
	/// Tells what the claim gave: items and cards for NORMAL ({item key: amount}), the title for
	/// TITLE ({title: id}).
	/// </summary>
	public void ReceiptConfirmMsg(Dictionary<string, object> param, Def.ACHIEVEMENT_REWARD_TYPE type) {
		App.my.InvalidateInfoPanel();

		List<string> lines = new List<string>();
		switch (type) {
			case Def.ACHIEVEMENT_REWARD_TYPE.NORMAL:
				foreach (KeyValuePair<string, object> kv in param) {
					lines.Add(string.Format("{0} x{1}", App.fn.GetItemLocale(kv.Key), kv.Value));
				}
				break;
			case Def.ACHIEVEMENT_REWARD_TYPE.TITLE:
				int title = param.Get<int>("title");
				lines.Add(App.db.GetLocale(LOCALE_DB.LT.TITLE_NAME_LOCALE, title.ToString()));
				break;
			default:
				return;
		}

		string msg = App.db.GetLocale(LOCALE_DB.UI_LOCALE.GET_GIFT);
		if (lines.Count > 0) msg = msg + "\n" + string.Join("\n", lines.ToArray());
		App.mdm.Confirm(msg, -40f);
	}
	#endregion
}
