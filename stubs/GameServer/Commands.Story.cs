// Stand-in for the game's server, written for this project: the story requests (the tutorial's stories
// and the ones of the request list), cleared with their STORY_INFO reward.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// Columns of STORY_INFO (the client's DATA_DB.STORY_INFO).
		const int STORY_INFO_registrict_level = 0, STORY_INFO_start_terms = 1, STORY_INFO_coin = 2, STORY_INFO_fp = 3;
		const int STORY_INFO_card = 4, STORY_INFO_item = 5;

		Dictionary<string, List<object>> story_info;

		void InitStoryHandlers()
		{
			handlers["Qclearstory"] = Qclearstory;
			story_info = Json.LoadTable(Path.Combine(data_dir, "patch", "client_data", "STORY_INFO.txt"));
		}

		/// <summary>
		/// A story read to its end: one the player may read (a STORY_INFO row whose level is reached
		/// and whose start_terms story, when not 0, is cleared) is cleared, and its reward (coins,
		/// friend points, items; a card into the gift box) given the first time only. The reply
		/// echoes the story, with the stories cleared and the wallet values the reward changed.
		/// </summary>
		void Qclearstory(JsonElement req, List<Dictionary<string, object>> reply)
		{
			PlayerState p = player;
			int id = Int(req, "storyid", -1);
			Dictionary<string, object> packet = Packet("Rclearstory");
			reply.Add(packet);
			int terms = Json.Cell(story_info, id, STORY_INFO_start_terms);
			if (!story_info.ContainsKey(id.ToString()) || p.level < Json.Cell(story_info, id, STORY_INFO_registrict_level)
				|| (terms != 0 && !p.stories.Contains(terms)))
			{
				packet["res"] = RESULT_ENTDUN_INSUFFICIENT_LEVEL;
				return;
			}

			var changed = new HashSet<string>();
			if (!p.stories.Contains(id))
			{
				p.stories.Add(id);
				Dictionary<string, object> reward = RewardOf(story_info, id, STORY_INFO_coin, STORY_INFO_card, STORY_INFO_item, 0);
				AddReward(reward, "fp", Json.Cell(story_info, id, STORY_INFO_fp));
				Give(reward, changed);
			}
			packet["echo"] = id;
			packet["storys"] = p.stories;
			packet["wallet"] = Wallet(changed);
		}
	}
}
