/*
 * Runs a scripted tutorial pass of the exploration screen. Awake writes fixed dungeon levels,
 * hides the map extras and the dungeon list, moves the world map, adds a modal sprite and sends
 * the three bottom buttons to a confirm prompt. Calling BtnDungeonActive or BtnDungeonActive2
 * hides the modal and highlights dungeon 1; a tap on it zooms the map, and 0.6 seconds later a
 * coroutine fills in one tutorial dungeon entry. Tapping that entry opens the dungeon animation
 * panel, plays dial_out and destroys this object when it ends. The two chains differ only in the
 * cell text and the Dungeon method they call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiTutoExplore : MonoBehaviour
{
	/// <summary>
	/// Moved to (560, 200, 0) in Awake; the same vector is passed again as the second argument of
	/// Scale_SelectedDungeonButton in both tap handlers.
	/// </summary>
	private GoWorldMap m_world_map;
	private GameObject modal;
	/// <summary>
	/// Holds whichever highlight effect is current; it is reassigned at each step, and the
	/// first-step effect is destroyed when the map button is tapped.
	/// </summary>
	private GameObject eff;
	/// <summary>
	/// Set by the first map-button tap and shared by both chains, so once either handler runs the
	/// other does nothing; nothing here resets it.
	/// </summary>
	private bool btn_on;
	/// <summary>
	/// Same one-shot guard for the dungeon entry tap, shared by DungeonEnt and DungeonEnt2.
	/// </summary>
	private bool Dun_lst;
	private EUIImageButton btn_record_contest;
	private EUIImageButton btn_back;
	private EUIImageButton btn_edit_party;
	/// <summary>
	/// Local position of the go_button_pos marker, read once in Awake and used as the zoom target.
	/// </summary>
	private Vector3 m_go_button_pos;

	void Awake()
	{
		InvalidateScrDungeonMapMinLevel();
		this.GetGobj("pnl_mid/grp_darkness").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_dungeon_list").SetActiveR(false);
		this.GetGobj("pnl_mid/grp_today").SetActiveR(false);
		m_world_map = this.FGetComp<GoWorldMap>("pnl_mid/pnl_world_map");
		m_world_map.move(new Vector3(560f, 200f, 0f));
		modal  = App.prefab.InstantiatePrefab("Etc/spr_modal");
		modal.transform.parent = transform;
		modal.transform.position = new Vector3(0f,0f,-30f);
		m_go_button_pos = transform.FindChild("pnl_mid/go_button_pos").localPosition;
		// All three bottom buttons go to TutorialConfirm, so each one only opens the confirm
		// prompt.
		btn_record_contest.AddEvent(this, "pnl_bottom/grp_button/btn_record_contest", "TutorialConfirm");
		btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "TutorialConfirm");
		btn_edit_party.AddEvent(this, "pnl_bottom/grp_button/btn_edit_party", "TutorialConfirm");
	}

	void TutorialConfirm()
	{
		App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_REQUEST_SELECT_BOTTOM_BUTTON));
	}

	/// <summary>
	/// Dungeon 1 hides its grp_level and shows its level (1) in the label under grp_dungeon_name
	/// instead; dungeons 2 to 7, 1000 and 10000 hide their name group but keep their level; dungeon
	/// 100000 gets a level but is then hidden entirely, so dungeon 1 is the only button still
	/// showing a name.
	/// </summary>
	void InvalidateScrDungeonMapMinLevel()
	{
		string base_path = "pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/";
		// レベル
		this.GetGobj(base_path + "btn_dungeon_1/grp_level").SetActiveR(false);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_1/grp_dungeon_name/lbl_level").SetText(1);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_2/grp_level/lbl_level").SetText(7);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_3/grp_level/lbl_level").SetText(11);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_4/grp_level/lbl_level").SetText(18);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_5/grp_level/lbl_level").SetText(24);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_6/grp_level/lbl_level").SetText(32);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_7/grp_level/lbl_level").SetText(42);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_1000/grp_level/lbl_level").SetText(50);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_10000/grp_level/lbl_level").SetText(10);
		this.FGetComp<UILabel>(base_path + "btn_dungeon_100000/grp_level/lbl_level").SetText(1);
		// Runs from 2 to 7 inclusive; dungeon 1 is left out so that its name group stays visible.
		for(int i = 2 ; i <= 7 ; i++)
		{
			this.GetGobj(base_path + "btn_dungeon_" + i + "/grp_dungeon_name").SetActiveR(false);
		}
		this.GetGobj(base_path + "btn_dungeon_1000/grp_dungeon_name").SetActiveR(false);
		this.GetGobj(base_path + "btn_dungeon_10000/grp_dungeon_name").SetActiveR(false);
		this.GetGobj(base_path + "btn_dungeon_100000").SetActiveR(false);
	}

	/// <summary>
	/// First tutorial chain: BtnOnDugeon, then ScaleDuration, then DungeonEnt, which ends in
	/// Dungeon1.
	/// </summary>
	public void BtnDungeonActive()
	{
		modal.SetActiveR(false);
		EUIImageButton bt = null;
		// Routes the dungeon 1 button's click to BtnOnDugeon by name; the value assigned to bt is
		// not read afterwards.
		bt = bt.AddEvent(this, "pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_1", "BtnOnDugeon");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		Extensions.AddChild(this.gameObject, eff);
		eff.transform.localPosition = new Vector3(-91f, 66f, -15f);
	}

	void BtnOnDugeon()
	{
		if(btn_on) return;
		btn_on = true;
		Destroy(eff);
		// Zooms the world map toward the marker read in Awake.
		m_world_map.Scale_SelectedDungeonButton(m_go_button_pos,new Vector3(560f, 200f, 0f));
		// The dungeon list appears only after this delay; because the coroutine runs on this
		// MonoBehaviour, destroying the object before then stops it.
		StartCoroutine(ScaleDuration(0.6f));
	}

	/// <summary>
	/// Shows the tutorial list, puts a new effect at local (0, 75, -100), routes itm_dungeon's
	/// click to DungeonEnt, hides the lock, text and clear icons, then fills the cell count "4" and
	/// the localized name, title and history.
	/// </summary>
	IEnumerator ScaleDuration(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		this.GetGobj("pnl_mid/grp_dungeon_list_tuto").SetActiveR(true);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		Extensions.AddChild(this.gameObject, eff);
		eff.transform.localPosition = new Vector3(0f, 75f, -100f);
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_dungeon_list_tuto/drag_pnl/itm_dungeon").AddEvent(gameObject, "DungeonEnt");
		string base_path = "pnl_mid/grp_dungeon_list_tuto/drag_pnl/itm_dungeon/";
		this.GetGobj(base_path + "spr_icon_lcok").SetActiveR(false);
		this.GetGobj(base_path + "lbl_text").SetActiveR(false);
		this.GetGobj(base_path + "spr_icon_clear").SetActiveR(false);
		this.FGetComp<UILabel>(base_path + "lbl_dungeon_cell").SetText("4");
		this.FGetComp<UILabel>(base_path + "lbl_dungeon_name").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_NAME));
		base_path = "pnl_mid/grp_dungeon_list_tuto/";
		this.FGetComp<UILabel>(base_path + "grp_dungeon_info/lbl_dungeon_title_down").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_TITLE));
		this.FGetComp<UILabel>(base_path + "grp_dungeon_info/lbl_dungeon_history").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_HISTORY));
	}

	void DungeonEnt()
	{
		if(Dun_lst) return;
		Dun_lst = true;
		GameObject pnl = App.prefab.InstantiatePrefab("Panels/pnl_ani_dungeon");
		App.tr.t_res.Add(pnl);
		GuiTutoAniDungeon ga = pnl.FGetComp<GuiTutoAniDungeon>();
		ga.Dungeon1();
		UIPanelAlpha up = this.gameObject.FGetComp<UIPanelAlpha>();
		Animan an = this.gameObject.FGetComp<Animan>();
		an.PlayAnimation("dial_out");
		// EndDialOut runs only after dial_out finishes, so the screen plays its closing animation
		// before it is destroyed.
		an.AddCallBack(EndDialOut);
	}

	/// <summary>
	/// Second chain, the same as BtnDungeonActive except that it routes through BtnOnDugeon2,
	/// ScaleDuration2 and DungeonEnt2 to Dungeon2.
	/// </summary>
	public void BtnDungeonActive2()
	{
		modal.SetActiveR(false);
		EUIImageButton bt = null;
		bt = bt.AddEvent(this, "pnl_mid/pnl_world_map/grp_world_map/grp_btn_dungeon/btn_dungeon_1", "BtnOnDugeon2");
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		Extensions.AddChild(this.gameObject, eff);
		eff.transform.localPosition = new Vector3(-91f, 66f, -15f);
	}

	void BtnOnDugeon2()
	{
		if(btn_on) return;
		btn_on = true;
		Destroy(eff);
		m_world_map.Scale_SelectedDungeonButton(m_go_button_pos,new Vector3(560f, 200f, 0f));
		StartCoroutine(ScaleDuration2(0.6f));
	}

	IEnumerator ScaleDuration2(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		this.GetGobj("pnl_mid/grp_dungeon_list_tuto").SetActiveR(true);
		eff = App.prefab.InstantiatePrefab("Motion/ani_tutorial_effect");
		Extensions.AddChild(this.gameObject, eff);
		eff.transform.localPosition = new Vector3(0f, 75f, -100f);
		this.FGetComp<UIButtonMessage>("pnl_mid/grp_dungeon_list_tuto/drag_pnl/itm_dungeon").AddEvent(gameObject, "DungeonEnt2");
		string base_path = "pnl_mid/grp_dungeon_list_tuto/drag_pnl/itm_dungeon/";
		this.GetGobj(base_path + "spr_icon_lcok").SetActiveR(false);
		this.GetGobj(base_path + "lbl_text").SetActiveR(false);
		this.GetGobj(base_path + "spr_icon_clear").SetActiveR(false);
		// Only the cell count differs from ScaleDuration ("3" instead of "4").
		this.FGetComp<UILabel>(base_path + "lbl_dungeon_cell").SetText("3");
		this.FGetComp<UILabel>(base_path + "lbl_dungeon_name").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_NAME));
		base_path = "pnl_mid/grp_dungeon_list_tuto/";
		this.FGetComp<UILabel>(base_path + "grp_dungeon_info/lbl_dungeon_title_down").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_TITLE));
		this.FGetComp<UILabel>(base_path + "grp_dungeon_info/lbl_dungeon_history").SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.TUTORIAL_DUNGEON_HISTORY));
	}

	void DungeonEnt2()
	{
		if(Dun_lst) return;
		Dun_lst = true;
		GameObject pnl = App.prefab.InstantiatePrefab("Panels/pnl_ani_dungeon");
		App.tr.t_res.Add(pnl);
		GuiTutoAniDungeon ga = pnl.FGetComp<GuiTutoAniDungeon>();
		ga.Dungeon2();
		UIPanelAlpha up = this.gameObject.FGetComp<UIPanelAlpha>();
		Animan an = this.gameObject.FGetComp<Animan>();
		an.PlayAnimation("dial_out");
		an.AddCallBack(EndDialOut);
	}

	void EndDialOut()
	{
		Destroy(this.gameObject);
	}
}
