/*
 * Simulates a whole card battle between a player party and an enemy party in one pass and records
 * every animation, sound and number change into a BattleSequence for later playback. InitBattle
 * sets up both sides and a fresh sequence. StepAll applies party bonuses and writes the opening
 * scenes through StartBattle. It then alternates Step and TokenProcess until one side has no
 * living card, and finally reverts the temporary card effects. Each action goes through Attack,
 * which rolls an action type, picks targets, collects attacker (A) and reaction (R) options from
 * the card option table, and accumulates ap/dp/hp deltas on the cards before ApplyDamage commits
 * them. Those deltas live on the shared BattleCard objects, so the order of collect, apply, commit
 * and reset inside Attack matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class BattleLogic {
	/// <summary>
	/// One side of the battle: the title id that the party bonus code reads, plus that side's card
	/// list.
	/// </summary>
	public struct BATTLE_USER_INFO{
		public int	title_id;
		public List<BattleCard> cards;

		void Init(){
			title_id = 0;
			cards = null;
		}
	}

	public BATTLE_USER_INFO p1_info;	// 플레이어 파티.
	public BATTLE_USER_INFO p2_info;	// 적 파티.
	/// <summary>
	/// The caller's party list as given, without supporters; bonuses, title cut scenes and reverts
	/// work on it, while p1_info.cards is a separate list that can also hold supporters.
	/// </summary>
	private List<BattleCard> party;

	public BattleSequence battle_seq;	// 전투의 전체 시퀀스.

	/// <summary>
	/// Assigned by the three-argument InitBattle; StepAll removes these cards from p1_info.cards
	/// after the battle, and GetCardPos places them from M_1 onward.
	/// </summary>
	private List<BattleCard> s_cards = new List<BattleCard>();		// p1_info cards 필드에서 보조카드를 이동 시키고자 할때만 필요하다.

	/// <summary>
	/// Filled only when InitBattle is called with make_temp_list; AddRange does not clear first, so
	/// successive such calls keep appending.
	/// </summary>
	private List<BattleCard> tmp_cards = new List<BattleCard>();	// 재계전전투에사용하는 카드들 리스트.

	private BATTLE_WINNER winner;	// 승리자.
	private Token token;
	/// <summary>
	/// Starts at 1 in Clear and goes up each time both sides have used up their attack order.
	/// </summary>
	private int turn;
	/// <summary>
	/// Index of the next player card to act; GetAttackCard advances it, TokenProcess resets it to 0
	/// at the end of a round.
	/// </summary>
	private int p1_current_order;	// 이 변수를 기반으로 공격하는 순서를 매긴다.
	private int p2_current_order;	// 이 변수를 기반으로 공격하는 순서를 매긴다.
	private bool is_boss_battle;	// 보스전 이면 true;
	private bool is_boss_raid_battle;
	/// <summary>
	/// Counted only for player attacks in boss raid battles and read through GetHitCount.
	/// </summary>
	private int cur_hit;
	/// <summary>
	/// Running total of HP lost by raid boss cards (classfiy 7); Clear does not reset it, so it
	/// carries across battles on the same instance.
	/// </summary>
	public float total_damage;
	/// <summary>
	/// Ids that Check_Part_Destroy steps through when it changes the first enemy card's id.
	/// </summary>
	public List<int> raid_boss_ids;
	/// <summary>
	/// Starts at 1; StartBattle plays one part-destroy animation for each level above 1.
	/// </summary>
	private int part_destroy_level = 1;

	public List<BattleCard> PlayerCards { get { return p1_info.cards; } }
	public List<BattleCard> EnemyCards { get { return p2_info.cards; } }
	public List<BattleCard> SupportCards { get { return s_cards; } }
	public List<BattleCard> TempCards { get { return tmp_cards; } }
	public BATTLE_WINNER Winner { get { return winner; } }
	/// <summary>
	/// Judges a single card, not the battle: true when classfiy is 7, 3 or the BOSS value. Such
	/// cards get an extra action, boss-weighted action rolls and the fixed B_3 position.
	/// </summary>
	public bool IsBossBattle(BattleCard bc) { return bc.classfiy == 7 || bc.classfiy == 3 || bc.classfiy == (int)CARD_CLASSIFY.BOSS; }

	/// <summary>
	/// Resets only the turn state and both card lists; s_cards, tmp_cards, total_damage, cur_hit
	/// and part_destroy_level keep their values.
	/// </summary>
	public void Clear(){
		p1_info.cards = null;
		p2_info.cards = null;
		token = Token.Player;
		turn = 1;
		winner = BATTLE_WINNER.NONE;
		p1_current_order = p2_current_order = 0;
	}

	/// <summary>
	/// Keeps the caller's list in party and puts a separate list with the same cards into
	/// p1_info.cards, so later removals from p1_info.cards leave the caller's list unchanged.
	/// </summary>
	public void SetParty(List<BattleCard> party){
		this.party = party;
		p1_info.cards = new List<BattleCard>();
		p1_info.cards.AddRange (party);
	}

	// InitBattle seq 리스트를 만들기 위해.
	public void InitBattle(BATTLE_USER_INFO party, BATTLE_USER_INFO enemy, bool make_temp_list = false, bool is_boss_raid_battle = false, bool is_pvp = false)
	{
		// Clear runs first so a reused instance starts from turn 1 with the player holding the
		// token.
		Clear ();
		// 참여자와 적 정보 세팅 끝.
		this.party = party.cards;
		p1_info.cards = new List<BattleCard>();
		p1_info.cards.AddRange(party.cards);
		p1_info.title_id = party.title_id;

		// The struct is copied, but its card list is the caller's list, so enemy cards changed
		// during the battle are the caller's objects.
		this.p2_info = enemy;

		// Set only by the BOSS classify value; it picks the E_1 or E_1_N base position in
		// GetCardPos and is separate from the per-card IsBossBattle test.
		is_boss_battle = p2_info.cards.Find(c=>c.classfiy==(int)CARD_CLASSIFY.BOSS)!=null;

		battle_seq = new BattleSequence(); // 이것이 가장 하단부로 가면 기능적으로는 문제 없어 보이지만, 한 타이밍 늦어진 부분을 유도할수도 있다.

		this.is_boss_raid_battle = is_boss_raid_battle;

		if (make_temp_list) {
			tmp_cards.AddRange (party.cards);
		}
		else{
			tmp_cards.Clear ();
		}
	}

	/// <summary>
	/// Supporters are appended after the party members, so they act last in the player order. This
	/// overload leaves is_boss_raid_battle and tmp_cards as they were.
	/// </summary>
	public void InitBattle(BATTLE_USER_INFO party, BATTLE_USER_INFO enemy, List<BattleCard> supporters)
	{
		Clear ();
		// 참여자와 적 정보 세팅 끝.
		this.party = party.cards;
		p1_info.cards = new List<BattleCard>();
		p1_info.cards.AddRange(party.cards);
		p1_info.cards.AddRange (supporters); // 보조 카드.
		p1_info.title_id = party.title_id;

		this.p2_info = enemy;

		// s_cards holds the caller's supporters list itself; StepAll uses it to take the
		// supporters back out of p1_info.cards.
		s_cards = supporters;

		is_boss_battle = p2_info.cards.Find(c=>c.classfiy==(int)CARD_CLASSIFY.BOSS)!=null;

		battle_seq = new BattleSequence(); // 이것이 가장 하단부로 가면 기능적으로는 문제 없어 보이지만, 한 타이밍 늦어진 부분을 유도할수도 있다.
	}

	// step based on index;;
	public bool StepAll()
	{
		// 교감을 위한 변수 발동.
		BATTLE_USER_INFO pAsPlayer;
		// The title here comes from the signed-in user's info, not from p1_info.title_id, which
		// StartBattle uses for the title cut scene.
		pAsPlayer.cards = this.party;
		pAsPlayer.title_id = App.my.user_info.Get_Title();

		// 파티 보너스 세팅
		// 기존에 선언했던 party_bonus call과 기능은 같다.
		App.fm.party_bonus_effect.EffectOn(pAsPlayer, p2_info.cards, is_boss_raid_battle);


		// Bonuses go on the party list without supporters and on every enemy card;
		// ClearBattleEffect reverts exactly these two lists.
		party.ForEach (bc => {
			bc.ApplyPartyBonus();
		});

		p2_info.cards.ForEach (bc => {
			bc.ApplyPartyBonus();	
		});
		// 파티 보너스 세팅 끝.

		StartBattle ();

		// The enemy side is checked first, so if one action leaves both sides with no living card,
		// the player is the winner. Each pass runs one Step: either an action or a skipped slot.
		while (winner == BATTLE_WINNER.NONE) {
			if (p2_info.cards.Find (c => !c.isDeath) == null) {
				winner = BATTLE_WINNER.PLAYER;
				break;
			} else if (p1_info.cards.Find (c => !c.isDeath) == null) {
				winner = BATTLE_WINNER.ENEMY;
				break;
			} else {
				var step_result = Step ();
				TokenProcess (step_result);
			}
		}

		// The win or lose sound and the end marker are recorded before any card state is reverted.
		bool b_win = winner == BATTLE_WINNER.PLAYER;
		battle_seq.AddSound( b_win ? Def.SOUND.se_win : Def.SOUND.se_lose );
		battle_seq.AddBattleEnd ();

		// 보조 카드들은 지운다.
		s_cards.ForEach (s => p1_info.cards.Remove (s));

		// Party bonuses, passives, statuses and party options are reverted only after recording
		// ends, so the recorded numbers include them.
		ClearBattleEffect ();

		return b_win;
	}

	/// <summary>
	/// Returns the non-zero option ids of the first enemy card as strings; for options {0, 12, 0}
	/// the result is ["12"]. An empty result skips the weakness cut scene.
	/// </summary>
	private List<string> GetBossWeak() {
		List<string> ret = new List<string>();
		
		foreach( int val in p2_info.cards[0].all_options ) {
			if( val != 0 )
				ret.Add( val.ToString() );
		}
		
		return ret;
	}

	public int GetHitCount(){
		return cur_hit;
	}

	/// <summary>
	/// Reads two part-destroy records. A non-zero value at index 0 marks an event; then a zero at
	/// index 1 raises part_destroy_level, and any other value moves the first enemy card to the
	/// next id in raid_boss_ids. For example, [1,0] and [1,5] give level 2 and the id
	/// raid_boss_ids[1]. Needs at least one enemy card and enough entries in raid_boss_ids.
	/// </summary>
	public void Check_Part_Destroy( List<object> pd_1, List<object> pd_2 )
	{
		List<object> tmp = pd_1;

		int cur_boss_id_idx = 0;
		// 보스 레이드 파츠 파괴 이벤트 체크.
		for (int i = 0; i < 2; i++) {
			if ( tmp.Get<int> (0)!=0) {
				if( tmp.Get<int>(1)==0 ) {
					part_destroy_level += 1;
				} else {
					cur_boss_id_idx++;
					p2_info.cards[0].id = raid_boss_ids[ cur_boss_id_idx ];
				}
			}

			tmp = pd_2;
		}
	}

	/// <summary>
	/// Position is a base value plus the card's index in its own list: the third enemy of a
	/// non-boss battle gets E_1_N + 2. Supporters are tested first because they also sit in
	/// p1_info.cards, and they are indexed within s_cards from M_1.
	/// </summary>
	public BattleSequence.CardPos GetCardPos(BattleCard bc){
		var isP1 = p1_info.cards.Contains(bc);

		List<BattleCard> list;
		BattleSequence.CardPos pos;
		if (s_cards.Contains (bc)) {
			list = s_cards;
			pos = BattleSequence.CardPos.M_1;
		} else if (isP1) {
			list = p1_info.cards;
			pos = BattleSequence.CardPos.P_1;
		} else {

			list = p2_info.cards;
			pos = is_boss_battle?BattleSequence.CardPos.E_1:BattleSequence.CardPos.E_1_N;
		}

		// Boss-type cards take the B_3 slot whatever list they are in.
		if ( IsBossBattle(bc) )
			return BattleSequence.CardPos.B_3;
		
		return (BattleSequence.CardPos)((int)pos +	list.IndexOf(bc));
	}

	/// <summary>
	/// GetAttackCard advances the order even for a dead card, so a dead slot uses up a step with no
	/// action, and TokenProcess decides whether the token moves on.
	/// </summary>
	private STEP_RESULT Step(){
		/* p1_info.token 이 Player일 경우 p1_info.cards 에서 가져오고 아니면
		 * Enemy 면 p2_info.cards 에서 가져온다.
		 * 가져오고, 가져올 자리 다음 부터 첫 카드를 다시 가져와서 턴을 넘긴다.
		 */

		var isP1Token = token == Token.Player;
		var srcc = GetAttackCard ();

		// Null means this side has run through its whole order for the round.
		if (srcc == null)
			return isP1Token ? STEP_RESULT.P1_EMPTY : STEP_RESULT.P2_EMPTY;

		if (srcc.isDeath)
			return isP1Token ? STEP_RESULT.P1_IS_DEAD : STEP_RESULT.P2_IS_DEAD;

		BattleCardAction (isP1Token, srcc);
		return	isP1Token ? STEP_RESULT.P1_ATTACKED : STEP_RESULT.P2_ATTACKED;
	}

	/// <summary>
	/// Records the opening in order: enemy cards and their info, the raid intro with part-destroy
	/// and weakness scenes, player cards, the title bonus cut scene, then the battle start marker.
	/// </summary>
	private void StartBattle(){
		// 전투 시작.
		// 카드 등장.
		p2_info.cards.ForEach (bc => {
			battle_seq.AddCreateCard(GetCardPos(bc), bc.id, bc.AP, bc.ap, bc.DP, bc.dp, bc.HP, bc.hp, bc.Skills, bc.rarity);
		});

		p2_info.cards.ForEach ((bc) => {
			battle_seq.AddUpdateCardInfo(GetCardPos(bc), bc);
		});

		// 보스 레이드 시작 모션.
		if (is_boss_raid_battle) {
			battle_seq.AddBossRaidStartAni();
			battle_seq.AddSeperator ();

			// Plays the animations for levels already destroyed; at level 3 it uses the first
			// enemy id + 1 and + 2.
			for (int i = 1; i < part_destroy_level; i++) {
				battle_seq.AddBossRaidPartDestory( p2_info.cards[0].id + i );
				battle_seq.AddSeperator ();
			}

			// 보스 약점 시작 컷신.
			var boss_weak = GetBossWeak();
			if( boss_weak.Count != 0 ) {
				battle_seq.AddBossWeakCutScene( boss_weak, true );
				battle_seq.AddBossWeakCutScene( boss_weak, false );
			}
		}

		p1_info.cards.ForEach (bc => {
			battle_seq.AddCreateCard(GetCardPos(bc), bc.id, bc.AP, bc.ap, bc.DP, bc.dp, bc.HP, bc.hp, bc.Skills, bc.rarity);
		});

		p1_info.cards.ForEach ((bc) => {
			battle_seq.AddUpdateCardInfo(GetCardPos(bc), bc);
		});

		// 파티 패시브 컷씬.
		// 교감 먼저 진행 하도록 한다.
		battle_seq.AddSeperator ();
		// Only living party members count for the title bonus. Each is wrapped in a new
		// BattleCard, so the bonus check works on separate objects rather than the real battle
		// cards.
		var pList = party.FindAll (c => !c.isDeath);
		var pListAsCard = pList.ConvertAll (c => c as Card);
		BattleLogic.BATTLE_USER_INFO pAsPlayer;
		pAsPlayer.cards = pListAsCard.ConvertAll (c => new BattleCard (c));
		pAsPlayer.title_id = p1_info.title_id;	// clear 할때가 아니라서 이렇게 해놓음.

		// Reads party[0], so the party must not be empty. Whether the first member is alive is
		// passed as a separate condition.
		var validTitleBonus = App.fm.party_bonus_cond.GetValidBattleBonus(pAsPlayer, !party[0].isDeath, false);

		if (validTitleBonus.Count != 0) {
			battle_seq.AddBonusCutScene (validTitleBonus, true, false);
			battle_seq.AddBonusCutScene (validTitleBonus, false, false);
		}

		battle_seq.AddSeperator ();
		battle_seq.AddBattleStart ();
		battle_seq.AddSeperator ();
	}

	/// <summary>
	/// The living-card filters make new lists, so cards that die during this action stay in these
	/// lists until the action ends, which is how Attack can still record their deaths.
	/// </summary>
	private void BattleCardAction(bool is_p1_token, BattleCard srcc){

		var dst_cards = is_p1_token?p2_info.cards:p1_info.cards;
		var party_cards = is_p1_token?p1_info.cards:p2_info.cards;

		dst_cards = dst_cards.FindAll (bc => !bc.isDeath);
		party_cards = party_cards.FindAll (bc => !bc.isDeath);

		// 실제 공격들의 반영.
		Attack(srcc, dst_cards, party_cards);
		// The hit counter counts player actions in raid battles, not individual targets.
		if (is_p1_token && is_boss_raid_battle) {
			battle_seq.AddHit ();
			cur_hit += 1;
		}

		// 보스가 중형 체력 몹으로 계수 되었을 때, 해당 아래를 반영 해주도록 하자.
		if (IsBossBattle (srcc) && !srcc.isDeath) {
			// A boss-type card that survives its action acts once more against the opponents still
			// alive; party_cards is not filtered again.
			dst_cards = dst_cards.FindAll(bc=>!bc.isDeath);
			if (dst_cards.Count > 0) {
				Attack (srcc, dst_cards, party_cards);
			}
		}
	}

	/// <summary>
	/// 공격 연출. 본격 적인 공격의 연출.
	/// </summary>
	/// <param name="srcc">Srcc.</param>
	/// <param name="dst_cards">Destination List</param>
	/// <param name="party_cards">Party cards.</param>
	private void Attack( BattleCard srcc, List<BattleCard> dst_cards, List<BattleCard> party_cards ){
		// ---- 여기서부터 개별 스킬의 여파에 대한 시퀀스 저장이 필요하다.
		// 전진.
		battle_seq.AddStepForward (GetCardPos (srcc));
		// Attack records one full action in a fixed order: step forward, target choice, A and R
		// option collection, skill or hit damage, option application, display, first commit with
		// death scenes, death reactions and revives, a second commit, then the step back.
		battle_seq.AddSeperator ();

		// 타겟들 찾기.
		List<BattleCard> dstcs = GetTargetBattleCards (srcc, dst_cards, party_cards);

		// A_OPTION 발동 체크.
		var sos = AOptionEffectProcess (srcc, dstcs, party_cards, dst_cards);

		// INVOKE 시퀀스 날려주기.
		battle_seq.AddEffect (GetCardPos (srcc), BattleSequence.Effect.Invoke);
		battle_seq.AddSeperator ();

		// R_OPTION 발동 체크.
		var sros = ROptionEffectProcess (srcc, dstcs, party_cards, dst_cards);

		// 스킬의 효과 적용 시작.
		AttackApplyProcess( srcc, dstcs, party_cards, dst_cards );

		// A_OPTION 적용/ 자벤저스한 카드 리스트도 적용/ 체력이 0이되면 override 상태를 해제할 수 있다.
		AOptionApplyProcess (sos);

		// 데이터 변경 + hp_damage + ignore_roption
		// 데이터만 변경하는 곳으로 해서 연출을 모아준다.
		IgnoreROptionDelete (sros);
		// IgnoreROptionDelete runs after AOptionApplyProcess because an A option can set
		// ignore_roption on a target; reactions owned by such a target are dropped before they
		// apply.
		ROptionApplyProcess (sros);

		// 공격자와 대상들의 데미지 연출.
		AttackerDamageEffectProcess (srcc, party_cards, dstcs, dst_cards);

		// INVOKE 해준다.
		ROptionInvokeEffectProcess (sros);

		// 주체 데미지 연출적용.
		SrccDamageEffectProcess (srcc);

		// 본격적인 체력 반영.
		// 스킬의 데미지가 연출로 드러나는 부분.
		party_cards.ForEach (p_bc => ApplyDamage (p_bc)); // No MC Logic.
		// Each commit is followed by ResetDamageFactor so the second round only carries deltas
		// produced by death reactions. ignore_dp and revive_hp are kept until ResetBattleFactor.
		dst_cards.ForEach ( e_bc => ApplyDamage (e_bc, true)); // No MC Logic.
		party_cards.ForEach (p_bc => ResetDamageFactor (p_bc)); // No MC Logic.
		dst_cards.ForEach (dstc => ResetDamageFactor (dstc)); // No MC Logic.

		// Taken after the first commit; the second death pass looks only at these survivors, so a
		// card that already died gets one Death event.
		var damaged_dsts = dst_cards.FindAll (cd => cd.isDeath == false);
		var damaged_parties = party_cards.FindAll (cd => cd.isDeath == false);

		// 살아 있든지 죽어 있든지, 피해를 입은 사람들 사라지는 연출 살려주기.
		foreach (var c in party_cards) {
			// Death events are recorded for every card that is dead after the first commit,
			// whether or not it was targeted.
			if (c.isDeath) {
				battle_seq.Death (GetCardPos (c));
				battle_seq.AddSeperator ();
			}
		}
		foreach (var c in dst_cards) {
			if (c.isDeath) {
				battle_seq.Death (GetCardPos (c));
				battle_seq.AddSeperator ();
			}
		}


		// 사망 카드 activity.
		DiedOptionApplyProcess( sros );

		// sro_reaction_card processing.
		AfterROptionDamageEffectProcess ( sros );

		// sro_energy_reaction_card by 방어시전 or 중독
		AfterDeadDamageEffectProcess(srcc, damaged_parties, dstcs, damaged_dsts);

		// 마지막 스킬 주체에 대한 AP HP DP 연출. & 주는 데미지 계산.
		SrccDamageEffectProcess (srcc);

		// 본격적인 체력 반영.
		party_cards.ForEach (p_bc => ApplyDamage (p_bc)); // No MC Logic.
		// Second commit for deltas added by death reactions and the after-death display.
		dst_cards.ForEach (e_bc => ApplyDamage (e_bc, true)); // No MC Logic.
		party_cards.ForEach (p_bc => ResetDamageFactor (p_bc)); // No MC Logic.
		dst_cards.ForEach (dstc => ResetDamageFactor (dstc)); // No MC Logic.

		// Only cards that survived the first commit can produce a new Death event here.
		foreach (var c in damaged_dsts) {
			if (c.isDeath) {
				battle_seq.Death (GetCardPos (c));
				battle_seq.AddSeperator ();
			}
		}
		foreach (var c in damaged_parties) {
			if (c.isDeath) {
				battle_seq.Death (GetCardPos (c));
				battle_seq.AddSeperator ();
			}
		}

		// flag 옵션들 함.
		party_cards.ForEach (p_bc => ResetBattleFactor (p_bc));
		// Targets are reset on their own as well, because skill targets such as the attacker
		// itself may not be in dst_cards.
		dst_cards.ForEach (e_bc => ResetBattleFactor (e_bc));
		foreach (var dstc in dstcs)
			ResetBattleFactor (dstc);

		// 사망한 사람을 제외한 나머지를 돌아오게 하는 연출을 해줄 필요가 있다.
		// 최종적인 사망/생존을 판별하여 연출로 처리한다.
		battle_seq.AddStepBackward (GetCardPos (srcc));
		// The attacker steps back first and dies in place if a reaction killed it.
		if (srcc.isDeath) {
			battle_seq.Death (GetCardPos (srcc));
		}
		battle_seq.AddSeperator ();
	}

	/// <summary>
	/// After an action or an empty side, the token goes to the enemy, or back to the player. When
	/// both orders are used up, it also resets the orders, adds a turn and records a relocation.
	/// With 3 player and 2 enemy cards: P0, E0, P1, E1, P2, then the enemy is empty, so round 2
	/// starts with the player.
	/// </summary>
	private void TokenProcess(STEP_RESULT step_result){
		switch (step_result) {
		// 플레이어 카드들이 모두 죽었을 때 체크.;
		case STEP_RESULT.P1_IS_DEAD:
			//턴을 뒤로 넘겨준다.
			if (p1_current_order >= p1_info.cards.Count)
				token = Token.Enemy;
			// A dead player card keeps the token with the player side until the player order runs
			// out.
			break;

		// 적 카드들이 모두 죽었을 때 체크.;
		case STEP_RESULT.P2_IS_DEAD:
			// 턴을 뒤로 넘겨준다.
			if (p2_current_order >= p2_info.cards.Count)
				token = Token.Player;            
			break;

		default:
			if(token == Token.Player)					// 바로 넘어간다.
				token = Token.Enemy;
			else {
				if (p2_current_order >= p2_info.cards.Count && p1_current_order >= p1_info.cards.Count) {
					p1_current_order = p2_current_order = 0;
					++turn;
					battle_seq.AddReLocation();
					battle_seq.AddSeperator();
				}

				token = Token.Player;
			}
			break;
		}
	}

	/// <summary>
	/// Returns the card at the current index and then advances it; once the index reaches the list
	/// size it returns null and no longer advances.
	/// </summary>
	private BattleCard GetAttackCard(){
		if (token == Token.Player) {
			if (p1_current_order >= p1_info.cards.Count)
				return null;

			return p1_info.cards [p1_current_order++];
		} else {
			if (p2_current_order >= p2_info.cards.Count)
				return null;

			return p2_info.cards [p2_current_order++];
		}
	}

	/// <summary>
	/// Gets the target battle cards. Processes Random the only left, recording result;
	/// </summary>
	/// <returns>The target battle cards.</returns>
	/// <param name="srcc">Srcc.</param>
	/// <param name="dst_cards">Destination List.</param>
	private List<BattleCard> GetTargetBattleCards(BattleCard srcc,List<BattleCard> dst_cards){
		// Picks one random living target first, then replaces it with the whole list for
		// all-target skills or a boss special attack.
		List<BattleCard> ret = new List<BattleCard> ();

		// 목표물 처리.
		// 현재 생존자 중에서. 랜덤으로 처리 하나만 공격. 일단은 적중 공격도 포함.
		int ridx = App.rand.Range(0, dst_cards.Count);
		ret.Add (dst_cards [ridx]);

		var atk_type = GetActionType (srcc);
		srcc.action_type = atk_type;
		switch (atk_type) { // 어떤 액션을 선택했나.
		case  Def.ACTION_TYPE.SKILL_1:
		case  Def.ACTION_TYPE.SKILL_2:
		case  Def.ACTION_TYPE.SKILL_3:
			// 어떤 스킬 선택.
			var skill_id = srcc.Skills[(int)atk_type];
			srcc.action_id = skill_id;
			var target = (Def._TARGET)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.target, skill_id);

			// 선택한 스킬에 따른 결과 변화.
			if (target == Def._TARGET.ENEMY_ALL || target == Def._TARGET.PARTY_ALL) {
				ret = dst_cards;
			}
			break;

		case  Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK:
			ret = dst_cards;
			break;
		}

		return ret;
	}

	/// <summary>
	/// Gets the target battle cards. Processes Random the only left;
	/// </summary>
	/// <returns>The target battle cards.</returns>
	/// <param name="srcc">Srcc.</param>
	/// <param name="dst_cards">Destination List.</param>
	private List<BattleCard> GetTargetBattleCards(BattleCard srcc, List<BattleCard> dst_cards, List<BattleCard> party_cards){
		// Rolls the action type and stores it on the card for later steps. A boss special hits all
		// living opponents, a skill asks Find_Skill_Target, and a normal or critical hit picks one
		// random opponent. The result may be dst_cards or party_cards itself rather than a new
		// list.
		List<BattleCard> ret = new List<BattleCard> ();
		var atk_type = GetActionType (srcc);
		srcc.action_type = atk_type;

		if (atk_type == Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK) {
			ret = dst_cards;
		} else { // boss special attack는 아닌 경우.
			if( atk_type == Def.ACTION_TYPE.SKILL_1 || (atk_type == Def.ACTION_TYPE.SKILL_2 || atk_type == Def.ACTION_TYPE.SKILL_3) ) {
				var skill_id = srcc.Skills[(int)atk_type];
				srcc.action_id = skill_id;
				var target = App.db.Get<Def._TARGET>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.target, skill_id);

				ret = Find_Skill_Target (target, srcc, null, party_cards, dst_cards);
			} else {
				int ridx = App.rand.Range(0, dst_cards.Count);
				ret.Add (dst_cards [ridx]);
			}
		}

		return ret;
	}

	/// <summary>
	/// Skills record a cut scene and then an effect placed by the skill's effect_pos; other actions
	/// record a sound and a hit effect per target. Then every card with a pending delta gets a buff
	/// or shake effect and its numbers, except the attacker, which SrccDamageEffectProcess shows
	/// later.
	/// </summary>
	private void AttackerDamageEffectProcess( BattleCard srcc, List<BattleCard> party, List<BattleCard> dstcs, List<BattleCard> enemy_list){
		var atk_type_10 = srcc.action_type;

		var toF = (atk_type_10 == Def.ACTION_TYPE.SKILL_1 || atk_type_10==Def.ACTION_TYPE.SKILL_2 || atk_type_10==Def.ACTION_TYPE.SKILL_3);

		if (toF) {
			// 원래는 스킬 연출이 나와야 한다.
			var skill_id = srcc.action_id;

			battle_seq.AddSkillCutScene (GetCardPos (srcc), srcc.id, skill_id);
			battle_seq.AddSeperator ();

			var skill_ef_pos = (Def._EFFECT_POS)App.db.Get<int> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.effect_pos, skill_id);

			switch (skill_ef_pos) {
			case Def._EFFECT_POS.NONE:
				break;

			case Def._EFFECT_POS.SINGLE:
				dstcs.ForEach(dstc=>battle_seq.AddSkill(GetCardPos(dstc), srcc.action_id));


				break;

			case Def._EFFECT_POS.GROUP:
				// The zone is the side holding the first target, so dstcs must not be empty here.
				var pos = p1_info.cards.Contains (dstcs [0]) ? BattleSequence.ZonePos.PlayerZone : BattleSequence.ZonePos.EnemyZone;
				battle_seq.AddSkillZone (pos, skill_id);
				break;
			case Def._EFFECT_POS.WHOLE:
				battle_seq.AddSkillZone (BattleSequence.ZonePos.WholeZone, skill_id);
				break;
			}

			battle_seq.AddSeperator ();
		} else {	// 평타일 경우 몇가지 기존 방식을 유지할 필요가 있다.
			SoundEffectProcess (atk_type_10);

			foreach (var dstc in dstcs) {
				BattleSequence.Effect ef;
				if (srcc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK)
					ef = BattleSequence.Effect.Cri_Attacked;
				else
					ef = BattleSequence.Effect.Attacked;

					battle_seq.AddEffect (GetCardPos (dstc), ef);
			}
		}

		// parties
		foreach (var ally in party) {
			if (srcc != ally) {	// only ally.
				// Cards with no pending change get no effect.
				if( ally.ap_damage != 0f || ally.dp_damage != 0f || ally.hp_damage != 0f ) {// all of them are 0. ap and dp are may needed to considered originally.
					BattleSequence.Effect ef;
					// Any positive delta counts as a buff: ap_damage +5 with hp_damage -30 plays
					// the buff sound, while hp_damage -30 alone plays the shake.
					if( ally.ap_damage > 0f || ally.dp_damage > 0f || ally.hp_damage > 0f ) {
						battle_seq.AddSound( Def.SOUND.se_burf );	// burf the mind

						ef = BattleSequence.Effect.burf;
					} else {
						battle_seq.AddSound (Def.SOUND.se_normal_damage); // normal damage
						ef = BattleSequence.Effect.Shake_by_attack;
					}
					battle_seq.AddEffect ( GetCardPos (ally), ef);

					DamageEffectProcess (ally, false);
				}
			}
		}

		foreach (var enemy in enemy_list) {
			if (enemy.ap_damage != 0f || enemy.dp_damage != 0f || enemy.hp_damage != 0f) {// all of them are 0. ap and dp are may needed to considered originally.
				BattleSequence.Effect ef;
				if (enemy.ap_damage > 0f || enemy.dp_damage > 0f || enemy.hp_damage > 0f) {
					battle_seq.AddSound( Def.SOUND.se_burf );	// burf the mind
					ef = BattleSequence.Effect.burf;
				} else {
					battle_seq.AddSound (Def.SOUND.se_normal_damage); // normal damage
					ef = BattleSequence.Effect.Shake_by_attack;
				}
				battle_seq.AddEffect ( GetCardPos (enemy), ef);

				DamageEffectProcess (enemy, false);
			}
		}

		battle_seq.AddSeperator ();
	}

	// 사망한 이후에 변동사항
	// 공경(보너스카드 한정), 달빛, 방어 시전 or 체력 15% 이하, 중독, 회피(사용할지 상의 -체력0 이하)
	private void AfterDeadDamageEffectProcess( BattleCard srcc, List<BattleCard> party, List<BattleCard> dstcs, List<BattleCard> enemy_list ){
		// Uses the same display rules as AttackerDamageEffectProcess, but runs after death
		// reactions and only over cards that were alive after the first commit.
		foreach (var ally in party) {
			if (srcc != ally) {	// only ally.
				if( ally.ap_damage != 0f || ally.dp_damage != 0f || ally.hp_damage != 0f ) {// all of them are 0. ap and dp are may needed to considered originally.
					BattleSequence.Effect ef;
					if( ally.ap_damage > 0f || ally.dp_damage > 0f || ally.hp_damage > 0f ) {
						battle_seq.AddSound( Def.SOUND.se_burf );	// burf the mind

						ef = BattleSequence.Effect.burf;
					} else {
						battle_seq.AddSound (Def.SOUND.se_normal_damage); // normal damage
						ef = BattleSequence.Effect.Shake_by_attack;
					}
					battle_seq.AddEffect ( GetCardPos (ally), ef);

					DamageEffectProcess (ally, false);
				}
			}
		}

		foreach (var enemy in enemy_list) {
			if (enemy.ap_damage != 0f || enemy.dp_damage != 0f || enemy.hp_damage != 0f) {// all of them are 0. ap and dp are may needed to considered originally.
				BattleSequence.Effect ef;
				if (enemy.ap_damage > 0f || enemy.dp_damage > 0f || enemy.hp_damage > 0f) {
					battle_seq.AddSound( Def.SOUND.se_burf );	// burf the mind
					ef = BattleSequence.Effect.burf;
				} else {
					battle_seq.AddSound (Def.SOUND.se_normal_damage); // normal damage
					ef = BattleSequence.Effect.Shake_by_attack;
				}
				battle_seq.AddEffect ( GetCardPos (enemy), ef);

				DamageEffectProcess (enemy, false);
			}
		}

		battle_seq.AddSeperator ();
	}

	private void SoundEffectProcess( Def.ACTION_TYPE at ){
		Def.SOUND sound = GetSound (at);

		if (sound == Def.SOUND.se_none)
			return;

		battle_seq.AddSound (sound);
	}

	/// <summary>
	/// Skill actions map to se_none, so SoundEffectProcess adds no sound for them; their sound
	/// comes from the skill cut scene path.
	/// </summary>
	private Def.SOUND GetSound( Def.ACTION_TYPE at ){
		switch (at) {
			case Def.ACTION_TYPE.NORMAL_ATTACK:
				return Def.SOUND.se_normal_damage;

		case Def.ACTION_TYPE.CRITICAL_ATTACK:
			return Def.SOUND.se_cri_damage;

		case Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK:
			return Def.SOUND.se_mass_normal_damage;
				
			default : return Def.SOUND.se_none;
		}
	}

	/// <summary>
	/// Normal, critical and boss special hits set hp_damage to a negative value. This runs before
	/// AOptionApplyProcess and ROptionApplyProcess, so the option deltas add on top of the hit.
	/// </summary>
	private void AttackApplyProcess( BattleCard srcc, List<BattleCard> dstcs, List<BattleCard> party_list, List<BattleCard> enemy_list ){
		switch (srcc.action_type) {
			case Def.ACTION_TYPE.SKILL_1:
			case Def.ACTION_TYPE.SKILL_2:
			case Def.ACTION_TYPE.SKILL_3:
				var skill_id = srcc.action_id;
				dstcs.ForEach (dstc => {
					SkillProcess(skill_id, srcc, dstc, party_list, enemy_list);
				});

				// Benefits are processed once per skill use, after the damage for every target.
				SkillBenefitProcess(skill_id, srcc, dstcs, party_list, enemy_list);
				break;

			case Def.ACTION_TYPE.NORMAL_ATTACK:
				dstcs.ForEach (dstc => {
					dstc.hp_damage = -GetNormalAttackDamage(srcc, dstc);
				});
				break;

			case Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK:
				dstcs.ForEach (dstc => {
					dstc.hp_damage = -GetTotalAttackDamage(srcc, dstc);
				});
				break;

			case Def.ACTION_TYPE.CRITICAL_ATTACK:
				dstcs.ForEach (dstc => {
					dstc.hp_damage = -GetCriticalAttackDamage(srcc, dstc);
				});
				break;
		}
	}

	/// <summary>
	/// Only non-zero deltas are recorded, and each value passes through the same Get*Damage limits
	/// that ApplyDamage uses.
	/// </summary>
	private void DamageEffectProcess(BattleCard bc, bool is_reaction){
		var bc_pos = GetCardPos (bc);
		if(bc.ap_damage != 0f)
			battle_seq.AddAPDamage(bc_pos, GetApDamage (bc), is_reaction);

		if(bc.dp_damage != 0f)
			battle_seq.AddDPDamage(bc_pos, GetDpDamage (bc), is_reaction);

		if (bc.hp_damage != 0f)
			battle_seq.AddHPDamage (bc_pos, GetHpDamage (bc), is_reaction);
	}

	// 방어/버프 카드에 대한 dodge/burf 이펙트 체크
	private void SrccDamageEffectProcess(BattleCard srcc){
		// 쉴드를 이거 전에 펼치면 이 연출이 방해받는 경우가 발생하니까.
		if (srcc.ap_damage == 0f && srcc.dp_damage == 0f && srcc.hp_damage == 0f)
			return;

		// Any positive delta on the attacker is shown as a buff; otherwise it is shown as a hit,
		// with an extra shake marking it as a reaction.
		if ( srcc.ap_damage > 0f || srcc.dp_damage > 0f || srcc.hp_damage > 0f ) {
			battle_seq.AddSound( Def.SOUND.se_burf );	// burf the mind
			battle_seq.AddEffect (GetCardPos (srcc), BattleSequence.Effect.burf);
		} else {
			battle_seq.AddSound (Def.SOUND.se_normal_damage);
			BattleSequence.Effect ef;
			if (srcc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK)
				ef = BattleSequence.Effect.Cri_Attacked;
			else
				ef = BattleSequence.Effect.Attacked;

			battle_seq.AddEffect (GetCardPos (srcc), ef);
			battle_seq.AddEffect (GetCardPos (srcc), BattleSequence.Effect.Shake_by_reaction);
		}
		// Does not clear the deltas; Attack calls this twice, with a commit and ResetDamageFactor
		// between the calls.
		DamageEffectProcess (srcc, true);
		battle_seq.AddSeperator ();
	}

	private bool Check_DP_Ignore_Exception( int skill_id, BattleCard c ) {
		bool is_exception = false;

		var skill_exception = (Def.SKILL_EXCEPTION)App.db.Get<int> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.exception, skill_id);

		switch (skill_exception) {
		case Def.SKILL_EXCEPTION.DP_ZERO:
			// Only the DP_ZERO exception is recognised: it matches when the target's current DP is
			// 0 or less.
			if( c.DP <= 0 )
				is_exception = true;
			break;
		}
		
		return is_exception;
	}

	private void SkillProcess( int skill_id, BattleCard srcc, BattleCard dst, List<BattleCard> party_liat, List<BattleCard> enemy_list ){
		// DP ignore is added to the target first, so GetHpDamage later uses the reduced DP.
		var skill_ignore_dp = (Def.SKILL_IGNORE_DP)App.db.Get<int> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.ignore_dp, skill_id);
		float ignore_amount = 0f;
		if ( skill_ignore_dp != Def.SKILL_IGNORE_DP.NONE ) {
			ignore_amount = App.db.Get<float> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.ignore_amount, skill_id);
			Apply_Ignore_DP(dst, skill_ignore_dp, ignore_amount);
		}


		// damage의 종류.
		var dmg_bases = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.damage_base, skill_id).ConvertAll(o => (Def.SKILL_DAMAGE_BASE)(int)o);
		// Damage starts as the sum of the attacker's stats listed in damage_base. STATIC adds 0 so
		// that the factor below becomes a flat amount.
		float dmg = 0f;
		dmg_bases.ForEach (d => dmg += ConvertDmgBaseToStatus (d,srcc));

		// 반드시 양 수를 체크해야한다. 뒤의것이 0일 수 있기 때문에.
		var dmg_amounts = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.damage_amount, skill_id).ConvertAll(o=>Convert.ToSingle(o));
		float dmg_factor = 1f;
		// Two amounts give a random factor between them, one amount is used as is, and none leaves
		// the factor at 1.
		if (dmg_amounts.Count == 2) {
			dmg_factor = App.rand.Range (dmg_amounts [0], dmg_amounts [1]);
		} else if (dmg_amounts.Count == 1) {
			dmg_factor = dmg_amounts [0];
		} else {
			dmg_factor = 1f;
		}

		// 종족 간극에 의한 증폭 발생 시스템.
		var skill_req_specialize = (Def.SKILL_REQ_SPECIALIZE)App.db.Get<int> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.req_specialize, skill_id);
		if (skill_req_specialize != Def.SKILL_REQ_SPECIALIZE.NONE) {
			// The req_specialize value is used directly as a Def.KIND. A target of that kind makes
			// special_damage replace the factor.
			var o_kind = (Def.KIND)skill_req_specialize;
			var spe_dmg = App.db.Get<float>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.special_damage, skill_id);
			if (CheckReq_Kind(dst, o_kind))
				dmg_factor = spe_dmg;
		} else if (skill_ignore_dp != Def.SKILL_IGNORE_DP.NONE
		           && skill_ignore_dp != Def.SKILL_IGNORE_DP.NONE
		           && Check_DP_Ignore_Exception (skill_id, dst)) {
			var suc_ef = App.db.Get<float> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.exception_dmg_per, skill_id);
			dmg_factor = suc_ef;
		}

		// With bases [AP], AP 100 and a factor of 1.3, damage is 130. With bases [STATIC] and an
		// amount of 50, damage is 0 + 50. A non-STATIC list holding STATIC later still multiplies.
		if (dmg_bases [0] == Def.SKILL_DAMAGE_BASE.STATIC) {	// 고정 뎀일 경우에만 그냥 더해서 넣어지도록 적용해보자.
			dmg += dmg_factor;
		} else {
			dmg *= dmg_factor;
		}

		// Subtracted so it adds onto any damage already pending on the target from this action.
		dst.hp_damage -= dmg;
	}

	private void SkillBenefitProcess( int skill_id, BattleCard srcc, List<BattleCard> skill_dsts, List<BattleCard> party_liat, List<BattleCard> enemy_list ){
		// benefit이 있으면.
		// skill dst에서 benefit을 적용 시킨다. 대상.

		var benefit_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_type, skill_id).ConvertAll(o=>(Def._BENEFIT_TYPE)(int)o);
		// A first benefit entry of NONE means the skill has no benefits.
		if (benefit_list == null || benefit_list[0] ==  Def._BENEFIT_TYPE.NONE)
			return;

		var bft_target_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_target, skill_id).ConvertAll(o => (Def._TARGET)(int)o);
		var bft_dmg_base_list = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_dmg_base, skill_id).ConvertAll (o=>(Def.SKILL_BENEFIT_DMG_BASE)(int)o);

		var bft_amount_list_as_o = App.db.Get<List<object>>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.benefit_amount, skill_id);
		var bft_amount_list = bft_amount_list_as_o.ConvertAll (o => Convert.ToSingle (o));

		// bft_list / bft_target_list / bft_dmg_base
		if (benefit_list.Count != bft_target_list.Count
		    || bft_target_list.Count != bft_dmg_base_list.Count) {
			// Mismatched benefit, target or base list lengths skip all benefits of the skill; the
			// amount list is not checked against them.
			return;
		}

		// Apply each.
		var b_random_one = false;
		List<BattleCard> team = new List<BattleCard> (); // dummy.
		for (int i = 0; i < benefit_list.Count; i++) {
			var bft_target_cards = new List<BattleCard>(); // zero initialized.
			// The first skill target is passed as the reference card for ATTACKER and ENEMY_TARGET
			// benefit targets.
			bft_target_cards = Find_Skill_Target (bft_target_list [i], srcc, skill_dsts [0], party_liat, enemy_list);
			if (i == 0) {
				// When the first benefit picks one random card (PARTY_ONE or ENEMY_RANDOM), that
				// pick is reused for every later entry, so [PARTY_ONE, PARTY_ALL] puts both
				// benefits on the same single ally.
				if (bft_target_list [0] == Def._TARGET.PARTY_ONE
				    || bft_target_list [0] == Def._TARGET.ENEMY_RANDOM) {
					team = bft_target_cards;
					b_random_one = true;
				}
			}

			if (b_random_one) {
				team.ForEach (bc => Apply_Benefit (benefit_list [i], srcc, bc, bft_amount_list [i], bft_dmg_base_list [i]));
			} else {
				bft_target_cards.ForEach (bc => Apply_Benefit (benefit_list [i], srcc, bc, bft_amount_list [i], bft_dmg_base_list [i]));
			}

			bft_target_cards.ForEach (bc => DebugEmptyLogger.Log("tartget_name: " + bc.Name));
		} // E_O_F for loop.
	}

	// hp_damage, ap_damage, dp_damage, critical_rate, critical_amount_damage, skill_operating_rate
	private void Apply_Benefit( Def._BENEFIT_TYPE type, BattleCard srcc, BattleCard dstc, float amount, Def.SKILL_BENEFIT_DMG_BASE dmg_base ){
		// With a recognised dmg_base the value is stat × amount. For example, MY_AP_PER with
		// amount 0.2 and AP 150 adds 30, and the _PER types add this value the same way as the
		// plain types. Rate types always add the raw amount.
		var factor = 1f;
		var b_success_confirmed = true;

		// 배수 효과.
		switch (dmg_base) {
		case Def.SKILL_BENEFIT_DMG_BASE.MY_AP_PER:
			factor = srcc.AP * amount;
			break;

		case Def.SKILL_BENEFIT_DMG_BASE.MY_DP_PER:
			factor = srcc.DP * amount;
			break;

		case Def.SKILL_BENEFIT_DMG_BASE.MY_HP_PER:
			factor = srcc.hp * amount;
			break;

		case Def.SKILL_BENEFIT_DMG_BASE.TARGET_AP_PER:
			factor = dstc.AP * amount;
			break;

		case Def.SKILL_BENEFIT_DMG_BASE.TARGET_DP_PER:
			factor = dstc.DP * amount;
			break;

		case Def.SKILL_BENEFIT_DMG_BASE.TARGET_HP_PER:
			factor = dstc.hp * amount;
			break;

		default:
			b_success_confirmed = false;
			break;
		}

		if (b_success_confirmed) {
			switch (type) {
			case Def._BENEFIT_TYPE.AP:
				dstc.ap_damage += factor;
				break;

			case Def._BENEFIT_TYPE.DP:
				dstc.dp_damage += factor;
				break;

			case Def._BENEFIT_TYPE.HP:
				dstc.hp_damage += factor;
				break;

			case Def._BENEFIT_TYPE.DMG:
				dstc.hp_damage += factor;
				break;

			// quotient.
			case Def._BENEFIT_TYPE.AP_PER:
				dstc.ap_damage += factor;
				break;

			case Def._BENEFIT_TYPE.DP_PER:
				dstc.dp_damage += factor;
				break;

			case Def._BENEFIT_TYPE.HP_PER:
				dstc.hp_damage += factor;
				break;

			case Def._BENEFIT_TYPE.DMG_PER:
				dstc.hp_damage += factor;
				break;

			case Def._BENEFIT_TYPE.CRITICAL_RATE:
				dstc.critical_rate += amount;
				break;

			case Def._BENEFIT_TYPE.CRITICAL_DMG:
				dstc.critical_amount_damage += amount;
				break;

			case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE:
				dstc.skill_operating_rate += amount;
				break;
			}
		} else {
			// Without a recognised base, the amount is used directly, and the _PER types treat it
			// as a multiplier: AP_PER 1.2 on AP 100 adds 20.
			switch (type) {
			case Def._BENEFIT_TYPE.AP:
				dstc.ap_damage += amount;
				break;

			case Def._BENEFIT_TYPE.DP:
				dstc.dp_damage += amount;
				break;

			case Def._BENEFIT_TYPE.HP:
				dstc.hp_damage += amount;
				break;

			case Def._BENEFIT_TYPE.DMG:
				dstc.hp_damage += amount;
				break;

				// quotient.
			case Def._BENEFIT_TYPE.AP_PER:
				dstc.ap_damage += dstc.AP * (amount - 1f);
				break;

			case Def._BENEFIT_TYPE.DP_PER:
				dstc.dp_damage += dstc.DP * (amount - 1f);
				break;

			case Def._BENEFIT_TYPE.HP_PER:
				dstc.hp_damage += dstc.HP * (amount - 1f);
				break;

			case Def._BENEFIT_TYPE.DMG_PER:
				// Scales the damage already pending: hp_damage -50 with 1.5 adds -25, giving -75.
				dstc.hp_damage += dstc.hp_damage * (amount - 1f);
				break;

			case Def._BENEFIT_TYPE.CRITICAL_RATE:
				dstc.critical_rate += amount;
				break;

			case Def._BENEFIT_TYPE.CRITICAL_DMG:
				dstc.critical_amount_damage += amount;
				break;

			case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE:
				dstc.skill_operating_rate += amount;
				break;
			}
		}
	}

	/// <summary>
	/// Adds to ignore_dp rather than replacing it, so several sources in one action add up.
	/// PROPORTION and IGNORE use dp, the value that ApplyDamage's DP limit is built on, not the
	/// current DP.
	/// </summary>
	private void Apply_Ignore_DP( BattleCard c, Def.SKILL_IGNORE_DP ignore_type, float ignore_amount ){
		switch (ignore_type) {
		case Def.SKILL_IGNORE_DP.CONST:
			c.ignore_dp += ignore_amount;
			break;
		case Def.SKILL_IGNORE_DP.PROPORTION:
			c.ignore_dp += c.dp * ignore_amount;
			break;
		case Def.SKILL_IGNORE_DP.IGNORE:
			c.ignore_dp += c.dp;
			break;
		}
	}

	/// <summary>
	/// PARTY_ALL and ENEMY_ALL return the caller's list itself. Which list counts as party or enemy
	/// depends on the caller, since ROptionEffectProcess passes them swapped. An unlisted target
	/// yields an empty list.
	/// </summary>
	private List<BattleCard> Find_Skill_Target( Def._TARGET target, BattleCard srcc, BattleCard dstc, List<BattleCard> party_list, List<BattleCard> enemy_list ){
		List<BattleCard> dstcs = new List<BattleCard> ();

		switch (target) {
		case Def._TARGET.MYSELF:
			dstcs.Add (srcc);
			break;
		case Def._TARGET.PARTY_ONE:
			int ridx = App.rand.Range (0, party_list.Count);
			dstcs.Add (party_list [ridx]);
			break;
		case Def._TARGET.PARTY_ALL:
			dstcs = party_list;
			break;
		case Def._TARGET.ATTACKER:
			dstcs.Add (dstc);
			break;
		case Def._TARGET.ENEMY_TARGET:
			// Without a reference card, ENEMY_TARGET falls back to a random enemy.
			if (dstc == null) {
				ridx = App.rand.Range (0, enemy_list.Count);
				dstcs.Add (enemy_list [ridx]);
			}
			else
				dstcs.Add (dstc);
			break;
		case Def._TARGET.ENEMY_RANDOM:
			ridx = App.rand.Range (0, enemy_list.Count);
			dstcs.Add (enemy_list [ridx]);
			break;
		case Def._TARGET.ENEMY_ALL:
			dstcs = enemy_list;
			break;
		case Def._TARGET.EVERYONE:
			party_list.ForEach (d => dstcs.Add (d));
			enemy_list.ForEach (d => dstcs.Add (d));
			break;
		}

		return dstcs;
	}

	/// <summary>
	/// AP and DP use the current values, HP uses hp (the limit HP is held under), and unlisted
	/// bases give 0.
	/// </summary>
	private float ConvertDmgBaseToStatus( Def.SKILL_DAMAGE_BASE b, BattleCard srcc ){
		float ret_val = 0f;
		switch (b) {
		case Def.SKILL_DAMAGE_BASE.AP:
			ret_val = srcc.AP;
			break;
		case Def.SKILL_DAMAGE_BASE.DP:
			ret_val = srcc.DP;
			break;
		case Def.SKILL_DAMAGE_BASE.HP:
			ret_val = srcc.hp;
			break;
		case Def.SKILL_DAMAGE_BASE.STATIC:
			ret_val = 0f;
			break;

		default:
			break;
		}

		return ret_val;
	}

	/// <summary>
	/// For each target and each option of the attacker, the option must have an active trigger
	/// type, pass its chance roll and meet its requirement. Its effect animation plays once per
	/// option id. The saved entry is skipped when the same option, attacker and target sequence is
	/// already stored, so an ALL_ATT_TARGET option hitting three targets is saved, and later
	/// applied, once.
	/// </summary>
	private List<SavedOption> AOptionEffectProcess( BattleCard srcc, List<BattleCard> dstcs, List<BattleCard> party_list, List<BattleCard> enemy_list ){
		// 우선 각 옵션들 확인.
		var saved_options_actions = new List<SavedOption> ();

		// operated effect type.
		var ef_executed = new List<int>();

		foreach (var dstc in dstcs) {
			int option_id;
			foreach (var o in srcc.all_options) {
				// 옵션 선택.
				option_id = o;
					
				// 발동 조건 체크.
				if (IsValidAOption (option_id) && IsOptionChanced (option_id)) {
					bool b_validConfirmed = false;
					// b_validConfirmed becomes true only for a DIED requirement and is stored as
					// the entry's dead_reaction.
					if(Check_Option_Trig_Req(option_id, srcc, dstc, ref b_validConfirmed)) {

						var dest = (Def._TARGET)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target, option_id);
						// 대상 탐색.
						List<BattleCard> target_list = new List<BattleCard>();
						switch (dest) {
						// ATTACKER leaves the list empty, so no entry is saved for it.
						case Def._TARGET.ATTACKER:
							break;
						case Def._TARGET.ALL_ATT_TARGET:
							target_list = dstcs;
							break;
						case Def._TARGET.NORMAL_ATT_TARGET: //  normal_attack/ critical_attack
							if( srcc.action_type == Def.ACTION_TYPE.NORMAL_ATTACK
							   || srcc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK )
								target_list = dstcs;
							break;
						case Def._TARGET.SKILL_ATT_TARGET:
							if( (srcc.action_type == Def.ACTION_TYPE.SKILL_1 || srcc.action_type == Def.ACTION_TYPE.SKILL_2 || srcc.action_type == Def.ACTION_TYPE.SKILL_3) )
								target_list = dstcs;
							break;
						default:
							target_list = Find_Option_ApplyTarget(dest, srcc, dstc, party_list, enemy_list);
							break;
						}

						// C.O.P일 경우.
						if (IsCopAOption (option_id)) {
							bool is_suc = false; // 이게 false인 상태로 남아 있다면, 발동을 하지 않는다.
							var target_card_list = App.db.Get<List<object>> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_card, option_id)
							                           .ConvertAll (tc => Convert.ToInt32 (tc));
							if (target_card_list.Count > 0) {
								// A new list is used, so the list from Find_Skill_Target, which for
								// ALL targets is the caller's party or enemy list, stays as it is.
								target_list = new List<BattleCard> ();
								foreach (var card_id in target_card_list) {
									// Only the current target is tested against the listed card
									// ids; no match skips the option for this target, and an empty
									// id list keeps the targets found above.
									if (dstc.id == card_id) {
										target_list.Add (dstc);
										is_suc = true;
									}
								}

								if (!is_suc)
									continue;
							}
						}

						if (target_list.Count != 0) {
							// 같은 옵션의 효과 연출은 한 번만 나오도록 한다.
							if (!ef_executed.Contains (option_id)) {
								ef_executed.Add (option_id);
								var ef = App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.effect_type, option_id);
								if (ef != 0) {
									var ef_cast = (BattleSequence.Effect)ef;
									battle_seq.AddEffect (GetCardPos (srcc), ef_cast);
									battle_seq.AddSeperator ();
								}
							}

							// Dedupe compares the option id, the attacker's carduid and the target
							// list in order through CheckActeeList.
							if (!saved_options_actions.Any(so=>so.option_id==option_id && so.actor.carduid==srcc.carduid && CheckActeeList(so.actee_list, target_list)))
								saved_options_actions.Add (new SavedOption (option_id, srcc, target_list, b_validConfirmed));
						}
					}
				}
			}
		}

		return saved_options_actions;
	}

	/// <summary>
	/// Lists match only when they have the same length and the same carduid at each index.
	/// </summary>
	private bool CheckActeeList( List<BattleCard> actee_list, List<BattleCard> target_list ){
		if (actee_list.Count == target_list.Count) {
			for (int i=0;i<actee_list.Count;++i) {
				if (actee_list [i].carduid != target_list [i].carduid)
					return false;
			}
		} else
			return false;

		return true;
	}

	/// <summary>
	/// 옵션 발동 조건 체크.
	/// </summary>
	/// <returns><c>true</c> if requirement match; otherwise, <c>false</c>.</returns>
	/// <param name="id">Option identifier.</param>
	/// <param name="srcc">attacker card</param>
	/// <param name="dstc">attactee card</param>
	private bool Check_Option_Trig_Req(int id, BattleCard srcc, BattleCard dstc, ref bool dead_reaction, bool is_Aopt = true){
		// For A options, srcc is the attacker and dstc the target. For R options the caller passes
		// the reacting card first and the attacker second, and is_Aopt false makes the NORMAL,
		// SKILL and rarity checks look at the attacker. Health checks always read the first card,
		// and kind checks the second. An unlisted requirement fails.
		bool ret = false;

		var req = (Def.OPT_REQUIRE) App.db.Get<int> ( DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.require, id );

		switch (req) {
		case Def.OPT_REQUIRE.NONE:
			ret = true;
			break;

		case Def.OPT_REQUIRE.HIGHER_RANKER:
		case Def.OPT_REQUIRE.LOWER_RANKER:
		case Def.OPT_REQUIRE.SAME_RANKER:
			// HIGHER_RANKER matches when the first card's rank is above the second's, and equal
			// ranks match SAME_RANKER.
			ret = (req == CheckReq_Rank_Compare (srcc, dstc));
			break;

		case Def.OPT_REQUIRE.NORMAL:
			var bc = is_Aopt ? srcc : dstc;
			ret = CheckReq_Attack_Normal (bc);
			break;

		case Def.OPT_REQUIRE.SKILL:
			bc = is_Aopt ? srcc : dstc;
			ret = CheckReq_Attack_Skill (bc);
			break;

		case Def.OPT_REQUIRE.HIGHER_AP:
		case Def.OPT_REQUIRE.LOWER_AP:
			// HIGHER_AP matches when the second card's AP is above the first card's. Equal AP
			// returns NONE, which matches neither.
			ret = (req == CheckReq_AP_Compare (srcc, dstc));
			break;

		case Def.OPT_REQUIRE.HP_90PER:
			ret = CheckReq_health (0.9f, srcc);
			break;

		case Def.OPT_REQUIRE.HP_HALF:
			ret = CheckReq_health (0.5f, srcc);
			break;

		case Def.OPT_REQUIRE.HP_15PER:
			ret = CheckReq_health (0.15f, srcc);
			break;

		case Def.OPT_REQUIRE.RARITY_UQ_R:
			bc = is_Aopt ? srcc : dstc;
			var rarity_list = new List<Def.RARITY> ();
			rarity_list.Add (Def.RARITY.unique);
			rarity_list.Add (Def.RARITY.rare);
			ret = CheckReq_Rarity (bc, rarity_list);
			break;

		case Def.OPT_REQUIRE.RARITY_C_UC:
			bc = is_Aopt ? srcc : dstc;
			rarity_list = new List<Def.RARITY> ();
			rarity_list.Add (Def.RARITY.uncommon);
			rarity_list.Add (Def.RARITY.common);
			ret = CheckReq_Rarity (bc, rarity_list);
			break;

		case Def.OPT_REQUIRE.KIND_HEAVEN:
			ret = CheckReq_Kind (dstc, Def.KIND.heaven);
			break;

		case Def.OPT_REQUIRE.KIND_DEVILDOM:
			ret = CheckReq_Kind (dstc, Def.KIND.devildom);
			break;

		case Def.OPT_REQUIRE.KIND_OUTER:
			ret = CheckReq_Kind (dstc, Def.KIND.outer);
			break;

		case Def.OPT_REQUIRE.DIED:
			// A death requirement holds only while the card has revived fewer than 5 times, and it
			// marks the entry as a death reaction.
			if (srcc.revive_count < 5) {
				dead_reaction = true;
				ret = true;
			}
			break;
		}

		return ret;
	}

	// option targets, skill targets.
	private List<BattleCard> Find_Option_ApplyTarget( Def._TARGET type, BattleCard srcc, BattleCard dstc, List<BattleCard> party_list, List<BattleCard> enemy_list ){
		return Find_Skill_Target (type, srcc, dstc, party_list, enemy_list);
	}

	private Def.OPT_REQUIRE CheckReq_Rank_Compare(BattleCard srcc, BattleCard dstc){
		if (srcc.rank > dstc.rank) {
			return Def.OPT_REQUIRE.HIGHER_RANKER;	// srcc, A-Option / dstc, R-Option.
		}
		if (srcc.rank < dstc.rank) {
			return Def.OPT_REQUIRE.LOWER_RANKER;
		}
		return Def.OPT_REQUIRE.SAME_RANKER;
	}

	private Def.OPT_REQUIRE CheckReq_AP_Compare(BattleCard srcc, BattleCard dstc){
		if(srcc.AP < dstc.AP){
			return Def.OPT_REQUIRE.HIGHER_AP;
		}
		if (srcc.AP > dstc.AP) {
			return Def.OPT_REQUIRE.LOWER_AP;
		}
		return Def.OPT_REQUIRE.NONE;
	}

	private bool CheckReq_Attack_Skill(BattleCard bc){
		if (bc.action_type == Def.ACTION_TYPE.SKILL_1
		    || bc.action_type == Def.ACTION_TYPE.SKILL_2
		    || bc.action_type == Def.ACTION_TYPE.SKILL_3)
			return true;

		return false;
	}

	private bool CheckReq_Attack_Normal(BattleCard bc){
		// Boss special and critical hits count as normal attacks for option requirements.
		if (bc.action_type == Def.ACTION_TYPE.NORMAL_ATTACK
		    || bc.action_type == Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK
		    || bc.action_type == Def.ACTION_TYPE.CRITICAL_ATTACK)
			return true;

		return false;
	}

	// per hp % 15%, 50%, 90% near values
	private bool CheckReq_health(float per, BattleCard bc) {
		// With hp 1000, HP_HALF matches at a current HP of 500 or lower.
		return  bc.HP <= bc.hp * per;
	}

	private bool CheckReq_Rarity(BattleCard bc, List<Def.RARITY> rarity_list){
		return rarity_list.Contains (bc.rarity);
	}

	private bool CheckReq_Kind(BattleCard bc, Def.KIND kind){
		return bc.kind == kind;
	}

	private void AOptionApplyProcess( List<SavedOption> sos ){
		sos.ForEach (so => 
			OptionProcess (so, true)
		);
	}

	/// <summary>
	/// Applies one saved option to each of its cards. Amounts come from the actor's item data for
	/// item options, otherwise from the option table. The optional base multiplies the amount by a
	/// stat or by pending damage, and the result is added to the stat the option names.
	/// </summary>
	private void OptionProcess( SavedOption so, bool isAOption ){
		var status_target = (Def._BENEFIT_TYPE)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_status, so.option_id);
		var excess_source = (Def.OPT_DMG_BASE)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_dmg_base, so.option_id);
		var ignore_dp = (Def.SKILL_IGNORE_DP)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.dp_ignore, so.option_id);
		var ignore_amount = 0f;
		var factor_amnt = 0f;

		// itm/cop설정
		if (IsItemOption (so.option_id)) { 
			if (ignore_dp != Def.SKILL_IGNORE_DP.NONE)
				ignore_amount = so.actor.GetItemAmount (so.option_id) [0];	// default is 0. none option.
			
			factor_amnt = so.actor.GetItemAmount (so.option_id) [0];
		} else {
			ignore_amount = App.db.Get<float> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.dp_ignore_amount, so.option_id) ;
			factor_amnt = App.db.Get<float> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_work, so.option_id);
		}

		so.actee_list.ForEach (actee => {
			// The attacker role is the actor for A options and the actee for R options, so the
			// ATTACKER_ and VICTIM_ bases follow the real attacker and victim either way.
			var excess_dmg_target = (isAOption ? so.actor : actee);
			var excess_dmg_source = (isAOption ? actee : so.actor);

			var factor_dmg = factor_amnt;
			if(excess_source != Def.OPT_DMG_BASE.NONE) {
				switch(excess_source){
				case Def.OPT_DMG_BASE.ATTACKER_DMG_PER:
					// With the _DMG_PER bases the amount scales pending hp_damage: a factor of 0.2
					// on a victim with -100 pending gives -20. The hit from AttackApplyProcess is
					// already included by then.
					factor_dmg *= excess_dmg_target.hp_damage;
					break;
				case Def.OPT_DMG_BASE.VICTIM_DMG_PER:
					factor_dmg *= excess_dmg_source.hp_damage;
					break;
				case Def.OPT_DMG_BASE.ATTACKER_AP_PER:
					factor_dmg *= excess_dmg_target.AP;
					break;
				case Def.OPT_DMG_BASE.VICTIM_AP_PER:
					factor_dmg *= excess_dmg_source.AP;
					break;
				case Def.OPT_DMG_BASE.ATTACKER_DP_PER:
					factor_dmg *= excess_dmg_target.DP;
					break;
				case Def.OPT_DMG_BASE.VICTIM_DP_PER:
					factor_dmg *= excess_dmg_source.DP;
					break;
				case Def.OPT_DMG_BASE.ATTACKER_HP_PER:
					factor_dmg *= excess_dmg_target.hp;
					break;
				case Def.OPT_DMG_BASE.VICTIM_HP_PER:
					factor_dmg *= excess_dmg_source.hp;
					break;
				}
			}

			// True when the actor's pending HP change would bring it to 0 or below. Together with
			// the card's dead_reaction flag and an actee with the same id, HP gains go into
			// revive_hp instead of hp_damage.
			var is_hp_damage_process_now = so.actor.HP + GetHpDamage( so.actor ) <= 0f ? true : false;
			var is_invoker_this = is_hp_damage_process_now && so.actor.dead_reaction && so.actor.id == actee.id ? true : false;

			switch (status_target) {
			case Def._BENEFIT_TYPE.AP:
				actee.ap_damage += factor_dmg;
				break;
			case Def._BENEFIT_TYPE.DP:
				actee.dp_damage += factor_dmg;
				break;
			case Def._BENEFIT_TYPE.HP:
				if (!is_invoker_this)
					actee.hp_damage += factor_dmg;
				else
					actee.revive_hp += factor_dmg;
				break;
					// per
			case Def._BENEFIT_TYPE.AP_PER:
				actee.ap_damage += actee.AP * (factor_dmg - 1f);
				break;
			case Def._BENEFIT_TYPE.DP_PER:
				actee.dp_damage += actee.DP * (factor_dmg - 1f);
				break;
			case Def._BENEFIT_TYPE.HP_PER:
				if (!is_invoker_this)
					actee.hp_damage += actee.hp * (factor_dmg - 1f);
				else
					actee.revive_hp += factor_dmg;
				break;
			case Def._BENEFIT_TYPE.DMG:
				actee.hp_damage += factor_dmg;
				break;
			case Def._BENEFIT_TYPE.DMG_PER:
				// Unlike the benefit path, this multiplies pending damage outright: -100 with 1.5
				// becomes -150.
				actee.hp_damage *= factor_dmg;
				break;
			case Def._BENEFIT_TYPE.CRITICAL_RATE:
				actee.critical_rate += factor_dmg;
				break;
			case Def._BENEFIT_TYPE.CRITICAL_DMG:
				actee.critical_amount_damage += factor_dmg;
				break;
			case Def._BENEFIT_TYPE.SKILL_OPERATING_RATE:
				actee.skill_operating_rate += factor_dmg;
				break;
			case Def._BENEFIT_TYPE.IGNORE_REACTION:
				actee.ignore_roption = true;
				break;
			}

			// DP ignore from options adds to ignore_dp the same way as skill DP ignore.
			if (ignore_dp != Def.SKILL_IGNORE_DP.NONE) {
				Apply_Ignore_DP (actee, ignore_dp, ignore_amount);
			}
		});
	}

	// R_OPTION 발동 조건 체크. 카드별로.
	private List<SavedOption> ROptionEffectProcess( BattleCard srcc, List<BattleCard> dstcs, List<BattleCard> party_list, List<BattleCard> enemy_list ){
		// Each target that is not flagged ignore_roption checks its own reaction options against
		// the attacker. Unlike A options, entries are not deduplicated.
		var saved_roption_actions = new List<SavedOption> ();

		// 공격에 대한 상대방 R-option 체크.
		foreach (var dstc in dstcs) {
			if (dstc.ignore_roption){	// 용맹의 태세.
				continue;
			}
			foreach (var o in dstc.all_options) {
				// 체크.
				if (IsValidROption (o) && IsOptionChanced (o)) {
					bool b_validConfirmed = false;
					if(Check_Option_Trig_Req(o, dstc, srcc, ref b_validConfirmed, false)) {

						var dest = (Def._TARGET)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target, o);
						var target = Find_Option_ApplyTarget(dest, dstc, srcc, enemy_list, party_list);	// srcc는 enemy 입장. 목표 명시와 target의 관계가 반대이므로.

						var ef = App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.effect_type, o);
						var castef = (BattleSequence.Effect)ef;

						if (IsCopROption (o)) {
							bool is_suc = false; // 이게 false인 상태로 남아 있다면, 발동을 하지 않는다.
							var target_card_list = App.db.Get<List<object>> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.target_card, o)
								.ConvertAll (pdc => Convert.ToInt32 (pdc));
							if (target_card_list.Count > 0) {
								target = new List<BattleCard> ();
								foreach (var card_id in target_card_list) {
									if (srcc.id == card_id) {
										target.Add (srcc);
										is_suc = true;
									}
								}

								if (!is_suc)
									continue;
							}
						}
						// Death reactions play no effect here; their effect comes later through
						// AfterROptionDamageEffectProcess.
						if (!b_validConfirmed) {
							battle_seq.AddEffect (GetCardPos (dstc), castef);
							battle_seq.AddSeperator ();
						}
						saved_roption_actions.Add (new SavedOption (o, dstc, target, b_validConfirmed));
					}
				}
			}
		}

		return saved_roption_actions;
	}

	private void ROptionApplyProcess( List<SavedOption> saved_roption_lst ){
		foreach (var so in saved_roption_lst) {
			OptionProcess (so, false);
		}
	}

	/// <summary>
	/// Plays Invoke for the first damage-reflect reaction whose owner survives its pending HP
	/// change, then stops, so at most one Invoke is recorded.
	/// </summary>
	private void ROptionInvokeEffectProcess( List<SavedOption> saved_roption_lst ) {
		foreach (var so in saved_roption_lst) {
			// focus on effect type.
			var ef = App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.effect_type, so.option_id);
			var ef_cast = (BattleSequence.Effect)ef;
			switch (ef_cast) {
			case BattleSequence.Effect.DamageReflect:
				var bc = so.actor;
				// Uses the same DP- and HP-limited damage that ApplyDamage will commit.
				if (bc.HP + GetHpDamage (bc) > 0f) {  // card operate in this case.
					battle_seq.AddEffect (GetCardPos (bc), BattleSequence.Effect.Invoke);
					battle_seq.AddSeperator ();
					return;
				}
				break;
			}
		}
	}

	private void AfterROptionDamageEffectProcess( List<SavedOption> saved_roption_lst ) {
		foreach (var so in saved_roption_lst) {
			// 사망 카드 발동.
			var ef = App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.effect_type, so.option_id);
			// Runs after DiedOptionApplyProcess, which keeps only dead actors' death reactions and
			// fills their revive_hp.
			if (ef == (int)BattleSequence.Effect.Revive) {
				var bc = so.actor;
				if (bc.isDeath) {
					// 실제 체력 반영.
					battle_seq.AddEffect (GetCardPos (bc), BattleSequence.Effect.Invoke);
					battle_seq.AddSeperator ();

					battle_seq.AddEffect (GetCardPos (bc), BattleSequence.Effect.Revive);
					battle_seq.AddSeperator ();
					// revive_hp replaces the pending HP change, then the revive is shown and
					// committed at once.
					bc.hp_damage = bc.revive_hp;
					DamageEffectProcess (bc, true);
					battle_seq.AddSeperator ();

					ApplyDamage (bc);
				}
			}
		}
	}

	// cards
	private bool IsCopROption( int action_id ){
		var opt_trigger_type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);
		return opt_trigger_type == Def.OPT_TRIGGER_TYPE.COP_REACTIVE;
	}

	private bool IsCopAOption( int action_id ){
		var opt_trigger_type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);
		return opt_trigger_type == Def.OPT_TRIGGER_TYPE.COP_ACTIVE;
	}

	private bool IsValidAOption( int action_id ){
		// 조건이 맞는지만 검사
		var opt_trigger_type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);

		// Each of the four active trigger kinds counts as an A option; COP and item options also
		// pass through extra steps later.
		return opt_trigger_type == Def.OPT_TRIGGER_TYPE.ACTIVE
				|| opt_trigger_type == Def.OPT_TRIGGER_TYPE.ITM_ACTIVE
				|| opt_trigger_type == Def.OPT_TRIGGER_TYPE.COP_ACTIVE
				|| opt_trigger_type == Def.OPT_TRIGGER_TYPE.SET_ACTIVE;
	}

	private bool IsAOptionChanced( int action_id ){
		var chance = App.db.Get<float> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.chance_act, action_id);
		var chance_rolling = App.rand.Range (0f, 1f);
		return 0f <= chance_rolling && chance_rolling <= chance;
	}

	// 이제 A-O R-O LP-O를 한 번에 체크하는 것이 아니라
	// 옵션의 타입별로 체크를 해주도록 해야 한다. 상이한 타입의 옵션을 가진 카드가 나와 버렸기 때문.
	private bool IsOptionChanced( int id ){
		// An option id of 0 is an empty slot and never fires.
		if (id == 0)
			return false;
		var chance = App.db.Get<float>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.chance_act, id);
		var chance_rolling = App.rand.Range(0f, 1f);
		// Succeeds when the roll is at or below the table chance, so a chance of 0.3 fires about
		// 30% of the time.
		return 0f <= chance_rolling && chance_rolling <= chance;
	}

	// 아이템
	private bool IsItemAOption( int action_id ){
		var opt_trigger_type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);
		return opt_trigger_type == Def.OPT_TRIGGER_TYPE.ITM_ACTIVE;
	}
	private bool IsItemOption( int action_id ){
		var opt_trigger_type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);
		return opt_trigger_type == Def.OPT_TRIGGER_TYPE.ITM_ACTIVE || opt_trigger_type == Def.OPT_TRIGGER_TYPE.ITM_REACTIVE;
	}

	private bool IsValidROption( int action_id ){
		// An option id of 0 is an empty slot and is never treated as a reaction.
		if (action_id == 0)
			return false;

		// 조건과 체력 체크
		var opt_trigger_type = (Def.OPT_TRIGGER_TYPE)App.db.Get<int> (DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.opt_trigger_type, action_id);

		return opt_trigger_type == Def.OPT_TRIGGER_TYPE.REACTIVE
				|| opt_trigger_type == Def.OPT_TRIGGER_TYPE.ITM_REACTIVE
				|| opt_trigger_type == Def.OPT_TRIGGER_TYPE.COP_REACTIVE
				|| opt_trigger_type == Def.OPT_TRIGGER_TYPE.SET_REACTIVE;
	}

	private bool IsROptionChanced( int action_id ){
		if (action_id == 0)
			return false;

		var chance = App.db.Get<float>(DATA_DB.DT.CARD_OPTION, DATA_DB.CARD_OPTION.chance_act, action_id);
		var chance_rolling = App.rand.Range(0f, 1f);
		return 0f <= chance_rolling && chance_rolling <= chance;
	}

	// rate 기본 단위 0.1, rare, uncom, com, boss
	private Def.ACTION_TYPE GetActionType( BattleCard bc ){
		// Skills must have at least three entries, and an id of 0 in a slot gives that skill no
		// chance.
		int[] skill = bc.Skills;

		var s1_id = skill [0];
		var s2_id = skill [1];
		var s3_id = skill [2];

		// time based on skill_operating_rate.
		var ap = bc.skill_operating_rate;
		// skill_operating_rate is added to each equipped skill's chance, so buffs to it make every
		// equipped skill more likely.
		var s1_t = s1_id == 0 ? 0f : App.db.Get<float> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.chance_act, s1_id) + ap;
		var s2_t = s2_id == 0 ? 0f : App.db.Get<float> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.chance_act, s2_id) + ap;
		var s3_t = s3_id == 0 ? 0f : App.db.Get<float> (DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.chance_act, s3_id) + ap;

		var critical_rate = bc.critical_rate;

		// realize the choice factor
		var rate = App.rand.Range(0f, 1f);
	

		// 해당 rate가 높을 수록, rate가 낮을 수록 해당 방식은 위험하다.
		var skill1_rate = s1_t;
		// Thresholds are cumulative over one roll. With skill chances 0.1, 0.1 and an empty third
		// slot, the bands are 0–0.1 for SKILL_1 and 0.1–0.2 for SKILL_2, and SKILL_3 has none.
		var skill2_rate = skill1_rate + s2_t;
		var skill3_rate = skill2_rate + s3_t;
		// Critical takes critical_rate of what the skills leave: with a rate of 0.2 and skills up
		// to 0.2, the bound is 0.36, a band of 0.16.
		var critical_rate_g = critical_rate + (1f - critical_rate) * skill3_rate;
		var c_val = 1f;
		// Boss-type cards split the rest between normal and special: with a critical bound of
		// 0.36, the normal bound is 0.68, and rolls above it give a boss special attack. Other
		// cards use 1.
		if (IsBossBattle (bc))
			c_val = 0.5f + critical_rate_g / 2f;

		if (rate <= skill1_rate)
			return Def.ACTION_TYPE.SKILL_1;

		if (rate <= skill2_rate)
			return Def.ACTION_TYPE.SKILL_2;

		if (rate <= skill3_rate)
			return Def.ACTION_TYPE.SKILL_3;

		if (rate <= critical_rate_g)
			return Def.ACTION_TYPE.CRITICAL_ATTACK;

		if (rate <= c_val)
			return Def.ACTION_TYPE.NORMAL_ATTACK;

		return Def.ACTION_TYPE.BOSS_SPECIAL_ATTACK;
	}

	// get normal attack damage.
	
	// Save API
	private float GetNormalAttackDamage( BattleCard srcc, BattleCard dstc ){
		var factor = App.rand.Range (0.95f, 1.05f);
		// AP × a random 0.95–1.05 × (1 + rank difference / 10): AP 100, rank 5 against 3 and a
		// factor of 1 give 120.
		return srcc.AP * factor * (1f + (srcc.rank - dstc.rank) / 10f);
	}

	// Save API
	private float GetTotalAttackDamage( BattleCard srcc, BattleCard dstc ){
		var factor = App.rand.Range (0.25f, 0.45f);
		// Uses the same rank scaling with a 0.25–0.45 factor, because a boss special hits every
		// living opponent.
		return srcc.AP * factor * (1f + (srcc.rank - dstc.rank) / 10f);
	}

	// Save API
	private float GetCriticalAttackDamage( BattleCard srcc, BattleCard dstc ){
		var factor = App.rand.Range (0.95f, 1.05f);
		// A critical hit is a normal hit further multiplied by the attacker's
		// critical_amount_damage.
		return srcc.AP * factor * (1f + (srcc.rank - dstc.rank) / 10f) * srcc.critical_amount_damage;
	}

	private void ApplyDamage( BattleCard c, bool is_enemy = false){
		if (c.ap_damage != 0f) {
			// AP is kept between 0.7 and 1.5 times ap: ap 100 with AP 100 and -50 pending ends at
			// 70.
			var max_ap = c.ap * 1.5f;
			var min_ap = c.ap * 0.7f;
			c.AP += GetApDamage (c);
			if (c.AP > max_ap) {
				c.AP = max_ap;
			} else if (c.AP < min_ap) {
				c.AP = min_ap;
			}
		}

		if (c.hp_damage != 0f) {
			// Raid boss HP loss is added to total_damage; subtracting the negative HP change gives
			// a positive amount.
			if (is_boss_raid_battle && c.classfiy == 7)
				total_damage -= GetHpDamage (c);
			// HP is capped at hp here. GetHpDamage already stops it from going below 0.
			c.HP += GetHpDamage (c);
			if (c.HP > c.hp) {
				c.HP = c.hp;
			}
		}

		if (c.dp_damage != 0f) {
			var max_dp = c.dp * 1.5f;
			var min_dp = 0f;
			// DP is kept between 0 and 1.5 times dp.
			c.DP += GetDpDamage (c);
			if (c.DP > max_dp) {
				c.DP = max_dp;
			} else if (c.DP < min_dp) {
				c.DP = min_dp;
			}
		}

		// The running raid total is recorded after every commit on a raid boss, not once per
		// battle.
		if (is_boss_raid_battle && c.classfiy == 7 && total_damage > 0f)
			battle_seq.AddBossRaidDamage((int)total_damage);	// 보스레이드 데미지 appy.
	}

	private float GetApDamage( BattleCard c ){
		// Stops AP from being taken below zero.
		if (c.AP + c.ap_damage < 0f) {
			return -c.AP;
		}

		return c.ap_damage;
	}

	private float GetDpDamage( BattleCard c ){
		if (c.DP + c.dp_damage < 0f) {
			return -c.DP;
		}

		// A DP gain is capped at 1.5 times the current DP: DP 20 with +40 pending gives 30.
		var max_dp = c.DP * 1.5f;
		if (max_dp < c.dp_damage) {
			return max_dp;
		}

		return c.dp_damage;
	}


	private float GetHpDamage( BattleCard c ){
		var hp_dmg = c.hp_damage;			// 플러스, 마이너스의 유형이 있어서 이걸 해줄필요가 있다.

		// Healing passes through without DP reduction.
		if (hp_dmg >= 0f) {					// 회복.
			return hp_dmg;
		}

		// 숙달, 파훼
		var bc_dp_temp = c.DP;				// 스킬의 파훼만 이용하기 위해 temp 변수 대입.
		// Damage is first reduced by the current DP minus ignore_dp, not below 0: -100 with DP 40
		// and ignore 15 becomes -75.
		bc_dp_temp -= c.ignore_dp;		// 스킬의 파훼에 대한 변수 치환.
		if (bc_dp_temp < 0)					// dp가 음수가 되는 것을 방지.
			bc_dp_temp = 0f;

		hp_dmg += bc_dp_temp;

		// When DP absorbs the whole hit, no HP is lost.
		if (hp_dmg >= 0f) {
			return 0f;
		}

		// Loss is capped at the current HP, so -75 against HP 50 returns -50.
		if (c.HP + hp_dmg < 0f) {
			return -c.HP;
		}

		// default.
		return hp_dmg;
	}

	private void ResetDamageFactor(BattleCard c){
		// Clears only the pending stat deltas; ignore_dp, revive_hp and the flags stay until
		// ResetBattleFactor.
		c.ap_damage	= c.dp_damage = c.hp_damage = 0f;
	}

	private void ResetBattleFactor(BattleCard c){
		c.action_type = Def.ACTION_TYPE.NONE;

		// 0 하지 말아줘요...
		c.action_id = -1;

		c.ap_damage = c.dp_damage = c.hp_damage = 0f;
		// Clears the per-action state that ResetDamageFactor keeps, so the next action starts with
		// no DP ignore, revive amount or reaction flags.
		c.ignore_dp = c.revive_hp = 0f;
		c.ignore_roption = false;
		c.dead_reaction = false;
	}

	// 카드들 원래대로 돌려주기.
	private void ClearBattleEffect(){
		// Works on party, not p1_info.cards, matching the lists that StepAll applied bonuses to;
		// supporters are not reverted here.
		party.ForEach (bc => {
			bc.RevertPartyBonus();
		});
		
		p2_info.cards.ForEach (bc => {
			bc.RevertPartyBonus();	
		});

		// passive[friendship/ offensive] revert.
		party.ForEach (bc => {
			bc.PassiveRevert();
		});
		
		p2_info.cards.ForEach (bc => {
			bc.PassiveRevert();	
		});

		party.ForEach (bc => {
			bc.ClearStatus();
		});

		p2_info.cards.ForEach (bc => {
			bc.ClearStatus();	
		});

		party.ForEach (bc => {
			bc.ClearPartyOptions();
		});

		p2_info.cards.ForEach (bc => {
			bc.ClearPartyOptions();	
		});
	}

	public int GetTotalDamge() {
		// Convert.ToInt32 rounds the float to the nearest integer, with halves going to the even
		// number.
		return Convert.ToInt32 (total_damage);
	}

	// SavedOption : share the options of cards.
	public struct SavedOption {	// OPTION 이 돌아가는 데이터 - 직접 적용시킬 수 있는 + Flag.
		/// <summary>
		/// Collected during an action and applied later by OptionProcess. As a struct, List.Remove
		/// finds entries by comparing all fields.
		/// </summary>
		public int option_id;
		public BattleCard actor;
		public List<BattleCard> actee_list;
		/// <summary>
		/// Copied from b_validConfirmed, so it is true only for options with a death requirement;
		/// DiedOptionApplyProcess acts only on such entries.
		/// </summary>
		public bool dead_reaction;
		public SavedOption( int option_id, BattleCard actor, List<BattleCard> actee_list, bool dead_reaction ){
			this.option_id = option_id;
			this.actor =  actor;
			this.actee_list = actee_list;
			this.dead_reaction = dead_reaction;
		}
	}

	// Ignore reaction option definition.
	private void IgnoreROptionDelete( List<SavedOption> saved_roption_lst ) {
		// Walks backward so removals do not shift entries that are still to be checked.
		for (int i=saved_roption_lst.Count-1;i>=0;--i) {
			var saved_o = saved_roption_lst [i];
			if (saved_o.actor.ignore_roption)
				saved_roption_lst.Remove (saved_o);
		}
	}

	private void DiedOptionApplyProcess( List<SavedOption> saved_roption_lst ) {
		var remove_saved = new List<SavedOption>();


		foreach (var so in saved_roption_lst) {
			// A reaction fires only if its owner is now dead, is a death reaction, and has revived
			// fewer than 5 times. The count goes up on the card itself, because actor is a
			// reference.
			if (so.actor.isDeath && so.dead_reaction && so.actor.revive_count < 5) {
				// perform actions.
				OptionProcess (so, false);
				so.actor.revive_count++;
			} else
				remove_saved.Add (so);
		}

		// Everything else is dropped, so AfterROptionDamageEffectProcess sees only the death
		// reactions that just fired.
		foreach (var remove_so in remove_saved)
			saved_roption_lst.Remove (remove_so);
	}


	public enum CARD_CLASSIFY {
		NORMAL = 0,
		/// <summary>
		/// IsBossBattle also treats the values 3 and 7 as boss-type, beyond these two members.
		/// </summary>
		BOSS = 1
	}

	/// <summary>
	/// Step returns only the empty, dead and attacked results.
	/// </summary>
	public enum STEP_RESULT{ NONE, P1_WIN, P2_WIN, P1_IS_DEAD, P2_IS_DEAD, P1_EMPTY, P2_EMPTY, P1_ATTACKED, P2_ATTACKED }

	public enum Token{
		Player,
		Enemy,
	}

	public enum PART_DESTROY_EVT {
		YES = 0,
		NO
	}

	public enum PART_DESTROY_NUM {
		NONE = 0,
		LEVEL_1,
		LEVEL_2
	}
}
