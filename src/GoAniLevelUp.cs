using UnityEngine;

/// <summary>
/// Contents of the level-up dialog: the level the player had and the level reached. It is filled
/// before the new level is applied, so both numbers come from the caller.
/// </summary>
public class GoAniLevelUp : MonoBehaviour
{
	public void Levelup(int lvl, int next)
	{
		this.FGetComp<UILabel>("lbl_level_before").SetText("Lv." + lvl);
		this.FGetComp<UILabel>("lbl_level_after").SetText("Lv." + next);
	}
}
