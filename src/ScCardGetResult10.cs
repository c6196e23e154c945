/*
 * Reveals a batch of obtained cards one per tap. Start takes the list from the context under
 * "cd_list" and shows the first card. Each tap shows the next one and reopens input after 0.3
 * seconds through CoTouchFalse. Once all are shown and the country code is not Korean, any rank 5
 * rare cards lead to a Facebook feed prompt; otherwise Exit moves to the gacha scene.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScCardGetResult10 : MonoBehaviour
{
    /// <summary>
    /// Index of the next card to show; Start leaves it at 1 after showing card 0.
    /// </summary>
    private int idx;
    private bool m_clicked = false;
    private List<Card> card_list = new List<Card>();
    private List<Card> feed_lst = new List<Card>();
    private GoCard go_card_front;
    public int feed_count = 0;

    void Awake()
    {
        var col = this.FGetComp<BoxCollider>();
        col.center = new Vector3(0, 0, -70);
        col.size = new Vector3(2000, 2000, 1);
        go_card_front = this.FGetComp<GoCard>("pnl_mid/grp_card/dlg_card_front");
    }

    void Start()
    {
        var ctx = App.sm.PeekCTX();
        card_list = (List<Card>)ctx["cd_list"];

        this.UpdateCard(idx++);

        App.sound.Play(Def.SOUND.se_card_get);
    }

    private void UpdateCard(int idx)
    {
        var card = this.card_list[idx];
        this.go_card_front.SetCard(card, Def.SPRITE_SUBSET._card, 390);
    }

    private void OnClick()
    {
        if (m_clicked)
        {
            return;
        }
        m_clicked = true;

        // With 10 cards, taps one to nine show cards 1 to 9; the tenth tap, with idx at 10,
        // reaches the end branch and leaves m_clicked set.
        if (this.idx < this.card_list.Count)
        {
            this.UpdateCard(this.idx++);
            StartCoroutine(CoTouchFalse(0.3f));
        }
        else
        {
            if (App.conf.country_code != Conf.LOCALE_COUNTRY.Korean)
            {
                if (card_list.Any(c => c.rank == 5 && c.rarity == Def.RARITY.rare))
                {
                    feed_lst = card_list.FindAll(c => c.rank == 5 && c.rarity == Def.RARITY.rare);
                    feed_count = feed_lst.Count;
                    if (feed_count > 1)
                    {
                        // For several qualifying cards the prompt names the first and counts the
                        // rest: three cards give that first card's name and 2.
                        App.mdm.SelectDlg(string.Format(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_MANY_MSG), feed_lst[0].Name, feed_count - 1), Feed, Exit, offset_y: -40f);
                    }
                    else
                    {
                        App.mdm.SelectDlg(App.db.GetLocale(LOCALE_DB.UI_LOCALE.FACEBOOK_FEED_MSG), Feed, Exit, offset_y: -40f);
                    }
                }
                else
                {
                    Exit();
                }
            }
            else
            {
                Exit();
            }
        }
    }

    private void Feed()
    {
        // Only the first qualifying card is posted, whatever the count.
        this.OneFeed(feed_lst[0]);
    }

    private void OneFeed(Card card)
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

    private void Exit()
    {
        App.mdm.Pop();
        this.GetGobj("star_loop").SetActiveR(false);
        // Passes the current context dictionary itself, not a copy.
        App.sm.Replace("pnl_gacha_all", App.sm.PeekCTX());
    }

    private IEnumerator CoTouchFalse(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        this.m_clicked = false;
        
    }
}
