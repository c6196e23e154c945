// Stand-in for the game's server, written for this project: a player's raid state (the raid bosses the
// player found, the one being fought from the raid list, the global boss raid's damage, hits and pieces).
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>The raid boss (uid) joined from the raid list whose result is awaited (0 = none).</summary>
		public int raid_fight = 0;
		/// <summary>The player's part in the global boss raid.</summary>
		public GlobalRaid grb = new GlobalRaid();

		public partial class DungeonRun
		{
			/// <summary>The raid boss met on the current cell (uid; 0 = none).</summary>
			public int raid_boss;
		}

		/// <summary>A raid boss found by this player: card id, level, hp, who joined the fight.</summary>
		public class RaidBoss
		{
			public int uid;
			public int card_id;
			public int level = 1;
			public int hp_max;
			public int hp;
			/// <summary>Unix time the boss leaves; 0 in the files: `time` seconds after the server starts.</summary>
			public long end;
			public int time = 3600;
			public List<string> joined = new List<string>();
		}

		public class GlobalRaid
		{
			public long season_dmg;
			/// <summary>Damage and tries on `day` (server-local "yyyy-MM-dd"); a new day starts them again.</summary>
			public int dmg_daily;
			public int try_count;
			public string day = "";
			/// <summary>Hits of the running combo (it ends at combo_time), the season's best.</summary>
			public int last_hit;
			public int season_hit;
			public long combo_time;
			/// <summary>Pieces of the season reward card: index 1 to 9 (0 unused), as the client reads them.</summary>
			public int[] pieces = new int[10];
			/// <summary>The season reward was given; a try's result is awaited.</summary>
			public bool rewarded;
			public bool fighting;
		}
	}
}
