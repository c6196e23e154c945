using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the server tells the client about itself (App.sv): its id and version, the features it has
/// switched on, the gacha prices, and the card ids of the last gacha.
/// </summary>
public class ServerData
{
	/// <summary>
	/// The server's feature switches (Qmainexplore "control_flag"); 0 means the feature is closed.
	/// </summary>
	public class ControlFlag
	{
		public int dungeon;
		public int shop;
		public int gacha;
		public int combine;
		public int recontract;
		public int skillswap;
		public int devilupgrade;
		public int sixstarupgrade;
		public int orpview;
		public int cash_charge;
		public int achievement;

		public void Init(int dungeon, int shop, int gacha, int combine, int recontract, int skillswap,
			int devilupgrade, int sixstarupgrade, int orpview, int cash_charge, int achievement)
		{
			this.dungeon = dungeon;
			this.shop = shop;
			this.gacha = gacha;
			this.combine = combine;
			this.recontract = recontract;
			this.skillswap = skillswap;
			this.devilupgrade = devilupgrade;
			this.sixstarupgrade = sixstarupgrade;
			this.orpview = orpview;
			this.cash_charge = cash_charge;
			this.achievement = achievement;
		}

		/// <summary>
		/// Opens the devil work screen on the first of its tabs that is switched on (merge, skill
		/// swap, recontract, upgrade); with all of them off, the server-off notice instead.
		/// </summary>
		public void PushDevilWork()
		{
			Def.DEVIL_WORK_STATE state;
			if (combine != 0)
				state = Def.DEVIL_WORK_STATE.MERGE_DEVIL;
			else if (skillswap != 0)
				state = Def.DEVIL_WORK_STATE.SKILL_SWAP;
			else if (recontract != 0)
				state = Def.DEVIL_WORK_STATE.RECONTRACT;
			else if (devilupgrade != 0)
				state = Def.DEVIL_WORK_STATE.UPGRADE;
			else
			{
				App.mdm.Confirm(App.db.GetLocale(LOCALE_DB.UI_LOCALE.SERVER_OFF), -40f);
				return;
			}

			Dictionary<string, object> ctx = new Dictionary<string, object>();
			ctx.Add("devil_work_state", state);
			// As the gacha results push it: no base card and no fed cards yet.
			ctx.Add("card", null);
			ctx.Add("victim_cards", null);
			App.sm.PushCom<ScDevilWork>("pnl_devil_work", ctx);
		}
	}

	/// <summary>
	/// Gacha prices (Qgachacost "gachacost").
	/// </summary>
	public class GachaCost
	{
		public int premium_solo;
		public int premium_group;
		public int fp;
		public int coin;

		public void Init(int premium_solo, int premium_group, int fp, int coin)
		{
			this.premium_solo = premium_solo;
			this.premium_group = premium_group;
			this.fp = fp;
			this.coin = coin;
		}
	}

	public string serveruid;
	public string server_version;

	public ControlFlag control_flag = new ControlFlag();
	public GachaCost gacha_cost = new GachaCost();
	public List<int> gacha_id_lst = new List<int>();
}
