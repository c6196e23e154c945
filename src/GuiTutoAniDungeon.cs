/*
 * Plays the tutorial dungeon title animation. Dungeon1 or Dungeon2 fills in the background and the
 * dungeon and area names. A coroutine timed to the title clip then plays the name sound, destroys
 * this object and hands control to GoRequestFuncMgr. The two entry points differ only in the
 * coroutine they start, and so in whether TutoExploreStart or TutoExploreStart2 runs at the end.
 */
using System;
using System.Collections;
using UnityEngine;

public class GuiTutoAniDungeon : MonoBehaviour
{
	private UISprite dspr_bg;

	private UILabel lbl_title;

	private UILabel lbl_name;

	public void Dungeon1()
	{
		App.sound.StopBgm();
		int dungeon_id = 1;
		// The area id comes from the dungeon's DUNGEON_DATA row and picks the locale string for
		// the right-hand name label.
		int area_id = App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.area_id, dungeon_id);
		Transform title_left = base.transform.FindChild("ani_title_left");
		Animation title_ani = title_left.GetComponent<Animation>();
		AnimationClip clip = title_ani.GetClip("ani_dungeon_title_5");
		// Timing follows the length of ani_dungeon_title_5 on the left title object. The coroutine
		// runs up to its first wait at once, before the labels below are filled.
		base.StartCoroutine(CoWaitAnimation(clip.length));
		dspr_bg = this.FGetComp<UISprite>(new string[]
		{
			"ani_bg/dspr_bg_dungeon_ori"
		});
		dspr_bg.ChangeDungeonBG(dungeon_id);
		lbl_title = this.FGetComp<UILabel>(new string[]
		{
			"ani_title_left/lbl_dungeon_title_name"
		});
		lbl_name = this.FGetComp<UILabel>(new string[]
		{
			"ani_title_right/lbl_dungeon_name"
		});
		lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, dungeon_id));
		lbl_name.SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, area_id));
	}

	/// <summary>
	/// Splits the clip length so the sound lands 2.3 s before the end: for a 5 s clip it plays at
	/// 2.7 s and the object goes at 5 s. A clip shorter than 2.3 s gives a negative first wait,
	/// which Unity ends on the next frame.
	/// </summary>
	private IEnumerator CoWaitAnimation(float seconds)
	{
		float title_sec = 2.3f;
		yield return new WaitForSeconds(seconds - title_sec);
		App.sound.Play(Def.SOUND.se_dungeon_name);
		yield return new WaitForSeconds(title_sec);
		// Destroy takes effect after the current frame, so the next line still runs and starts the
		// next tutorial step.
		UnityEngine.Object.Destroy(base.gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().TutoExploreStart();
	}

	public void Dungeon2()
	{
		App.sound.StopBgm();
		int dungeon_id = 1;
		int area_id = App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.area_id, dungeon_id);
		Transform title_left = base.transform.FindChild("ani_title_left");
		Animation title_ani = title_left.GetComponent<Animation>();
		AnimationClip clip = title_ani.GetClip("ani_dungeon_title_5");
		base.StartCoroutine(CoWaitAnimation2(clip.length));
		dspr_bg = this.FGetComp<UISprite>(new string[]
		{
			"ani_bg/dspr_bg_dungeon_ori"
		});
		dspr_bg.ChangeDungeonBG(dungeon_id);
		lbl_title = this.FGetComp<UILabel>(new string[]
		{
			"ani_title_left/lbl_dungeon_title_name"
		});
		lbl_name = this.FGetComp<UILabel>(new string[]
		{
			"ani_title_right/lbl_dungeon_name"
		});
		lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, dungeon_id));
		lbl_name.SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, area_id));
	}

	private IEnumerator CoWaitAnimation2(float seconds)
	{
		float title_sec = 2.3f;
		yield return new WaitForSeconds(seconds - title_sec);
		App.sound.Play(Def.SOUND.se_dungeon_name);
		yield return new WaitForSeconds(title_sec);
		UnityEngine.Object.Destroy(base.gameObject);
		App.sm.PeekComp<GoRequestFuncMgr>().TutoExploreStart2();
	}
}
