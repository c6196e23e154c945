// Stand-in for the game's server, written for this project: the player's battle state (a lost battle's
// cell, the players asked to fight it, the boss cell's supporters, today's wanted card).
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>Unix time each other player (by useruid) was last asked to fight a lost battle (a revenge).</summary>
		public Dictionary<string, long> revenge_times = new Dictionary<string, long>();
		/// <summary>Wins over today's wanted card (TODAY_CARD_REWARD) on today_card_day (server-local "yyyy-MM-dd"), and whether its reward was given.</summary>
		public string today_card_day = "";
		public int today_card_wins = 0;
		public bool today_card_rewarded = false;

		public partial class DungeonRun
		{
			/// <summary>HP of the current cell's enemies, in their order (null = full).</summary>
			public List<int> enemy_hp;
			/// <summary>The current cell's battle was lost: the run waits for a retry, a revenge or the give-up.</summary>
			public bool lost;
			/// <summary>The other player fighting the lost battle in a revenge (null = none).</summary>
			public string revenge;
			/// <summary>The boss cell's support candidates (useruids): friends, then mercenaries; and those chosen.</summary>
			public List<string> friend_support = new List<string>();
			public List<string> mercenary = new List<string>();
			public List<string> supporters = new List<string>();
		}
	}
}
