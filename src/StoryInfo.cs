using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Story requests (App.my.story_info): the ids the player has completed. Ids from
/// Def.FIRST_TUTORIAL up are the tutorials; the rest are the STORY_INFO requests.
/// </summary>
public class StoryInfo
{
	List<int> completed_ids = new List<int>();

	public void SetCompletedIds(List<int> ids)
	{
		completed_ids = (ids != null) ? new List<int>(ids) : new List<int>();
	}

	public bool IsClearRequest(int story_id)
	{
		return completed_ids.Contains(story_id);
	}

	public int GetCompletedCount()
	{
		return completed_ids.Count;
	}

	/// <summary>
	/// How many of the completed ids are tutorials.
	/// </summary>
	public int IsTutorialClearCount()
	{
		return completed_ids.FindAll(id => IsTutorial(id)).Count;
	}

	/// <summary>
	/// Story requests the player's level lets in (STORY_INFO.registrict_level), tutorials left out.
	/// </summary>
	public int GetEnterStoryCount()
	{
		int lvl = App.my.user_info.Get_lvl();
		int cnt = 0;
		List<string> keys = App.db.GetKeys(DATA_DB.DT.STORY_INFO);
		if (keys == null) return 0;

		foreach (string key in keys) {
			int story_id = Convert.ToInt32(key);
			if (IsTutorial(story_id)) continue;
			if (App.db.Get<int>(DATA_DB.DT.STORY_INFO, DATA_DB.STORY_INFO.registrict_level, story_id) <= lvl) {
				cnt++;
			}
		}
		return cnt;
	}

	bool IsTutorial(int story_id)
	{
		return story_id >= Def.FIRST_TUTORIAL;
	}
}
