/*
 * Shows up to ten bonus entries for a list of option ids. Each entry gets a localized description
 * looked up through the card option table, and unused slots are hidden. The panel's count and
 * title are filled in, then an in or out animation plays. Awake must cache the labels and groups
 * before Play runs. The callback stored by AddEvent runs through OnEnd when the animation
 * finishes, so AddEvent should be called before that point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GoAniBossWeak : MonoBehaviour {
    private UILabel lbl_count;
    private UILabel lbl_party_bonus;

    /// <summary>
    /// Both arrays hold ten slots, matching the groups grp_bonus_1 to grp_bonus_10 found in Awake,
    /// and Play indexes them 0 to 9.
    /// </summary>
    private UILabel[] lbl_bonus = new UILabel[10];
    private GameObject[] grp_bonus = new GameObject[10];

	private VoidFn callback_fn = null;

    private void Awake() {
        lbl_party_bonus = this.FGetComp<UILabel>("lbl_party_bonus");

        for (int i = 0; i < 10; i++) {
            string key = "grp_bonus_list/" + "grp_bonus_" + (i + 1);
            grp_bonus[i] = this.GetGobj(key);
            lbl_bonus[i] = this.FGetComp<UILabel>(key+"/lbl_bonus");
        }
            
        lbl_count = this.FGetComp<UILabel>("grp_bonus_list/lbl_party_bonus_num");
    }

    public void Play(List<string> option_ids, bool is_in)   {
        for (int i = 0; i < 10; i++)  {
            // Ids past the tenth are ignored. When opt_desc is 0, the slot stays visible and keeps
            // whatever text it already had.
            if (i < option_ids.Count)   {
                string opt_id = option_ids[i];
                int opt_desc = App.db.Get<int>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_desc, opt_id);
                if (opt_desc != 0)  {
                    string str_desc = App.db.GetLocale(LOCALE_DB.LT.OPTION_LOCALE, opt_desc);
                    lbl_bonus[i].SetText(str_desc);
                }
            }   else    {
                grp_bonus[i].SetActiveR(false);
            }
        }

        // With an empty list, the count label keeps its previous text.
        if (option_ids.Count != 0)  {
            lbl_count.SetText(option_ids.Count);
        }

        lbl_party_bonus.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.WEAK_POINT_EFFECT));

        // 애니 재생
        Animan ani = this.FGetComp<Animan>();

        ani.PlayAnimation(is_in ? "party_bonus_in" : "party_bonus_out", false, false);
        ani.SetSpeed(0.6f);
        // OnEnd is registered after the animation starts and runs when it ends.
        ani.AddCallBack(OnEnd);
    }

    public void AddEvent(VoidFn callback_fn) {
        this.callback_fn = callback_fn;
    }

    private void OnEnd() {
        if (callback_fn != null) {
            callback_fn();
        }
    }

    public delegate void VoidFn();
}
