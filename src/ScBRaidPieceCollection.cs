/*
 * Shows the raid season's reward card and how far the player is in collecting its nine pieces.
 * Awake binds the back button, the card view and the nine piece slots. Start reads the required
 * count for each piece and the reward card id from the season reward table, then the held counts
 * from the pieces list in the current scene context. A slot whose held count meets its requirement
 * is hidden; every other slot shows held and required counts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScBRaidPieceCollection : MonoBehaviour 
{
    GameObject m_dlg_card_front;
    private EUIImageButton btn_back;

    private UILabel lbl_collection_info;

    /// <summary>
    /// Holds the labels and the sprite of one piece slot.
    /// </summary>
    private class Piece
    {
        public UILabel lbl_piece_now;
        public UILabel lbl_piece_total;
        public UISprite spr_piece;

        public Piece(UILabel _lbl_now, UILabel _lbl_total, UISprite _spr_piece)
        {
            lbl_piece_now =_lbl_now;
            lbl_piece_total = _lbl_total;
            spr_piece = _spr_piece;
        }
    }

    private List<Piece> pieces = new List<Piece>();
    /// <summary>
    /// The slot at position i reads counts[i + 1], so the list must have at least 10 entries; entry
    /// 0 is not read here.
    /// </summary>
    private List<int> counts;

    /// <summary>
    /// Slot root objects; position i holds grp_piece_(i+1).
    /// </summary>
    private GameObject[] go_pieces = new GameObject[9];
    /// <summary>
    /// Required count for each slot, filled in InitRewardCard.
    /// </summary>
    private int[] PIECE_MAX = new int[9];
    void Awake()
    {
        InitComponent(); 
    }

    // Use this for initialization
    void Start () {
        // InitRewardCard has to run before SetPieceInfo because it fills PIECE_MAX.
        InitRewardCard();
        SetPieceInfo();
    }

    void InitComponent()
    {
        GameObject frame = this.GetGobj("pnl_mid/dlg_card_front/grp_jpn/grp_jpn_frame");
        if(frame != null)
        {
            App.hom.Hide(frame);
        }

        btn_back = Extensions.AddEvent(btn_back, this, "pnl_bottom/grp_button/btn_back", "OnBack");

        lbl_collection_info = this.GetComp<UILabel>("pnl_mid/lbl_collection_info_1");

        m_dlg_card_front = this.GetGobj("pnl_mid/dlg_card_front");
        var dlg_card_front = m_dlg_card_front.FGetComp<GoCard>();

        lbl_collection_info.SetText(App.db.GetLocale(LOCALE_DB.UI_LOCALE.PIECE_COLLECT_WARNING));

        InitPieceComponent();
    }

    void InitRewardCard()
    {
        for(int i =0; i < 9; i++)
		{
			// The column p1_arg + i is used for piece i + 1, which assumes the nine columns are
			// numbered one after another.
			PIECE_MAX[i] = App.db.Get<int>(DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.p1_arg + i, App.my.raid_season_id);
		}

        Dictionary<string, object> card_info = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.WR_BOSS_SEASON_REWARD, DATA_DB.WR_BOSS_SEASON_REWARD.wr_reward_card, App.my.raid_season_id);        

        List<object> card = card_info["card"] as List<object>;

        // The entry at position 1 of the card list is taken as the reward card's org id.
        int org_id = card.Get<int>(1);

        Card rewardCard = new Card(org_id);

        var dlg_card_front = m_dlg_card_front.FGetComp<GoCard>();
        dlg_card_front.SetCard(rewardCard, Def.SPRITE_SUBSET._card, 390);
    }

    void InitPieceComponent()
    {
        pieces.Clear();
        // The loop is 1-based so it matches the object names: i = 3 finds grp_piece_3 and stores
        // it at go_pieces[2].
        for (int i =1; i <= 9; i++)
        {
            var str = "pnl_mid/grp_piece_collection/grp_piece_" + i;
            go_pieces[i - 1] = this.GetGobj(str);

            UILabel now = this.GetComp<UILabel>(str + "/lbl_piece_now");
            UILabel total = this.GetComp<UILabel>(str + "/lbl_piece_total");
            UISprite spr = this.GetComp<UISprite>(str + "/spr_piece");

            pieces.Add(new Piece(now, total, spr));
        }
    }

    void SetPieceInfo()
    {
        Dictionary<string, object> ctx = App.sm.PeekCTX();

        List<object> _pieces = (List<object>)ctx["pieces"];
        counts = _pieces.ConvertAll<int>(a => Convert.ToInt32(a));
        
        int index = 0;
        foreach(var p in pieces)
        {
            // Slot 0 compares counts[1] with PIECE_MAX[0]; for example, 5 held against 5 required
            // hides the slot.
            if(CheckPiece(index+1, PIECE_MAX[index]))
            {
                App.hom.Hide(go_pieces[index]);
                index++;
            }
            else
            {
                p.lbl_piece_now.SetText(counts[index + 1]);
                p.lbl_piece_total.SetText("/" + PIECE_MAX[index]);
                index++;
            }
        }
    }

    bool CheckPiece(int index, int max)
    {
        // Throws ArgumentOutOfRangeException if counts is too short for the given index.
        return counts[index] >= max;
    }

    private void OnBack()
    {
        App.sm.Pop();
    }
}
