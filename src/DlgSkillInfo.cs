/*
 * Shows one skill's icon, name and description in a dialog, reading skill_id and an optional
 * cancel_btn_on flag from the context on top of App.mdm's stack. The flag picks how the dialog
 * closes: with 1 only the cancel button pops it, and with 0 the button and notice are hidden and a
 * click on the dialog itself pops it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgSkillInfo : DlgComp {
    int skill_id;
    int preview_on;
    UILabel lbl_msg;

    UILabel lbl_skill_name;
    UILabel lbl_notice;
    UISprite dspr_skill_icon;
    EUIImageButton btn_cancel;

    void Start()
    {
        lbl_msg = this.FGetComp<UILabel>("lbl_msg");
        lbl_skill_name = this.FGetComp<UILabel>("lbl_skill_name");
        lbl_notice = this.FGetComp<UILabel>("lbl_notice");
        dspr_skill_icon = this.FGetComp<UISprite>("grp_skill/dspr_skill_icon");
        btn_cancel = btn_cancel.AddEvent(this, "btn_close", "OnBtnCancel");

        Dictionary<string, object> dic = App.mdm.PeekCTX();
        skill_id = (int)dic["skill_id"];
        // A missing key counts as 1, so callers that pass only skill_id get the cancel button and
        // the one-time notice.
        if (dic.ContainsKey("cancel_btn_on")) {
            preview_on = (int)dic["cancel_btn_on"];
        } else {
            preview_on = 1;
        }

        // With 0 the cancel button is hidden, so OnClick becomes the only way to close.
        if (preview_on == 0) {
            App.hom.Hide(btn_cancel.gameObject);
            App.hom.Hide(lbl_notice.gameObject);
            App.hom.Hide(this.GetGobj("spr_notice_bg"));
        }

        InvalidateSkillInfo(skill_id);
    }

    void InvalidateSkillInfo(int skill_id)
    {
        AppTools.ChangeSkillIconAtlas(dspr_skill_icon, skill_id, true);

        var msg = App.db.GetLocale(LOCALE_DB.LT.SKILL_DESC_LOCALE, skill_id );
        var skill_name = App.db.GetLocale(LOCALE_DB.LT.SKILL_NAME_LOCALE, skill_id);

        lbl_msg.SetText(msg);

        var rarity = App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.rarity, skill_id);
        lbl_skill_name.SetText(skill_name);
        // The name is tinted by the skill's rarity from CARD_SKILL.
        lbl_skill_name.color = App.fn.GetRarityColor((Def.RARITY)rarity);

        lbl_notice.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SKILL_PREVIEW_APPLY_ONE_TIME) );
    }

    void OnClick()
    {
        // When the cancel button is shown, clicks on the body are ignored so the dialog stays open
        // until it is pressed.
        if (preview_on ==0) {
            App.mdm.Pop();
        }
    }

    void OnBtnCancel() {
        App.mdm.Pop();
    }
}
