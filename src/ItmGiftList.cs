/*
 * Fills one row of the gift inbox and tracks whether that gift is still unclaimed. SetItem sets
 * the name, quantity, localized message, age and thumbnail from the gift's type string and count.
 * It also marks the row unclaimed and hides the claimed stamp; SetReceiptState later flips the row
 * to claimed. Awake must run first to hide the highlight that OnFocused toggles.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItmGiftList : NScrollItem
{
    UISprite m_dspr_card_thumbnail;
    UISprite m_spr_get;

    public Def.GIFT_TYPE itm_type { get; set; }
    /// <summary>
    /// True while the gift is unclaimed; SetItem sets it and SetReceiptState clears it.
    /// </summary>
    public bool m_value { get; set; }
    public int gift_index { get; set; }


    UISprite spr_selected;
    UILabel lbl_qty;
    public System.DateTime time;
    public string gift_type;
    public int card_id;

    void Awake()
    {
        spr_selected = this.FGetComp<UISprite>("spr_selected");
        spr_selected.enabled = false;
    }

    public void SetItem(int index, string type, int card_id, List<object> msg, uint receive_date, Def.GIFT_TYPE tp, int cnt)
    {
        gift_type = type;
        this.card_id = card_id;
        if (type != "card")
        {
            string name = App.fn.GetItemLocale(type);

            // Currency gifts put the amount in the name, as in "name +500"; other non-card gifts
            // show the name alone.
            if (type == "coin" || type == "fp" || type == "cash")
            {
                this.FGetComp<UILabel>("lbl_name").SetText(name + " +" + cnt);
            }
            else
            {
                this.FGetComp<UILabel>("lbl_name").SetText(name);
            }
        }
        else
        {
            this.FGetComp<UILabel>("lbl_name").SetText(App.fn.GetCardName(card_id));
        }
        lbl_qty = this.FGetComp<UILabel>("lbl_qty");
        lbl_qty.gameObject.SetActiveR(false);
        // The count label appears only for types other than card, coin, fp and cash; for example,
        // 3 of an item shows "x3".
        if (type != "card" && type != "coin" && type != "fp" && type != "cash")
        {
            lbl_qty.gameObject.SetActiveR(true);

            lbl_qty.SetText("x" + cnt);

        }
        itm_type = tp;
        m_value = true;
        gift_index = index;

        var lbl_msg = this.transform.FindChild("lbl_msg").GetComponent<UILabel>();

        string content = string.Empty;

        // A message is used only when it has exactly two entries: a numeric code as a string, then
        // its format arguments. Anything else leaves the label empty.
        if (msg != null && msg.Count == 2)
        {
            int code = System.Convert.ToInt32(msg.Get<string>(0));
            List<object> format_args = msg.Get<List<object>>(1);

            content = string.Format(
                App.db.GetLocale(LOCALE_DB.LT.MESSAGE_LOCALE, code), format_args.ToArray());
        }

        lbl_msg.SetText(content);

        var lbl_days = this.transform.FindChild("lbl_days").GetComponent<UILabel>();

        int tmp_days = App.clock.GetBetweenDays(receive_date, false);
        string syncmsg = App.fn.GetDaysAgoMsg(tmp_days);

        lbl_days.SetText(syncmsg);

        m_dspr_card_thumbnail = this.transform.FindChild("dspr_card_thumbnail").GetComponent<UISprite>();
        // GIFT_TYPE.FP is tested before the type string, so an FP gift takes the type-string
        // thumbnail whatever its type string is.
        if (itm_type == Def.GIFT_TYPE.FP)
        {
            AppTools.ChangeUIThumnail(m_dspr_card_thumbnail, type, false);
        }
        else if (type.Equals("card"))
        {
            AppTools.ChangeCardSpriteAtlas(m_dspr_card_thumbnail, card_id, Def.SPRITE_SUBSET._thumbnail_image, true);
        }
        else
        {
            AppTools.ChangeUIThumnail(m_dspr_card_thumbnail, type, false);
        }

        m_spr_get = this.GetComp<UISprite>("spr_get");

        // Hidden on every SetItem call, so a reused row starts unclaimed.
        m_spr_get.gameObject.SetActive(false);
    }

    public void SetReceiptState()
    {
        m_value = false;
        m_spr_get.gameObject.SetActive(true);
    }

    public override void OnFocused(bool is_focused)
    {
        base.OnFocused(is_focused);
        spr_selected.enabled = is_focused;
    }
}
