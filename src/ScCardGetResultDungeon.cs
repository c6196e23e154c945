/*
 * Shows one card from the scene context under "card" with a large tap collider; the first tap
 * moves to the gacha result scene with a copy of the context, and later taps are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScCardGetResultDungeon : MonoBehaviour
{
    private bool m_clicked = false;

    void Start()
    {
        var col = this.FGetComp<BoxCollider>();
        col.size = new Vector3(1500f, 1500f, 0);
        col.center = new Vector3(0, 0, -20f);
        this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard((Card)App.sm.PeekCTX()["card"], Def.SPRITE_SUBSET._card, 0);
    }

    private void OnClick()
    {
        if (m_clicked)
        {
            return;
        }
        m_clicked = true;

        App.sm.Replace("pnl_result_gacha", new Dictionary<string, object>(App.sm.PeekCTX()));
    }
}
