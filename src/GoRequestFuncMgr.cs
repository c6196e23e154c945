using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The functions of a story request (pnl_request, beside ScRequest): the tutorial steps, and the
/// request battles and the clear. The tutorial screens are panels put over the request screen
/// (kept in App.tr.t_res); the newest one is the current tutorial object.
/// A step runs while IsTutorial() is true: the story player starts one with ExecuteFunc (a method
/// of the current tutorial object) or ExecuteTutorialCallBack (the method an object left with
/// TutorialCallBack), then waits; the tutorial screen ends it with IsTutorialSet(false) or with
/// one of the calls below, and the story goes on.
/// </summary>
public class GoRequestFuncMgr : MonoBehaviour
{
	#region field variable
	int story_id = -1;

	bool is_tutorial = false;

	/// <summary>
	/// The tutorial objects, oldest first; the last one still there is the current one.
	/// </summary>
	List<GameObject> tuto_objs = new List<GameObject>();

	GameObject callback_obj;
	string callback_func = string.Empty;

	/// <summary>
	/// A blocker a tutorial screen put up; it goes when the next step starts.
	/// </summary>
	GameObject modal;
	#endregion

	#region mono behaviour
	void Awake()
	{
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx != null && ctx.ContainsKey("story_id"))
		{
			story_id = (int)ctx["story_id"];
		}
	}
	#endregion

	#region story player
	/// <summary>
	/// Starts a step: func_name is sent to the current tutorial object (to this request screen when
	/// there is none).
	/// </summary>
	public void ExecuteFunc(string func_name)
	{
		StartStep();

		GameObject target = GetTutoObj();
		if (target == null) target = gameObject;

		target.SendMessage(func_name, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Starts a step with the method left by TutorialCallBack; false when none is waiting.
	/// </summary>
	public bool ExecuteTutorialCallBack()
	{
		if (callback_obj == null || string.IsNullOrEmpty(callback_func)) return false;

		GameObject obj = callback_obj;
		string func = callback_func;
		callback_obj = null;
		callback_func = string.Empty;

		StartStep();
		obj.SendMessage(func, SendMessageOptions.DontRequireReceiver);

		return true;
	}
	#endregion

	#region tutorial state
	public void IsTutorialSet(bool is_tutorial)
	{
		this.is_tutorial = is_tutorial;
	}

	public bool IsTutorial()
	{
		return is_tutorial;
	}

	/// <summary>
	/// obj becomes the current tutorial object, and fn is the method the story calls on it at its
	/// next step.
	/// </summary>
	public void TutorialCallBack(GameObject obj, string fn)
	{
		SetTutoObj(obj);
		callback_obj = obj;
		callback_func = fn;
	}

	public void ModalSet(GameObject modal)
	{
		if (this.modal != null && this.modal != modal)
		{
			Destroy(this.modal);
		}
		this.modal = modal;
	}

	/// <summary>
	/// obj (a screen a tutorial step built itself) becomes the current tutorial object.
	/// </summary>
	public void GameObjectSetting(GameObject obj)
	{
		SetTutoObj(obj);
	}

	/// <summary>
	/// The card art the tutorial explore and its battle need: the party's cards.
	/// </summary>
	public List<string> GetExploreAtlases()
	{
		List<string> atlas_lst = new List<string>();
		foreach (Card card in App.my.GetPartyCards())
		{
			if (card != null) atlas_lst.Add(string.Format("{0}_card", card.id));
		}
		return atlas_lst;
	}
	#endregion

	#region tutorial steps
	/// <summary>
	/// The title of the first tutorial dungeon has been shown (and removed itself).
	/// </summary>
	public void TutoExploreStart()
	{
		EndStep();
	}

	/// <summary>
	/// The title of the second tutorial dungeon has been shown (and removed itself).
	/// </summary>
	public void TutoExploreStart2()
	{
		EndStep();
	}

	public void TutorialGachaShow()
	{
		ShowTutoPanel<GuiTutoGacha>("Panels/pnl_gacha");
	}

	/// <summary>
	/// The tapped gacha result leaves; the screen under it is current again.
	/// </summary>
	public void ResultGachaClick()
	{
		DropTutoObj(GetTutoObj());
		EndStep();
	}

	public void TutorialEditShow()
	{
		ShowTutoPanel<GuiTutoEditParty>("Panels/pnl_edit_party");
	}

	/// <summary>
	/// The card to put in the party was picked in the card list: the tutorial party edit shows the
	/// change.
	/// </summary>
	public void EditPartyCardSelect()
	{
		GuiTutoEditParty edit_party = FindTuto<GuiTutoEditParty>();
		if (edit_party != null)
		{
			edit_party.PartyChange();
		}
	}

	/// <summary>
	/// The back button of the tutorial party edit: the screen fades out and goes, and the step
	/// ends.
	/// </summary>
	public void EditPartyBack()
	{
		GuiTutoEditParty edit_party = FindTuto<GuiTutoEditParty>();
		if (edit_party == null)
		{
			EndStep();
			return;
		}

		GameObject obj = edit_party.gameObject;
		DropTutoObj(obj);

		obj.FGetComp<UIPanelAlpha>();
		Animan ani = obj.FGetComp<Animan>();
		ani.PlayAnimation("dial_out", false, false);
		ani.AddCallBack(() =>
		{
			Destroy(obj);
			EndStep();
		});
	}

	public void Tuto2Merge()
	{
		ShowTutoPanel<GuiTutoDevilMerge>("Panels/pnl_devil_work");
	}

	/// <summary>
	/// The merge result was closed: the devil work screen comes back for the next tabs.
	/// </summary>
	public void MergeComplete()
	{
		ShowTutoPanel<GuiTutoDevilMerge>("Panels/pnl_devil_work");
	}

	/// <summary>
	/// The recontract tab was chosen (the merge screen removed itself).
	/// </summary>
	public void MoveRecontract()
	{
		ShowTutoPanel<GuiTutoRecontract>("Panels/pnl_devil_work");
	}

	/// <summary>
	/// The upgrade tab has been shown: the devil work tour is over.
	/// </summary>
	public void MoveUpgradeEnd()
	{
		EndStep();
	}

	public void TutoSkillSwap()
	{
		ShowTutoPanel<GuiTutoDevilMerge>("Panels/pnl_devil_work");
	}

	/// <summary>
	/// The skill swap tab was chosen (the merge screen removed itself): the card list to pick the
	/// cards from.
	/// </summary>
	public void MoveSkillSwap()
	{
		ShowTutoPanel<GuiTutoCardList4Swap>("Panels/pnl_own_card_list");
	}

	/// <summary>
	/// The second card of the skill swap was picked in the card list (which removed itself).
	/// </summary>
	public void IconActive()
	{
		EndStep();
	}

	public void TutoArenaShow()
	{
		ShowTutoPanel<GuiTutoArena>("Panels/pnl_arena_main");
	}
	#endregion

	#region request
	/// <summary>
	/// A request battle ended so that the story goes on: the battle screen goes.
	/// </summary>
	public void ReturnRequest()
	{
		GoPlayBattleSequence battle = FindObjectOfType(typeof(GoPlayBattleSequence)) as GoPlayBattleSequence;
		if (battle != null)
		{
			Destroy(battle.gameObject);
		}

		EndStep();
	}

	/// <summary>
	/// A request battle was lost (its screen removed itself): the request ends uncleared and the
	/// player goes back to the main screen.
	/// </summary>
	public void EndRequestFail()
	{
		ClearTutoRes();
		App.lp.ReqMainExplore();
	}

	/// <summary>
	/// The server has cleared the story (Rclearstory): the rewards go to the wallet, the tutorial
	/// screens go, and the story list decides where the player goes next (the next tutorial story,
	/// the end of the tutorial, or the main screen).
	/// </summary>
	public void ClearReq(Dictionary<string, object> dic)
	{
		if (dic.ContainsKey("wallet"))
		{
			App.my.SetWallet(dic.Get<Dictionary<string, object>>("wallet"));
		}

		int cleared_id = dic.ContainsKey("echo") ? dic.Get<int>("echo") : story_id;

		ClearTutoRes();
		App.lp.ReqStoryList(cleared_id);
	}
	#endregion

	#region private method
	void StartStep()
	{
		if (modal != null)
		{
			Destroy(modal);
			modal = null;
		}
		is_tutorial = true;
	}

	void EndStep()
	{
		tuto_objs.RemoveAll(obj => obj == null);
		is_tutorial = false;
	}

	/// <summary>
	/// Builds a tutorial screen over the request screen; it becomes the current tutorial object and
	/// the step that asked for it ends.
	/// </summary>
	T ShowTutoPanel<T>(string prefab_name) where T : Component
	{
		GameObject pnl = App.prefab.InstantiatePrefab(prefab_name);
		App.tr.t_res.Add(pnl);

		T comp = pnl.FGetComp<T>();
		SetTutoObj(pnl);
		EndStep();

		return comp;
	}

	void SetTutoObj(GameObject obj)
	{
		if (obj == null) return;

		tuto_objs.Remove(obj);
		tuto_objs.Add(obj);
	}

	void DropTutoObj(GameObject obj)
	{
		tuto_objs.Remove(obj);
	}

	GameObject GetTutoObj()
	{
		tuto_objs.RemoveAll(obj => obj == null);

		return (tuto_objs.Count == 0) ? null : tuto_objs[tuto_objs.Count - 1];
	}

	/// <summary>
	/// The newest tutorial object carrying a T.
	/// </summary>
	T FindTuto<T>() where T : Component
	{
		for (int i = tuto_objs.Count - 1; i >= 0; --i)
		{
			if (tuto_objs[i] == null) continue;

			foreach (T comp in tuto_objs[i].GetComponentsInChildren<T>(true))
			{
				if (comp.gameObject == tuto_objs[i]) return comp;
			}
		}
		return null;
	}

	/// <summary>
	/// Removes every screen the tutorial put up.
	/// </summary>
	void ClearTutoRes()
	{
		foreach (GameObject obj in App.tr.t_res)
		{
			if (obj != null) Destroy(obj);
		}
		App.tr.t_res.Clear();

		foreach (GameObject obj in tuto_objs)
		{
			if (obj != null) Destroy(obj);
		}
		tuto_objs.Clear();

		if (modal != null)
		{
			Destroy(modal);
			modal = null;
		}
		callback_obj = null;
		callback_func = string.Empty;
		is_tutorial = false;
	}
	#endregion
}
