using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Raid bosses found by friends (pnl_raid_main_list, ctx "finders"). Joining one sends
/// ReqEntRaidBoss; the reply (EntRaidBoss) sets up a co-op raid battle that is fought on the client
/// and reported with ReqRaidBossResult_*(true); that reply (ResultRaidBoss) shows the battle.
/// </summary>
public class ScRaidMainList : MonoBehaviour {

	/// <summary>
	/// Energy spent to join a raid.
	/// </summary>
	private const int ENTER_ENERGY = 1;

	EUIImageButton	btn_back;
	NScrollList		grid;
	UILabel			lbl_raid_cnt;

	List<Finder>	finders = new List<Finder>();
	Dictionary<GameObject, Finder> join_btns = new Dictionary<GameObject, Finder>();

	bool			is_win = false;

	void Awake() {
		btn_back = btn_back.AddEvent(this, "pnl_bottom/grp_button/btn_back", "OnBtnBack");
		lbl_raid_cnt = this.FGetComp<UILabel>("pnl_mid/lbl_raid_cnt");

		grid = this.FGetComp<NScrollList>("pnl_mid/grp_grid");
		grid.Init(App.prefab.LoadPrefab("ScrollList/itm_raid_list"), 1, false);
	}

	void Start() {
		Dictionary<string, object> ctx = App.sm.PeekCTX();
		if (ctx != null && ctx.ContainsKey("finders") && ctx["finders"] != null) {
			finders = (List<Finder>)ctx["finders"];
		}
		App.my.com_info.raid_boss_cnt = finders.Count;
		UpdateList();

		if (finders.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.NO_RAID_BOSS), -40f);
		}
	}

	/// <summary>
	/// One row per raid boss: boss name and level, HP left, who found it, how many joined and the
	/// time left.
	/// </summary>
	void UpdateList() {
		grid.Clear();
		join_btns.Clear();

		foreach (Finder f in finders) {
			GameObject row = grid.Add();
			AppTools.ChangeCardSpriteAtlas(row.FGetComp<UISprite>("dspr_card_thumbnail"), f.raid_boss_id, Def.SPRITE_SUBSET._thumbnail_image, true);
			row.FGetComp<UILabel>("lbl_boss_name").SetText(App.fn.GetCardName(f.raid_boss_id));
			row.FGetComp<UILabel>("lbl_level").SetText("Lv." + f.raid_boss_lvl);
			row.FGetComp<UILabel>("lbl_hp").SetText(string.Format("{0}/{1}", f.raid_boss_hp_cur, f.raid_boss_hp_max));
			row.FGetComp<UISlider>("pgb_hp").sliderValue = (f.raid_boss_hp_max > 0) ? (float)f.raid_boss_hp_cur / (float)f.raid_boss_hp_max : 0f;
			row.FGetComp<UILabel>("lbl_finder").SetText(f.name);
			row.FGetComp<UILabel>("lbl_join_cnt").SetText(f.join_cnt);
			System.TimeSpan rest = App.clock.GetDateTimeFromUnixTime(f.utime) - App.clock.GetSyncUtcTime();
			row.FGetComp<UILabel>("lbl_time").SetText((rest.TotalSeconds > 0) ? string.Format("{0:00}:{1:00}:{2:00}", (int)rest.TotalHours, rest.Minutes, rest.Seconds) : "00:00:00");

			UIButtonMessage btn_join = row.FGetComp<UIButtonMessage>("btn_join");
			btn_join.AddEvent(gameObject, "OnBtnJoin");
			join_btns[btn_join.gameObject] = f;
		}

		lbl_raid_cnt.SetText(finders.Count);
		grid.MoveFront();
	}

	void OnBtnJoin(GameObject btn) {
		Finder f;
		if (btn == null || !join_btns.TryGetValue(btn, out f)) return;

		// A boss with no HP left or a closed status can't be joined.
		if (f.raid_boss_hp_cur <= 0 || f.status != 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_ALREADY_DISAPPEAR), -40f);
			return;
		}
		if (App.my.energy_info.GetCurrEnerge() < ENTER_ENERGY) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.ENERGY_INSUFFICIENT), -40f);
			return;
		}

		App.lp.ReqEntRaidBoss(f.raid_boss_uid, ENTER_ENERGY);
	}

	void OnBtnBack() {
		App.lp.ReqMainExplore();
	}

	#region packet
	/// <summary>
	/// Reply to ReqEntRaidBoss, with the co-op cell of a raid met while exploring: "cell"
	/// {dst_party[0] = [card_id, level, ap, dp, hp, opt×4], reward, l_reward, rewardcardlist}
	/// and "wallet". The battle is resolved here and its result sent at once.
	/// </summary>
	public void EntRaidBoss(Dictionary<string, object> dic) {
		Dictionary<string, object> wallet = dic.Get<Dictionary<string, object>>("wallet");
		if (wallet != null) App.my.SetWallet(wallet);
		App.my.InvalidateInfoPanel();

		Dictionary<string, object> cell = dic.Get<Dictionary<string, object>>("cell") ?? dic;

		List<object> dst_party = cell.Get<List<object>>("dst_party");
		if (dst_party == null || dst_party.Count == 0) {
			App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.RAID_BOSS_DISAPPEARED), -40f);
			return;
		}
		List<object> boss = dst_party[0] as List<object>;
		BattleCard boss_card = new BattleCard(new Card(0, boss.Get<int>(0), boss.Get<int>(1),
			boss.Get<int>(2), boss.Get<int>(3), boss.Get<int>(4), new int[] { 0, 0, 0 },
			new int[] { boss.Get<int>(5), boss.Get<int>(6), boss.Get<int>(7), boss.Get<int>(8) },
			Def.CARD_STATE.NORMAL, Def.POWER.S, null, null, 0, 0));
		boss_card.level = boss.Get<int>(1);

		StepReward reward = new StepReward();
		reward.step_type = DUNGEON.DUNGEON_STEP_TYPE.COP_BATTLE;
		reward.brt = Def.BATTLE_TYPE.RAID;
		reward.type_string = "RB";
		// Same reward layout as a raid cell met while exploring: win goods in "reward", the lose
		// reward in "l_reward" and the reward cards in "rewardcardlist".
		Dictionary<string, object> w_reward = cell.Get<Dictionary<string, object>>("reward");
		if (w_reward != null) {
			reward.goods.exp = w_reward.Get<int>("exp");
			reward.goods.coin = w_reward.Get<int>("coin");
			reward.goods.fp = w_reward.Get<int>("fp");
		}
		Dictionary<string, object> l_reward = cell.Get<Dictionary<string, object>>("l_reward");
		if (l_reward != null) {
			reward.lose_reward.exp = l_reward.Get<int>("exp");
			reward.lose_reward.coin = l_reward.Get<int>("coin");
			reward.lose_reward.fp = l_reward.Get<int>("fp");
		}

		DUNGEON.Dungeon dungeon = new DUNGEON.Dungeon();
		dungeon.step_reward = reward;
		dungeon.is_ent_raid = true;
		dungeon.raid_reward_cards = cell.Get<List<object>>("rewardcardlist");
		App.my.dungeon = dungeon;

		App.rand.ResetSeed_Time();

		BattleLogic.BATTLE_USER_INFO me_info;
		me_info.cards = App.my.GetPartyBattleCards_Remake();
		me_info.title_id = App.my.user_info.Get_Title();

		BattleLogic.BATTLE_USER_INFO enemy_info;
		enemy_info.cards = new List<BattleCard>() { boss_card };
		enemy_info.title_id = 0;

		dungeon.battle_logic.InitBattle(me_info, enemy_info, false, false, false);
		is_win = dungeon.battle_logic.StepAll();

		if (is_win) {
			App.lp.ReqRaidBossResult_Win(true);
		} else {
			var data = new List<List<int>>();
			foreach (BattleCard c in dungeon.battle_logic.EnemyCards) {
				data.Add(new List<int>() { c.id, System.Convert.ToInt32(c.HP) });
			}
			App.lp.ReqRaidBossResult_Lose(data, true);
		}
	}

	/// <summary>
	/// Reply to ReqRaidBossResult_*(true): the fought battle is played on the raid battle screen,
	/// which then returns to this list.
	/// </summary>
	public void ResultRaidBoss() {
		var param = new Dictionary<string, object>() {
			{ "battle_mode", Def.BATTLE_MODE.BATTLE },
			{ "dungeon_id", App.my.dungeon.dungeon_id },
			{ "is_win", is_win },
		};
		App.sm.PushCom<ScBattleRaidBoss>("pnl_battle_raid_boss", param);
	}
	#endregion
}
