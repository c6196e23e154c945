/*
 * Plays back a prerecorded battle script on a fixed set of card slots. Each row of m_battle_seq
 * holds an opcode in column 0 and its arguments in the columns after it. Update runs at most one
 * row per frame, through ExcuteSequence or, once m_speed equals FAST_SPEED, through
 * ExcuteSequenceFast. Awake binds GoBattleCard components to the anchor children, CREATE_CARD rows
 * fill and reveal them, and later rows apply stat deltas, effects and cut scenes. Started
 * animations are tracked by number in playing_ani_list: a SEPARATOR row pauses playback while any
 * remain, and Finish resumes it once the list is empty. After BATTLE_END, the Finish call that
 * sees is_battle_end hands the outcome to a story callback, a GoRequestFuncMgr or a result screen.
 */
using System;


using System.Collections.Generic;

using System.Linq;

using UnityEngine;





public class GoPlayBattleSequence : MonoBehaviour

{

    /// <summary>
    /// Bound in Start only when pnl_bottom/btn_result_check exists, with OnBtnResult as its click
    /// handler; in REQUEST mode Start deactivates it.
    /// </summary>
    private EUIImageButton btn_result_check;





    // const 

    private const int BOSS_IDX = 3;

    /// <summary>
    /// Slot counts searched in Awake: anchors P_1..P_6 and E_1..E_6, B_1..B_5 with slot BOSS_IDX
    /// taking the boss layout, and M_1..M_2. Anchors that are not found are skipped.
    /// </summary>
    private const int MAX_NORMAL_BATTLE      = 6;

    private const int MAX_BOSS_BATTLE        = 5;

    private const int MAX_MERCENARY          = 2;

    /// <summary>
    /// Written into AnimationState.speed and also used as a switch, since ProcessBattleSequence
    /// picks the fast path only when m_speed equals this value exactly. At 6.0 a 2.0 s clip runs in
    /// about 0.33 s, against about 0.67 s at NORMAL_SPEED.
    /// </summary>
    private const float FAST_SPEED           = 6.0f;   // 戦闘のスピード

    private const float NORMAL_SPEED         = 3.0f;

    /// <summary>
    /// Number of digit sprites, dspr_num_1 to dspr_num_5. SetHitSprite writes one digit per slot,
    /// so the counter has room for values of up to five digits.
    /// </summary>
    private const int HIT_NUM_COUNT			 = 5;
    // public 





    public Def.BATTLE_MODE		m_battle_mode;

    /// <summary>
    /// RAID and B_RAID change which sprite child and atlas call a boss card uses, and they suppress
    /// the boss's damage and death overlays. B_RAID also enables the hit and damage readouts. RARE
    /// is passed on to enemy cards through SetEnemyCard.
    /// </summary>
    public Def.BATTLE_TYPE		m_battle_type;

    public int					m_dungeon_id;

    /// <summary>
    /// Read only in REQUEST mode after a loss. The value 1 returns to the request just as a win
    /// does; any other value plays dial_out and then reports failure through CallBack.
    /// </summary>
    public int                  m_continue_in_failure;



    /// <summary>
    /// Created by the first PLAY_BONUS_CUT_SCENE row that has its init flag set, reused by later
    /// rows, and destroyed at BATTLE_START.
    /// </summary>
    private GoAniPartyBonus     go_ani_party_bonus;

    /// <summary>
    /// Same lifecycle as go_ani_party_bonus, driven by PLAY_BOSS_WEAK_CUT_SCENE rows.
    /// </summary>
    private GoAniBossWeak       go_ani_boss_weak;



    /// <summary>
    /// Must be assigned before the first Update. IsProcessingAble reads its Count, and each step
    /// reads row line_num through Get&lt;T&gt;(row, column).
    /// </summary>
    public BattleSequence		m_battle_seq;



	// ぱらめーたー
    private int					line_num;

    /// <summary>
    /// Set by SEPARATOR while tracked animations are running, and set unconditionally by the two
    /// cut-scene rows. Only Finish clears it, and no row runs while it is set.
    /// </summary>
    private bool				is_paused;

    /// <summary>
    /// Hands a fresh number to each AnimationEventReceiver. It only grows, so numbers never repeat
    /// within one battle.
    /// </summary>
    private int					ani_seq;

    /// <summary>
    /// Numbers of the animations still running. Entries are added in AddAnimationEventReceiver and
    /// removed through DelPlayingAni. Its count drives both the SEPARATOR pause and the early
    /// return in Finish.
    /// </summary>
    private List<int>			playing_ani_list;

    /// <summary>
    /// Every registered receiver, kept so that OnBtnResult can clear each receiver's target.
    /// </summary>
    private List<AnimationEventReceiver> ani_event_list;

    /// <summary>
    /// Objects queued by DelObject. Update destroys them after the frame's step and then empties
    /// the list.
    /// </summary>
    private List<GameObject>    del_obj_list;

    /// <summary>
    /// Fixed by IsWin at BATTLE_END and read by Finish to choose the result route.
    /// </summary>
    private bool				is_player_win;

    /// <summary>
    /// Set at BATTLE_END. Finish routes results only when this is true, so earlier Finish calls
    /// only resume playback.
    /// </summary>
    private bool                is_battle_end;


	/// <summary>
	/// Sprite of the card most recently set up by the normal-speed CREATE_CARD; the fast path uses
	/// a local variable of the same name instead.
	/// </summary>
	private UISprite			card_image;
	
	/// <summary>
	/// Boss portrait kept from a B_RAID CREATE_CARD so that BOSS_RAID_PART_DESTORY can swap it
	/// later. It stays null if no boss card was created that way.
	/// </summary>
	private UISprite			boss_image;

    /// <summary>
    /// Season damage parsed from its label in Start. BOSS_RAID_DAMAGE shows this value plus the
    /// row's damage, so a start of 1000 and a row of 250 display 1250; the rows do not add up on
    /// top of each other.
    /// </summary>
    private int ori_s_dmg = 0;

    /// <summary>
    /// Card id of the B_RAID boss, taken from CREATE_CARD. BOSS_RAID_START_ANI reads it, so the
    /// boss's CREATE_CARD row has to come first.
    /// </summary>
    private int boss_id;

    /// <summary>
    /// Every card sprite looked up by CREATE_CARD, null entries included. OnDestroy unlinks their
    /// atlases.
    /// </summary>
    private List<UISprite>      card_spr_list = new List<UISprite>();



    /// <summary>
    /// Filled in Awake in anchor order. The list index equals the slot number minus one only while
    /// no lower-numbered anchor is missing, and the same holds for enemy_cards and support_cards.
    /// </summary>
    private List<GoBattleCard>  player_cards = new List<GoBattleCard>();

    private List<GoBattleCard>  enemy_cards = new List<GoBattleCard>();

    /// <summary>
    /// A fixed array indexed by slot number minus one, unlike the lists. A missing B_ anchor leaves
    /// a null entry, so each loop over the array checks for null.
    /// </summary>
    private GoBattleCard[]      boss_cards = new GoBattleCard[MAX_BOSS_BATTLE];

    private List<GoBattleCard>	support_cards = new List<GoBattleCard>();



    /// <summary>
    /// Cleared by OnBtnResult, after which SkipBattle returns without doing anything.
    /// </summary>
    private bool                is_enable_skip = true;

    /// <summary>
    /// Read when an animation's speed is set, so changing it affects only animations started
    /// afterwards.
    /// </summary>
    private float               m_speed = NORMAL_SPEED;


	/// <summary>
	/// Starts at 0 and becomes 1 at every CREATE_CARD, even after it has reached 2. On the normal
	/// path the next SEPARATOR raises it to 2. SkipBattle does nothing below 2.
	/// </summary>
	public	int		m_battle_state;			// 戦闘状態

	/// <summary>
	/// Only one reference is held. Finish destroys the referenced modal when it resumes playback.
	/// </summary>
	private GameObject			m_spr_modal;		// モーダルスプライト

    /// <summary>
    /// OnFastClick applies App.hom.Hide to this button and App.hom.Show to spr_quickly_down. In
    /// REQUEST mode, Start moves both objects to the same position.
    /// </summary>
    private GameObject          btn_quickly;

    private GameObject          spr_quickly_down;

	
    /// <summary>
    /// Index 0 holds the ones digit. The slots are filled only in B_RAID battles.
    /// </summary>
    private UISprite[]          hit_dspr = new UISprite[HIT_NUM_COUNT];

    /// <summary>
    /// Starts from the "hit" entry of App.sm.PeekCTX() and grows by one with each HIT row.
    /// </summary>
    private int					hit;

    /// <summary>
    /// Both damage labels are assigned only in B_RAID battles, and only BOSS_RAID_DAMAGE rows write
    /// to them.
    /// </summary>
    private UILabel				lbl_damage_num;
    private UILabel             lbl_seasondmg_num;

    
	/// <summary>
	/// Set by RegisterRequestEventHandler. When true, Finish sends the outcome to the registered
	/// object instead of using the request or result-screen routes.
	/// </summary>
	private	bool			has_story_callback;			// ストーリー用のコールバック
	
	private	GameObject		callback_obj;				// コールバックオブジェクト
	
	private	string			callback_func_str;			// コールバック関数

	/// <summary>
	/// Guards RequestProcess so the outcome is sent at most once.
	/// </summary>
	private bool            is_callbacked;              // コールバック完了フラグ



    /// <summary>
    /// Only changes the stored speed. Animations already started keep their speed, and the next row
    /// runs through ExcuteSequenceFast.
    /// </summary>
    private void FastBattle()
    {
        this.m_speed = FAST_SPEED;
    }

    private void NormalBattle()
    {
        this.m_speed = NORMAL_SPEED;
    }

    /// <summary>
    /// Click target of btn_skip. It switches to the fast path and puts every card with HP above
    /// zero back at its anchor position, wherever an animation or the Awake offset left it. Cards
    /// with no HP are left where they are.
    /// </summary>
    private void SkipBattle()
    {
        if (this.is_enable_skip == false)
        {
            return;
        }

        // State 2 is reached only at a SEPARATOR after card creation on the normal path, so a skip
        // request while cards are still being dealt is ignored.
        if (this.m_battle_state < 2)
        {
            return;
        }

        this.m_speed = FAST_SPEED;

        Vector3 zeroVector = Vector3.zero;

        foreach ( GoBattleCard card in this.player_cards )
        {
            if ( card.CurHP > 0 )
            {
                card.transform.localPosition = zeroVector;
            }
        }

        foreach ( GoBattleCard card in this.enemy_cards )
        {
            if ( card.CurHP > 0 )
            {
                card.transform.localPosition = zeroVector;
            }
        }

        // boss_cards may hold nulls for missing anchors, hence the extra check that the other
        // lists do not need.
        foreach ( GoBattleCard card in this.boss_cards )
        {
		    if ( card != null && card.CurHP > 0)
		    {   
		        card.transform.localPosition = zeroVector;
            }
	    }  

        foreach ( GoBattleCard card in this.support_cards )
        {
            if ( card.CurHP > 0 )
            {
                card.transform.localPosition = zeroVector;
            }
        }
    }





    /// <summary>
    /// Runs before Start and before any row is played, so every slot component exists by the time
    /// CREATE_CARD looks it up.
    /// </summary>
    private void Awake()

    {



        // カードの追加

        Transform anc = this.transform.FindChild("grp_anc");



        // Player and enemy anchors share one loop. Each card found is offset from its anchor and
        // deactivated until CREATE_CARD activates it. Enemy cards are moved up and player cards
        // down; CREATE_CARD later puts enemy and boss cards back at zero, while player cards get
        // the show_card animation instead.
        for ( int i = 1; i <= MAX_NORMAL_BATTLE; i++ )

        {

            Transform tranP = anc.FindChild("P_" + i);

            if ( tranP != null )

            {

                GameObject cardObj = tranP.FindChild("grp_card_battle_normal").gameObject;

                player_cards.Add(cardObj.AddComponent<GoBattleCard>());

                cardObj.transform.localPosition += new Vector3(0.0f, -560.0f, 0.0f);

                cardObj.SetActiveR(false);
            }



            Transform tranE = anc.FindChild("E_" + i);

            if ( tranE != null )

            {

                GameObject cardObj = tranE.FindChild("grp_card_battle_normal").gameObject;

                enemy_cards.Add(cardObj.AddComponent<GoBattleCard>());

                cardObj.transform.localPosition += new Vector3(0.0f, 440.0f, 0.0f);

                cardObj.SetActiveR(false);

            }

        }



        for ( int i = 1; i <= MAX_BOSS_BATTLE; i++ )

        {

            Transform tranB = anc.FindChild("B_" + i);

            if ( tranB != null )

            {

                GameObject cardObj;

                // Only the BOSS_IDX slot takes the boss layout, which matches IsBoss treating B_3
                // as the boss.
                if (i == BOSS_IDX)

                {

                    cardObj = tranB.FindChild("grp_card_battle_boss").gameObject;

                }

                else

                {

                    cardObj = tranB.FindChild("grp_card_battle_normal").gameObject;

                }



                // Stored by slot rather than appended, so GetBossIdx maps B_n directly to index
                // n−1.
                boss_cards[i - 1] = cardObj.AddComponent<GoBattleCard>();

                cardObj.transform.localPosition += new Vector3(0.0f, -560.0f, 0.0f);

                cardObj.SetActiveR(false);


            }

        }



        // Support cards get the largest offset. Like player cards, they are revealed through
        // show_card rather than being reset to zero.
        for ( int i = 1; i <= MAX_MERCENARY; i++ )

        {

            Transform transporter = anc.FindChild("M_" + i);

            if ( transporter != null )

            {

                GameObject cardObj  = transporter.FindChild("grp_card_battle_normal").gameObject;

                this.support_cards.Add(cardObj.AddComponent<GoBattleCard>());

                cardObj.transform.localPosition += new Vector3(0.0f, -1300.0f, 0.0f);

                cardObj.SetActiveR(false);

            }

        }



        // パラメータの追加

        this.line_num           = 0;

        this.is_paused          = false;

        this.ani_seq            = 0;

        // The tracking lists are created here rather than at declaration, so Awake has to run
        // before any animation is registered.
        this.playing_ani_list   = new List<int>();

        this.ani_event_list     = new List<AnimationEventReceiver>();

        this.del_obj_list       = new List<GameObject>();
    }



    /// <summary>
    /// m_battle_mode and m_battle_type are read here, so they must be set before Start runs.
    /// </summary>
    private void Start()
    {
        
        // The result button is optional, and the REQUEST-mode branch below checks it for null as
        // well.
        if (this.GetGobj(new string[]{"pnl_bottom/btn_result_check"}) != null)
        {
            this.btn_result_check = Extensions.AddEvent( this.btn_result_check, this, "pnl_bottom/btn_result_check", "OnBtnResult");
        }

        btn_quickly = this.GetGobj("pnl_bottom/btn_quickly");

        spr_quickly_down = this.GetGobj("pnl_bottom/spr_quickly_down");

        
        // In REQUEST mode the result button is deactivated, and the fast button and its pressed
        // sprite are moved to one shared position.
        if ( this.btn_result_check != null && this.m_battle_mode == Def.BATTLE_MODE.REQUEST )
        {
            btn_result_check.SetActiveR(false);
            spr_quickly_down.transform.localPosition = new Vector3( 220, -5, 0 );
            btn_quickly.transform.localPosition = new Vector3( 220, -5, 0 );
        }

        // Boss raid readouts: the digit sprites start hidden, the counter resumes from the stored
        // hit value, and the season total is read back from its label so that later rows can add
        // to it.
        if (IsBossRaidBattle())
        {
            for (int i = 0; i < HIT_NUM_COUNT; ++i)
            {
                hit_dspr[i] = this.FGetComp<UISprite>("pnl_mid/dspr_num_" + (i+1));
    		    hit_dspr[i].SetActiveR(false);
            }
		    // The "hit" entry must hold a boxed int, because an unboxing cast to int fails on any
		    // other type.
		    hit = (int)App.sm.PeekCTX()["hit"];
		    SetHitSprite(hit);

            lbl_seasondmg_num = this.GetComp<UILabel>("pnl_mid/lbl_raid_info_seasondamage_num");
            lbl_seasondmg_num.SetText(App.my.raid_info.Get_season_dmg());
            // The value from Get_season_dmg passes through the label text before int.Parse reads
            // it back, so that text must be a plain integer.
            ori_s_dmg = int.Parse(lbl_seasondmg_num.text);

		    lbl_damage_num = this.GetComp<UILabel>("pnl_mid/lbl_raid_info_damage_num");
		    lbl_damage_num.SetText(0);

        }

        // The pressed sprite starts hidden; OnFastClick shows it.
        App.hom.Hide(spr_quickly_down);


        // The fast button gets a UIButtonMessage added at run time, while the skip button's
        // existing one is fetched. Both send their method name to this object on click.
        UIButtonMessage fastBattle = btn_quickly.AddComponent<UIButtonMessage>();

        fastBattle.trigger = UIButtonMessage.Trigger.OnClick;

        fastBattle.AddEvent(this.gameObject, "OnFastClick");



        UIButtonMessage skipBattle = this.FGetComp<UIButtonMessage>("pnl_bottom/btn_skip");

        skipBattle.trigger = UIButtonMessage.Trigger.OnClick;

        skipBattle.AddEvent(this.gameObject, "SkipBattle");

    }

	
	 // 画面決定ボタン
	private void OnBtnResult()
	{
        // Skipping is turned off and every receiver's target is cleared before any result screen
        // is pushed, so no receiver still points at this object.
        is_enable_skip = false;
        foreach ( AnimationEventReceiver ani_event in this.ani_event_list )
        {
            ani_event.receiver = null;
        }

		// The outcome is taken from the "is_win" entry of App.sm.PeekCTX(), not from IsWin, so
		// this button does not depend on the BATTLE_END row having been played.
		bool isWin = (bool)(App.sm.PeekCTX()[ "is_win" ]);
		if (isWin)
		{
            App.sound.StopBgm();
			// RAID wins open the win screen with the step reward. Other wins first check the
			// reward card's rarity: a unique card plays the card-get movie and opens
			// pnl_result_getcard from the callback passed to PlayExternal, and all other wins open
			// the win screen with the card.
			if (IsRaidBattle())
			{
				Dictionary<string,object> ctx = new Dictionary<string, object>()
				{
					{"battle_type", m_battle_type},
					{"StepReward", App.my.dungeon.step_reward}
				};
				App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
			}
			else if (App.my.dungeon.step_reward.card.rarity == Def.RARITY.unique)
			{
				App.movie.PlayExternal(Def.MOVIE.normal_card_get, ()=>{
					Dictionary<string, object> ctx = new Dictionary<string, object>()
					{
						{"card", App.my.dungeon.step_reward.card},
						{"battle_type", App.my.dungeon.step_reward.brt},
						{"StepReward", App.my.dungeon.step_reward},
						{"battle_mode",m_battle_mode},
						{"dungeon_id",m_dungeon_id}
					};
					App.sm.Push("pnl_result_getcard", ctx);
				}, true);
			}
			else
			{
				Dictionary<string,object> ctxwin = new Dictionary<string,object>(){
					{"card", App.my.dungeon.step_reward.card},
					{"StepReward", App.my.dungeon.step_reward},
					{"battle_mode",m_battle_mode},
					{"dungeon_id",m_dungeon_id}
				};
				App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctxwin);
			}
		}
		else
		{
			// Every loss goes to the lose panel with the reward, battle type and dungeon id,
			// whatever the battle type is.
			Dictionary<string,object> ctxlose = new Dictionary<string,object>(){
				{"StepReward", App.my.dungeon.step_reward},
				{"battle_type", m_battle_type},
 				{"dungeon_id",m_dungeon_id}
			};
	        App.sm.Push("pnl_battle_result_lose", ctxlose);
		}
	}
	/// <summary>
	/// Digits are written from the most significant one into the highest used slot, down to slot 0.
	/// For 123, slot 2 shows 1, slot 1 shows 2 and slot 0 shows 3. Each digit's scale is reset to 1
	/// before MakePixelPerfect sizes it to its sprite. Slots beyond the value's length are not
	/// touched.
	/// </summary>
	private void SetHitSprite(int hit_val)
	{
		string val_str = hit_val.ToString();
		int i=0;
		int rev_idx = val_str.Length - 1;
		while (i < val_str.Length)
		{
		    hit_dspr[rev_idx].SetActiveR(true);
		    hit_dspr[rev_idx].spriteName = "white_number_"+val_str[i];
		    hit_dspr[rev_idx].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		    hit_dspr[rev_idx].MakePixelPerfect();
			i++;
			--rev_idx;
		}
	}

    /// <summary>
    /// Click target of btn_quickly. It swaps the button for its pressed sprite and switches to fast
    /// playback from the next row.
    /// </summary>
    private void OnFastClick()
    {
        App.hom.Hide(btn_quickly);

        App.hom.Show(spr_quickly_down);

        FastBattle();
    }



    /// <summary>
    /// The script is stepped first. Objects queued through DelObject are destroyed after that, once
    /// per frame, and the queue is then emptied.
    /// </summary>
    private void Update()

    {

        this.ProcessBattleSequence();



        foreach ( var obj in this.del_obj_list )

        {

            GameObject.Destroy(obj);

        }

        this.del_obj_list.Clear();

    }



    /// <summary>
    /// Runs at most one row per call; the chosen executor advances line_num itself.
    /// </summary>
    private void ProcessBattleSequence()

    {



        if ( !this.IsProcessingAble() )

        {

            return;

        }

        if (this.m_speed == FAST_SPEED)

        {

            this.ExcuteSequenceFast();

        }

        else 

        {

           this.ExcuteSequence();

        }

    }



    /// <summary>
    /// Playback halts while App.android reports a pause, while App.loading is on, while this
    /// sequence is paused, while App.mdm holds any entries, or once every row has run. The last
    /// condition is what stops stepping after the final row.
    /// </summary>
    private bool IsProcessingAble()

    {



        if ( App.android.IsPaused )

        {

            return false;

        }

        if (App.loading.IsOn) 

        {

            return false;

        }

        if ( this.is_paused || App.mdm.Count != 0 )

        {

            return false;

        }

        if ( this.line_num >= this.m_battle_seq.Count() )

        {

            return false;

        }

        return true;

    }



    /// <summary>
    /// Removes one tracked animation number. List.Remove ignores numbers that are not present, so a
    /// repeated call has no effect. Finish resumes only once this has emptied the list.
    /// </summary>
    public void DelPlayingAni(int seq)

    {

        this.playing_ani_list.Remove(seq);

    }

    

    /// <summary>
    /// Queues the object instead of destroying it at once, so the destruction happens in Update
    /// after the step.
    /// </summary>
    public void DelObject( GameObject obj )

    {

        this.del_obj_list.Add(obj);

    }
	


    /// <summary>
    /// Drops a receiver from the list that OnBtnResult clears. It does not touch playing_ani_list.
    /// </summary>
    public void DelAniEvent(AnimationEventReceiver re)

    {

        this.ani_event_list.Remove(re);
    }









    // 関数



    private void AddAnimation (GameObject go, string ani_clip_name, string finish_fn = "Finish")

    {

        // The clip is loaded from Resources under Animations only when the Animation does not
        // already have it. The event and speed are added before Play, so both are in place when
        // the clip starts. An empty finish_fn plays the clip with no event and no tracking.
        var _ani = go.FGetComp<Animation>();



        if ( _ani.GetClip(ani_clip_name) == null ) 

        {

            AnimationClip clip = Resources.Load("Animations/" + ani_clip_name) as AnimationClip;

            _ani.AddClip (clip, ani_clip_name);

        }

        

        if ( finish_fn != string.Empty )

        {

            this.AddAnimationEvent( go, finish_fn, ani_clip_name );

        }

        _ani.Play (ani_clip_name);

    }



    /// <summary>
    /// Schedules function_name near the end of an animation and registers a receiver for it. With a
    /// clip name, the event goes on that clip of the first Animation found (go's own, if it has
    /// one), and only that state's speed changes. Without a clip name, every state of every
    /// Animation under go gets m_speed, and the event goes on the first Animation's default clip at
    /// the length of the longest clip: clips of 1.2 s and 2.0 s give an event at 1.9998 s.
    /// </summary>
    private void AddAnimationEvent( GameObject go, string function_name = null, string ani_clip_name = null )

    {

        Animation[] aniChildren = go.GetComponentsInChildren<Animation>();    

        int childrenCount = aniChildren.Count();

        float animationTime = 0.0f;



        AnimationEvent ani_event = new AnimationEvent();



        // DontRequireReceiver stops Unity from reporting an error when no component on the object
        // has a method of that name.
        ani_event.messageOptions = SendMessageOptions.DontRequireReceiver;

        ani_event.functionName = function_name;

        ani_event.time = 0.0f;



        if ( ani_clip_name != null )

        {
            // Multiplying by 0.9999 places the event just inside the clip's length rather than
            // exactly at its end.
            ani_event.time = aniChildren[0][ani_clip_name].clip.length * 0.9999f;

            aniChildren[0][ani_clip_name].clip.AddEvent( ani_event );

            aniChildren[0][ani_clip_name].speed = this.m_speed;

        }

        else

        {

            // 一番長いアニメーションの長さを時間に設定

            for ( int i = 0; i < childrenCount; ++i )

            {

                foreach (AnimationState state in aniChildren[i])

                {

                    state.speed = this.m_speed;



                    if ( animationTime < state.clip.length )

                    {

                        animationTime = state.clip.length;

                    }

                }

            }
        
            // Event times are in clip time, so with m_speed at 3.0 an event at 1.9998 s fires
            // after about 0.67 s of real time.
            ani_event.time = animationTime * 0.9999f;



            // 親にイベントを設定

            aniChildren[0].clip.AddEvent( ani_event );
        }



        // Every animation that gets an event is also tracked in playing_ani_list, which is what
        // makes SEPARATOR wait for it.
        this.AddAnimationEventReceiver(go);

    }



    /// <summary>
    /// Also called directly for particle effects, which get tracking but no event and no speed
    /// change. The receiver found on go is given this object as its target and the next number, and
    /// that number enters playing_ani_list.
    /// </summary>
    private void AddAnimationEventReceiver( GameObject go )

    {

        AnimationEventReceiver ae_receive = go.FGetComp<AnimationEventReceiver>();

        
        ae_receive.receiver = this.gameObject;

        ae_receive.seq = this.ani_seq++;

        this.ani_event_list.Add(ae_receive);

        this.playing_ani_list.Add(ae_receive.seq);
    }



    /// <summary>
    /// Slot kinds are ranges of the CardPos enumeration. P_1..P_6, E_1..E_6, B_1..B_5 and M_1..M_2
    /// must each stay contiguous and in order for these checks and for the index arithmetic below.
    /// </summary>
    private bool IsPlayerCard(BattleSequence.CardPos cp)

    {

        return (BattleSequence.CardPos.P_1 <= cp && cp <= BattleSequence.CardPos.P_6);

    }

    private bool IsEnemyCard(BattleSequence.CardPos cp)

    {

        return (BattleSequence.CardPos.E_1 <= cp && cp <= BattleSequence.CardPos.E_6);

    }

    private bool IsBossCard(BattleSequence.CardPos cp)

    {

        return (BattleSequence.CardPos.B_1 <= cp && cp <= BattleSequence.CardPos.B_5);

    }

    private bool IsSupportCard(BattleSequence.CardPos cp)

    {

        return (BattleSequence.CardPos.M_1 <= cp && cp <= BattleSequence.CardPos.M_2);

    }



    /// <summary>
    /// Enum subtraction gives the offset within the range: P_1 gives 0 and P_4 gives 3.
    /// </summary>
    private int GetPlayerIdx(BattleSequence.CardPos cp)

    {

        return cp - BattleSequence.CardPos.P_1;

    }



    private int GetEnemyIdx(BattleSequence.CardPos cp)

    {

        return cp - BattleSequence.CardPos.E_1;

    }

	
    private int GetBossIdx(BattleSequence.CardPos cp)

    {

        return cp - BattleSequence.CardPos.B_1;

    }

    private int GetSupportIdx(BattleSequence.CardPos cp)

    {

        return cp - BattleSequence.CardPos.M_1;

    }



    /// <summary>
    /// Returns null when the slot lies beyond the cards found in Awake. CreateDamage depends on
    /// this null through IsCardExist.
    /// </summary>
    private GoBattleCard GetPlayerCard(BattleSequence.CardPos cp)

    {

        var idx = this.GetPlayerIdx(cp);

        if ( idx >= this.player_cards.Count )

        {

            return null;

        }



        return this.player_cards[idx];

    }



    private GoBattleCard GetEnemyCard(BattleSequence.CardPos cp)

    {

        var idx = this.GetEnemyIdx(cp);

        if ( idx >= this.enemy_cards.Count )

        {

            return null;

        }



        return this.enemy_cards[idx];

    }



    /// <summary>
    /// Can also return null for a slot inside the array whose anchor was missing in Awake.
    /// </summary>
    private GoBattleCard GetBossCard(BattleSequence.CardPos cp)

    {

        var idx = this.GetBossIdx(cp);

        if ( idx >= this.boss_cards.Count( ) )

        {

            return null;

        }



        return this.boss_cards[idx];

    }



    private GoBattleCard GetSupportCard(BattleSequence.CardPos cp)

    {

        var idx = this.GetSupportIdx(cp);

        if ( idx >= this.support_cards.Count )

        {

            return null;

        }



        return this.support_cards[idx];

    }



    /// <summary>
    /// Used as the guard in CreateDamage, which lets zone effects sweep every slot of a range
    /// without first checking which slots hold a card.
    /// </summary>
    private bool IsCardExist(BattleSequence.CardPos cp)

    {

        return (this.GetGoBattleCard(cp) != null);

    }

	
	/// <summary>
	/// Only the middle boss slot counts as the boss. The other B_ slots get the normal damage and
	/// death prefabs.
	/// </summary>
	private bool IsBoss( BattleSequence.CardPos cp )
	{
		return cp == BattleSequence.CardPos.B_3;	
	}


    private bool IsRaidBattle()
    {
        return (m_battle_type == Def.BATTLE_TYPE.RAID);
    }

    private bool IsBossRaidBattle()
    {
        return (m_battle_type == Def.BATTLE_TYPE.B_RAID);
    }


    /// <summary>
    /// Dispatches by range. Any position outside the player, enemy and boss ranges is looked up as
    /// a support card.
    /// </summary>
    private GoBattleCard GetGoBattleCard(BattleSequence.CardPos cp)

    {

        if ( this.IsPlayerCard(cp) )

        {

            return this.GetPlayerCard(cp);

        }

        else if ( this.IsEnemyCard(cp) )

        {

            return this.GetEnemyCard(cp);

        }

        else if ( this.IsBossCard(cp) )

        {

            return this.GetBossCard(cp);

        }

        return this.GetSupportCard(cp);

    }



    /// <summary>
    /// Player cards are not part of the check. The battle is won when no enemy card and no existing
    /// boss card has HP above zero. With no enemy or boss cards at all, both Any calls return false
    /// and the result is a win.
    /// </summary>
    private bool IsWin()

    {

        return !(this.enemy_cards.Any( o=> o.CurHP > 0.0f ) || this.boss_cards.Any( o=> o != null && o.CurHP > 0.0f ) );

    }



    /// <summary>
    /// Player and support cards take the first clip name, and enemies and bosses take the second. A
    /// card must exist at cp, because GetGoBattleCard's result is used directly.
    /// </summary>
    private void SetAnimation(BattleSequence.CardPos cp, string player_ani_clip_name, string enemy_ani_clip_name )

    {

        var go  = this.GetGoBattleCard(cp).gameObject;



        var str = ( this.IsPlayerCard(cp) || this.IsSupportCard(cp) ) ? player_ani_clip_name : enemy_ani_clip_name;

        this.AddAnimation( go, str, "Finish" );
    }



    private void AddChild(BattleSequence.CardPos cp, GameObject go)

    {

        this.GetGoBattleCard(cp).gameObject.AddChild(go);

    }



    /// <summary>
    /// Places a modal sprite under this object at z −15 with a BoxCollider as large as its scale;
    /// the boss-raid variant sits lower. The scale read before AddChild is written back afterwards,
    /// so the sprite and collider keep the prefab's scale. Finish destroys the modal when playback
    /// resumes.
    /// </summary>
    private void CreateModal(bool is_boss_raid = false)
    
    {

        this.m_spr_modal        = App.prefab.InstantiatePrefab("Etc/spr_modal");

        Vector3 scale           = this.m_spr_modal.transform.localScale;



        this.gameObject.AddChild(this.m_spr_modal);

        if(is_boss_raid)
        {
            this.m_spr_modal.transform.localPosition  = new Vector3( 0, -1134, -15);
        }
        else
        {
            this.m_spr_modal.transform.localPosition  = new Vector3( 0, 0, -15);
        }
        this.m_spr_modal.transform.localScale     = scale;



        BoxCollider collider = this.m_spr_modal.AddComponent<BoxCollider>();

        collider.center      = new Vector3( 0, 0, 0 );

        collider.size        = scale;
    }



    /// <summary>
    /// Overlays a damage animation on an existing card. Missing slots are skipped without error,
    /// and the boss in either raid type gets no overlay. No receiver is registered, so this
    /// animation never holds up a SEPARATOR.
    /// </summary>
    private void CreateDamage(BattleSequence.CardPos cp)
    
    {

        if( !this.IsCardExist(cp) )
        {
            return;
        }


	
        if(IsBoss(cp))
        {
            if(this.IsRaidBattle() || this.IsBossRaidBattle())
            {
                return;
            }

		    GameObject ani_damage = App.prefab.InstantiatePrefab( "Motion/ani_card_damage_boss" );

            Animan 	anim  = ani_damage.FGetComp<Animan>();



            anim.PlayAnimation("card_death", true);

            this.AddChild(cp, ani_damage);
        }
        else
        {
            GameObject aniDamage = App.prefab.InstantiatePrefab( "Motion/ani_card_damage" );

            Animan 	anim     = aniDamage.FGetComp<Animan>();



            anim.PlayAnimation("card_death", true);

            this.AddChild(cp, aniDamage);


        }
        
    }



    // 子要素のアニメーション スピードを設定

    private void setChildrenAnimationSpeed( GameObject go )

    {

        // Applies m_speed to every state of every Animation under go, without adding any event or
        // tracking.
        Animation[] aniChildren = go.GetComponentsInChildren<Animation>();    

        for ( int i = 0; i < aniChildren.Count(); ++i )

        {

            foreach (AnimationState state in aniChildren[i])

            {

                state.speed = this.m_speed;
            }

        }

    }



    /// <summary>
    /// Runs row line_num with full visuals and then advances line_num for every opcode. A row that
    /// pauses playback is therefore already consumed, and playback continues with the row after it.
    /// Opcodes that no case handles are simply passed over.
    /// </summary>
    private void ExcuteSequence()

    {

        BattleSequence.opcode opcode;

        int se;

        BattleSequence.CardPos cp;

        int id;



        switch ( (opcode = this.m_battle_seq.Get<BattleSequence.opcode>(line_num, 0)) )

        {
		// The damage label takes the row value as it stands. The season label is always the start
		// value plus this row's damage, with nothing carried over from earlier rows.
		case BattleSequence.opcode.BOSS_RAID_DAMAGE:
			int damage = m_battle_seq.Get<int>(line_num, 1);
			int season_damage = ori_s_dmg + damage;
			lbl_damage_num.SetText(damage);
			lbl_seasondmg_num.SetText(season_damage);
			break;
		// The counter is increased before it is drawn, so a start value of 9 shows 10 after the
		// first HIT row.
		case BattleSequence.opcode.HIT:
			SetHitSprite(++hit);
			break;
		// Dresses all three boss sprites of the raid intro using boss_id. The intro gets a
		// FinishDestroy event and tracking, and a lowered modal is added that Finish later
		// removes.
		case BattleSequence.opcode.BOSS_RAID_START_ANI:
			var boss_battle = App.prefab.InstantiatePrefab("Motion/ani_raid_boss_battle");
			UISprite boss1 = boss_battle.FGetComp<UISprite>("ani_boss/spr_boss_1");
			UISprite boss2 = boss_battle.FGetComp<UISprite>("ani_boss/spr_boss_2");
			UISprite boss3 = boss_battle.FGetComp<UISprite>("ani_boss/spr_boss_3");
			
			AppTools.ChangeCardSpriteAtlas(boss1, boss_id, Def.SPRITE_SUBSET._character_image);
			AppTools.ChangeCardSpriteAtlas(boss2, boss_id, Def.SPRITE_SUBSET._character_image);
			AppTools.ChangeCardSpriteAtlas(boss3, boss_id, Def.SPRITE_SUBSET._character_image);
			
			AddAnimationEvent(boss_battle, "FinishDestroy");
			
			CreateModal(true);
		    break;
		    
		    
		// The value in column 1 is passed as the card id used to re-dress the stored boss
		// portrait. If no portrait was recorded, only the demolition animation plays.
		case BattleSequence.opcode.BOSS_RAID_PART_DESTORY:
			int lim = m_battle_seq.Get<int>(line_num, 1);
			
			GameObject boss_destroy = App.prefab.InstantiatePrefab("Motion/ani_raid_boss_demolition");
			AddAnimationEvent(boss_destroy, "FinishDestroy");
			
			if(boss_image != null)
			{
				AppTools.ChangeCardSpriteAtlas(boss_image, lim, Def.SPRITE_SUBSET._character_image, false);
			}
			
			break;
            // The synchronisation point of the script: playback pauses if any tracked animation is
            // running and resumes through Finish. The first separator after card creation also
            // raises m_battle_state to 2, which makes skipping possible.
            case BattleSequence.opcode.SEPARATOR:
                if ( this.m_battle_state == 1 )
                {
                    this.m_battle_state = 2;
                }
                is_paused = (playing_ani_list.Count > 0);
                break;

            // Assigns the Card in column 2 to the card property of the slot in column 1; the slot
            // must hold a card.
            case BattleSequence.opcode.UPDATE_CARD_INFO:
                cp = this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);

                this.GetGoBattleCard(cp).card   = this.m_battle_seq.Get<Card>(line_num, 2); 

                break;

            // Columns: 1 is the slot, 2 the card id, 3 to 8 attack, max attack, defence, max
            // defence, HP and max HP as floats, and 9 to 11 the skill ids. Every card row sets
            // m_battle_state back to 1.
            case BattleSequence.opcode.CREATE_CARD:
                m_battle_state                  = 1;

                cp                              = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));
                id                              = this.m_battle_seq.Get<int>(line_num, 2);

                float atk                       = this.m_battle_seq.Get<float>(line_num, 3);

                float max_atk                   = this.m_battle_seq.Get<float>(line_num, 4);

                float def                       = this.m_battle_seq.Get<float>(line_num, 5);

                float max_def                   = this.m_battle_seq.Get<float>(line_num, 6);

                float hp1                       = this.m_battle_seq.Get<float>(line_num, 7);

                float max_hp                    = this.m_battle_seq.Get<float>(line_num, 8);



                int skill_1                     = this.m_battle_seq.Get<int>(line_num, 9);
                int skill_2                     = this.m_battle_seq.Get<int>(line_num, 10);
                int skill_3                     = this.m_battle_seq.Get<int>(line_num, 11);



                GoBattleCard go_battle_card     = this.GetGoBattleCard(cp);



                // In both raid types the boss card draws its portrait on spr_boss, and every other
                // card draws on dspr_card_battle. The sprite may be missing, so each use below
                // checks for null.
                if(IsRaidBattle() || IsBossRaidBattle())
                {
                    if(IsBossCard(cp))
                    {
                        card_image          = go_battle_card.GetComp<UISprite>("spr_boss");
                    }
                    else
                    {
                        card_image          = go_battle_card.GetComp<UISprite>("dspr_card_battle");
                    }
                }
                else
                {

				    card_image          = go_battle_card.GetComp<UISprite>("dspr_card_battle");
                }
			


                UISprite icon_image_1           = go_battle_card.GetComp<UISprite>("dspr_icon_skill_1");
                UISprite icon_image_2           = go_battle_card.GetComp<UISprite>("dspr_icon_skill_2");
                UISprite icon_image_3           = go_battle_card.GetComp<UISprite>("dspr_icon_skill_3");



                // 専用レイド
                if(IsRaidBattle() && IsBossCard(cp))
                {
                    // ボス

                    if(card_image != null)
                    {
                        // RAID bosses take their atlas and sprite names from RAID_BOSS_DATA keyed
                        // by the card id, instead of the card-id atlas lookup the other cards use.
                        string atlas_name = App.db.Get<string>(DATA_DB.DT.RAID_BOSS_DATA, DATA_DB.RAID_BOSS_DATA.atlas_name, id);
                        string sprite_name = App.db.Get<string>(DATA_DB.DT.RAID_BOSS_DATA, DATA_DB.RAID_BOSS_DATA.sprite_name, id);

                        AppTools.ChangeUISpriteAtlas(card_image, atlas_name, sprite_name);
                    }
                }
                else if( this.IsBossRaidBattle() && this.IsBossCard(cp))
                {
					// Recorded for the later boss-raid opcodes, which read boss_id and boss_image.
					boss_id = id;
					boss_image = card_image;
					
					if(boss_image != null)
					{
						AppTools.ChangeCardSpriteAtlas(boss_image, id, Def.SPRITE_SUBSET._character_image, false);
					}
                }
                else
                {
                    // キャラ
                    if(card_image != null)
                    {
        		        AppTools.ChangeCardSpriteAtlasWithoutUnlinker(
						    card_image, 
						    id, 
						    Def.SPRITE_SUBSET._battle_image);
                    }
                }


                // Added even when null, because OnDestroy skips null and destroyed sprites.
                card_spr_list.Add(card_image);


                if(icon_image_1 != null)

                {

                    AppTools.ChangeSkillIconAtlas(icon_image_1, skill_1);

                }



                if(icon_image_2 != null)

                {

                    AppTools.ChangeSkillIconAtlas(icon_image_2, skill_2);

                }



                if(icon_image_3 != null)

                {

                    AppTools.ChangeSkillIconAtlas(icon_image_3, skill_3);

                }



                go_battle_card.SetActiveR(true);

                // Enemies and bosses are placed at their anchor at once, while player and support
                // cards arrive through the tracked show_card animation, which the next SEPARATOR
                // waits for.
                if( this.IsPlayerCard(cp) || this.IsSupportCard(cp) )

                {

                    this.AddAnimation( go_battle_card.gameObject, "show_card", "Finish" );

                }

                else if( this.IsEnemyCard(cp) )

                {

                    go_battle_card.transform.localPosition  = Vector3.zero;

                    go_battle_card.SetEnemyCard(this.m_battle_type == Def.BATTLE_TYPE.RARE);

                }

                else if( this.IsBossCard(cp) )

                {

                    go_battle_card.transform.localPosition  = Vector3.zero;

                }



                go_battle_card.MaxAP        = max_atk;

                go_battle_card.MaxDP        = max_def;

                go_battle_card.MaxHP        = max_hp;



                // 攻撃力設定

                go_battle_card.CurAP        = atk;



                // 防御力設定

                go_battle_card.CurDP        = def;



                // HP設定

                go_battle_card.CurHP        = hp1;



                // A card created with exactly 0 HP gets a death overlay whose Animation is stopped
                // and removed, so only the prefab's resting pose shows. It is stored in m_death so
                // that a Revive effect can take it off. Boss raids skip this overlay.
                if ( hp1 == 0 && !IsBossRaidBattle())

                {

                    string path = this.IsBoss(cp) ? "Motion/ani_card_death_boss" : "Motion/ani_card_death";



                    GameObject go   = App.prefab.InstantiatePrefab(path);

                    var an          = go.GetComponent<Animation>();



                    if ( an != null )

                    {

                        an.Stop();

                        Destroy(an);

                    }

                    go_battle_card.m_death  = go;
            
                    this.AddChild(cp, go);
                }

                break;
            
			// Player and support cards play up_card, and opponents play up_card_opp. Both get a
			// Finish event, so the step is tracked.
			case BattleSequence.opcode.STEP_FORWARD_CARD:
                 cp                             = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));
                 SetAnimation(cp, "up_card", "up_card_opp");

                break;



            // Column 2 picks the particle prefab: skill effect 12 loads
            // Particle_fx/12_skill_effect. The effect is tracked but has no animation event, and a
            // damage overlay is added to the target as well.
            case BattleSequence.opcode.PLAY_SKILL_ON_CARD:

                cp                      = this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);

                se                      = this.m_battle_seq.Get<int>(line_num, 2);



                string s_effect         = "Particle_fx/" + se + "_skill_effect";

                GameObject skill_effect = App.fn.ParticleInstance(s_effect);



                this.AddAnimationEventReceiver( skill_effect );

                this.AddChild(cp, skill_effect);

                // Applied after parenting, so the −10 z offset is relative to the card.
                skill_effect.transform.localPosition += new Vector3(0, 0, -10);

                this.CreateDamage(cp);

                break;

            // Effects are grouped by enumeration value. None does nothing, other values below
            // Invoke are option motions, Invoke through PartyBonus are commands, and values above
            // PartyBonus go to the last switch. Reordering the Effect enumeration changes which
            // branch runs.
            case BattleSequence.opcode.PLAY_EFFECT_ON_CARD:

                cp                      = this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);

                BattleSequence.Effect e  = this.m_battle_seq.Get<BattleSequence.Effect>(line_num, 2);



                // 何もしない

                if ( e == BattleSequence.Effect.None )

                {

                    break;

                }

                else if ( e < BattleSequence.Effect.Invoke )

                {

                    // オプションエフェクト

                    string s_skill_option = "Motion/" + ((int)e) + "_option_effect";

                    // The prefab path uses the effect's numeric value, so an option effect with
                    // value 4 loads Motion/4_option_effect.
                    GameObject skill_option = App.prefab.InstantiatePrefab( s_skill_option );



                    this.AddAnimationEvent( skill_option, "FinishDestroy" );

                    this.AddChild(cp, skill_option);



                    // 復活が来たら、カードを戻す

                    if ( e == BattleSequence.Effect.Revive )

                    {

                        // Revive removes the death overlay recorded by CREATE_CARD or by Death;
                        // the card's HP is not changed here.
                        GoBattleCard card   = this.GetGoBattleCard(cp);

                        Destroy(card.m_death);

                        card.m_death        = null;

                    }

                }

                else if ( e >= BattleSequence.Effect.Invoke && e <= BattleSequence.Effect.PartyBonus )

                {

                    // Command 

                    switch (e)

                    {

                        case BattleSequence.Effect.Invoke :

                            string s_invoke         = "Motion/ani_invoke_card";

                            GameObject go_invoke    = App.prefab.InstantiatePrefab( s_invoke );

                            GameObject invoke_card  = null;



                            this.AddAnimationEvent( go_invoke, "FinishDestroy" );



                            // A copy of the whole card object is placed inside the invoke
                            // animation, so the motion shows the card as it currently looks while
                            // the original stays in its slot.
                            invoke_card             = (GameObject)( GameObject.Instantiate(this.GetGoBattleCard(cp).gameObject) );

                            this.AddChild(cp, go_invoke);

                            go_invoke.AddChild(invoke_card);

                            break;



                        case  BattleSequence.Effect.Shake_by_attack:

                            
                            SetAnimation(cp,"ShakeAnimation", "ShakeAnimation");

                            
                            break;



                        case BattleSequence.Effect.Shake_by_reaction:

                            SetAnimation(cp, "ShakeAnimation_up", "ShakeAnimation_down");

                            break;



                        // The particle is created at the card's world position and then parented
                        // to the card, which keeps that position. No receiver is registered, so it
                        // does not hold up a separator.
                        case BattleSequence.Effect.PartyBonus :

                            string s_bonus_effect   = "Particle_fx/PartyBonus";

                            GoBattleCard bonus_card = this.GetGoBattleCard(cp);



                            Vector3 card_pos        = bonus_card.transform.position;



                            GameObject go_effect    = App.fn.ParticleInstance(s_bonus_effect, card_pos);

                            go_effect.transform.parent    = bonus_card.transform;



                            break;

                    }



                }

                else

                {

                    // Motion

                    switch (e)

                    {

                    

                            // 効果演出

                        case BattleSequence.Effect.burf:

                            // burf, Attacked and Cri_Attacked follow the pattern of a skill
                            // effect: a tracked particle offset by −10 on z over the card. The two
                            // attack effects also add a damage overlay.
                            string s_burf           = "Particle_fx/burf";

                            GameObject burf_effect  = App.fn.ParticleInstance(s_burf);



                            this.AddAnimationEventReceiver( burf_effect );

                            this.AddChild(cp, burf_effect);

                            burf_effect.transform.localPosition += new Vector3(0, 0, -10);

                            break;



                            // ダメージ演出

                        case BattleSequence.Effect.Attacked:

                            string s_normal_damage      = "Particle_fx/normal_damage_effect";

                            GameObject normal_damage    = App.fn.ParticleInstance(s_normal_damage);



                            this.AddAnimationEventReceiver(normal_damage);

                            this.AddChild(cp, normal_damage);

                            normal_damage.transform.localPosition += new Vector3(0, 0, -10);



                            this.CreateDamage(cp);

                            break;



                        case BattleSequence.Effect.Cri_Attacked:

                            string s_cri_damage = "Particle_fx/cri_damage_effect";

                            GameObject cri_damage = App.fn.ParticleInstance(s_cri_damage);



                            this.AddAnimationEventReceiver(cri_damage);

                            this.AddChild(cp, cri_damage);

                            cri_damage.transform.localPosition += new Vector3(0, 0, -10);



                            this.CreateDamage(cp);

                            break;



                        case BattleSequence.Effect.Death:


						    // Bosses in either raid type never get a death animation. Other cards
						    // get a tracked death animation with a Finish event, and their HP is
						    // forced to 0 so IsWin counts them as defeated; the overlay is kept
						    // for Revive.
						    if(this.IsBoss(cp) && (this.IsRaidBattle() || IsBossRaidBattle()))
						    {
						    	break;
						    }


                            string s_death  = this.IsBoss(cp) ? "Motion/ani_card_death_boss" : "Motion/ani_card_death";

                            GameObject death = App.prefab.InstantiatePrefab( s_death );



                            this.AddAnimationEvent( death, "Finish" );



                            GoBattleCard card = this.GetGoBattleCard(cp);

                            card.CurHP          = 0.0f;

                            card.m_death        = death;



                            this.AddChild(cp, death);

                            break;
                    }
                }







                break;



            // The zone effect is tracked but placed by world position, so it does not follow any
            // card. The damage sweep covers every slot in the zone's ranges, and CreateDamage
            // skips empty ones. An unlisted zone leaves the effect at the world origin and damages
            // nothing.
            case BattleSequence.opcode.PLAY_SKILL_ON_ZONE:

                BattleSequence.ZonePos zp         = this.m_battle_seq.Get<BattleSequence.ZonePos>(line_num, 1);

                se                      = this.m_battle_seq.Get<int>(line_num, 2);



                string s_zone_effect    = "Particle_fx/" + se + "_skill_effect";

                GameObject zoneEffect   = App.fn.ParticleInstance(s_zone_effect);



                zoneEffect.transform.parent = this.transform;



                this.AddAnimationEventReceiver( zoneEffect );



                Vector3 zone_pos        = Vector3.zero;
                
                switch(zp)
                
                {

                    case BattleSequence.ZonePos.EnemyZone : zone_pos = new Vector3(0, 450, -15);break;
                    case BattleSequence.ZonePos.WholeZone:   zone_pos = new Vector3(0, 55, -15);break;

                    case BattleSequence.ZonePos.PlayerZone : zone_pos = new Vector3(0, -290, -15);break;

                    default: break;

                }



                // This sets the world position, unlike the local offsets used for effects on a
                // card.
                zoneEffect.transform.position = zone_pos;



                switch ( zp )

                {

                    case BattleSequence.ZonePos.PlayerZone :



                        for ( BattleSequence.CardPos i = BattleSequence.CardPos.P_1; i <=  BattleSequence.CardPos.P_6; ++i )
                        {

                            this.CreateDamage(i);

                        }



                        // 傭兵

                        for ( BattleSequence.CardPos i = BattleSequence.CardPos.M_1; i <=  BattleSequence.CardPos.M_2; ++i )

                        {

                            this.CreateDamage(i);

                        }



                        break;



                    case BattleSequence.ZonePos.EnemyZone :



                        for ( BattleSequence.CardPos i = BattleSequence.CardPos.E_1; i <=  BattleSequence.CardPos.E_6; ++i )

                        {

                            this.CreateDamage(i);

                        }



                        // ボス

                        for ( BattleSequence.CardPos i = BattleSequence.CardPos.B_1; i <= BattleSequence.CardPos.B_5; ++i )

                        {

                            this.CreateDamage(i);

                        }



                        break;



                    case BattleSequence.ZonePos.WholeZone :



                        // プレイヤー

                        for ( BattleSequence.CardPos i = BattleSequence.CardPos.P_1; i <=  BattleSequence.CardPos.P_6; ++i )
                        {

                            this.CreateDamage(i);

                        }



                        // サポーター

                        for ( BattleSequence.CardPos i = BattleSequence.CardPos.M_1; i <=  BattleSequence.CardPos.M_2; ++i )
                        {

                            this.CreateDamage(i);

                        }
						

						
						
                        // 敵

                        for ( BattleSequence.CardPos i = BattleSequence.CardPos.E_1; i <=  BattleSequence.CardPos.E_6; ++i )
                        {

                            this.CreateDamage(i);

                        }

                        // ボス

                        for ( BattleSequence.CardPos i = BattleSequence.CardPos.B_1; i <= BattleSequence.CardPos.B_5; ++i )

                        {

                            this.CreateDamage(i);

                        }



                        break;

                }



                break;



            case BattleSequence.opcode.STEP_BACKWARD_CARD:

                 cp                             = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));

                this.SetAnimation(cp, "down_card", "down_card_opp");

                break;



            // Column 2 is a delta, not a new value. The label shows it truncated toward zero, so
            // −3.9 displays as −3, while DeltaAP receives the full float. The label animation is
            // tracked with FinishDestroy, and the DP and HP rows below work the same way.
            case BattleSequence.opcode.SET_CARD_AP:

                 cp                      = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));

                float dlt_ap            =   this.m_battle_seq.Get<float>(line_num, 2);



                GameObject damage_ap   = App.prefab.InstantiatePrefab( "Motion/ani_damage_label" );

                this.AddAnimationEvent(damage_ap, "FinishDestroy");

                // The prefab's own lbl_damage is deactivated, and the figure is handed to
                // NCRDamageText.Create together with the stat kind.
                UILabel lbl_ap          = damage_ap.transform.FindChild("lbl_damage").GetComponent<UILabel>();

                lbl_ap.gameObject.SetActiveR(false);



                NCRDamageText ap_text   = new NCRDamageText();

                ap_text.Create(ref damage_ap, "ap", (int)(dlt_ap) );



                this.AddChild(cp, damage_ap);



                GoBattleCard card_ap    = this.GetGoBattleCard(cp);

                card_ap.DeltaAP(dlt_ap);



                break;



            case BattleSequence.opcode.SET_CARD_DP:

                cp                      = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));

                float dlt_dp            =   this.m_battle_seq.Get<float>(line_num, 2);



                GameObject damage_dp    = App.prefab.InstantiatePrefab( "Motion/ani_damage_label" );

                this.AddAnimationEvent(damage_dp, "FinishDestroy");

                UILabel lbl_dp          = damage_dp.transform.FindChild("lbl_damage").GetComponent<UILabel>();

                lbl_dp.gameObject.SetActiveR(false);



                NCRDamageText dp_text   = new NCRDamageText();

                dp_text.Create(ref damage_dp, "dp", (int)(dlt_dp));

                this.AddChild(cp, damage_dp);



                GoBattleCard card_dp    = this.GetGoBattleCard(cp);

                card_dp.DeltaDP(dlt_dp);



                break;

            case BattleSequence.opcode.SET_CARD_HP:

                cp                      = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));

                float dif_hp            =   this.m_battle_seq.Get<float>(line_num, 2);



                GameObject damage_hp    = App.prefab.InstantiatePrefab( "Motion/ani_damage_label" );

                this.AddAnimationEvent(damage_hp, "FinishDestroy");

                UILabel lbl_hp          = damage_hp.transform.FindChild("lbl_damage").GetComponent<UILabel>();

                lbl_hp.gameObject.SetActiveR(false);



                NCRDamageText hp_text   = new NCRDamageText();

                hp_text.Create(ref damage_hp, "hp", (int)(dif_hp));

                this.AddChild(cp, damage_hp);



                GoBattleCard card_hp    = this.GetGoBattleCard(cp);

                card_hp.DeltaHP(dif_hp);



                break;

            // Column 2 is the side flag passed to UpdateCard and column 3 the skill index; column
            // 1 is not read. The cut-in, the skill name and the cut-in modal are each tracked with
            // FinishDestroy.
            case BattleSequence.opcode.PLAY_SKILL_CUT_SCENE:

				int is_player = m_battle_seq.Get<int>(line_num, 2);

				int skill_idx = m_battle_seq.Get<int>(line_num, 3);

                GameObject cutin_ani = App.prefab.InstantiatePrefab("Motion/ani_battle_cutin");

                cutin_ani.transform.parent   = this.gameObject.transform;

                GoAniBattleCutIn go_ani = cutin_ani.FGetComp<GoAniBattleCutIn>();

                go_ani.UpdateCard(is_player);

                AddAnimationEvent(cutin_ani, "FinishDestroy");



                GameObject cutin_text = App.prefab.InstantiatePrefab("Motion/ani_battle_skill_name");

                cutin_text.transform.parent  = this.gameObject.transform;

                AddAnimationEvent(cutin_text, "FinishDestroy");



                UISprite text = cutin_text.transform.FindChild( "dspr_skill_name" ).GetComponent<UISprite>();

                if( text != null)

                {
				    // The skill name image is found by index: skill 45 uses the sprite
				    // effect_name_image_45 in the atlas path built from CARD_SKILL's atlas_name
				    // column.
				    string tmp_atlas_name = App.db.Get<string>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.atlas_name, skill_idx);
				    string atlas_str = "Gstar/skill/" + tmp_atlas_name;
				    string image_name = "effect_name_image_" + skill_idx;
				    AppTools.ChangeUISpriteAtlas(text, atlas_str, image_name);
                }



                GameObject cutin_modal      = App.prefab.InstantiatePrefab( "Motion/ani_cutin_modal" );

                cutin_modal.transform.parent     = this.gameObject.transform;

                AddAnimationEvent(cutin_modal, "FinishDestroy");

            

                break;


            // Column 1 holds the message list and column 2 the init flag. The object is created
            // only on an init row when none exists yet, and every row that finds an object plays
            // the messages and registers Finish. Playback pauses in every case and resumes only
            // when Finish runs with no tracked animation left.
            case BattleSequence.opcode.PLAY_BOSS_WEAK_CUT_SCENE:
            	List<string> msg_list = (List<string>)m_battle_seq.Get<List<string>>(line_num, 1);
            	bool is_init = (bool)m_battle_seq.Get<bool>(line_num, 2);


            	if (is_init && this.go_ani_boss_weak == null)
            	{
		        	this.go_ani_boss_weak = App.prefab.InstantiatePrefab("Motion/ani_battle_party_bonus").FGetComp<GoAniBossWeak>();
		        	this.go_ani_boss_weak.transform.parent = this.transform;
            	}
            	
            	if(this.go_ani_boss_weak != null)
            	{
		        	this.go_ani_boss_weak.Play( msg_list, is_init );
		        	this.go_ani_boss_weak.AddEvent(this.Finish);
            	}
            	
            	this.is_paused = true;

                break;

            // Same flow as the boss-weak cut scene, using the party bonus object.
            case BattleSequence.opcode.PLAY_BONUS_CUT_SCENE:
            	List<string> msgs = (List<string>)m_battle_seq.Get<List<string>>(line_num, 1);
            	bool init = (bool)m_battle_seq.Get<bool>(line_num, 2);


            	if (init && this.go_ani_party_bonus == null)
            	{
		        	this.go_ani_party_bonus = App.prefab.InstantiatePrefab("Motion/ani_battle_party_bonus").FGetComp<GoAniPartyBonus>();
		        	this.go_ani_party_bonus.transform.parent = this.transform;
            	}
            	
            	if(this.go_ani_party_bonus != null)
            	{
		        	this.go_ani_party_bonus.Play( msgs, init );
		        	this.go_ani_party_bonus.AddEvent(this.Finish);
            	}
            	
            	this.is_paused = true;

                break;



            // Column 1 is read as an int and cast to Def.SOUND.
            case BattleSequence.opcode.PLAY_SOUND:

                var enSe = (Def.SOUND)(m_battle_seq.Get<int>(line_num, 1));

                App.sound.Play(enSe);

                break;



            // Both start animations are tracked and moved under this object. Any cut-scene objects
            // left over are destroyed, and a modal is added that Finish removes.
            case BattleSequence.opcode.BATTLE_START:

                var ani_battle  = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_battle");

                var ani_start   = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_start");

                ani_battle.transform.parent = this.gameObject.transform;

                ani_start.transform.parent  = this.gameObject.transform;



                this.AddAnimationEvent( ani_battle.gameObject, "FinishDestroy" );

                this.AddAnimationEvent( ani_start.gameObject, "FinishDestroy" );



                // 終了ムービー流したらモーダルを作る

                if ( this.go_ani_party_bonus != null )

                {

                    GameObject.Destroy(this.go_ani_party_bonus.gameObject);

                }

                if ( this.go_ani_boss_weak != null )

                {

                    GameObject.Destroy(this.go_ani_boss_weak.gameObject);

                }



                CreateModal(false);



                break;



            // The result is fixed here from the cards' HP. Both outcomes play a tracked animation
            // and add a modal, and is_battle_end lets the Finish call that follows route the
            // result.
            case BattleSequence.opcode.BATTLE_END :



                this.is_player_win = this.IsWin();



                 if ( this.is_player_win )

                 {

                    Animation wins   = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_win");

                    this.AddAnimationEvent( wins.gameObject, "FinishDestroy" );

                    this.gameObject.AddChild(wins.gameObject);


				    CreateModal(false);

                 }

                 else

                 {

                    Animation lose  = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_lose");

                    this.AddAnimationEvent( lose.gameObject, "FinishDestroy" );

                    this.gameObject.AddChild(lose.gameObject);


					CreateModal(false);
                 }



                this.is_battle_end = true;



                break;



        }



        // Advanced for every opcode, including rows that pause playback and opcodes no case
        // handles.
        this.line_num++;

    }



    /// <summary>
    /// Fast counterpart with most visuals dropped. Skill, zone, forward-step, cut-scene, sound and
    /// part-destroy rows only advance line_num; stat rows apply deltas without labels; and effect
    /// rows act only on Death. SEPARATOR still waits for tracked animations but does not raise
    /// m_battle_state.
    /// </summary>
    private void ExcuteSequenceFast()

    {

        switch ( this.m_battle_seq.Get<BattleSequence.opcode>(line_num, 0) )

        {

		case BattleSequence.opcode.BOSS_RAID_DAMAGE:
			int damage = m_battle_seq.Get<int>(line_num, 1);
			int season_damage = ori_s_dmg + damage;
			lbl_damage_num.SetText(damage);
			lbl_seasondmg_num.SetText(season_damage);
			break;
		case BattleSequence.opcode.HIT:
			SetHitSprite(++hit);
			break;
		// The raid intro plays with no boss sprites dressed and no modal added.
		case BattleSequence.opcode.BOSS_RAID_START_ANI:
			var boss_battle = App.prefab.InstantiatePrefab<Animation>("Motion/ani_raid_boss_battle");
			
			AddAnimationEvent(boss_battle.gameObject, "FinishDestroy");
		    break;
		    
            case BattleSequence.opcode.SEPARATOR:

                is_paused = (playing_ani_list.Count > 0);
                break;



            case BattleSequence.opcode.UPDATE_CARD_INFO:
                BattleSequence.CardPos cp = this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);

                this.GetGoBattleCard(cp).card   = this.m_battle_seq.Get<Card>(line_num, 2); 

                break;



            case BattleSequence.opcode.CREATE_CARD:
                m_battle_state                          = 1;
                
                cp                              = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));
                int id                          = this.m_battle_seq.Get<int>(line_num, 2);

                float atk                       = this.m_battle_seq.Get<float>(line_num, 3);

                float max_atk                   = this.m_battle_seq.Get<float>(line_num, 4);

                float def                       = this.m_battle_seq.Get<float>(line_num, 5);

                float max_def                   = this.m_battle_seq.Get<float>(line_num, 6);

                float hp1                       = this.m_battle_seq.Get<float>(line_num, 7);

                float max_hp                    = this.m_battle_seq.Get<float>(line_num, 8);



                int skill_1                     = this.m_battle_seq.Get<int>(line_num, 9);
                int skill_2                     = this.m_battle_seq.Get<int>(line_num, 10);
                int skill_3                     = this.m_battle_seq.Get<int>(line_num, 11);



                GoBattleCard go_battle_card     = this.GetGoBattleCard(cp);

                // A local variable here, so the card_image field keeps the value from the last
                // normal-speed CREATE_CARD.
                UISprite card_image;
                
                                
                if(IsRaidBattle() || IsBossRaidBattle())
                {
                    // As on the full path, the boss card takes its portrait from the "spr_boss"
                    // child, and every other card uses "dspr_card_battle".
                    if(IsBossCard(cp))
                    {
                        card_image          = go_battle_card.GetComp<UISprite>("spr_boss");
                    }
                    else
                    {
                        card_image          = go_battle_card.GetComp<UISprite>("dspr_card_battle");
                    }
                }
                else
                {

				    card_image          = go_battle_card.GetComp<UISprite>("dspr_card_battle");
                }



                UISprite icon_image_1           = go_battle_card.GetComp<UISprite>("dspr_icon_skill_1");
                UISprite icon_image_2           = go_battle_card.GetComp<UISprite>("dspr_icon_skill_2");
                UISprite icon_image_3           = go_battle_card.GetComp<UISprite>("dspr_icon_skill_3");



                // On this path, every boss card in either raid type uses the card-id atlas with
                // the character subset, RAID bosses included, and boss_id and boss_image are not
                // recorded.
                if(IsRaidBattle() || IsBossRaidBattle())
                {
                    if(IsBossCard(cp))
                    {
                        // ボス
                        if(card_image != null)
                        {
        		            AppTools.ChangeCardSpriteAtlasWithoutUnlinker(
						        card_image, 
						        id, 
						        Def.SPRITE_SUBSET._character_image);

                        }
                    }
                    else
                    {
                	    // キャラ
                        if(card_image != null)
                        {
        		            AppTools.ChangeCardSpriteAtlasWithoutUnlinker(
						        card_image, 
						        id, 
						        Def.SPRITE_SUBSET._battle_image);
                        }
                    }
                }
                else
                {
                    if(card_image != null)
                    {
        		        AppTools.ChangeCardSpriteAtlasWithoutUnlinker(
						    card_image, 
						    id, 
						    Def.SPRITE_SUBSET._battle_image);
                    }

                }


                card_spr_list.Add(card_image);



                if(icon_image_1 != null)

                {

                    // On this path the skill icons are given an extra true argument.
                    AppTools.ChangeSkillIconAtlas(icon_image_1, skill_1, true);

                }



                if(icon_image_2 != null)

                {

                    AppTools.ChangeSkillIconAtlas(icon_image_2, skill_2, true);

                }



                if(icon_image_3 != null)

                {

                    AppTools.ChangeSkillIconAtlas(icon_image_3, skill_3, true);

                }



                go_battle_card.SetActiveR(true);



                if( this.IsPlayerCard(cp) || this.IsSupportCard(cp) )

                {

                    this.AddAnimation( go_battle_card.gameObject, "show_card", "Finish" );

                }

                else if( this.IsEnemyCard(cp) )

                {

                    go_battle_card.transform.localPosition  = Vector3.zero;

                    go_battle_card.SetEnemyCard(this.m_battle_type == Def.BATTLE_TYPE.RARE);

                }

                else if( this.IsBossCard(cp) )

                {

                    go_battle_card.transform.localPosition  = Vector3.zero;

                }



                go_battle_card.MaxAP        = max_atk;

                go_battle_card.MaxDP        = max_def;

                go_battle_card.MaxHP        = max_hp;



                // 攻撃力設定

                go_battle_card.CurAP        = atk;



                // 防御力設定

                go_battle_card.CurDP        = def;



                // HP設定

                go_battle_card.CurHP        = hp1;



                if ( hp1 == 0 && !IsBossRaidBattle())

                {

                    string path = this.IsBoss(cp) ? "Motion/ani_card_death_boss" : "Motion/ani_card_death";



                    GameObject go   = App.prefab.InstantiatePrefab(path);

                    var an          = go.GetComponent<Animation>();
             



                    if ( an != null )

                    {

                        an.Stop();

                        Destroy(an);
                    }
              
                    go_battle_card.m_death  = go;
            
                    this.AddChild(cp, go);
                    
                }

                break;


            case BattleSequence.opcode.PLAY_EFFECT_ON_CARD:

                cp                      = this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1);

                BattleSequence.Effect e  = this.m_battle_seq.Get<BattleSequence.Effect>(line_num, 2);

                // Only Death has any effect here; the listed visual effects and every other value
                // do nothing.
                switch (e)

                {

                        // 効果演出

                    case BattleSequence.Effect.burf:

                        break;



                        // ダメージ演出

                    case BattleSequence.Effect.Attacked:

                        break;



                    case BattleSequence.Effect.Cri_Attacked:

                        break;



                    case BattleSequence.Effect.Death:      

						
						if(this.IsBoss(cp) && (this.IsRaidBattle() || IsBossRaidBattle()))
						{
							break;
						}


                        string s_death  = this.IsBoss(cp) ? "Motion/ani_card_death_boss" : "Motion/ani_card_death";

                        GameObject death = App.prefab.InstantiatePrefab( s_death );



                        // The tracked death animation keeps a SEPARATOR waiting, and HP forced to
                        // 0 makes IsWin count the card as defeated.
                        this.AddAnimationEvent( death, "Finish" );



                        GoBattleCard card = this.GetGoBattleCard(cp);

                        card.CurHP          = 0.0f;

                        this.AddChild(cp, death);

                        break;
                }

                break;

            case BattleSequence.opcode.STEP_BACKWARD_CARD:

                 cp                  = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));

                this.SetAnimation(cp, "down_card", "down_card_opp");

                break;


            // Stat rows only apply the delta to the card; no label is created.
            case BattleSequence.opcode.SET_CARD_AP:

                 cp                      = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));
                float dlt_ap            =   this.m_battle_seq.Get<float>(line_num, 2);

                GoBattleCard card_ap    = this.GetGoBattleCard(cp);

                card_ap.DeltaAP(dlt_ap);



                break;


            case BattleSequence.opcode.SET_CARD_DP:

                 cp                      = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));
                float dlt_dp            =   this.m_battle_seq.Get<float>(line_num, 2);

                GoBattleCard card_dp    = this.GetGoBattleCard(cp);

                card_dp.DeltaDP(dlt_dp);



                break;



            case BattleSequence.opcode.SET_CARD_HP:

                 cp                      = (BattleSequence.CardPos)(this.m_battle_seq.Get<BattleSequence.CardPos>(line_num, 1));
                float dif_hp            =   this.m_battle_seq.Get<float>(line_num, 2);

                GoBattleCard card_hp    = this.GetGoBattleCard(cp);

                card_hp.DeltaHP(dif_hp);



                break;



            // Unlike the normal path, the start animations are not moved under this object.
            case BattleSequence.opcode.BATTLE_START:

                var ani_battle  = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_battle");

                var ani_start   = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_start");



                this.AddAnimationEvent( ani_battle.gameObject, "FinishDestroy" );

                this.AddAnimationEvent( ani_start.gameObject, "FinishDestroy" );



                // 終了ムービー流したらモーダルを作る

                if ( this.go_ani_party_bonus != null )

                {

                    GameObject.Destroy(this.go_ani_party_bonus.gameObject);

                }

                if ( this.go_ani_boss_weak != null )

                {

                    GameObject.Destroy(this.go_ani_boss_weak.gameObject);

                }



                CreateModal(false);



                break;



            case BattleSequence.opcode.BATTLE_END :



                this.is_player_win = this.IsWin();



                if ( this.is_player_win )

                {

                    Animation wins = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_win");

                    this.AddAnimationEvent( wins.gameObject, "FinishDestroy" );

                    this.gameObject.AddChild( wins.gameObject );



				    CreateModal(false);
                }

                else

                {

                    Animation lose = App.prefab.InstantiatePrefab<Animation>("Motion/ani_battle_lose");

                    this.AddAnimationEvent( lose.gameObject, "FinishDestroy" );

                    this.gameObject.AddChild( lose.gameObject );



				    CreateModal(false);
                }



                this.is_battle_end = true;
                break;

        }

        this.line_num++;

    }



    // アニメーションイベントから戻すコールバック

    private void Finish ()

    {

        // Resumes playback and, after BATTLE_END, hands over the outcome. It returns at once while
        // tracked animations remain, so only the call that finds playing_ani_list empty clears the
        // pause and destroys the modal.
        if ( this.playing_ani_list.Count > 0 )

        {

            return;

        }

        this.is_paused = false;



        if ( this.m_spr_modal != null )

        {

            this.m_spr_modal.transform.parent = null;

            GameObject.Destroy(m_spr_modal);

            this.m_spr_modal = null;

        }



        // Before BATTLE_END, Finish ends here after only resuming playback.
        if ( !this.is_battle_end )

        {

            return;

        }
		
		
		
		// A registered story callback takes precedence over every other route.
		if (this.has_story_callback) 	// ストーリーからの呼び出し?
		{
			RequestProcess(is_player_win);
		} 
        
        else if (m_battle_mode == Def.BATTLE_MODE.REQUEST)
        {
            // In REQUEST mode, the GoRequestFuncMgr from App.sm.PeekComp decides what follows. A
            // win, or a loss with m_continue_in_failure equal to 1, calls ReturnRequest; any other
            // loss plays dial_out and then CallBack.
            if (is_player_win)
            {
                App.sm.PeekComp<GoRequestFuncMgr>().ReturnRequest();
            }
            else
            {
                if ( m_continue_in_failure == 1 )
                {
                    // 失敗しても継続
                    App.sm.PeekComp<GoRequestFuncMgr>().ReturnRequest();
                }
                else
                {
                    // 失敗した時の処理
                    var panel = this.gameObject.FGetComp<UIPanelAlpha>();
                    var anim = this.gameObject.FGetComp<Animan>();


                    anim.PlayAnimation( "dial_out", false );
                    anim.AddCallBack( this.CallBack );
                }
            }

        }
        else {
            // Raid wins pass all_hits, total_damage, piece_id and complete_piece from
            // App.sm.PeekCTX() to the win screen. Other wins follow the same rarity split as
            // OnBtnResult.
            if ( is_player_win )
            {
                App.sound.StopBgm();
                if (IsRaidBattle() || IsBossRaidBattle())
                {
                    int all_hits = Extensions.Get<int>(App.sm.PeekCTX(), "all_hits");
                    int total_damage = Extensions.Get<int>(App.sm.PeekCTX(), "total_damage");
                    int piece_id = Extensions.Get<int>(App.sm.PeekCTX(), "piece_id");
                    int complete_piece = Extensions.Get<int>(App.sm.PeekCTX(), "complete_piece");
                    Dictionary<string, object> ctx = new Dictionary<string, object>()
                    {
                        {"total_damage", total_damage},
                        {"all_hits", all_hits},
                        {"battle_type", m_battle_type},
                        {"piece_id", piece_id},
                        {"complete_piece", complete_piece},
						{"StepReward", App.my.dungeon.step_reward}
                    };
                    App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctx);
                }
                else if (App.my.dungeon.step_reward.card.rarity == Def.RARITY.unique)
                {
                    App.movie.PlayExternal(Def.MOVIE.normal_card_get, ()=>{
                        Dictionary<string, object> ctx = new Dictionary<string, object>()
                        {
                            {"card", App.my.dungeon.step_reward.card},
                            {"battle_type", App.my.dungeon.step_reward.brt},
                            {"StepReward", App.my.dungeon.step_reward},
                            {"battle_mode",m_battle_mode},
							{"dungeon_id",m_dungeon_id}
						};
                        App.sm.Push("pnl_result_getcard", ctx);
                    }, true);
                }
                else
                {
                    Dictionary<string,object> ctxwin = new Dictionary<string,object>(){
                        {"card", App.my.dungeon.step_reward.card},
                        {"StepReward", App.my.dungeon.step_reward},
                        {"battle_mode",m_battle_mode},
                        {"dungeon_id",m_dungeon_id}
                    };
                    App.sm.PushCom<ScBattleResultWin>("pnl_battle_result_win", ctxwin);
                }
            }
            else
            {
                // Losses outside REQUEST mode always pass the raid figures, whatever the battle
                // type is.
                int all_hits = Extensions.Get<int>(App.sm.PeekCTX(), "all_hits");
                int total_damage = Extensions.Get<int>(App.sm.PeekCTX(), "total_damage");

                int piece_id = Extensions.Get<int>(App.sm.PeekCTX(), "piece_id");
                int complete_piece = Extensions.Get<int>(App.sm.PeekCTX(), "complete_piece");
                Dictionary<string, object> ctx = new Dictionary<string, object>()
                {
                    {"total_damage", total_damage},
                    {"all_hits", all_hits},
					{"StepReward", App.my.dungeon.step_reward},
					{"battle_type", m_battle_type},
					{"piece_id", piece_id},
					{"complete_piece", complete_piece},

                    {"dungeon_id",m_dungeon_id}
                };
                
                App.sm.Push("pnl_battle_result_lose", ctx);
            }
        }
    }





    /// <summary>
    /// Destroy takes effect at the end of the frame, so EndRequestFail still runs while this object
    /// is alive. OnDestroy then unlinks the card atlases.
    /// </summary>
    private void CallBack()

    {

        Destroy(this.gameObject);

        App.sm.PeekComp<GoRequestFuncMgr>().EndRequestFail();

    }



    /// <summary>
    /// Destroys every card object in the list and sets the caller's field to null through ref. A
    /// null list is ignored, so a second call does nothing.
    /// </summary>
    private void ClearBattleCards(ref List<GoBattleCard> bcs)
    {
        if ( bcs == null )
        {
            return;
        }

        bcs.ForEach(
            delegate(GoBattleCard bc)
            {
                Destroy(bc.gameObject);
            }
        );

        bcs = null;
    }

    /// <summary>
    /// Boss cards sit in a fixed array that may contain nulls, so they are destroyed in a loop of
    /// their own, and the array itself is kept.
    /// </summary>
    private void ClearBattleCards()
    {
        // プレイヤー
        this.ClearBattleCards(ref this.player_cards);

        // 敵
        ClearBattleCards(ref this.enemy_cards);

        // ボス敵
        foreach ( var bc in this.boss_cards )
        {
            if ( bc != null )
            {
                Destroy(bc.gameObject);
            }
        }

        // サポーター
        ClearBattleCards(ref this.support_cards);
    }

	// コールバック登録
	public void RegisterRequestEventHandler(GameObject callback_obj, string callback_func_str)
	{
		// After this call, the story callback takes precedence over every other result route in
		// Finish.
		this.callback_obj = callback_obj;
		this.callback_func_str = callback_func_str;
		has_story_callback = true;
	}
	
	// コールバックイベント
	private void RequestProcess(bool is_player_win)
	{
        // The outcome is sent with SendMessage to callback_func_str on callback_obj. With
        // DontRequireReceiver a missing method raises no error, and is_callbacked still blocks any
        // further sends.
        if (is_callbacked)
        {
            return;
        }

		callback_obj.SendMessage(callback_func_str, is_player_win, SendMessageOptions.DontRequireReceiver);

        is_callbacked = true;
	}
	

	/// <summary>
	/// A callback function when you destroy the object
	/// </summary>
	private void OnDestroy()
	{
		// One UnlinkAtlas call is made per recorded sprite, so three cards sharing an atlas give
		// three calls for that atlas name. The implicit bool test skips null entries and destroyed
		// sprites.
		foreach(var spr in card_spr_list)
		{
			if(spr && spr.atlas)
			{
				App.am.UnlinkAtlas(spr.atlas.name);
			}
		}
		
		card_spr_list.Clear();
	}
}
