using UnityEngine;
using System.Collections;

/// <summary>
/// Dungeon title animation (pnl_ani_dungeon), pushed by Rentdun: the dungeon background, its name
/// and area, the title sound near the end of the clip, then the dungeon screen.
/// </summary>
public class ScAniDungeon : MonoBehaviour {

	/// <summary>
	/// The title sound plays this long before the clip ends.
	/// </summary>
	private const float TITLE_SEC = 2.3f;

	UISprite	dspr_bg;
	UILabel		lbl_title;
	UILabel		lbl_name;

	bool		is_moved = false;

	void Awake() {
		dspr_bg = this.FGetComp<UISprite>("ani_bg/dspr_bg_dungeon_ori");
		lbl_title = this.FGetComp<UILabel>("ani_title_left/lbl_dungeon_title_name");
		lbl_name = this.FGetComp<UILabel>("ani_title_right/lbl_dungeon_name");

		// A tap skips the rest of the animation.
		BoxCollider col = gameObject.FGetComp<BoxCollider>();
		col.center = new Vector3(0f, 0f, -50f);
		col.size = new Vector3(2000f, 2000f, 1f);
	}

	void Start() {
		App.sound.StopBgm();

		int dungeon_id = (App.my.dungeon != null) ? App.my.dungeon.dungeon_id : 0;
		int area_id = App.db.Get<int>(DATA_DB.DT.DUNGEON_DATA, DATA_DB.DUNGEON_DATA.area_id, dungeon_id);

		dspr_bg.ChangeDungeonBG(dungeon_id);
		lbl_title.SetText(App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, dungeon_id));
		lbl_name.SetText(App.db.GetLocale(LOCALE_DB.LT.AREA_LOCALE, area_id));

		float length = 0f;
		Transform title_left = transform.FindChild("ani_title_left");
		Animation ani = (title_left != null) ? title_left.GetComponent<Animation>() : null;
		if (ani != null) {
			AnimationClip clip = ani.GetClip("ani_dungeon_title_5");
			if (clip != null) length = clip.length;
		}

		StartCoroutine(CoWaitAnimation(length));
	}

	IEnumerator CoWaitAnimation(float seconds) {
		yield return new WaitForSeconds(Mathf.Max(0f, seconds - TITLE_SEC));
		App.sound.Play(Def.SOUND.se_dungeon_name);
		yield return new WaitForSeconds(Mathf.Min(seconds, TITLE_SEC));
		MoveDungeon();
	}

	void OnClick() {
		MoveDungeon();
	}

	/// <summary>
	/// The animation screen gives way to the dungeon screen.
	/// </summary>
	void MoveDungeon() {
		if (is_moved) return;
		is_moved = true;
		StopAllCoroutines();
		App.sm.ReplaceCom<ScDungeon>("pnl_dungeon", null);
	}
}
