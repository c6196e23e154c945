/*
 * Drives the action panel shown after a card in the party editor is tapped. UpdateCardFront stores
 * the card and its slot index, redraws the enlarged card and retitles the first button. Each
 * button handler then forwards that stored card and slot to the ScEditParty scene on top of the
 * scene stack or opens a dialog. Slot 0 is treated as the leader slot: its first button checks the
 * leader bonus instead of swapping leaders, and its remove button is disabled.
 */
using System.Collections.Generic;
using UnityEngine;

using Loc = LOCALE_DB.UI_LOCALE;
using Def2 = Def.SPRITE_SUBSET;

//==================================================================================================================
//  page   :デッキ編成ページ-アクションパネル
//  content:カードをタップした時に出るパーティ編集のアクション実行パネル
//=================================================================================================================
public class GoCardSelectAction : MonoBehaviour
{
    // ボタン
    EUIImageButton            btn_change_btn_1;
    EUIImageButton            btn_change_btn_2;
    EUIImageButton            btn_change_btn_3;
    EUIImageButton            btn_change_btn_4;
    EUIImageButton            btn_exit;

    // パラメータ
    Card card;
    int party_idx;

    // プレハブ
    GoCard        grp_card_front;

    // 自身が持つ要素の参照
    UILabel       lbl_btn_1_Label;


    void Awake()
    {
        InitComponent();
    }

    void InitComponent()
    {
        btn_change_btn_1 = btn_change_btn_1.AddEvent(this, "btn_change_btn_1", "OnBtnReplaceLeader");
        btn_change_btn_2.AddEvent(this, "btn_change_btn_2", "OnBtnChangeCard");
        btn_change_btn_3 = btn_change_btn_3.AddEvent(this, "btn_change_btn_3", "OnBtnRemoveCard");
        btn_change_btn_4.AddEvent(this, "btn_change_btn_4", "OnBtnCardDetail");
        btn_exit.AddEvent(this, "btn_exit", "OnBtnExit");

        grp_card_front = this.FGetComp<GoCard>("dlg_card_front");
        
        lbl_btn_1_Label = this.FGetComp<UILabel>("btn_change_btn_1/lbl_change_option_1");
        // Before UpdateCardFront has run, party_idx still holds its default 0, so the first button
        // starts out titled with the leader-bonus text.
        var lbl = IsLeaderSlot() ? App.db.GetLocale(Loc.LEADER_BONUS) : App.db.GetLocale(Loc.REPLACE_LEADER);
        lbl_btn_1_Label.SetText(lbl);
    }


    public void UpdateCardFront(Card card, int party_idx)
    {
        // 編集か　パーティーかで切り替え
        btn_change_btn_3.isEnabled = (party_idx == 0) ? false : true;
        // The field must be set before IsLeaderSlot runs below, or the label would reflect the
        // previous slot.
        this.party_idx = party_idx;
        this.card = card;
        grp_card_front.SetCard(card, Def2._card, 390);

        // Tapping the enlarged card opens the detail view through the scene, while the fourth
        // button pushes the detail dialog directly.
        grp_card_front.FGetComp<UIButtonMessage>().AddEvent(this.gameObject, "OnCardDetail");

        var lbl = IsLeaderSlot() ? App.db.GetLocale(Loc.LEADER_BONUS) : App.db.GetLocale(Loc.REPLACE_LEADER);
        lbl_btn_1_Label.SetText(lbl);
    }

    void OnBtnExit()
    {
        App.sm.PeekComp<ScEditParty>().ShowSelectAction(false);
    }
    void OnCardDetail()
    {
        App.sm.PeekComp<ScEditParty>().ShowCardDetail(card);
    }

    /// <summary>
    /// リーダー交代 or リーダーボーナス確認
    /// </summary>
    void OnBtnReplaceLeader()
    {
        // リーダー枠
        if (IsLeaderSlot())
        {
            // リーダーボーナス確認
            var leader_bonus_id = App.fm.party_bonus_cond.GetLeaderBonusID();

            // An ID of 0 is taken to mean the party has no leader bonus, so a plain confirmation
            // message is shown instead of the bonus dialog.
            if (leader_bonus_id != 0)
            {
                var dlg = App.mdm.PushComp<DlgLeaderBonus>("dlg_leader_bonus");
                dlg.UpdateInfo(card.id, leader_bonus_id);
            }
            else
            {
                Loc _def = Loc.NO_LEADER_BONUS;
                App.mdm.Confirm(App.db.GetLocale(_def));
            }
        }
        else
        {
            // リーダー交代をおこなう
            App.sm.PeekComp<ScEditParty>().ReplaceLeader(party_idx);
        }
    }



    /// <summary>
    /// カード交代
    /// </summary>
    void OnBtnChangeCard()
    {
        App.sm.PeekComp<ScEditParty>().ChangeCard(card, party_idx);
    }

    /// <summary>
    /// カードの離脱
    /// </summary>
    void OnBtnRemoveCard()
    {
        App.sm.PeekComp<ScEditParty>().RemoveCard(card, party_idx);
    }

    /// <summary>
    /// カード詳細
    /// </summary>
    void OnBtnCardDetail()
    {
        // The detail dialog receives the card through a parameter dictionary under the key "card".
        App.mdm.Push("dlg_card_detail", new Dictionary<string, System.Object>(){               
                {"card", card}
            }
          );
    }

    bool IsLeaderSlot()
    {
        return party_idx == 0;
    }
}
