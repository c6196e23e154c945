/*
 * Asks whether to spend one fortune potion on a card. Awake reads the owned count, and Start shows
 * it. On OK, the dialog offers the shop when no potions are owned; otherwise it sends a use-item
 * request for the card in the current dialog context. UseLuckPotion later forwards that same
 * stored card to the selection dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgLuckPotion : DlgComp {
    private EUIImageButton	btn_cancel;
    private EUIImageButton	btn_ok;
    private UILabel			lbl_sum;
    private UISprite		dspr_icon;
    private int				luck_potion;
    private Card			victim;

    /// <summary>
    /// Resets the clock's use_potion flag each time the dialog wakes, before any component setup.
    /// </summary>
    void Awake() {
        App.clock.use_potion = false;

        this.InitComponent();
    }

    /// <summary>
    /// Start runs after Awake, so luck_potion already holds the count; 3 potions shows "X3".
    /// </summary>
    void Start() {
        this.lbl_sum.SetText ("X" + this.luck_potion);
    }

    private void InitComponent() {
        this.btn_cancel.AddEvent (this, "btn_cancel", "OnBtnCancel");
        this.btn_ok.AddEvent (this, "btn_ok", "OnBtnOk");

        this.lbl_sum = this.FGetComp<UILabel> ("lbl_sum");
        this.dspr_icon = this.FGetComp<UISprite> ("dspr_icon");

        this.luck_potion = App.my.item_info.Get_item_count (Def.ITEM_ID._FORTUNE_POTION);

        this.dspr_icon.ChangeUISpriteAtlas ("Gstar/UI/ui_2", Def.ITEM_ICON_FILE_NAME.icon_item_lucky_potion.ToString ());

        this.FGetComp<UILabel> ("lbl_text1").SetText(App.db.GetLocale (LOCALE_DB.UI_LOCALE.LUCK_POTION_MSG));
        this.FGetComp<UILabel> ("lbl_text2").SetText(App.db.GetLocale (LOCALE_DB.UI_LOCALE.POTION_COUNT));
    }

    private void OnBtnCancel() {
        App.mdm.Pop ();
    }

    private void OnBtnOk() {
        // With zero or fewer potions, this dialog is popped and a yes/no prompt is shown whose yes
        // action is GoShop; no item request is sent.
        if(this.luck_potion <= 0) {
            App.mdm.Pop ();
            App.mdm.SelectDlg (App.db.GetLocale (LOCALE_DB.UI_LOCALE.CONFIRM_GOTO_SHOP), this.GoShop);
            return;
        }
		
        Dictionary<string, object> ctx = App.mdm.PeekCTX ();

        // The card is read from the top dialog's context and kept in victim so UseLuckPotion can
        // pass it on.
        this.victim = (Card)ctx ["card"];

        App.lp.ReqUseItem ("lpo", 1, this.victim.carduid);
    }

    /// <summary>
    /// Resets the skill-swap group in ScDevilWork, then replaces this dialog with the selection
    /// dialog, handing the card under the key "card" that DlgLuckPotionSelect reads in Awake.
    /// </summary>
    public void UseLuckPotion(Dictionary<string, object> dic) {
        ScDevilWork sd_work = App.sm.PeekComp<ScDevilWork> ();
        sd_work.grp_skill_swap.InitInfo ();

        Dictionary<string, object> dic_dlg = new Dictionary<string, object> ();

        dic_dlg.Add ("card", this.victim);

        App.mdm.Pop ();
        App.mdm.Push ("dlg_skill_swap_potion_select", dic_dlg);
    }

    /// <summary>
    /// Pops one dialog before pushing the shop panel.
    /// </summary>
    private void GoShop() {
        App.mdm.Pop ();
        App.sm.Push ("pnl_shop");
    }
}
