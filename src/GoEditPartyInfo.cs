/*
 * Displays one card slot of the party being edited and turns taps on it into editor actions.
 * UpdateEditPartyInfo stores the slot's card and index, then either hides the card panel when the
 * slot is empty or draws the card's battle image. OnSelected uses the resulting is_showing flag to
 * decide between filling an empty slot and selecting the filled one in ScEditParty.
 */
using UnityEngine;

//==================================================================================================================
//  page   :デッキ編成ページ
//  content:パーティ編集ページのパーティ表示部分、スクリプトリストで使う
//=================================================================================================================
public class GoEditPartyInfo : MonoBehaviour
{
    // 表示状態
    bool           is_showing = false;

    // 他イベントに参照されるもの
    UIPanel        grp_card_battle_normal;
    /// <summary>
    /// Public so other code can show this highlight; it starts hidden.
    /// </summary>
    public UISlicedSprite   card_selected;

    // プログラムデータ
    public Card    card;
    public int     party_idx;

    void Awake()
    {
        InitComponent();
        // Runs after InitComponent has found the panel, so the slot stays hidden until it is given
        // a card.
        grp_card_battle_normal.enabled = false;
    }

    void InitComponent()
    {
        this.FGetComp<UIButtonMessage>().AddEvent(this.gameObject, "OnSelected");
        grp_card_battle_normal = this.GetComp<UIPanel>("grp_card");
        card_selected          = this.GetComp<UISlicedSprite>("grp_card/card_selected");
        card_selected.enabled   = false;
    }

    public void UpdateEditPartyInfo(Card card, int party_idx)
    {
        this.party_idx = party_idx;
        this.card = card;

        // カード情報の更新
        if (card == null)
        {
            // 表示状態の変更
            grp_card_battle_normal.enabled = is_showing = false;
            // The stored card and index are kept even when empty, so a later tap can still report
            // which slot to fill.
            return;
        }

        // 要素にデータ設定
        grp_card_battle_normal.enabled = is_showing = true;

        // カードの更新
        var grp_card = this.gameObject.FGetComp<GoCard>("grp_card");
        grp_card.SetCard(card, Def.SPRITE_SUBSET._battle_image, 0);
    }
    
    void OnSelected()
    {
        // Empty slots open card selection with no current card; filled slots pass this component
        // itself, so the scene can read its card and party_idx.
        if (!is_showing)
        {
            // 何ものってないカードだとカード編集
            App.sm.PeekComp<ScEditParty>().ChangeCard(null, party_idx);
        }
        else
        {
            // そうじゃなければ詳細
            App.sm.PeekComp<ScEditParty>().OnSelected(this);
        }
    }
    
    /// <summary>
    /// 日本語フレームを消滅させる
    /// </summary>
    public void JpnFrameRemove()
    {
        GameObject jpn_frame = this.GetGobj("grp_card/grp_jpn_frame");
        // The lookup may find nothing, so the frame is hidden only when present.
        if (jpn_frame != null)
        {
            App.hom.Hide(jpn_frame);
        }
    }
}
