/*
 * Names UI sound effects by fixed integer ids, with se_none as zero.
 */
using UnityEngine;

public class Def_Tools
{
	public enum UI_SOUND
	{
        se_none         = 0,
        se_cancel       = 16,
        se_list         = 28,
        se_yes          = 53,
        se_click        = 124,
	}
}
