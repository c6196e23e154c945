using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The login event dialog: the month's attendance rewards, the days already attended stamped, and
/// the attendance count. It opens as a touch-screen dialog, closed by a tap anywhere.
/// </summary>
public class GmEvent
{
	/// <summary>
	/// How the dialog is opened; the defaults are those of the login event.
	/// </summary>
	public class Param
	{
		public string dlg_name = "dlg_gm_event";
		public float z_addition = -40f;
	}

	public DlgComp Show(Param param)
	{
		if (param == null) param = new Param();

		DlgComp dlg = App.mdm.PushTouchScreen(param.dlg_name, null, param.z_addition);

		int check_cnt = App.my.daily_event.daily_evt_check_cnt;
		dlg.FGetComp<UILabel>("lbl_check_cnt").SetText(check_cnt);

		// One slot per reward day; the first days up to the attendance count are stamped.
		List<DailyEvent.DailyEventReward> rewards = App.dem.RewardList;
		for (int i = 0; i < rewards.Count; i++)
		{
			DailyEvent.DailyEventReward reward = rewards[i];
			string path = string.Format("grp_reward/itm_{0}/", i + 1);

			dlg.FGetComp<UILabel>(path + "lbl_day").SetText(reward.day);

			// The day's main reward, in the reward form UpdateItemInfo reads: the card first, then
			// the item, then coins or friend points.
			Dictionary<string, object> info = new Dictionary<string, object>();
			if (reward.IsRewardCard())
			{
				info.Add("card", new List<object> { 0, reward.card_id });
			}
			else if (!string.IsNullOrEmpty(reward.item_key))
			{
				info.Add(reward.item_key, reward.item_cnt);
			}
			else if (reward.coin != 0)
			{
				info.Add("coin", reward.coin);
			}
			else if (reward.fp != 0)
			{
				info.Add("fp", reward.fp);
			}

			UISprite dspr_item = dlg.FGetComp<UISprite>(path + "dspr_item");
			if (info.Count > 0)
			{
				App.fn.UpdateItemInfo(info, dspr_item, dlg.FGetComp<UILabel>(path + "lbl_item_name"), dlg.FGetComp<UILabel>(path + "lbl_item_cnt"));
			}
			else
			{
				dspr_item.SetActiveR(false);
			}

			dlg.FGetComp<UISprite>(path + "spr_stamp").SetActiveR(i < check_cnt);
		}

		// A tap anywhere closes it, as for a confirm dialog.
		dlg.FGetComp<GoModalDlgTouchScreen>();

		return dlg;
	}
}
