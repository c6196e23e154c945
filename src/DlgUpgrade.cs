/*
 * Sets up a confirmation dialog for an upgrade when it wakes. It wires the OK and cancel buttons
 * to handlers by child path, fills the price and point labels from App.um.GetUpgradeInfo(), and
 * gives four thumbnail sprites fixed card ids. OK closes the dialog and then sends the upgrade
 * request. Cancel only closes it.
 */
using UnityEngine;

public class DlgUpgrade : DlgComp
{
    public DlgUpgrade()
    {
    }

    void Awake()
    {
        InitComponent();
    }

    void InitComponent()
    {

        EUIImageButton btn_ok = null;
        btn_ok = Extensions.AddEvent(btn_ok, this, "grp_down/btn_ok", "OnBtnOk");
        EUIImageButton btn_cancel = null;
        btn_cancel = Extensions.AddEvent(btn_cancel, this, "grp_down/btn_cancel", "OnBtnCancel");

        var lbl_price = this.FGetComp<UILabel>("grp_down/lbl_price");
        var lbl_point = this.FGetComp<UILabel>("grp_need_point/lbl_point");

        // The upgrade info is read once, in Awake, so the labels show the values present when the
        // dialog was created and are not refreshed later.
        lbl_price.SetText(App.um.GetUpgradeInfo().cost);
        lbl_point.SetText(App.um.GetUpgradeInfo().upgrade_point);

        //カード絵表示
       var spr_card_1 = this.FGetComp<UISprite>("grp_up_2/grp_card_1/spr_card_thumbnail");
       var spr_card_2 = this.FGetComp<UISprite>("grp_up_2/grp_card_2/spr_card_thumbnail");
       var spr_card_3 = this.FGetComp<UISprite>("grp_up_2/grp_card_3/spr_card_thumbnail");
       var spr_card_4 = this.FGetComp<UISprite>("grp_up_2/grp_card_4/spr_card_thumbnail");

       AppTools.ChangeCardSpriteAtlas(spr_card_1, 506 , Def.SPRITE_SUBSET._thumbnail_image, true);
       AppTools.ChangeCardSpriteAtlas(spr_card_2, 507 , Def.SPRITE_SUBSET._thumbnail_image, true);
       AppTools.ChangeCardSpriteAtlas(spr_card_3, 508 , Def.SPRITE_SUBSET._thumbnail_image, true);
       AppTools.ChangeCardSpriteAtlas(spr_card_4, 530 , Def.SPRITE_SUBSET._thumbnail_image, true);
    }

    void Start()
    {
    }

    void OnBtnOk()
    {
        // The dialog is popped before the request is sent, so the request goes out after this
        // dialog has left the stack.
        App.mdm.Pop();
        App.um.SendReqUpgradeMsg();
     }

    void OnBtnCancel()
    {
        App.mdm.Pop();
     }
}
