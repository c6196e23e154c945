/*
 * Shows up to ten party bonus rows with localized names and a count, then plays an in or out
 * animation. Callers register an end callback with AddEvent; OnEnd calls it when the animation
 * finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoAniPartyBonus : MonoBehaviour
{
	private UILabel lbl_count;
	private UILabel lbl_party_bonus;
	private GameObject[] grp_bonus = new GameObject[10];
	private UILabel[] lbl_bonus = new UILabel[10];

	public delegate void VoidFn();
	VoidFn	callback_fn;
	
	private void Awake()
	{
		lbl_party_bonus = Extensions.FGetComp<UILabel>(this, "lbl_party_bonus");
		
		// Slots are named from 1, so index 0 maps to "grp_bonus_1" and index 9 to "grp_bonus_10".
		for (int i = 0; i < 10; i++) {
			string obj_name = "grp_bonus_list/grp_bonus_" + (i + 1);
			grp_bonus[i]	= Extensions.GetGobj(this, obj_name);
			lbl_bonus[i]	= Extensions.FGetComp<UILabel>(this, obj_name + "/lbl_bonus");
		}
		
		lbl_count = Extensions.FGetComp<UILabel>(this, "grp_bonus_list/lbl_party_bonus_num");
	}

	public void Play(List<string> bonus_ids, bool is_in)
	{
		// With 3 ids, rows 0 to 2 are shown and rows 3 to 9 are hidden. Ids past the tenth are
		// never shown.
		for(int i = 0; i < 10; i++) {
			if ( i < bonus_ids.Count ) {
				Extensions.SetActiveR(grp_bonus[i], true);
				string id = bonus_ids[i];
				int idx = App.db.Get<int>(
										 DATA_DB.DT.PARTY_BONUS,
										 DATA_DB.PARTY_BONUS.party_bonus_desc,
										 id
				);
				
				// A locale index of 0 leaves the row's label as it was.
				if (idx != 0) {
					string text = App.db.GetLocale(LOCALE_DB.LT.PARTY_BNAME_LOCALE, idx);
					Extensions.SetText(lbl_bonus[i], text);
				}
			} else {
				Extensions.SetActiveR(grp_bonus[i], false);
			}
		}
		// With an empty list the count label keeps its previous text.
		if( bonus_ids.Count != 0 ){
			Extensions.SetText(lbl_count, bonus_ids.Count);
		}
		Extensions.SetText(lbl_party_bonus, App.db.GetLocale(LOCALE_DB.UI_LOCALE.PARTY_BONUS_EFFECT));
		Animan animan = Extensions.FGetComp<Animan>(this);
		animan.PlayAnimation( (is_in) ? "party_bonus_in" : "party_bonus_out", false, false );
		// Speed 0.6 plays the clip slower than normal, stretching it by about 1.67 times.
		animan.SetSpeed(0.6f);
		animan.AddCallBack(this.OnEnd);
	}
	
	public void AddEvent(VoidFn callback_fn)
	{
		// Replaces any earlier callback, so only the last one registered runs.
		this.callback_fn = callback_fn;
	}

	private void OnEnd()
	{
		if(callback_fn != null){
			callback_fn();
		}
	}
}
