/*
 * Shows a single newly obtained card and decides where to go on the first tap. Awake reads the
 * card and an optional upgrade flag from the current scene context, and Start widens the collider
 * and plays the sound. OnClick moves on right away, except when the country code is not Korean and
 * the card is a rank 5 rare from gacha or a rank 6 upgrade. In that case it first offers a
 * Facebook feed dialog whose buttons lead to the Feed or Exit methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScCardGetResult1 : MonoBehaviour
{
    private bool m_clicked = false;
    public bool m_isCardUpgrade = false;

    private Card card;

    void Awake()
    {
        var ctx = App.sm.PeekCTX();

        // Requires a Card stored under "card" in the context.
        card = (Card)ctx["card"];

        // The upgrade flag is optional in the context and defaults to false, so gacha callers need
        // not set it.
        if (!ctx.ContainsKey("isCardUpgrade"))
        {
            m_isCardUpgrade = false;
        }
        else
        {

            m_isCardUpgrade = (bool)ctx["isCardUpgrade"];
        }

        DebugEmptyLogger.Log(card.carduid);
        this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front").SetCard((Card)App.sm.PeekCTX()["card"], Def.SPRITE_SUBSET._card, 390);
    }

    void Start()
    {
        var col = this.FGetComp<BoxCollider>();
        // A large box lets taps over a wide area reach this object's OnClick.
        col.size = new Vector3(1500f, 1500f, 0);
        col.center = new Vector3(0, 0, -20f);
        App.sound.Play(Def.SOUND.se_card_get);
    }

    private void OnClick()
    {
        if (m_clicked)
        {
            return;
        }
        // Set first so repeated taps cannot open a second dialog or change scenes twice; it is
        // never reset.
        m_clicked = true;
        this.GetGobj("star_loop").SetActiveR(false);

        if (m_isCardUpgrade == false)
        {
            if (App.conf.country_code != Conf.LOCALE_COUNTRY.Korean)
            {
                if (card.rank == 5 && card.rarity == Def.RARITY.rare)
                {
                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_MSG), FeedFromGacha, ExitFromGacha, offset_y: -40f);
                }
                else
                {
                    // Passes a copy of the context, so the result scene gets its own dictionary.
                    App.sm.Replace("pnl_result_gacha", new Dictionary<string, object>(App.sm.PeekCTX()));
                }
            }
            else
            {
                App.sm.Replace("pnl_result_gacha", new Dictionary<string, object>(App.sm.PeekCTX()));
            }
        }
        else
        {
            DebugEmptyLogger.Log(App.conf.country_code);
            if (App.conf.country_code != Conf.LOCALE_COUNTRY.Korean)
            {
                if (card.rank == 6)
                {
                    App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_MSG), FeedFromUpgrade, ExitFromUpgrade, offset_y: -40f);
                }
                else
                {
                    App.sm.Pop();
                }
            }
            else
            {
                App.sm.Pop();
            }
        }
    }

    private void FeedFromGacha()
    {

        List<object> feedParams = new List<object>();
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_GACHA_MSG);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_NAME);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_LINK);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_CAPTION);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_GACHA_DESCRIPTION);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_PICTURE);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_PROPERTIESLINK);

        App.fn.SendFaceBookFeed(PalmpleSDK.PalmpleFeedType.SNS, Def.FEED_TYPE.CARD_GET, feedParams, card, 0);
    }

    /// <summary>
    /// Builds the same eight locale keys as FeedFromGacha except the message and description keys;
    /// neither feed method closes the dialog or leaves this scene.
    /// </summary>
    private void FeedFromUpgrade()
    {
        List<object> feedParams = new List<object>();
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_UPGRADE_MSG);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_NAME);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_LINK);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_CAPTION);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_UPGRADE_DESCRIPTION);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_PICTURE);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_PROPERTIESTITLE);
        feedParams.Add(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_CARDGET_PROPERTIESLINK);

        App.fn.SendFaceBookFeed(PalmpleSDK.PalmpleFeedType.SNS, Def.FEED_TYPE.CARD_GET, feedParams, card, 0);

    }

    private void ExitFromGacha()
    {
        App.mdm.Pop();
        App.sm.Replace("pnl_result_gacha", new Dictionary<string, object>(App.sm.PeekCTX()));
    }

    private void ExitFromUpgrade()
    {
        // Closes the feed dialog, then pops this scene.
        App.mdm.Pop();
        App.sm.Pop();
    }
}
