using UnityEngine;

//레이드 보스 정보. 해당 층에 배치된 보스
public class RaidBoss {
	//해당 보스의 남은시간(초)
    public uint remain_utime;
	//보스 고유 UID
    public int raid_boss_uid;
	//보스 데이터 DB의 ID
    public int raid_boss_org_id;
    /// <summary>
    /// HP is long because boss HP can exceed int range.
    /// </summary>
    public long raid_boss_hp_cur;
    public long raid_boss_hp_max;

	//보스 정보 받기
    public void SetRaidBossInfo(int _raid_boss_uid, int _raid_boss_org_id, long _raid_boss_hp_cur, long _raid_boss_hp_max, uint _remain_utime) {
		raid_boss_org_id = _raid_boss_org_id;
		raid_boss_hp_cur = _raid_boss_hp_cur;
		raid_boss_hp_max = _raid_boss_hp_max;
		raid_boss_uid = _raid_boss_uid;
		remain_utime = _remain_utime;
    }

    /// <summary>
    /// Only exactly 0 HP counts as success; any other value, including negative, is a failure.
    /// </summary>
    public ScBRaidMain.RAID_STATE CheckState(long hp_cur) {
        if (hp_cur == 0) {
            return ScBRaidMain.RAID_STATE.SUCCESS;
        } else {
            return ScBRaidMain.RAID_STATE.FAIL;
        }
    }
} // RaidBoss
