/*
 * Lets the player pick which of a card's three skills receives the luck potion. Awake reads the
 * card from the top dialog's context. Start builds the three icon buttons and then takes the
 * skill-swap group from the ScDevilWork scene. Each button plays a sound, passes a 1-based slot
 * number to that group and clears every dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgLuckPotionSelect : DlgComp {
    private GuiSkillSwap	gks;
    private Card			m_card;

    private UISprite		dspr_skill_icon_1;
    private UISprite		dspr_skill_icon_2;
    private UISprite		dspr_skill_icon_3;

    /// <summary>
    /// The card is read in Awake so it is set before Start calls InitComponent; the context must
    /// hold a Card under the key "card".
    /// </summary>
    void Awake() {
        Dictionary<string, object> dic = App.mdm.PeekCTX();
		
        this.m_card = (Card)dic["card"];
    }

    void Start() {
        this.InitComponent ();

        ScDevilWork	sd_work = App.sm.PeekComp<ScDevilWork> ();
        this.gks = sd_work.grp_skill_swap;
    }

    /// <summary>
    /// Requires the card to have at least three skills, because skills[0] through skills[2] are
    /// read; each button's message names its matching handler.
    /// </summary>
    private void InitComponent() {
        this.dspr_skill_icon_1 = this.FGetComp<UISprite> ("grp_skill_down/grp_btn_skill_icon_1/dspr_skill_icon");
        this.dspr_skill_icon_2 = this.FGetComp<UISprite> ("grp_skill_down/grp_btn_skill_icon_2/dspr_skill_icon");
        this.dspr_skill_icon_3 = this.FGetComp<UISprite> ("grp_skill_down/grp_btn_skill_icon_3/dspr_skill_icon");

        this.FGetComp<UIButtonMessage> ("grp_skill_down/grp_btn_skill_icon_1").AddEvent (this.gameObject, "OnBtnSkill1");
        this.dspr_skill_icon_1.ChangeSkillIconAtlas (this.m_card.skills[0], true);

        this.FGetComp<UIButtonMessage> ("grp_skill_down/grp_btn_skill_icon_2").AddEvent (this.gameObject, "OnBtnSkill2");
        this.dspr_skill_icon_2.ChangeSkillIconAtlas (this.m_card.skills[1], true);

        this.FGetComp<UIButtonMessage> ("grp_skill_down/grp_btn_skill_icon_3").AddEvent (this.gameObject, "OnBtnSkill3");
        this.dspr_skill_icon_3.ChangeSkillIconAtlas (this.m_card.skills[2], true);
    }

    /// <summary>
    /// Slot numbers are 1-based, so button 1 stands for skills[0], button 2 for skills[1] and
    /// button 3 for skills[2].
    /// </summary>
    private void OnBtnSkill1() {
        App.sound.Play (Def.SOUND.se_lucky_skill_potion);
        this.gks.UseLuckPotion (1);
        // Dialogs are cleared only after UseLuckPotion has been called.
        App.mdm.PopAll ();
    }

    private void OnBtnSkill2() {
        App.sound.Play (Def.SOUND.se_lucky_skill_potion);
        this.gks.UseLuckPotion (2);
        App.mdm.PopAll ();
    }

    private void OnBtnSkill3() {
        App.sound.Play (Def.SOUND.se_lucky_skill_potion);
        this.gks.UseLuckPotion (3);
        App.mdm.PopAll ();
    }
}
