using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Main screen. One prefab (pnl_main_slide) holds the community, explore and management pages in a
/// slide grid; the screen opens on the page named by its panel name (pnl_main_explore ...). It also
/// receives the level-gated tutorial prompts of RmainExplore by method name.
/// </summary>
public class ScMainSlide : MonoBehaviour {

	NCRPanelControlSlide control_slide;

	public GuiMainCommunity		pnl_main_community;
	public GuiMainExplore		pnl_main_explore;
	public GuiMainManagement	pnl_main_management;

	void Awake() {
		InitComponent();
	}

	void Start() {
		// Every pnl_main_* screen name is also the name of the page it starts on.
		ScreenItem si = App.sm.Peek();
		string start_pnl = (si != null && GoScreenManager.IsMainPnl(si.pnl_name)) ? si.pnl_name : "pnl_main_explore";
		control_slide.SetStartChildPanelName(start_pnl);
	}

	void InitComponent() {
		// The slide control reports each finished slide by the method name "OnSlide".
		control_slide = this.FGetComp<NCRPanelControlSlide>("grid");
		control_slide.receive_object = gameObject;
		control_slide.receive_func = "OnSlide";

		pnl_main_community = this.FGetComp<GuiMainCommunity>("grid/pnl_main_community");
		pnl_main_explore = this.FGetComp<GuiMainExplore>("grid/pnl_main_explore");
		pnl_main_management = this.FGetComp<GuiMainManagement>("grid/pnl_main_management");
	}

	/// <summary>
	/// Called by the slide control when a slide ends, with the page now shown.
	/// </summary>
	void OnSlide(GameObject go) {
		App.sound.Play(Def.SOUND.se_slide);

		// The management page shows counts that other screens change, so it is refreshed each
		// time it comes into view.
		if (go != null && pnl_main_management != null && go == pnl_main_management.gameObject) {
			pnl_main_management.UpdateCardCnt();
			pnl_main_management.UpdatePPCnt();
			pnl_main_management.UpdatePartyStatus();
		}
	}

	#region tutorial start (confirm callbacks of RmainExplore)
	void TutorialMergeStart() {
		StartTutorial(10001);
	}

	void TutorialArenaStart() {
		StartTutorial(10002);
	}

	void TutorialSkillSwapStart() {
		StartTutorial(10003);
	}

	/// <summary>
	/// The level tutorials are story requests; the main screen is replaced by the request screen,
	/// as Rstorylist does for the first-run tutorial.
	/// </summary>
	void StartTutorial(int story_id) {
		App.sm.Replace("pnl_request", new Dictionary<string, object>() { { "story_id", story_id } });
	}
	#endregion
}
