/*
 * Drives a merge screen built from a base card and a list of material (victim) cards, both taken
 * from the context given to StartTab. UpdateMergeUI recomputes the coin cost and material count
 * from the scroll list items. It also shows the base card's level and exp, and previews the level
 * after merging by applying each victim's result exp to a copy of the base. The selection buttons
 * push the own-card list screen with a context holding the current base, victims and uids to
 * exclude. OnCardCombine validates the selection, CardCombine checks coins and sends the request,
 * and CardCombineReq applies the server reply to the local card list and wallet. InitScrollList
 * runs in Start, so only victims set by StartTab before then are listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


//合成の巻物
public class GoMergeDevil : MonoBehaviour
{
    //合成用
    EUIImageButton btn_base_select;
    UILabel        lbl_need_amount_info;

    EUIImageButton btn_victim_select;
    UILabel        lbl_sel_card_now;
    UILabel        lbl_sel_card_total;

    UILabel        lbl_level;
    UILabel        lbl_exp;
    UILabel        lbl_next_level;
    UISlider       pgb_exp;
    GameObject     grp_next_level;

    /// <summary>
    /// Shows merged_card, the preview copy, rather than base_card itself.
    /// </summary>
    GoCard card_front;

    NScrollList scl_victim_card;

    Card base_card;
    /// <summary>
    /// Rebuilt from base_card on every UpdateMergeUI, so exp applied for the preview never reaches
    /// the real base card.
    /// </summary>
    Card merged_card;
    /// <summary>
    /// Holds the same list object the context supplied, not a copy.
    /// </summary>
    List<Card> victims;

    //選択済みカード（撒き戻し用）
    List<int> selected_uids;

    /// <summary>
    /// For each value, the "card" or "cd_list" key wins over "base_card" or "victim_cards". If
    /// neither key is present, the Dictionary indexer throws KeyNotFoundException. A null ctx
    /// leaves the current state unchanged.
    /// </summary>
    public void StartTab( Dictionary<string,object> ctx )
    {
        if(ctx==null){
            return;
        }

        base_card = (Card)(ctx.ContainsKey("card") ? ctx["card"] : ctx["base_card"]);                       //ベース
        victims   = (List<Card>)(ctx.ContainsKey("cd_list") ? ctx["cd_list"] : ctx["victim_cards"]);           //被合成対象カード
    }
    public void DeleteCardInfo()//ダイアログ閉じられるとき
    {
        base_card = null;
        if(victims != null)
        {
            // Clear empties the list object itself, so whoever passed it in through the context
            // sees it emptied too.
            victims.Clear();
        }
        victims = null;
        // Both flags false shows the empty-selection prompts and buttons on both sides.
        UpdateSelectBoardEvt(false, false);
        scl_victim_card.Clear();
    }

    void Awake()
    {
        InitComponent();
    }

    void InitComponent()
    {
        card_front = this.FGetComp<GoCard>( "grp_base_card/grp_base_card_on/dlg_card_front" ); 
        card_front.FGetComp<UIButtonMessage>().AddEvent( gameObject,"OnCardDetail");
        Extensions.AddEvent(btn_base_select, this, "grp_base_card/btn_base_select", "OnBtnBaseSelect");
        this.FGetComp<UIButtonMessage>("grp_base_card/grp_btn_left").AddEvent( gameObject, "OnBtnBaseSelect");
        lbl_need_amount_info = this.FGetComp<UILabel>( "grp_base_card/grp_bot_info_text/lbl_need_amount_info" );

        Extensions.AddEvent(btn_victim_select, this, "grp_victim_card/btn_victim_select", "OnBtnVictimSelect");
        this.FGetComp<UIButtonMessage>("grp_base_card/grp_btn_right").AddEvent( gameObject, "OnBtnVictimSelect");
        lbl_sel_card_now    = this.FGetComp<UILabel>( "grp_victim_card/grp_victim_card_on/lbl_sel_card_now" );
        lbl_sel_card_total  = this.FGetComp<UILabel>( "grp_victim_card/grp_victim_card_on/lbl_sel_card_total" );


        lbl_level     = this.FGetComp<UILabel>( "grp_base_card/grp_base_card_on/lbl_level" );
        lbl_exp       = this.FGetComp<UILabel>( "grp_base_card/grp_base_card_on/lbl_exp" );
        pgb_exp      = this.FGetComp<UISlider>( "grp_base_card/grp_base_card_on/pgb_exp" );

        grp_next_level = this.GetGobj("grp_base_card/grp_base_card_on/grp_next_level");
        lbl_next_level = this.FGetComp<UILabel>( "grp_base_card/grp_base_card_on/grp_next_level/lbl_next_level" );
        // Hidden until UpdateMergeUI finds both a base card and victim items.
        grp_next_level.SetActiveR( false );

        scl_victim_card = this.FGetComp<NScrollList>( "grp_victim_card/scl_victim_card" );
        scl_victim_card.Init( App.prefab.LoadPrefab( "ScrollList/itm_victim_card" ), 1, false );

        lbl_need_amount_info.SetText( 0 );
        lbl_sel_card_now.SetText( 0 );
        lbl_sel_card_total.SetText( "/30" );

        lbl_level.SetText(0);

        pgb_exp.sliderValue = 0f;
    }


    void Start()
    {
        InitScrollList();
        UpdateMergeUI();
    }

    void InitScrollList()
    {
        if(victims == null)
            return;

        // Each card becomes one scroll item whose remove event calls RemoveItem on this object.
        foreach(var card in victims)
        {
            //使用済みカードプレファブ情報表示
            var scl_itm_temp = scl_victim_card.Add().FGetComp<ItmVictimCard>();
            scl_itm_temp.SetCard( card );
            scl_itm_temp.AddEvent( gameObject, "RemoveItem" );
        }
    }
    public bool IsBaseCardMaxLevel()//ベースカードの最大レベルを過ぎているか(40が最大)
    {
        if(base_card == null)
        {
            return false;
        }
        // A level of 40 or above counts as max: level 40 returns true, level 39 returns false.
        if(40 <= base_card.level)
        {
            return true;
        }
        return false;
    }


    void RemoveItem( ItmVictimCard itm )
    {
        // Removes the card from both the scroll list and victims, keeping the cost totals and the
        // level preview in step before the UI is recomputed.
        scl_victim_card.Remove( itm );
        victims.Remove( itm.card );
        UpdateMergeUI();
    }

    public void UpdateMergeUI()
    {
        // Cost and count come from the scroll items, while the level preview below walks victims,
        // so both sources must hold the same cards.
        var itms = scl_victim_card.GetItems<ItmVictimCard>();
        //プレファブ取り出し
        var sel_card_now = 0;//選択枚数
        var need_money = 0;//消費額
        var total_exp = 0;//合計経験値
        bool is_bc_visible = ( null != base_card );//基礎カード表示するかどうか
        bool is_vc_visible = ( null != itms );//被合成カード表示するかどうか

        UpdateSelectBoardEvt( is_bc_visible, is_vc_visible );//左右のボタンともに入れ替え

        if(is_vc_visible)
        {
            foreach(var itm in itms)
            {
                // Cost is summed per item; for example, prices of 100 and 150 give 250.
                need_money += App.fm.GetCardMergePrice( itm.card );//消費額
                total_exp += itm.card.exp;
            }
            sel_card_now = itms.Count;
        }
        lbl_need_amount_info.SetText( need_money );
        lbl_sel_card_now.SetText( sel_card_now );

        if(is_bc_visible)
        {
            //カード情報表示
            merged_card = new Card( base_card );//合成・分離でベース更新するのでコピーを保持
            card_front.SetCard( merged_card, Def.SPRITE_SUBSET._card, 390 );

            int exp = merged_card.exp;//合成前の経験値
            int rank = merged_card.rank;
            int lv = merged_card.level;
            
            float perc = App.fm.GetExpPerc( lv, rank, exp );

            // The percentage is truncated, not rounded: a perc of 0.456 shows "45%".
            lbl_exp.SetText( string.Format( "{0}%", (int)(perc*100f) ) );
            lbl_level.SetText( "Lv." + lv );

            pgb_exp.sliderValue = perc;

            if(is_vc_visible)//素材カードがあるときは
            {
                grp_next_level.SetActiveR( true );

                // Each victim's exp is applied to the copy in turn, so the gains add up before the
                // preview level is computed from the final rank and exp.
                foreach(var card in victims)
                {
                    var res_exp = App.fm.GetCardMergeResultExp( card );
                    merged_card.ApplyExp( res_exp );//カードが更新された状態を返す
                }

                var next_lv = App.fm.GetCardLevel( merged_card.rank, merged_card.exp );
                
                lbl_next_level.SetText( "Lv." + next_lv );
            }
            else
            {
                grp_next_level.SetActiveR( false );
            }
        }
    }
    void UpdateSelectBoardEvt(bool is_bc_visible, bool is_victims_visible)
    {
        //base
        App.hom.SetVisible( this.GetGobj("grp_base_card/grp_base_card_on"), is_bc_visible );
        App.hom.SetVisible( this.GetGobj("grp_base_card/@lbl_base_card_select"), !is_bc_visible );//何も選択されていないとき表示
        App.hom.SetVisible( this.GetGobj("grp_base_card/grp_btn_left"), !is_bc_visible );//何も選択されていないとき表示

        //victims
        App.hom.SetVisible( this.GetGobj("grp_base_card/grp_btn_right"), !is_victims_visible );//何も選択されていないとき表示
        App.hom.SetVisible( this.GetGobj("grp_victim_card/@lbl_victim_card_back"), !is_victims_visible );//何も選択されていないとき表示

        if(is_bc_visible)
        {
            // The button message handler is registered again whenever a side has a selection.
            this.FGetComp<UIButtonMessage>( "grp_base_card/grp_btn_left" ).AddEvent( gameObject, "OnBtnBaseSelect" );
        }
        if(is_victims_visible)
        {
            this.FGetComp<UIButtonMessage>( "grp_base_card/grp_btn_right" ).AddEvent( gameObject, "OnBtnVictimSelect" );
        }
    }

    void OnBtnBaseSelect()
    {
        //今素材にしているものは選択除外対象にする
        List<int> exc_uids = App.fn.GetExceptUid( 
            false, // base
            false, // status
            false, // victim
            false, // exchange
            false);  // equip
        List<int> vc_uids = victims == null ? 
            new List<int>() : victims.Select( v=>v.carduid ).ToList();
        foreach(var vc_uid in vc_uids)
        {
            var ival = vc_uid;
            // Skips uids already in the list, so each excluded uid appears only once.
            if( !exc_uids.Any( uid=>uid==ival ) )
            {
                exc_uids.Add( ival );
            }
        }

        // If every card outside trades is excluded, nothing is left to choose. For example, 12
        // cards with 12 excluded shows the empty-list message and stops.
        if (exc_uids.Count == App.my.GetCardCountWithoutTrade()) {
            App.mdm.Confirm(
                App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY),
                -40.0f );
            return;
        }

        var ctx = new Dictionary<string,object>{
            {"devil_work_state", Def.DEVIL_WORK_STATE.MERGE_DEVIL},
            {"layout", ScPnlOwnCardList.LAYOUT.SINGLE },
            {"except_uids", exc_uids },
            {"base_card", base_card },
            {"victim_cards",victims },
        };

        // The same dictionary is stored as the scene context and also passed to the pushed screen.
        App.sm.SetCTX( ctx );
        App.sm.PushCom<ScPnlOwnCardList>( "pnl_own_card_list", ctx );
    }

    void OnBtnVictimSelect()
    {
        var exc_uids = App.fn.GetExceptUid(
            true, // base
            true, // status
            false, // victim
            false, // exchange
            false);  // equip
        // The current base card is added to the exclusions so it cannot be chosen as its own
        // material.
        if (base_card != null && !exc_uids.Any(c => c == base_card.carduid))
        {
            exc_uids.Add(base_card.carduid);
        }
            

        if (exc_uids.Count == App.my.GetCardCountWithoutTrade()) {
            App.mdm.Confirm(
                App.db.GetLocale(LOCALE_DB.UI_LOCALE.SELECT_CARD_LIST_EMPTY),
                -40.0f);
            return;
        }


        if (victims != null)
        {
            // ConvertAll builds a new list of the victims' uids, which is passed to the list
            // screen as selected_uids.
            selected_uids = victims.ConvertAll(c => c.carduid);
        }

        var ctx = new Dictionary<string, object>{
            {"devil_work_state", Def.DEVIL_WORK_STATE.MERGE_DEVIL},
            {"layout", ScPnlOwnCardList.LAYOUT.MERGE },
            {"except_uids", exc_uids },
            {"base_card", base_card },
            {"victim_cards",victims },
            {"selected_uids",selected_uids },
        };

        App.sm.SetCTX( ctx );
        App.sm.PushCom<ScPnlOwnCardList>( "pnl_own_card_list", ctx );
    }
    void OnCardDetail()
    {
        var ctx = new Dictionary<string,object>{
            {"devil_work_state", Def.DEVIL_WORK_STATE.MERGE_DEVIL},
            {"base_card", base_card },
            {"victim_cards",victims },
        };

        // The merge state is stored as the scene context before the detail dialog opens on the
        // base card.
        App.sm.SetCTX( ctx );
        
        var paramDic = new Dictionary<string, object>{{"card", base_card}};
        App.mdm.Push( "dlg_card_detail", paramDic , -40.0f );
        App.sound.Play( Def.SOUND.se_click );
    }



    //最初の認識OK
    public void OnCardCombine()
    {
        // The checks run in this order: a missing selection first, then max level, then the rank
        // confirmation.
        if(base_card == null || victims == null || victims.Count <= 0){
            App.mdm.Confirm(
                App.db.GetLocale(LOCALE_DB.UI_LOCALE.CARD_NOT_SELECT),
                -40.0f );
            return;
        }
        if( IsBaseCardMaxLevel() )
        {
            App.mdm.Confirm(
                App.db.GetLocale(LOCALE_DB.UI_LOCALE.DEVIL_MERGE_BASE_CARD_LEVEL_FULL),
                -40.0f );
            return;
        }
        foreach(var card in victims)
        {
            // The first victim of rank 3 or higher opens a yes/no dialog and stops here; SelectOk
            // continues the merge only if the user confirms.
            if(3 <= card.rank)//ランク3
            {
                App.mdm.SelectDlg(
                    App.db.GetLocale(LOCALE_DB.UI_LOCALE.CONFIRM_RANK3_IN_CARD_LIST),
                    this.SelectOk,
                    null,
                    -40.0f);
                return;
            }
        }
        CardCombine();
    }

    void SelectOk () {
        // Pops the confirmation dialog, then merges without repeating the checks in OnCardCombine.
        App.mdm.Pop();
        CardCombine();
    }

    //合成確認OK
    //巻物認識
    void CardCombine()
    {
        //ベースのuid
        int bs_uid = base_card.carduid;
        //被献上のuid
        int[] vc_uids = victims.Select( v=>v.carduid ).ToArray();
        
        //必要なコインを算出
        int need_coin = 0;
        foreach(var card in victims)
        {
            need_coin += App.fm.GetCardMergePrice( card );
        }
        // Equal amounts pass: a cost of 500 with 500 coins still sends the request.
        if(need_coin > App.my.wallet_info.Get_coin())
        {
            App.mdm.Confirm(
                App.db.GetLocale(LOCALE_DB.UI_LOCALE.NOT_ENOUGH_SILVER),
                -40.0f );
            return;
        }

        App.lp.ReqCardCombine( bs_uid, vc_uids, need_coin );
    }

    //サーバーから返ってきた合成情報を元に
    //カードを見つけて結果に合わせて置き換え
    //victim削除。base置き換え
    public void CardCombineReq( Dictionary<string,object> dic )
    {
        // The achievement check runs before the card list or the wallet is changed.
        App.acm.CheckAchieve(Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV, -1, 1);

        foreach(var v in victims)
        {
            // Victims are matched by carduid and removed from the player's card list.
            App.my.cardlist.Remove( App.my.cardlist.Find( (c)=>c.carduid==v.carduid ) );
        }

        var vict_itms = scl_victim_card.GetItems<ItmVictimCard>();
        if(vict_itms != null)
            vict_itms.Clear();

        // The reply carries the updated base card data, the new wallet and the party rank.
        var datas = dic.Get<List<object>>( "basecard" );
        var wallet = dic.Get<Dictionary<string,object>>( "wallet" );
        var partyrank = dic.Get<string>( "partyrank" );

        App.my.SetWallet( wallet );
        App.my.user_info.Set_party_rank( partyrank );

        //更新情報に変更
        Card after_card = App.fn.GetCard( datas );//返ってきた情報をもとにカード作成
        // Finds the local card with the same carduid as the card the server returned.
        Card before_card = App.my.cardlist.Find( (c)=>c.carduid==after_card.carduid );//カードつかむ
        // The copy keeps the state before the merge, because init below overwrites before_card in
        // place and every holder of that object sees the change.
        Card new_before_card = new Card( before_card );//検索できたオブジェクトをコピー
        before_card.init( after_card );//検索できたオブジェクトに更新

        //巻物認識
        App.movie.PlayExternal( Def.MOVIE.merge_devil, ()=>{
            // The result screen is pushed only from the movie's completion callback, with the
            // updated card and the copy taken before the merge.
            App.sm.PushCom<ScMergeDevilResult>( "pnl_merge_devil_result",
                new Dictionary<string,object>{
                {"card", before_card},            //更新されたカード
                {"before_card", new_before_card}, //更新前
                });
        }, true);
    }
}
