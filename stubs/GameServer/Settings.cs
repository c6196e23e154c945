// Stand-in for the game's server, written for this project: its settings, read from settings.json beside the program.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>
	/// settings.json beside the program. A missing file or key keeps the default below. Besides the
	/// port, the patch cipher key and folder, it names the two members the server knows and what the
	/// server runs for every player: the time zone, the rolling notices, the gacha prices, the
	/// feature switches, the running events and the global raid.
	/// </summary>
	public class Settings
	{
		public int port = 18080;
		public string crypto_key = "devil-local-key";
		public string patch_dir = "v1";

		/// <summary>The platform member number that may log in (the player of data/server/player.json).</summary>
		public long member_num = 1001;
		/// <summary>The new member, who has played nothing yet (data/server/new_player.json).</summary>
		public long new_member_num = 32000;
		/// <summary>Seconds east of UTC of the server's local time (days and weekdays are counted in it).</summary>
		public int timezone = 32400;
		/// <summary>Seconds between two rolling notice requests of the client.</summary>
		public int rnoticetime = 60;
		public List<string> notices = new List<string>();
		public Dictionary<string, int> gachacost = new Dictionary<string, int> {
			{ "premium_solo", 300 }, { "premium_group", 2700 }, { "fp", 200 }, { "coin", 1000 },
		};
		/// <summary>Feature switches of the main screen reply; 0 closes the feature.</summary>
		public Dictionary<string, int> control_flag = new Dictionary<string, int> {
			{ "dungeon", 1 }, { "shop", 1 }, { "gacha", 1 }, { "combine", 1 }, { "recontract", 1 }, { "skillswap", 1 },
			{ "devilupgrade", 1 }, { "sixstarupgrade", 1 }, { "orpview", 1 }, { "cash_charge", 1 }, { "achievement", 1 },
		};
		/// <summary>The running events (ids 0 = none; daily_devilpoint -1 = none), as the client reads "event".</summary>
		public Dictionary<string, object> events = new Dictionary<string, object> {
			{ "main", 0 }, { "gacha", 0 }, { "event_banner_id", 0 }, { "daily_card_exp", 0 }, { "main_event_type", 0 },
			{ "event_gacha_type", 0 }, { "daily_devilpoint", -1 }, { "event_gacha_cost", new Dictionary<string, object>() },
		};
		/// <summary>Global raid state (Def.BOSS_RAID_STATE 0, 1, 10, 11) and its season.</summary>
		public int globalraid = 0;
		public int grb_season_id = 0;
		/// <summary>1 while the time dungeon is open.</summary>
		public int time_dungeon = 0;
		/// <summary>1: the client posts its crash reports to /log (the dispatch reply says so).</summary>
		public int log_flag = 1;

		public static string DefaultPath
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(Settings).Assembly.Location), "settings.json"); }
		}

		/// <summary>Reads the file; a missing file or key keeps the default.</summary>
		public static Settings Load(string path)
		{
			var settings = new Settings();
			if (!File.Exists(path))
				return settings;
			var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
			using (var doc = JsonDocument.Parse(File.ReadAllText(path), options))
			{
				JsonElement root = doc.RootElement;
				JsonElement value;
				if (root.TryGetProperty("port", out value)) settings.port = value.GetInt32();
				if (root.TryGetProperty("crypto_key", out value)) settings.crypto_key = value.GetString();
				if (root.TryGetProperty("patch_dir", out value)) settings.patch_dir = value.GetString();
				if (root.TryGetProperty("member_num", out value)) settings.member_num = value.GetInt64();
				if (root.TryGetProperty("new_member_num", out value)) settings.new_member_num = value.GetInt64();
				if (root.TryGetProperty("timezone", out value)) settings.timezone = value.GetInt32();
				if (root.TryGetProperty("rnoticetime", out value)) settings.rnoticetime = value.GetInt32();
				if (root.TryGetProperty("notices", out value))
				{
					settings.notices.Clear();
					foreach (JsonElement notice in value.EnumerateArray())
						settings.notices.Add(notice.GetString());
				}
				if (root.TryGetProperty("gachacost", out value)) ReadInts(value, settings.gachacost);
				if (root.TryGetProperty("control_flag", out value)) ReadInts(value, settings.control_flag);
				if (root.TryGetProperty("event", out value))
					foreach (JsonProperty p in value.EnumerateObject())
						settings.events[p.Name] = Json.ToObject(p.Value);
				if (root.TryGetProperty("globalraid", out value)) settings.globalraid = value.GetInt32();
				if (root.TryGetProperty("grb_season_id", out value)) settings.grb_season_id = value.GetInt32();
				if (root.TryGetProperty("time_dungeon", out value)) settings.time_dungeon = value.GetInt32();
				if (root.TryGetProperty("log_flag", out value)) settings.log_flag = value.GetInt32();
			}
			return settings;
		}

		static void ReadInts(JsonElement obj, Dictionary<string, int> into)
		{
			foreach (JsonProperty p in obj.EnumerateObject())
				into[p.Name] = p.Value.GetInt32();
		}
	}
}
