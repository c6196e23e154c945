using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Daily events (App.dem, also reached as App.my.daily_event): the month's login rewards
/// (DAILY_REWARD, one row per day of the month), today's wanted devil (TODAY_CARD_REWARD, by day of
/// the month), the first-purchase and first-gacha sales and the other once-a-day flags the login
/// reply sends.
/// </summary>
public class DailyEvent
{
	/// <summary>
	/// One day's login reward.
	/// </summary>
	public class DailyEventReward
	{
		public int day;
		public int coin;
		public int card_id;				// 0 = no card
		public string item_key = string.Empty;	// item reward key ("hpo", "gti", ...), empty = none
		public int item_cnt;
		public int fp;
		public int eventcoin;
		public int rotation_skill;

		public bool IsRewardCard()
		{
			return card_id != 0;
		}
	}

	public List<DailyEventReward> RewardList = new List<DailyEventReward>();

	public int first_gacha;				// 1 = the first premium gacha is on sale
	public int first_cash;				// 1 = the first cash purchase bonus is open
	public int first_darkness;			// 1 = the darkness dungeon has not been entered yet
	public int today_energy_potion;		// 1 = today's free energy potion is waiting
	public int this_month;				// month the reward list was built for
	public int daily_evt_check_cnt;		// login days counted this month

	public int daily_wanted_devil_id;		// card to hunt today
	public int daily_wanted_devil_cnt;		// how many of it to win
	public int daily_wanted_devil_cnt_now;	// how many won so far

	#region gacha sale
	/// <summary>
	/// The first premium gacha is sold cheap once, as a single draw or as a multi draw; using either
	/// ends the sale.
	/// </summary>
	public bool OneGachaIsSale() { return first_gacha == 1; }
	public bool AllGachaIsSale() { return first_gacha == 1; }
	public void OneSaleGachaUse() { first_gacha = 0; }
	public void AllSaleGachaUse() { first_gacha = 0; }
	#endregion

	public bool CheckNextMonth(int month)
	{
		return month != this_month;
	}

	/// <summary>
	/// Builds the login rewards of the month of `now` and sets today's wanted devil.
	/// </summary>
	public void InitReward(DateTime now)
	{
		RewardList.Clear();
		int days = DateTime.DaysInMonth(now.Year, now.Month);
		for (int day = 1; day <= days; day++) {
			if (App.db.GetRow(DATA_DB.DT.DAILY_REWARD, day) == null) continue;

			DailyEventReward reward = new DailyEventReward();
			reward.day = day;
			reward.coin = App.db.Get<int>(DATA_DB.DT.DAILY_REWARD, DATA_DB.DAILY_REWARD.daily_reward_coin, day);
			reward.card_id = App.db.Get<int>(DATA_DB.DT.DAILY_REWARD, DATA_DB.DAILY_REWARD.daily_reward_card, day);
			reward.fp = App.db.Get<int>(DATA_DB.DT.DAILY_REWARD, DATA_DB.DAILY_REWARD.daily_reward_fp, day);
			reward.eventcoin = App.db.Get<int>(DATA_DB.DT.DAILY_REWARD, DATA_DB.DAILY_REWARD.daily_reward_eventcoin, day);
			reward.rotation_skill = App.db.Get<int>(DATA_DB.DT.DAILY_REWARD, DATA_DB.DAILY_REWARD.rotation_skill, day);

			// The item reward is a descriptor like {"hpo": 2}; only its first key is used.
			Dictionary<string, object> item = App.db.Get<Dictionary<string, object>>(DATA_DB.DT.DAILY_REWARD, DATA_DB.DAILY_REWARD.daily_reward_item, day);
			if (item != null) {
				foreach (KeyValuePair<string, object> pair in item) {
					reward.item_key = pair.Key;
					reward.item_cnt = Convert.ToInt32(pair.Value);
					break;
				}
			}
			RewardList.Add(reward);
		}

		daily_wanted_devil_id = App.db.Get<int>(DATA_DB.DT.TODAY_CARD_REWARD, DATA_DB.TODAY_CARD_REWARD.today_card_id, now.Day);
		daily_wanted_devil_cnt = App.db.Get<int>(DATA_DB.DT.TODAY_CARD_REWARD, DATA_DB.TODAY_CARD_REWARD.today_card_cnt, now.Day);
		daily_wanted_devil_cnt_now = 0;
	}
}
