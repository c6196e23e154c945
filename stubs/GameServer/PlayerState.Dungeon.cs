// Stand-in for the game's server, written for this project: the player's dungeon state (clears, entries, the run under way).
using System.Collections.Generic;

namespace GameServer
{
	public partial class PlayerState
	{
		/// <summary>Times each dungeon was cleared, by dungeon id.</summary>
		public Dictionary<string, int> dungeon_clears = new Dictionary<string, int>();
		/// <summary>Entries of each dungeon on entry_day (server-local "yyyy-MM-dd").</summary>
		public Dictionary<string, int> dungeon_entries = new Dictionary<string, int>();
		public string entry_day = "";
		/// <summary>Runs started so far; each run's cells are drawn with its number as the seed.</summary>
		public int dungeon_runs = 0;
		/// <summary>Metres of the darkness dungeon where its last run ended (0 = none): a relay starts there.</summary>
		public int root_of_darkness_relay = 0;
		public bool review_rewarded = false;
		/// <summary>The dungeon run under way (null = none).</summary>
		public DungeonRun run;

		public partial class DungeonRun
		{
			public int dungeon_id;
			public int length;
			public int seed;
			/// <summary>The number of the cell reached (0 = the entrance).</summary>
			public int cell;
			/// <summary>Row of the dungeon's cell table drawn for the current cell; -1 once it is resolved.</summary>
			public int row = -1;
			/// <summary>Rows of the three explore cards turned over by the preview item (null = none).</summary>
			public List<int> preview;
			public int watch_point;
			public int mission_id;
			public int mission_count;
			public bool mission_clear;
			/// <summary>HP of the party's cards by card uid (full when missing).</summary>
			public Dictionary<string, int> hp = new Dictionary<string, int>();
		}

		public int Hp(PlayerCard card)
		{
			int hp;
			return run != null && run.hp.TryGetValue(card.carduid.ToString(), out hp) ? hp : card.hp;
		}

		public void AddItem(string key, int amount)
		{
			items[key] = Item(key) + amount;
		}
	}
}
