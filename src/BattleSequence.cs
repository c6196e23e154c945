using System.Collections.Generic;

/////////////////////////////////////////////////////////
// 전투장면 연출 스크립트
// 화면 갱신 명령을 순서대로 쌓아 두고 재생하는 데 쓴다
//
public class BattleSequence : ListOfObjectList {

	// 카드 배치 위치 (아군>적군 순서)
	public enum CardPos : int {
		/// <summary>
		/// Player slots 0-5 and enemy slots 6-11 are contiguous, so the enemy slot is the player
		/// slot plus 6.
		/// </summary>
		P_1=0, P_2, P_3, P_4, P_5, P_6,
		E_1=6, E_2, E_3, E_4, E_5, E_6,
		/// <summary>
		/// B and M slots carry on from 12 and 17 so every CardPos value stays distinct across all
		/// groups.
		/// </summary>
		B_1=12, B_2, B_3, B_4, B_5,
		M_1=17, M_2,
		/// <summary>
		/// Enemy base of a non-boss battle: the player draws enemies only on E_1..E_6.
		/// </summary>
		E_1_N=E_1
	};

	public enum ZonePos : byte { PlayerZone=0, WholeZone, EnemyZone };
	/// <summary>
	/// Values are cast from plain ints in AddEffect, so members must not be reordered or the stored
	/// action ids will map to other effects.
	/// </summary>
	public enum Effect : int {
        None=0,
        DamageUp,               // 데미지증가
        IgnoreDP,               // 방어무시
        IgnoreReaction,         // 반격/지원으로 불가
        DamageDown,             // 데미지경감
        Dodge,                  // 회피
        DamageReflect,          // 데미지리플렉트
        Revive,                 // 부활
        Invoke,                 // 소환
        Shake_by_attack,
        Shake_by_reaction,
        PartyBonus,             // 파티보너스
        Attacked,               // 피격마크
        Cri_Attacked,           // 크리피격마크
        Death,                  // 죽음
		burf,
    };

	// 패널 액션
	public enum opcode : byte {
		COMMENT = 0,             // 주석문
		SEPARATOR,               // 구분자
		CREATE_CARD,             // 카드 생성
        // 공격 단계
        STEP_FORWARD_CARD,       // 한걸음 앞으로 이동
		PLAY_SKILL_ON_CARD,      // 커맨드 발동
		PLAY_SKILL_ON_ZONE,      // 커맨드 발동
		PLAY_EFFECT_ON_CARD,     // 효과 연출 part1 (이펙트 내고 사라짐)
		PLAY_EFFECT_ON_ZONE,     // 효과 연출 part2 (이펙트 내고 사라짐)
        STEP_BACKWARD_CARD,      // 한걸음 뒤로 이동
		KILL_CARD,               // 제거
		RELOCATION,              // 재배치
		SET_CARD_AP,             // 카드의 ap 수치 변화
		SET_CARD_DP,             // 카드의 dp 수치 변화
		SET_CARD_HP,             // 카드의 hp 수치 변화

		PLAY_SKILL_CUT_SCENE,    // 커맨드 컷씬
		PLAY_BONUS_CUT_SCENE,    // 보너스 컷씬
		BATTLE_START,            // 전개 시작
		BATTLE_END,              // 전개 완료
		PLAY_SOUND,              // 효과음 출력

		UPDATE_CARD_INFO,        // 카드 정보 갱신
		BOSS_RAID_START_ANI,     // 보스레이드 등장 연출
		HIT, // 강타
		BOSS_RAID_PART_DESTORY, // 보스 부위 파괴
		PLAY_BOSS_WEAK_CUT_SCENE,    // 보스 약점 커맨드 컷씬
		BOSS_RAID_DAMAGE, // 보스 데미지

	};

    public void AddComment(string comment) {
		Add(opcode.COMMENT, comment);
    }
    public void SetCard(byte pos, byte card) {
		Add(opcode.CREATE_CARD, pos, card);
    }

	// 보스 데미지
	public void AddBossRaidDamage( int damage )
	{
		Add( opcode.BOSS_RAID_DAMAGE, damage );
	}

	// 보스의 약점을 설명하는 컷씬을 표시한다
	// option_ids 표시할 설명의 ID
	public void AddBossWeakCutScene( List<string> option_ids, bool is_in )
	{
		// The sound row is queued before the cut scene so it plays first; on the way out (is_in
		// false) no sound is queued.
		if( is_in ) Add( opcode.PLAY_SOUND, Def.SOUND.se_party );
		Add( opcode.PLAY_BOSS_WEAK_CUT_SCENE, option_ids, is_in);
	}


	// 보스레이드 등장 연출
	public void AddBossRaidStartAni()
	{
		Add( opcode.PLAY_SOUND, Def.SOUND.se_raid_boss_battle );
		Add( opcode.BOSS_RAID_START_ANI );
	}

	public void AddBossRaidPartDestory( int card_id )
	{
		Add( opcode.PLAY_SOUND, Def.SOUND.se_raid_boss_demolition );
		Add( opcode.BOSS_RAID_PART_DESTORY, card_id );
	}

	// 강타
	public void AddHit()
	{
		Add( opcode.HIT );
	}

	// 카드 생성
	public void AddCreateCard( CardPos cp, int card_id, float cur_ap, float max_ap, float cur_dp, float max_dp, float cur_hp, float max_hp, int[] skill_icons, Def.RARITY rarity=Def.RARITY.common )
	{
		// skill_icons needs at least three entries or this throws; only the first three are
		// stored.
		Add( opcode.CREATE_CARD, cp, card_id, cur_ap, max_ap, cur_dp, max_dp, cur_hp, max_hp, 
			skill_icons[0], skill_icons[1], skill_icons[2], rarity);
	}
	public void AddUpdateCardInfo( CardPos cp, BattleCard bc)
	{
		Add( opcode.UPDATE_CARD_INFO, cp, bc);
	}
	public void AddSeperator() {
		Add( opcode.SEPARATOR );
	}
	// 카드를 한걸음 앞으로
	// cp→CardPos
	public void AddStepForward(CardPos cp) {
		Add( opcode.STEP_FORWARD_CARD, cp );
	}
	// 카드에 효과 연출
	public void AddEffect(CardPos cp, int action_id) {
		// The int is cast unchecked, so an id outside Effect still gets stored and reaches the
		// player.
		Add( opcode.PLAY_EFFECT_ON_CARD, cp, (Effect)action_id );
	}
	public void AddEffect(CardPos cp, BattleSequence.Effect effect) {
		Add( opcode.PLAY_EFFECT_ON_CARD, cp, effect );
	}
	// 카드를 한걸음 뒤로
	// cp→CardPos
	public void AddStepBackward( CardPos cp ) {
		Add( opcode.STEP_BACKWARD_CARD, cp );
	}
	/// <summary>
	/// delta and is_reaction are stored as given; the sign of delta is not checked here.
	/// </summary>
	public void AddAPDamage(CardPos cp, float delta, bool is_reaction) {
		Add( opcode.SET_CARD_AP, cp, delta, is_reaction );
	}
	public void AddDPDamage(CardPos cp, float delta, bool is_reaction) {
		Add( opcode.SET_CARD_DP, cp, delta, is_reaction );
	}
	public void AddHPDamage(CardPos cp, float delta, bool is_reaction) {
		Add( opcode.SET_CARD_HP, cp, delta, is_reaction);
	}
	public void AddReLocation() {
		Add( opcode.RELOCATION );
	}
	// 스킬 컷씬 (효과음 후 재생)
	public void AddSkillCutScene( CardPos cp, int card_id, int skill_id ) {
		Add( opcode.PLAY_SOUND, Def.SOUND.se_cutin );
		Add( opcode.PLAY_SKILL_CUT_SCENE, cp, card_id, skill_id );
	}
    // 보너스 컷씬
	// is_boss = 보스전 보너스 인가?
	// bonus_ids = 보너스 id (한번에 여럿 가능)
    public void AddBonusCutScene( List<string> bonus_ids, bool is_in, bool is_boss=false) {
		if( is_in ) Add( opcode.PLAY_SOUND, Def.SOUND.se_party );
		Add( opcode.PLAY_BONUS_CUT_SCENE, bonus_ids, is_in, is_boss );
    }
	// 카드에 스킬 연출, 스킬의 효과음을 먼저 재생
	public void AddSkill(CardPos cp, int skill_id) {
        // The sound is looked up from the skill table per call and queued ahead of the skill row
        // so both stay in that order.
        Def.SOUND sound = (Def.SOUND)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.sound_name, skill_id);
		Add( opcode.PLAY_SOUND, sound );
		Add( opcode.PLAY_SKILL_ON_CARD, cp, skill_id );
	}
	public void AddSkillZone(ZonePos zp, int skill_id) {
        Def.SOUND sound = (Def.SOUND)App.db.Get<int>(DATA_DB.DT.CARD_SKILL, DATA_DB.CARD_SKILL.sound_name, skill_id);
		Add( opcode.PLAY_SOUND, sound );
		Add( opcode.PLAY_SKILL_ON_ZONE, zp, skill_id );
	}
    public void AddBattleStart() {
		Add( opcode.PLAY_SOUND, Def.SOUND.se_battle_start );
		Add( opcode.BATTLE_START );
    }
	public void AddBattleEnd() {
		Add( opcode.BATTLE_END );
	}
	public void AddSound(Def.SOUND sound) {
		Add( opcode.PLAY_SOUND, sound );
	}
	// 카드 파괴 연출
	public void Death(CardPos cp) {
		// Death is queued as a sound row followed by an effect row, not as KILL_CARD.
		Add( opcode.PLAY_SOUND, Def.SOUND.se_cardbreak );
		Add( opcode.PLAY_EFFECT_ON_CARD, cp, Effect.Death );
	}
}
