using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The functions of a story request (pnl_request, beside ScRequest): the tutorial steps, and the
/// request battles and the clear. The tutorial screens are panels put over the request screen
/// (kept in App.tr.t_res, newest last).
/// A step runs while IsTutorial() is true: the story player starts one with Execute (a method of a
/// tutorial screen, the method an object left with TutorialCallBack, a battle), then waits; the
/// tutorial screen ends it with IsTutorialSet(false) or with one of the calls below, and the story
/// goes on.
/// </summary>
public class GoRequestFuncMgr : MonoBehaviour
{
	#region field variable
	int story_id = -1;

	bool is_tutorial = false;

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
	/// Carries out a story row's op with its args: show puts up the tutorial screen of the prefab
	/// args; call sends a method ("Component.Method [value]") to the newest tutorial screen carrying
	/// the component (this request screen for GoRequestFuncMgr), and func does so as a step;
	/// callback is the step of the method left by TutorialCallBack; wait is a step that the screen
	/// up ends (a result's tap); battle fights the party against the card ids of args in REQUEST
	/// mode (target_pos: go on even when lost), tuto_battle is the tutorial's scripted battle.
	/// </summary>
	public void Execute(string op, string args, int target_pos)
	{
		switch (op)
		{
		case "show":
			App.tr.t_res.Add(App.prefab.InstantiatePrefab(args));
			break;
		case "call":
		case "func":
			if (op == "func") StartStep();
			string[] words = args.Split(' ');
			string[] target = words[0].Split('.');
			FindTarget(target[0]).SendMessage(target[1], (words.Length > 1) ? words[1] : null, SendMessageOptions.DontRequireReceiver);
			break;
		case "callback":
			ExecuteTutorialCallBack();
			break;
		case "wait":
			StartStep();
			break;
		case "battle":
		case "tuto_battle":
			StartStep();
			StartBattle(args, target_pos, op == "tuto_battle");
			break;
		}
	}

	/// <summary>
	/// Starts a step with the method left by TutorialCallBack, when one is waiting.
	/// </summary>
	void ExecuteTutorialCallBack()
	{
		if (callback_obj == null || string.IsNullOrEmpty(callback_func)) return;

		GameObject obj = callback_obj;
		string func = callback_func;
		callback_obj = null;
		callback_func = string.Empty;

		StartStep();
		obj.SendMessage(func, SendMessageOptions.DontRequireReceiver);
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
	/// fn is the method the story calls on obj at its next callback step.
	/// </summary>
	public void TutorialCallBack(GameObject obj, string fn)
	{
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
	/// obj (a screen a tutorial step built itself) is one of the tutorial's screens.
	/// </summary>
	public void GameObjectSetting(GameObject obj)
	{
		if (!App.tr.t_res.Contains(obj)) App.tr.t_res.Add(obj);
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
			App.my.InvalidateInfoPanel();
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
		is_tutorial = false;
	}

	/// <summary>
	/// Builds a tutorial screen over the request screen; the step that asked for it ends.
	/// </summary>
	T ShowTutoPanel<T>(string prefab_name) where T : Component
	{
		GameObject pnl = App.prefab.InstantiatePrefab(prefab_name);
		App.tr.t_res.Add(pnl);

		T comp = pnl.FGetComp<T>();
		EndStep();

		return comp;
	}

	/// <summary>
	/// The newest tutorial screen carrying the component comp_name; this request screen when none
	/// does.
	/// </summary>
	GameObject FindTarget(string comp_name)
	{
		for (int i = App.tr.t_res.Count - 1; i >= 0; --i)
		{
			GameObject obj = App.tr.t_res[i];
			if (obj == null) continue;

			foreach (MonoBehaviour comp in obj.GetComponentsInChildren<MonoBehaviour>(true))
			{
				if (comp.gameObject == obj && comp.GetType().Name == comp_name) return obj;
			}
		}
		return gameObject;
	}

	/// <summary>
	/// The T of the newest tutorial screen carrying one.
	/// </summary>
	T FindTuto<T>() where T : Component
	{
		GameObject obj = FindTarget(typeof(T).Name);
		return (obj == gameObject) ? null : obj.GetComponent<T>();
	}

	/// <summary>
	/// Fights the party (at full HP) against the cards of card_ids (level 1, as CARD_BIRTH makes
	/// them) and replays the battle over the request screen: the tutorial's scripted battle, or a
	/// REQUEST-mode one that reads how to fight from the request's context.
	/// </summary>
	void StartBattle(string card_ids, int continue_in_failure, bool is_tuto)
	{
		BattleLogic.BATTLE_USER_INFO me, enemy;
		me.cards = App.my.GetPartyCards().ConvertAll(c => new BattleCard(c));
		me.title_id = App.my.user_info.Get_Title();
		enemy.cards = new List<string>(card_ids.Split(' ')).ConvertAll(id => new BattleCard(new Card(int.Parse(id))));
		enemy.title_id = 0;

		BattleLogic logic = new BattleLogic();
		logic.InitBattle(me, enemy);
		logic.StepAll();

		if (!is_tuto)
		{
			Dictionary<string, object> ctx = App.sm.PeekCTX();
			ctx["battle_mode"] = (int)Def.BATTLE_MODE.REQUEST;
			ctx["dungeon_id"] = 0;
			ctx["battle_type"] = (int)Def.BATTLE_TYPE.NORMAL;
			ctx["continue_in_failure"] = continue_in_failure;
			ctx["seq"] = logic.battle_seq;
		}
		GameObject pnl = App.prefab.InstantiatePrefab("Panels/pnl_battle_normal");
		App.tr.t_res.Add(pnl);
		if (is_tuto)
		{
			pnl.FGetComp<GuiTutoBattleNormal>().Dispatch(logic.battle_seq);
		}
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
