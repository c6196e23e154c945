/*
 * Drives one dungeon exploration screen. It picks explore cards, plays walking and event effects,
 * runs battles locally and reports each step's result to the server. Awake wires the UI and
 * effects, then Start runs the check chain: mission dialog, level-up, then either explore cards or
 * the clear animation. The card and walk effects call back into this component by method name (for
 * example "EndWorkEvent", "FinishExploreCard" and "SelectCard"), so renaming those methods breaks
 * the flow. The server reply arrives in Resultcell, which stores the flags, opens a battle scene
 * or applies the discovery effect, and restarts the check chain. State is shared through
 * App.my.dungeon, whose is_stepable flag gates the bottom buttons.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class ScDungeon : MonoBehaviour
{

	#region exports

	// Buttons
	//########################
	private EUIImageButton btn_exit = null;
	private EUIImageButton btn_mission_view = null;
	private EUIImageButton btn_preview = null;

	// Gazebar
	//########################
	private UISlider pgb_gaze = null;
	private UISlider pgb_dungeon_progress = null;
	private UISlider pgb_devil_dungeon_progress = null;
	private UILabel lbl_progress = null;
	private UILabel lbl_devil_dungeon_progress = null;
	private UISprite devil_dungeon_spr_icon_bg = null;
	private UISprite normal_dungeon_spr_icon_bg = null;

	// EXP Bar
	//########################
	private UISlider pgb_exp = null;
	private UILabel lbl_exp = null;
	private UILabel lbl_exp_percent = null;

	// Item Buttons
	//########################
	private UILabel lbl_potion_ea = null;
	private UILabel lbl_p_potion_ea = null;
	private EUIImageButton btn_gaze = null;
	private EUIImageButton btn_party_potion = null;
	private EUIImageButton btn_potion = null;

	// Event Coin
	//########################
	private UILabel lbl_ec_now = null;
	private UILabel lbl_ec_sum = null;

	//########################
	private NCRExploreCard card_effect = null;
	private NCRWalkEffect walk_effect = null;
	/// <summary>
	/// Six party card slots, filled in order from grp_card_party_image_1 to grp_card_party_image_6,
	/// so index 0 is slot 1; the potion and HP loops below assume exactly six entries.
	/// </summary>
	private GoGrpBattleCardParty[] party_view = null;

	//########################
	private GameObject ani_container = null;
	/// <summary>
	/// Particle created once the watch point reaches 100; the null check in UpdateWatchPoint keeps
	/// it to one instance, and EndWalking destroys it.
	/// </summary>
	private GameObject dungeon_full_charge = null;

	/// <summary>
	/// Only dungeon id 10000 makes this false, which switches the progress display from percent to
	/// meters.
	/// </summary>
	private bool is_normal_dungeon = true;
	public StepReward step_reward = null;
	public List<BattleCard> enemy_list = null;
	public List<BattleCard> supporters = null;
	public List<Mercenary> supporter_list = new List<Mercenary>();
	public List<Mercenary> mercenary_list = new List<Mercenary>();
	public User meet_friend_info = null;
	/// <summary>
	/// Copy of the server's clear points, kept so DlgClearPointConfirm can remove keys one by one
	/// across repeated calls.
	/// </summary>
	private Dictionary<string, object> clear_point = null;

	/// <summary>
	/// Battle outcome from InitDungeon, read later by Resultcell and FinishBattleRaidStart when
	/// they build scene parameters.
	/// </summary>
	private bool is_win = false;

	/// <summary>
	/// Card type entries from UseCardViewItem; EndWorkEvent reads the entry at sel_item_index.
	/// </summary>
	private List<object> type_list = new List<object>();
	/// <summary>
	/// -1 means no card has been picked; EndWorkEvent then sends a null step.
	/// </summary>
	private int sel_item_index = -1;

	public int watchpoint = 0;
	/// <summary>
	/// True between UseCardViewItem and the end of the following walk; it changes what EndWorkEvent
	/// sends and what EndWalking shows, and it blocks the gaze and preview buttons.
	/// </summary>
	private bool use_card_view = false;
	#endregion

	// Use this for initialization
	void Awake()
	{
		// The battle logic gets the current party before anything else, so later battles start
		// from it.
		App.my.dungeon.battle_logic.SetParty( App.my.GetPartyBattleCards() );

		meet_friend_info = new User();

		// Ids from 10000 up to but not including 20000 get the dark background track; every other
		// id gets the search track.
		if( App.my.dungeon.dungeon_id >= 10000 && App.my.dungeon.dungeon_id < 20000 ) { // inf dungeon
			App.sound.Play( "bg_darkdungeon" );
		}
		else {
			App.sound.Play( "bg_search" );
		}

		// InitComponent must run first because every UI field is null until it assigns it, and the
		// enable toggles and UpdateDungeon below use those fields. InitEffects must also run
		// before UpdateDungeon, which hides card_effect.
		InitComponent();
		InitEffects();

		// Only id 10000 counts as the non-normal dungeon, even though the music check above covers
		// a whole id range.
		if( App.my.dungeon.dungeon_id == 10000 ) {
			is_normal_dungeon = false;
		}

		// Only one of the two progress bars stays visible; UpdateProgress writes to the matching
		// one.
		if( is_normal_dungeon ) {
			pgb_devil_dungeon_progress.enabled = false;
			lbl_devil_dungeon_progress.enabled = false;
			devil_dungeon_spr_icon_bg.enabled = false;
		}
		else {
			pgb_dungeon_progress.enabled = false;
			lbl_progress.enabled = false;
			normal_dungeon_spr_icon_bg.enabled = false;
		}

		UpdateDungeon();
	}

	void InitComponent()
	{
		// Gaze
		pgb_dungeon_progress = this.GetComp<UISlider>( "pnl_mid/pgb_dungeon_progress" );
		pgb_devil_dungeon_progress = this.GetComp<UISlider>( "pnl_mid/pgb_devil_dungeon_progress" );
		lbl_progress = this.GetComp<UILabel>( "pnl_mid/pgb_dungeon_progress/lbl_progress" );
		lbl_devil_dungeon_progress = this.GetComp<UILabel>( "pnl_mid/pgb_devil_dungeon_progress/lbl_progress" );
		devil_dungeon_spr_icon_bg = this.GetComp<UISprite>( "pnl_mid/pgb_devil_dungeon_progress/spr_icon_bg" );
		normal_dungeon_spr_icon_bg = this.GetComp<UISprite>( "pnl_mid/pgb_dungeon_progress/spr_icon_bg" );
		pgb_gaze = this.GetComp<UISlider>( "pnl_mid/pgb_gaze" );

		// Buttons
		var comm = "pnl_bottom/grp_button";
		btn_exit = btn_exit.AddEvent( this, comm, "btn_exit", "OnBtnExit" );
		btn_mission_view.AddEvent( this, comm, "btn_mission_view", "OnBtnMissionView" );
		btn_preview = btn_preview.AddEvent( this, comm, "btn_card_preview", "OnBtnPreView" );
		btn_gaze = btn_gaze.AddEvent( this, "pnl_mid/btn_gaze", "OnGaze" );
		btn_party_potion = btn_party_potion.AddEvent( this, "pnl_mid/btn_party_potion", "OnPartyPotion" );
		btn_potion = btn_potion.AddEvent( this, "pnl_mid/btn_potion", "OnPotion" );

		// Potion Labels
		lbl_potion_ea = this.FGetComp<UILabel>( "pnl_mid/btn_potion/lbl_ea" );
		lbl_p_potion_ea = this.FGetComp<UILabel>( "pnl_mid/btn_party_potion/lbl_ea" );
		InvalidatePotionLabel();

		// Cards
		var card_get_views = new List<GoGrpBattleCardParty>();
		// Slots are looked up by the 1-based suffix 1 to 6 and stored from index 0.
		for( int i = 1 ; i <= 6 ; ++i ) {
			card_get_views.Add( this.FGetComp<GoGrpBattleCardParty>( "pnl_mid/pnl_party_view/grp_card_party_image_" + i ) );
		}
		party_view = card_get_views.ToArray();

		// EXP Bar
		pgb_exp = this.GetComp<UISlider>( "pnl_mid/grp_detail_info_top/pgb_exp" );
		lbl_exp = this.GetComp<UILabel>( "pnl_mid/grp_detail_info_top/lbl_exp" );
		lbl_exp_percent = this.GetComp<UILabel>( "pnl_mid/grp_detail_info_top/lbl_exp_percent" );

		// The event coin labels are found and shown only when the looting event is on;
		// Update_event_coin uses them and is called only under the same check.
		if( App.em.LootingEventCoinGet() ) {
			UIPanel event_panel = this.GetComp<UIPanel>( "pnl_mid/grp_event" );
			lbl_ec_now = event_panel.GetComp<UILabel>( "lbl_now" );
			lbl_ec_sum = event_panel.GetComp<UILabel>( "lbl_sum" );
			event_panel.SetActiveR( true );
			lbl_ec_now.SetText( App.my.wallet_info.Get_event_coin() );
			lbl_ec_sum.SetText( "/" + App.my.wallet_info.Get_event_coin_max() );
		}
	}

	/// <summary>
	/// Leaves card-view mode. sel_item_index is not reset here, so EndWorkEvent relies on
	/// use_card_view being false to ignore it.
	/// </summary>
	void InitPreviewItem()
	{
		use_card_view = false;
		type_list.Clear();
	}

	public void SetSelCardIndex( int i )
	{
		sel_item_index = i;
	}

	void Update_event_coin()
	{
		lbl_ec_now.SetText( App.my.wallet_info.Get_event_coin() );
		lbl_ec_sum.SetText( "/" + App.my.wallet_info.Get_event_coin_max() );
	}

	/// <summary>
	/// Labels show the counts as "X" plus the number, for example "X3" for three health potions.
	/// </summary>
	public void InvalidatePotionLabel()
	{
		lbl_potion_ea.SetText( string.Format( "X{0}", App.my.item_info.Get_item_count( Def.ITEM_ID._HEALTH_POTION ) ) );
		lbl_p_potion_ea.SetText( string.Format( "X{0}", App.my.item_info.Get_item_count( Def.ITEM_ID._P_HEALTH_POTION ) ) );
	}

	void update_exp()
	{
		UserInfo user_info = App.my.user_info;
		var lv = user_info.Get_lvl();
		var ex = user_info.Get_exp();
		// The stored level is moved up to the level the current exp really reaches before the
		// bar's bounds are read. The level-up step updates the stored level only later.
		lv = App.fn.GetLevelFromExp( lv, ex );
		var min_exp = App.fn.GetMinExp( lv );
		var max_exp = App.fn.GetMaxExp( lv );
		var exp_len = max_exp - min_exp;
		var cur_exp = ex - min_exp;

		// Example: min 100, max 200, exp 150 gives cur 50 out of 100, so the slider is 0.5 and the
		// label truncates 50.0 to "50%".
		var percent = ( float )cur_exp / ( float ) exp_len;
		pgb_exp.sliderValue = percent;
		lbl_exp_percent.SetText( string.Format( "{0}%", System.Math.Truncate( (double)( percent * 100f ) ) ) );

		var rest_exp = exp_len - cur_exp;
		// Remaining exp is right-aligned to width three, so 50 shows as " 50". At level 60 or
		// above, or with nothing left, the label shows 0.
		if( lv < 60 && rest_exp > 0 ) {
			lbl_exp.SetText( string.Format( "{0,3}", rest_exp ) );
		}
		else {
			lbl_exp.SetText( 0 );
		}
	}

	void InitEffects()
	{
		walk_effect = this.FGetComp<NCRWalkEffect>( "pnl_mid/grp_bg" );
		// The walk effect calls EndWorkEvent on this object when its walk work ends.
		walk_effect.AddEvent( gameObject, "EndWorkEvent" );

		card_effect = this.FGetComp<NCRExploreCard>( "pnl_mid/pnl_card_btn" );
		// The card effect calls these five methods on this object by name at its stages: walking,
		// walking in card view, finishing a card, cards raised, and a card selected.
		card_effect.AddEvent( gameObject,
							  "PlayWalkEffect",
							  "PlayWalkEffect4CardView",
							  "FinishExploreCard",
							  "FinishCardUp",
							  "SelectCard" );
		card_effect.SetPresentationType( NCRExploreCard.PRESENTATION_TYPE.NORMAL );
	}

	// Use this for initialization
	void Start()
	{
		CheckingProcess();
	}

	/// <summary>
	/// Moves this object's box collider behind the content at z 1 and stretches it to 2000 by 2000.
	/// </summary>
	public void CardDisable()
	{
		var collider = gameObject.FGetComp<BoxCollider>();
		collider.center = new Vector3( 0f, 0f, 1f );
		collider.size = new Vector3( 2000f, 2000f, 100f );
	}

	void PlayWalkEffect()
	{
		walk_effect.PlayWalkEffect();
		card_effect.HideCard();
	}

	/// <summary>
	/// The card effect passes the chosen card index as a boxed int; EndWorkEvent later uses it to
	/// pick the entry from type_list.
	/// </summary>
	void PlayWalkEffect4CardView( object obj )
	{
		sel_item_index = (int)obj;
		walk_effect.PlayWalkEffect();
	}

	/// <summary>
	/// Refreshes the top info panel only if one is on the screen stack, then every status widget on
	/// this screen.
	/// </summary>
	public void UpdateDungeon()
	{
		var top_panel_script = App.sm.PeekComp<ScPnlInfo>();
		if( top_panel_script != null ) {
			top_panel_script.UpdateMyInfo( App.my );
		}
		UpdateDungeonStatus();

		// The card buttons are hidden after each refresh; ShowExploreCards brings them back.
		App.hom.Hide( card_effect.gameObject );
	}

	//########################
	//
	public void EndWorkEvent()
	{
		List<object> step = new List<object>();

		// In card-view mode with a pick made, the step is [type_list entry, index]. For example,
		// index 2 sends the third entry of type_list and 2. Otherwise a null step asks for the
		// next cell without a card choice.
		if( use_card_view == true && sel_item_index != -1 ) {
			step.Add( type_list.Get<string>( sel_item_index ) );
			step.Add( sel_item_index );

		}
		else {
			step = null;
		}
		App.lp.ReqNextCell( step );

		// Presentation goes back to NORMAL after every request, undoing the VIEW_AFTER_WARK mode
		// set by UseCardViewItem.
		card_effect.SetPresentationType( NCRExploreCard.PRESENTATION_TYPE.NORMAL );
	}

	//################
	//
	public void SendResultCellMsg_NotBattle()
	{
		// Used as the end event of the friend, looting, discovery and fruitless dialogs; it
		// reports that the step had no battle.
		App.lp.ReqResultCell_NotBattle( App.my.dungeon.step_reward.type_string );
	}

	//################
	//
	public void SendResultCellMsg()
	{
		// Nothing is sent when there is no dungeon or battle logic.
		if( App.my.dungeon != null && App.my.dungeon.battle_logic != null ) {
			// This local shadows the is_win field and never updates it.
			bool is_win = ( BATTLE_WINNER.PLAYER == App.my.dungeon.battle_logic.Winner ) ? true : false;
			string key = ( is_win ) ? "win" : "lose";
			var me_data = new List<List<int>>();

			if( is_win ) {
				var me = App.my.GetPartyBattleCards();
				var alive_me = me.FindAll( ( c ) => {
					return ( c.HP != 0 );
				} );
				// On a win where every party card has 0 HP, the first card is sent with HP 1, so a
				// win never reports an all-dead party.
				if( alive_me.Count == 0 ) {
					me[ 0 ].HP = 1;
				}

				// Each entry is [carduid, HP as int], in party order.
				foreach( var it in me ) {
					var me_struct = new List<int>();
					me_struct.Add( it.carduid );
					me_struct.Add( Convert.ToInt32( it.HP ) );
					me_data.Add( me_struct );
				}
			}
			else {
				// On a loss, the enemies' state is sent instead, as [id, HP as int] pairs.
				var enemys = App.my.dungeon.battle_logic.EnemyCards;
				foreach( var e in enemys ) {
					var enemy_struct = new List<int>();
					enemy_struct.Add( e.id );
					enemy_struct.Add( Convert.ToInt32( e.HP ) );
					me_data.Add( enemy_struct );
				}
			}

			App.lp.ReqResultCell_Battle( App.my.dungeon.step_reward.type_string, key, me_data );
		}
	}

	public void EndWalking()
	{
		// On a normal walk the cards are dealt and turned. After a jump, UpdateDungeon is deferred
		// to SelectCard, which clears is_jump.
		if( use_card_view == false ) {
			if( App.my.dungeon.is_jump == false ) {
				UpdateDungeon();
			}

			card_effect.WalkEndShowCard();
			card_effect.SetExploreCard();
			card_effect.PlayRotateAllCards();

			// walk end
			walk_effect.FinishStep();
		}
		else {
			// walk end
			walk_effect.FinishStep();
			// In card-view mode the already dealt cards finish their turn, and the mode is reset
			// so the next walk is normal.
			card_effect.RotateFinish();
			InitPreviewItem();
		}

		if( dungeon_full_charge != null )
			GameObject.Destroy( dungeon_full_charge );
	}

	/// <summary>
	/// The type list is stored before the cards are built, so EndWorkEvent can later map the picked
	/// index back to its type entry.
	/// </summary>
	public void UseCardViewItem( List<object> type, List<object> type_ids )
	{
		use_card_view = true;
		card_effect.BtnDisable();
		type_list = type;

		card_effect.SetPresentationType( NCRExploreCard.PRESENTATION_TYPE.VIEW_AFTER_WARK );
		card_effect.SetExploreCard( type, type_ids );
		card_effect.PlayRotateEachCards();
	}

	public void InitDungeon()
	{
		is_win = false;

		var dun = App.my.dungeon;

		// Only steps with a battle type run here; for NONE, nothing is sent.
		if( dun.step_reward.brt != Def.BATTLE_TYPE.NONE ) { // start battle
			var me_info = new BattleLogic.BATTLE_USER_INFO();
			me_info.cards = App.my.GetPartyBattleCards();
			me_info.title_id = App.my.user_info.Get_Title();

			//####################################
			//		Enemy
			//####################################
			var enemy_info = new BattleLogic.BATTLE_USER_INFO();

			enemy_info.cards = enemy_list;
			enemy_info.title_id = App.my.dst_title;

			// Boss battles include the supporters list. All other battle types use the
			// five-argument overload with all three flags false.
			if( dun.step_reward.brt == Def.BATTLE_TYPE.BOSS ) {
				dun.battle_logic.InitBattle( me_info, enemy_info, supporters );
			}
			else {
				dun.battle_logic.InitBattle( me_info, enemy_info, false, false, false );
			}

			// The whole battle is resolved at once; the result is kept in the field for the scene
			// pushed later by Resultcell or FinishBattleRaidStart.
			is_win = dun.battle_logic.StepAll();

			// Raid battles report through the raid result requests. Other wins go through
			// SendResultCellMsg, which rebuilds the win or loss data from the battle logic.
			if( is_win ) {
				if( App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.RAID )
					App.lp.ReqRaidBossResult_Win( false );
				else
					SendResultCellMsg();
			}
			else {
				// Loss data is [enemy id, HP as int] pairs, the same shape SendResultCellMsg sends
				// on a loss.
				var data = new List<List<int>>();
				var enemy_cards = App.my.dungeon.battle_logic.EnemyCards;
				foreach( var c in enemy_cards ) {
					var enemy_struct = new List<int>();
					enemy_struct.Add( c.id );
					enemy_struct.Add( Convert.ToInt32( c.HP ) );
					data.Add( enemy_struct );
				}
				if( App.my.dungeon.step_reward.brt == Def.BATTLE_TYPE.RAID )
					App.lp.ReqRaidBossResult_Lose( data, false );
				else
					App.lp.ReqResultCell_Battle( App.my.dungeon.step_reward.type_string, "lose", data );
			}
		}
	}

	void EvtBattle()
	{
		// The encounter presentation is shown only for RARE battles.
		bool encounter_evt =
			( step_reward.brt == Def.BATTLE_TYPE.RARE ) ? true : false;

		App.mdm.PopAll();
		btn_exit.SetActiveR( false );

		// The start panel gets a 2000 by 2000 collider at z -100, placed in front of the dungeon
		// UI. Its finish event starts the battle through FinishBattleStart and InitDungeon.
		var battle_start = App.prefab.InstantiatePrefab( "Panels/pnl_battle_start" );
		var collider = battle_start.FGetComp<BoxCollider>();
		collider.center = new Vector3( 0f, 0f, -100f );
		collider.size = new Vector3( 2000f, 2000f, 1f );

		var bs_go = battle_start.FGetComp<GoBattleStart>();
		bs_go.ShowEncounterDirecting( encounter_evt );
		bs_go.AddEvent( gameObject, "FinishBattleStart" );

		gameObject.AddChild( battle_start );
	}

	void EvtBattleBoss()
	{
		App.mdm.PopAll();

		// Unlike a normal battle, a boss start also disables the gaze and both potion buttons.
		btn_gaze.isEnabled = false;
		btn_potion.isEnabled = false;
		btn_party_potion.isEnabled = false;

		btn_exit.SetActiveR( false );

		var battle_start = App.prefab.InstantiatePrefab( "Panels/pnl_battle_start_boss" );
		var collider = battle_start.FGetComp<BoxCollider>();
		collider.center = new Vector3( 0f, 0f, -100f );
		collider.size = new Vector3( 2000f, 2000f, 1f );

		var script = battle_start.FGetComp<GoBattleStartBoss>();
		// The boss battle does not start when the intro finishes. FinishBattleBossStart only arms
		// a click, and the click opens the boss support dialog.
		script.AddEvent( gameObject, "FinishBattleBossStart" );
		script.Play( App.my.dungeon.step_reward.boss_id );
	}

	public void EvtBattleRaidBoss()
	{
		App.mdm.PopAll();
		btn_exit.SetActiveR( false );

		var battle_start = App.prefab.InstantiatePrefab( "Panels/pnl_battle_start_raid" );
		var collider = battle_start.FGetComp<BoxCollider>();
		collider.center = new Vector3( 0f, 0f, -100f );
		collider.size = new Vector3( 2000f, 2000f, 1f );

		var script = battle_start.FGetComp<GoBattleStartRaid>();
		// When the raid intro finishes, FinishBattleRaidStart pushes the raid scene.
		script.AddEvent( gameObject, "FinishBattleRaidStart" );
		App.sound.Play( Def.SOUND.se_raid_battle_start );
	}

	void EvtMeetFriend_Before()
	{
		// A friend step first shows the fruitless dialog with the step's exp and coin, then chains
		// to EvtMeetFriend.
		var dlg = App.prefab.InstantiatePrefab( "Dial/dlg_fruitless_evt" );
		var script = dlg.FGetComp<DlgVain>();
		script.AddEndEvent( gameObject, "EvtMeetFriend" );
		script.PlayVainText( step_reward.goods.exp, step_reward.goods.coin );
	}

	void EvtMeetFriend()
	{ // 만남 이벤트
		// Shows meet_friend_info, which Awake sets to an empty User; the dialog's end event
		// reports the step through EndEvtMeetFriend.
		var dlg = App.mdm.PushComp<DlgMeetFriendEvt>( "dlg_meet_friend", null, -40 );
		dlg.AddEndEvent( gameObject, "EndEvtMeetFriend" );

		var info = meet_friend_info.user_info;
		dlg.PlayMeetFriend(
			meet_friend_info.Get_useruid(),
			info.Get_nickname(),
			info.Get_lvl(),
			info.Get_party_leader(),
			info.Get_greeting(),
			info.Get_friend_cnt(),
			info.Get_friend_len(),
			false );
	}

	void EvtLootingOrDiscovery()
	{
		var dlg = App.mdm.Push( "dlg_dungeon_event", null, -40 );
		var script = dlg.FGetComp<DlgItemGetEvt>();
		// A type string of exactly "d" marks a discovery; any other value is treated as looting.
		bool is_discovery = step_reward.type_string.Equals( "d" );
		script.PlayMeetEvent( step_reward, 2, is_discovery );
		script.AddEndEvent( gameObject, "SendResultCellMsg_NotBattle" );
	}

	void EvtFruitless()
	{
		var dlg = App.prefab.InstantiatePrefab( "Dial/dlg_fruitless_evt" );
		var script = dlg.FGetComp<DlgVain>();
		script.AddEndEvent( gameObject, "SendResultCellMsg_NotBattle" );
		script.PlayVainText( step_reward.goods.exp, step_reward.goods.coin );
	}

	void EndEvtMeetFriend()
	{
		SendResultCellMsg_NotBattle();
	}

	void CopBattlePropose()
	{
		// raid_reward_cards is read as [card id, card uid] and then cleared, so the proposal uses
		// that pair only once.
		var cid_uid = App.my.dungeon.raid_reward_cards;
		var cid = cid_uid.Get<int>( 0 );
		var cuid = cid_uid.Get<int>( 1 );
		App.my.dungeon.raid_reward_cards = null;
		var dlg = App.mdm.SelectRaidDlg(
					  App.db.GetLocale( LOCALE_DB.UI_LOCALE.DISCOVER_THE_SOURCE_OF_THE_DARKNESS ),
					  1,
					  cid,
					  cuid,
					  () => {
			App.lp.ReqSelectRaidBoss( true );
		},
		() => {
			App.lp.ReqSelectRaidBoss( false );
		} );
	}

	void FinishBattleStart()
	{
		InitDungeon();
	}

	void FinishBattleBossStart( GameObject go )
	{
		var script = go.FGetComp<GoBattleStartBoss>();
		script.AddClickEvent( gameObject, "ClickBattleBossStart" );
	}

	void ClickBattleBossStart()
	{
		App.mdm.PushComp<DlgPnlBossBattleEvt>( "dlg_boss_support", null, -40 );
	}

	void FinishBattleRaidStart()
	{
		// The is_win field is passed as it stands when the intro ends.
		var param = new Dictionary<string, object> {
			{ "battle_mode", Def.BATTLE_MODE.BATTLE },
			{ "dungeon_id", 5 },
			{ "is_win", is_win }
		};
		App.sm.Push( "pnl_battle_raid_boss", param );
	}

	/// <summary>
	/// Pops every open dialog before restarting the chain, so no leftover dialog sits above the
	/// mission or level-up dialogs.
	/// </summary>
	public void CheckingProcess()
	{
		App.mdm.PopAll();
		CheckMissionDlg();
	}

	void CheckMissionDlg()
	{
		// The mission dialog is shown only when its is_checked flag is false. Resultcell clears
		// that flag when a mission is newly cleared.
		if( App.my.dungeon.mission.is_checked == true ) {
			CheckLevelUp();
		}
		else {
			// ShowMissionDlg sets is_checked, and closing its dialog continues the chain to
			// CheckLevelUp.
			var comp = ShowMissionDlg();
			comp.AddEvent( gameObject, "CheckLevelUp" );
		}
	}

	void CheckLevelUp()
	{
		var lv = App.my.user_info.Get_lvl();

		var next_lvl = lv;
		var lvtmp = lv;
		var exp = App.my.user_info.Get_exp();
		// Counts how many USER_EXP thresholds exp has reached, starting from the level after lv
		// and stopping at 60. Example: lv 10, exp 5000, table row 11 at 4000 and row 12 at 6000
		// gives next_lvl 11.
		while( lvtmp < 60 &&
				exp >= App.db.Get<int>( DATA_DB.DT.USER_EXP, DATA_DB.USER_EXP.user_exp, ++lvtmp ) ) {
			next_lvl++;
		}

		// is_levelup comes from the server in Resultcell; the loop above only decides which level
		// to show.
		if( App.my.dungeon.is_levelup == true ) {
			App.acm.CheckAchieve( Def.ACHIEVE_CLEAR_TYPE.ACHIEVE_LV, -1, 1, false );

			var effect = App.prefab.InstantiatePrefab( "Motion/ani_level_up" );
			var ani = effect.FGetComp<Animan>();
			ani.PlayAnimation( "ani_level_up", false );
			ani.AddCallBack( new Animan.VoidFn( () => {
				App.sound.Play( Def.SOUND.se_levelup );

				var pos = ani.transform.localPosition;
				// The animation is moved to z -110 once it ends, before the level-up dialog opens.
				pos.z = -110f;
				ani.transform.localPosition = pos;

				DlgComp dlg = App.mdm.PushTouchScreen( "dlg_level_up", null, -40 );
				// Closing the level-up dialog continues the chain to CheckClearDungeon.
				dlg.AddEvent( gameObject, "CheckClearDungeon" );

				var script = dlg.gameObject.FGetComp<GoAniLevelUp>();
				script.Levelup( lv, next_lvl );

				// The level is applied and the exp bar redrawn inside the callback. Clearing
				// is_levelup stops the next CheckingProcess from playing the animation again.
				App.my.ApplyLevelUp( next_lvl );
				update_exp();
				App.my.dungeon.is_levelup = false;
			} ) );
		}
		else {
			CheckClearDungeon();
		}
	}

	void CheckClearDungeon()
	{
		// Cards can be chosen only while the dungeon is not cleared; is_stepable also unlocks the
		// bottom buttons until SelectCard locks them.
		if( App.my.dungeon.is_clear == false ) {
			App.my.dungeon.is_stepable = true;
			ShowExploreCards();
		}
		else {
			ShowAniClearDungeon();
		}
	}

	void ShowExploreCards()
	{
		card_effect.ShowExploreCard();
	}

	void WriteFriendMailAniEnd( GameObject go )
	{
		UnityEngine.Object.Destroy( go );
	}

	void ShowAniClearDungeon()
	{
		App.sound.Play( Def.SOUND.se_story_clear );

		btn_exit.SetActiveR( false );

		// The container sits at z -50 and holds both the clear animation and a 2000 by 2000 modal.
		// OnAniDungeonCleared puts the touch handler on the container, and OnAniDungeonTouched
		// destroys it.
		ani_container = new GameObject( "ani_container" );
		gameObject.AddChild( ani_container );
		ani_container.transform.localPosition = Vector3.forward * ( -50 );

		var effect = App.prefab.InstantiatePrefab( "Motion/ani_dungeon_clear" );
		var modal = App.prefab.InstantiatePrefab( "Panels/pnl_modal" );

		ani_container.AddChild( effect );
		ani_container.AddChild( modal );

		modal.transform.localPosition = Vector3.forward * ( 30 );
		modal.transform.localScale = new Vector3( 2000f, 2000f, 0f );
		var ani_script = effect.AddComponent<Animan>();
		// When the clear animation ends, OnAniDungeonCleared is called.
		ani_script.AddCallBack( gameObject, "OnAniDungeonCleared", null );
		ani_script.PlayAnimation( "ani_request_clear", false );

		// The background is pulled forward to z -15 and both background sprites are reset to the
		// origin.
		var grp_bg = this.GetGobj( "pnl_mid/grp_bg" );
		grp_bg.transform.localPosition = Vector3.forward * ( -15 );
		grp_bg.GetGobj( "dspr_bg_dungeon_1" ).transform.localPosition = Vector3.zero;
		grp_bg.GetGobj( "dspr_bg_dungeon_2" ).transform.localPosition = Vector3.zero;
	}

	void OnAniDungeonCleared()
	{
		var touch_me = App.prefab.InstantiatePrefab( "Motion/ani_touch_screen" );
		gameObject.AddChild( touch_me );
		touch_me.transform.localPosition = new Vector3( 0, -580, -20 );

		// The container's collider is enlarged so a touch anywhere reaches OnAniDungeonTouched.
		var collider = ani_container.FGetComp<BoxCollider>();
		collider.size = new Vector3( 2000f, 2000f, 1f );
		var btn_msg = ani_container.FGetComp<UIButtonMessage>();
		btn_msg.AddEvent( gameObject, "OnAniDungeonTouched" );

		// The extra prompt appears only under IsReviewEventCondition; accepting it runs
		// OpenReviewEventUrl.
		if( IsReviewEventCondition() ) {
			App.mdm.SelectDlg( App.db.GetLocale( LOCALE_DB.UI_LOCALE.REVIEW_EVENT_MSG ),
							   new DlgSelect.VoidFn( OpenReviewEventUrl ),
							   null, -40 );
		}
	}

	void OnAniDungeonTouched()
	{
		Destroy( ani_container );

		// Without a first-clear reward there is no clear dialog. The code exits directly unless
		// the first clear point key has a nonzero value. Only the first key's value is checked.
		if( App.my.dungeon.clear_reward == null ) {
			clear_point = App.my.dungeon.clear_point;
			if( clear_point == null || ( clear_point != null && clear_point.Keys.Count == 0 ) ) {
				Exit();
			}
			else {
				string point_type = clear_point.Keys.First();
				int value = clear_point.Get<int>( point_type );
				if( value == 0 ) {
					Exit();
				}
				else {
					DlgClearPointConfirm();
				}
			}
		}
		else {
			// With a first-clear reward, the clear dialog is shown first, and its close event
			// either exits or moves on to the clear point confirmation, using the same first-key
			// test.
			clear_point = App.my.dungeon.clear_point;
			if( clear_point == null || ( clear_point != null && clear_point.Keys.Count == 0 ) ) {
				App.mdm.PushTouchScreen( "dlg_dungeon_clear", null, -40 ).AddEvent( gameObject, "Exit" );
			}
			else {
				string point_type = clear_point.Keys.First();
				int value = clear_point.Get<int>( point_type );
				if( value == 0 ) {
					App.mdm.PushTouchScreen( "dlg_dungeon_clear", null, -40 ).AddEvent( gameObject, "Exit" );
				}
				else {
					App.mdm.PushTouchScreen( "dlg_dungeon_clear", null, -40 ).AddEvent( gameObject, "DlgClearPointConfirm" );
				}
			}

			var dlg_clear = App.mdm.Peek().FGetComp<DlgDungeonClear>();
		}
	}

	void DlgClearPointConfirm()
	{
		// Pops the dialog that led here; when called again from the confirm callback, it pops that
		// confirm.
		App.mdm.Pop();

		if( clear_point == null || ( clear_point != null && clear_point.Keys.Count == 0 ) ) {
			Exit();
		}
		else {
			var c_fm = 0;
			var c_coin = 0;
			var c_up = 0;
			var clear_point_type = string.Empty;

			// The three crew keys are taken out together, so a later pass never sees them again.
			if( clear_point.ContainsKey( "c_fm" ) ) {
				c_fm = clear_point.Get<int>( "c_fm" );
				clear_point.Remove( "c_fm" );
				clear_point_type = "crew_point";
			}
			if( clear_point.ContainsKey( "c_coin" ) ) {
				c_coin = clear_point.Get<int>( "c_coin" );
				clear_point.Remove( "c_coin" );
				clear_point_type = "crew_point";
			}
			if( clear_point.ContainsKey( "c_up" ) ) {
				c_up = clear_point.Get<int>( "c_up" );
				clear_point.Remove( "c_up" );
				clear_point_type = "crew_point";
			}

			if( clear_point_type == "crew_point" ) {
				var param = new Dictionary<string, object> {
					{ "c_fm", c_fm },
					{ "c_coin", c_coin },
					{ "c_up", c_up }
				};
			}
			else {
				// Other points are handled one key at a time: the first remaining key is shown,
				// removed in the confirm callback, and the method calls itself again. Example:
				// {"orp": 30} shows one confirm with 30, then the empty map leads to Exit.
				clear_point_type = clear_point.Keys.First();
				int value = clear_point.Get<int>( clear_point_type );
				if( value == 0 ) {
					Exit();
				}
				else {
					switch( clear_point_type ) {
					case "orp":
						App.mdm.Confirm( String.Format( App.db.GetLocale( LOCALE_DB.UI_LOCALE.OP_GET_FROM_DUNGEON ), value ), -40 ).AddOutEndEvent( ()=>{
							clear_point.Remove( clear_point_type );
							DlgClearPointConfirm();
							return;
						} );
						break;
					case "fm":
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// True only for dungeon 4 once it is cleared, while the admission record for dungeon 4 still
	/// shows zero clears.
	/// </summary>
	bool IsReviewEventCondition()
	{
		if( App.my.dungeon.dungeon_id == 4 && // first dungeon
				App.my.dungeon.is_clear == true && // clear check
				App.my.dungeon_admition_info.GetData_from_DunID( 4 ).clear_count == 0 ) { // first clear check
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs when the prompt from OnAniDungeonCleared is accepted; it closes that prompt and sends
	/// the reward request.
	/// </summary>
	void OpenReviewEventUrl()
	{
		App.mdm.Pop();
		App.lp.ReqReviewReward();
	}

	/// <summary>
	/// Leaves the dungeon on the server, then asks for the dungeon list.
	/// </summary>
	void Exit()
	{
		App.lp.ReqExitDun();
		App.lp.ReqDungunList( 0 );
	}

	/// <summary>
	/// Turns party card clicks back on after the cards are raised; SelectCard turns them off.
	/// </summary>
	void FinishCardUp() {
		Array.ForEach<GoGrpBattleCardParty>( party_view, ( itm )=>{
			itm.m_enable_click = true;
		} );
	}

	void SelectCard()
	{
		// After a jump, EndWalking skipped the refresh, so it runs here and the jump flag is
		// cleared.
		if( App.my.dungeon.is_jump ) {
			UpdateDungeon();
			App.my.dungeon.is_jump = false;
		}
		// Locks the bottom buttons and party clicks while the chosen step plays out.
		App.my.dungeon.is_stepable = false;
		foreach( var item in party_view ) {
			item.m_enable_click = false;
		}
	}

	// 스탭에 따른 이펙트 후 다음 스탭
	public void FinishExploreCard()
	{
		// step_reward here is this component's field, while the battle and result code reads
		// App.my.dungeon.step_reward.
		switch( step_reward.step_type ) {
		case DUNGEON.DUNGEON_STEP_TYPE.BATTLE:
			EvtBattle();
			break;

		case DUNGEON.DUNGEON_STEP_TYPE.BOSS_BATTLE:
			EvtBattleBoss();
			break;

		case DUNGEON.DUNGEON_STEP_TYPE.FRIEND:
			EvtMeetFriend_Before();
			break;

		case DUNGEON.DUNGEON_STEP_TYPE.DISCOVER:
		case DUNGEON.DUNGEON_STEP_TYPE.LOOTING:
			EvtLootingOrDiscovery();
			break;

		case DUNGEON.DUNGEON_STEP_TYPE.NOTHING:
			EvtFruitless();
			break;

		case DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE:
			CopBattlePropose();
			break;

		// Any other step type deals the explore cards again without sending a result.
		default:
			// 선택지 등장
			ShowExploreCards();
			break;
		}

		// A sound plays after every step type; battles and the default case map to se_none.
		PlaySound( App.my.dungeon.step_reward );
	}

	//#################
	//
	public void UpdateDungeonStatus()
	{
		// Order matters only in that UpdateWatchPoint may create the full charge particle at the
		// gaze button.
		update_exp();
		UpdateProgress();
		UpdateWatchPoint( App.my.dungeon.watch_point );
		UpdatePartyStatus();

		InvalidatePotionLabel();

		if( App.em.LootingEventCoinGet() ) {
			Update_event_coin();
		}
	}

	void UpdateProgress()
	{
		if( is_normal_dungeon ) {
			var cur = App.my.dungeon.cur_p;
			var max = App.my.dungeon.max_p;

			// Rounds to two decimals before scaling. Example: 37 of 120 gives 0.308, rounded to
			// 0.31, so the label reads about 31%. A cur of 0 skips the division.
			var percent = ( cur == 0 ) ? 0 : ( float )( Math.Round( ( float )cur / ( float )max, 2 ) );
			pgb_dungeon_progress.sliderValue = percent;
			lbl_progress.SetText( string.Format( "{0}%", percent * 100 ) );
		}
		else {
			// The non-normal dungeon shows distance in meters instead of a percent.
			lbl_devil_dungeon_progress.SetText(
				string.Format( "{0}M", App.my.dungeon.cur_meter ) );
		}
	}

	void UpdateWatchPoint( int _watchpoint )
	{
		watchpoint = _watchpoint;
		// The bar is scaled on 0 to 100, so 75 fills it to 0.75.
		pgb_gaze.sliderValue = watchpoint / 100.0f;

		// The particle is created once and positioned at the gaze button.
		if( watchpoint >= 100 && dungeon_full_charge == null ) {
			dungeon_full_charge = App.prefab.InstantiatePrefab( "Particle_fx/dungeon_full_charge" );
			gameObject.AddChild( dungeon_full_charge );
			dungeon_full_charge.transform.position = btn_gaze.gameObject.transform.position;
		}
	}

	/// <summary>
	/// A uid of 0 heals every occupied slot; any other uid heals only the slot whose card has that
	/// carduid. Empty slots are skipped.
	/// </summary>
	public void ApplyPotion( int uid )
	{
		var applied = false;
		for( int i = 0 ; i < 6 ; i++ ) {
			if( party_view[ i ].GetBC() != null ) {
				// The false argument is the only difference from ApplyPotion_Without_Death, which
				// passes true.
				if( uid == 0 || uid == party_view[ i ].GetBC().carduid ) {
					party_view[ i ].ApplyPotion( false );
					applied = true;
				}
			}
		}
		if( applied ) {
			App.sound.Play( Def.SOUND.se_potion );
		}

		// Dialogs are closed whether or not a card was healed; the other two potion methods leave
		// dialogs open.
		App.mdm.PopAll();
	}

	public void ApplyPotion_Without_Death( int uid )
	{
		var applied = false;
		for( int i = 0 ; i < 6 ; i++ ) {
			if( party_view[ i ].GetBC() != null ) {
				if( uid == 0 || uid == party_view[ i ].GetBC().carduid ) {
					party_view[ i ].ApplyPotion( true );
					applied = true;
				}
			}
		}
		if( applied ) {
			App.sound.Play( Def.SOUND.se_potion );
		}
	}

	public void ApplyKindPotion( int uid )
	{
		var applied = false;
		for( int i = 0 ; i < 6 ; i++ ) {
			if( party_view[ i ].GetBC() != null ) {
				if( uid == 0	||
						uid == party_view[ i ].GetBC().carduid ) {
					var bc = party_view[ i ].GetBC();
					// kind_amount is indexed by the card's kind: a positive value heals, a
					// negative value damages, and zero leaves the card alone and plays no sound.
					var kind_point = step_reward.kind_amount[ ( int )bc.kind ];
					if( kind_point > 0 ) {
						party_view[ i ].ApplyPotion( true );
						applied = true;
					}
					else if( kind_point < 0 ) {
						party_view[ i ].ApplyDamage();
						applied = true;
					}
				}
			}
		}
		if( applied ) {
			App.sound.Play( Def.SOUND.se_potion );
		}
	}

	// 파티카드 풀 피 체크
	public bool Check_Party_Hp_Full()
	{
		// Empty slots are ignored, so a party with no cards counts as full.
		for( int i = 0 ; i < 6 ; i++ ) {
			if( party_view[ i ].GetBC() != null && !party_view[ i ].Check_Hp_Full() ) {
				return false;
			}
		}

		return true;
	}

	//#################
	//
	public void UpdatePartyStatus()
	{
		DebugEmptyLogger.Log( "UpdatePartyStatus" );
		List<BattleCard> cards = App.my.GetPartyBattleCards();

		// Cards go into slots in list order; the party must have at most six cards, and slots past
		// the count are not updated.
		var i = 0;
		cards.ForEach( ( bc )=>{
			party_view[ i++ ].UpdateCard( bc );
		} );
	}

	void OnBtnExit( )
	{
		// The bottom buttons do nothing unless is_stepable is set, which is only while explore
		// cards are waiting for a pick.
		if( !App.my.dungeon.is_stepable ) {
			return;
		}

		App.mdm.SelectDlg( App.db.GetLocale( LOCALE_DB.UI_LOCALE.QUESTION_DUNGEON_END ), Exit,
						   null,
						   -40 );
	}

	void OnBtnMissionView( )
	{
		if( !App.my.dungeon.is_stepable ) {
			return;
		}

		ShowMissionDlg();
	}

	void OnBtnPreView( )
	{
		if( !App.my.dungeon.is_stepable ) {
			return;
		}

		// Only one card-view item can be used per step.
		if( use_card_view ) {
			App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.ALREADY_USED_ITEM ), -40 );
			return;
		}

		App.mdm.PushComp<DlgCardPreView>( "dlg_retry", null, -40 );
	}

	bool EnableUseViewItem()
	{
		var dung = App.my.dungeon;
		if( dung == null ) {
			return false;
		}

		// True only when the dungeon is at full progress, its id is not 0, and its id is outside
		// 10000 to 19999; for example, id 15000 gives false.
		var isMax = dung.cur_p == App.my.dungeon.max_p;
		var isNotTutorial = ( dung.dungeon_id == 0 ) ? false : true;
		var isNotInfinity = ( dung.dungeon_id < 10000 ||
							  !( dung.dungeon_id < 20000 ) ) ? true : false;

		return isNotTutorial && isMax && isNotInfinity;
	}

	DlgComp ShowMissionDlg()
	{
		// The flag is set before the dialog opens, so CheckMissionDlg does not show it again until
		// Resultcell clears the flag.
		App.my.dungeon.mission.is_checked = true;

		var mission_dlg = App.mdm.PushTouchScreen( "dlg_dungeon_mission", null, -40 );
		mission_dlg.FGetComp<DlgDungeonMission>().UpdateDungeonMission( App.my.dungeon );

		return mission_dlg;
	}

	void OnPotion( )
	{
		if( !App.my.dungeon.is_stepable ) {
			return;
		}

		// The dialog receives the potion item id and the current count under "type" and "potion";
		// the party potion button sends the same keys for its own item.
		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{"type", Def.ITEM_ID._HEALTH_POTION},
			{"potion", App.my.item_info.Get_item_count(Def.ITEM_ID._HEALTH_POTION)}
		};
		App.mdm.PushComp<DlgPotion>( "dlg_select_yuki", param, -40 );
	}

	void OnPartyPotion( )
	{
		if( !App.my.dungeon.is_stepable ) {
			return;
		}

		Dictionary<string, object> param = new Dictionary<string, object>
		{
			{"type", Def.ITEM_ID._P_HEALTH_POTION},
			{"potion", App.my.item_info.Get_item_count(Def.ITEM_ID._P_HEALTH_POTION)}
		};
		App.mdm.PushComp<DlgPotion>( "dlg_select_yuki", param, -40 );
	}

	void OnGaze()
	{
        if(!App.my.dungeon.is_stepable) {
			return;
		}

        // Reads the explorer's watch point, not this component's watchpoint field; at 100 or more,
        // the purchase dialog is not offered.
        if(App.my.dungeon.explorer.watchpoint >= 100) {
            return;
        }

		// While card view is active, the gaze item is refused with a message.
		if( use_card_view == true ) {
			App.mdm.Confirm( App.db.GetLocale( LOCALE_DB.UI_LOCALE.CANNOT_USE_DEMONPERFUME ), -40 );
			return; // 본 카드가 있는 경우 못쓰게 한다
		}

        App.mdm.PushComp<DlgPurchageGaze>("dlg_select_yuki", null, -40);
	}

	void PlaySound( StepReward sr )
	{
		var se = GetSoundStr( sr );
		App.sound.Play( se );
	}

	/// <summary>
	/// Looting and discovery steps map through their own type to the overloads below; every
	/// unlisted step type gives se_none.
	/// </summary>
	Def.SOUND GetSoundStr( StepReward sr )
	{
		switch( sr.step_type ) {
		case DUNGEON.DUNGEON_STEP_TYPE.FRIEND:
			return Def.SOUND.se_meet_friend;

		case DUNGEON.DUNGEON_STEP_TYPE.LOOTING:
			return GetSoundStr( sr.lrt );

		case DUNGEON.DUNGEON_STEP_TYPE.DISCOVER:
			return GetSoundStr( sr.drt );

		case DUNGEON.DUNGEON_STEP_TYPE.NOTHING:
			return Def.SOUND.se_nothing;
		}

		return Def.SOUND.se_none;
	}

	/// <summary>
	/// All six healing discovery types share the recovery sound; any type not listed gives se_none.
	/// </summary>
	Def.SOUND GetSoundStr( Def.DISCOVERY_TYPE dt )
	{
		switch( dt ) {
		case Def.DISCOVERY_TYPE.pos:
			return Def.SOUND.se_run;

		case Def.DISCOVERY_TYPE.watchpoint:
		case Def.DISCOVERY_TYPE.watchpoint_max:
			return Def.SOUND.se_point;

		case Def.DISCOVERY_TYPE.hp_heal_without_death:
		case Def.DISCOVERY_TYPE.hp_heal_all:
		case Def.DISCOVERY_TYPE.hp_heal_all_max:
		case Def.DISCOVERY_TYPE.hp_by_kind_outer:
		case Def.DISCOVERY_TYPE.hp_by_kind_heaven:
		case Def.DISCOVERY_TYPE.hp_by_kind_devildom:
			return Def.SOUND.se_recovery;
		}

		return Def.SOUND.se_none;
	}

	/// <summary>
	/// Coin and event coin share the coin bag sound, while card loot is silent.
	/// </summary>
	Def.SOUND GetSoundStr( Def.LOOTING_TYPE lt )
	{
		switch( lt ) {
		case Def.LOOTING_TYPE.card:
			return Def.SOUND.se_none;

		case Def.LOOTING_TYPE.coin:
			return Def.SOUND.se_coinbag;

		case Def.LOOTING_TYPE.user_exp:
			return Def.SOUND.se_book;

		case Def.LOOTING_TYPE.event_coin:
			return Def.SOUND.se_coinbag;
		}

		return Def.SOUND.se_none;
	}

	//###################
	//
	public void Resultcell( Dictionary<string, object> dic )
	{
		// The wallet is replaced only when the reply includes one.
		var wallet = dic.Get<Dictionary<string, object>>( "wallet" );
		if( wallet != null ) {
			App.my.SetWallet( wallet );
		}

		var missionclear = dic.Get<bool>( "missionclear" );
		// A mission cleared for the first time clears is_checked, so the next CheckingProcess
		// shows the mission dialog once.
		if( App.my.dungeon.mission.is_clear == false && missionclear == true ) {
			App.my.dungeon.mission.is_clear = true;
			App.my.dungeon.mission.is_checked = false;
		}

		// Clear and level-up flags are stored here and read later by CheckClearDungeon and
		// CheckLevelUp.
		var is_clear = dic.Get<bool>( "clear" );

		App.my.dungeon.is_clear = is_clear;
		App.my.dungeon.is_levelup = dic.Get<bool>( "levelup" );

		if( is_clear == true ) {
			App.acm.CheckAchieve( Def.ACHIEVE_CLEAR_TYPE.DUNGEON_CLEAR, App.my.dungeon.dungeon_id, 1, false );
			App.acm.CheckAchieve( Def.ACHIEVE_CLEAR_TYPE.RANDOM_DUNGEON_CLEAR, -1, 1, false );
			// clear_point is overwritten only when the dungeon is cleared; otherwise the earlier
			// value stays.
			var clear_point = dic.Get<Dictionary<string, object>>( "clear_point" );
			App.my.dungeon.clear_point = clear_point;
		}
		// clear_reward becomes null unless this is a first clear, which decides in
		// OnAniDungeonTouched whether the clear dialog appears.
		var first_clear = dic.Get<bool>( "first_clear" );
		if( first_clear == true ) {
			var reward = dic.Get<List<object>>( "clear_reward" );
			App.my.dungeon.clear_reward = reward;
		}
		else {
			App.my.dungeon.clear_reward = null;
		}

		// The party cards are updated from the reply before any scene or potion effect uses them.
		var party = dic.Get<List<object>>( "src_party" );
		App.my.InvalidatePartyCard( party );

		// Battle steps continue in their battle scene, carrying the is_win field. Non-battle steps
		// stay on this screen.
		switch( App.my.dungeon.step_reward.brt ) {
		case Def.BATTLE_TYPE.NORMAL:
		case Def.BATTLE_TYPE.RARE: {
			var param = new Dictionary<string, object> {
				{ "battle_mode", Def.BATTLE_MODE.BATTLE },
				{ "battle_type", App.my.dungeon.step_reward.brt },
				{ "dungeon_id", App.my.dungeon.dungeon_id },
				{ "is_win", is_win }
			};
			App.sm.Push( "pnl_battle_normal", param );
		}
		break;

		case Def.BATTLE_TYPE.BOSS: {
			var param = new Dictionary<string, object> {
				{ "battle_mode", Def.BATTLE_MODE.BATTLE },
				{ "dungeon_id", App.my.dungeon.dungeon_id },
				{ "is_win", is_win }
			};
			App.sm.Push( "pnl_battle_boss", param );
		}
		break;

		case Def.BATTLE_TYPE.RAID: {
			var param = new Dictionary<string, object> {
				{ "battle_mode", Def.BATTLE_MODE.BATTLE },
				{ "dungeon_id", App.my.dungeon.dungeon_id },
				{ "is_win", is_win }
			};
			App.sm.Push( "pnl_battle_raid_boss", param );
		}
		break;

		default: {
			// The discovery effect is replayed on the party slots with uid 0, so every occupied
			// slot is affected.
			if( App.my.dungeon.step_reward.drt != Def.DISCOVERY_TYPE.none ) {
				if( App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_heal_all ||
						App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_heal_all_max ) {
					ApplyPotion( 0 );
				}
				else if( App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_heal_without_death ) {
					ApplyPotion_Without_Death( 0 );
				}
				else if( App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_outer ||
						 App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_heaven ||
						 App.my.dungeon.step_reward.drt == Def.DISCOVERY_TYPE.hp_by_kind_devildom ) {
					ApplyKindPotion( 0 );
				}
			}

			// Refreshes the screen, then restarts the mission, level-up and clear check chain for
			// the next step.
			UpdateDungeon();
			CheckingProcess();
		}
		break;
		}

		// Runs after every branch, including the battle scene pushes.
		App.my.InvalidateInfoPanel();
	}
}
