/*
 * Shows the party summary in the deck editor: the rank icon, background sprites for the attack,
 * defense and HP totals, those totals themselves, and a scrolling list of earned party bonuses.
 * Awake wires the labels and prepares the list. UpdatePartyInfoUi then rebuilds the list and keeps
 * the party's cards, and InvalidateScrPartyStat writes the totals separately. Confirming a list
 * item uses the kept cards either to open the leader-bonus dialog or to work out which cards meet
 * that bonus.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using Loc  = LOCALE_DB.UI_LOCALE;

//==================================================================================================================
//  page   :デッキ編成ページ
//  content:パーティ情報の表示
//=================================================================================================================
public class GoPartyInfo : MonoBehaviour
{
    // ボタン
    EUIImageButton  btn_help;

    // ラベル
    UILabel         lbl_ap;
    UILabel         lbl_dp;
    UILabel         lbl_hp;
    UILabel         lbl_num;     //獲得ボーナスパーティー数

    // パネル
    UISprite dspr_ap;
    UISprite dspr_dp;
    UISprite dspr_hp;
    UISprite dspr_rank;           //パーティーランク

    // 引数
    NScrollList     pnl_list;

    //TOP面のカード情報
    Card[]            edit_cards;

	void Awake()
    {
        InitComponent();
        InitScorllList();
    }

    void InitComponent()
    {
        btn_help.AddEvent( this, "btn_help", "OnBtnHelp" );

        //パーティーランク
        dspr_rank = this.GetComp<UISprite>("grp_party_info/dspr_rank");

        //ボーナス達成パーティー
        lbl_ap = this.FGetComp<UILabel>("grp_rank/lbl_ap");      //総合攻撃力
        lbl_dp = this.FGetComp<UILabel>("grp_rank/lbl_dp");      //総合防御力
        lbl_hp = this.FGetComp<UILabel>("grp_rank/lbl_hp");      //総合体力
        dspr_ap = this.FGetComp<UISprite>("grp_rank/dspr_ap");      //総合攻撃力の背景
        dspr_dp = this.FGetComp<UISprite>("grp_rank/dspr_dp");      //総合防御力背景
        dspr_hp = this.FGetComp<UISprite>("grp_rank/dspr_hp");      //総合体力背景

        //パーティーボーナス
        lbl_num = this.FGetComp<UILabel>("grp_part_bonus_num/lbl_num");      //ボーナス数
    }

    void InitScorllList()
    {
        pnl_list = this.FGetComp<NScrollList>("pnl_list");
        pnl_list.start_p = new Vector2(130, 0);
        // Each list row is built from the itm_party_bonus prefab, and confirming a row calls
        // OnConfirmed with its ItmPartyBonus.
        pnl_list.Init(App.prefab.LoadPrefab("ScrollList/itm_party_bonus"), 1);
        pnl_list.AddConfirmEvt( gameObject, "OnConfirmed" );
    }

    void OnBtnHelp()
    {
		App.mdm.Help( Def.HELP_DLG.nana , App.db.GetLocale( Loc.PARTY_BONUS ) , App.db.GetLocale( Loc.INFO_WHAT_PARTY_BONUS ) );
	}

    /// <summary>
    /// パーティーの情報を更新する
    /// </summary>
	public void UpdatePartyInfoUi( List<string> vaild_bonus, Card[] edit_cards, Def.PARTY_RANK pr )
	{
        // Kept for OnConfirmed, so this method must run before any bonus row can be confirmed.
        this.edit_cards    = edit_cards;

        // 獲得したパーティーランクのアイコン、更新
        dspr_rank.spriteName = App.fn.GetPowerSpriteName(pr);

        //MainUpdateStateの合計値、表示用ランクに変更
        var icon_rank = App.fn.GetIconRank(pr);
        // The three sprite names share one rank suffix; if GetIconRank returned 2, for example,
        // they would be text_image_ap_2, text_image_dp_2 and text_image_hp_2 in the same atlas.
        AppTools.ChangeUISpriteAtlas(dspr_ap,"Gstar/text_image/text_dspr_image_text","text_image_ap_" + icon_rank);
        AppTools.ChangeUISpriteAtlas(dspr_dp,"Gstar/text_image/text_dspr_image_text","text_image_dp_" + icon_rank);
        AppTools.ChangeUISpriteAtlas(dspr_hp,"Gstar/text_image/text_dspr_image_text","text_image_hp_" + icon_rank);

        // パーティ獲得ボーナス、更新
        pnl_list.Clear();
        // The list is cleared first, then gets one row per bonus key, and is aligned only after
        // all rows are added.
        foreach( string key in vaild_bonus )
        {
            pnl_list.Add().FGetComp<ItmPartyBonus>().UpdateInfo( key );
        }
        pnl_list.AligningItems();

        //獲得ボーナスパーティー数
        lbl_num.SetText(vaild_bonus.Count);
    }

    public void InvalidateScrPartyStat(int total_ap, int total_dp, long total_hp)
    {
        lbl_ap.SetText(total_ap);
        lbl_dp.SetText(total_dp);
        lbl_hp.SetText(total_hp);
    }

    /// <summary>
    /// 獲得ボーナスパーティーを選択した場合のDLGを呼び出し、ボーナス条件おさめられる
    /// </summary>
    void OnConfirmed( ItmPartyBonus itm )
    {
        //リーダーボーナスの場合、そのページを呼び出す
        if (App.fm.party_bonus_cond.GetLeaderBonusID() == System.Convert.ToInt32(itm.bonus_id))
        {
            var dlg = App.mdm.PushComp<DlgLeaderBonus>("dlg_leader_bonus");
            // The dialog is given the card at index 0 as the leader; the early return skips the
            // generic bonus dialog.
            dlg.UpdateInfo(edit_cards[0].id, System.Convert.ToInt32(itm.bonus_id));
            return;
        }

        //ボーナスの条件を生成する
        List<BattleCard> bc_cards = edit_cards.ToList().FindAll(c => c != null).Select(c => new BattleCard(c)).ToList();
		var party_list = App.fm.party_bonus_cond.GetMatchers(itm.bonus_id, bc_cards);
        // The matching battle cards are converted back to Card for the dialog.
        var matchers =  party_list.Select(bc => (Card)bc).ToArray();
			
        var dlg2 = App.mdm.PushComp<DlgPartyBonus>("dlg_party_bonus");
        dlg2.UpdateInfo(itm.bonus_id, matchers);
    }
}
