/*
 * Answers dungeon questions for areas in two ways. Lookups by dungeon or area id filter the list
 * given to SetDengeonList. GetDungeonInfos, GetDungeonInfo and GetMinLevel instead read the
 * DUNGEON_DATA table through App.db. GetDungeonInfos gathers the ids of one area, sorts them and
 * builds a DungeonInfo from each row, with its name looked up in the locale table. The premium
 * field holds one dungeon id and a coin cost taken from a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DATA_DB;
using LOCALE_DB;

public class Area
{
	public struct Premium_Cost
	{
		public int dun_id;

		public string type;

		public int cost;

		public void Init(int _id, string _type, int _cost)
		{
			this.dun_id = _id;
			this.type = _type;
			this.cost = _cost;
		}
	}

	public Area.Premium_Cost premium;

	private List<DungeonData> admission_dungeon = new List<DungeonData>();

	public Area()
	{
	}

	/// <summary>
	/// Only the first key of the dictionary is used: it is parsed as the dungeon id, and its value
	/// is read as the cost. Null gives id -1 with cost 0. An empty dictionary makes First throw
	/// InvalidOperationException, and a non-numeric key makes ToInt32 throw FormatException.
	/// </summary>
	public void SetPremiumCost(Dictionary<string, object> data)
	{
		if (data != null)
		{
			string key = data.Keys.First<string>();
			int cost = Extensions.Get<int>(data, key);
			this.premium.Init(Convert.ToInt32(key), "coin", cost);
			return;
		}
		this.premium.Init(-1, "coin", 0);
	}

	/// <summary>
	/// Keeps the caller's list itself, and GetDeongeonList returns the same object, so changes on
	/// either side show in every lookup.
	/// </summary>
	public void SetDengeonList(List<DungeonData> list)
	{
		this.admission_dungeon = list;
	}

	/// <summary>
	/// Returns the first match, or the type's default value when no entry has that id.
	/// </summary>
	public DungeonData GetData_from_DunID(int dun_id)
	{
		return this.admission_dungeon.Find((DungeonData ad) => ad.dun_id == dun_id);
	}

	public List<DungeonData> GetData_from_AreaID(int area_id)
	{
		return this.admission_dungeon.FindAll((DungeonData ad) => ad.area_id == area_id);
	}

	public int GetDunCount_InArea(int area_id)
	{
		return this.admission_dungeon.FindAll((DungeonData ad) => ad.area_id == area_id).Count;
	}

	public List<DungeonData> GetDeongeonList()
	{
		return this.admission_dungeon;
	}

	public List<DungeonInfo> GetDungeonInfos(int area_id)
	{
		List<int> dungeonIds = this.GetDungeonIds(area_id);
		return (from id in dungeonIds
		select this.GetDungeonInfo(id)).ToList<DungeonInfo>();
	}

	/// <summary>
	/// Table keys are dungeon ids as strings, and rows are object lists read by column. Sorting
	/// ascending makes the result independent of the table's enumeration order.
	/// </summary>
	private List<int> GetDungeonIds(int area_id)
	{
		Dictionary<string, object> table = App.db.GetTable(DT.DUNGEON_DATA);
		List<int> ids = new List<int>();
		foreach (KeyValuePair<string, object> entry in table)
		{
			List<object> row = entry.Value as List<object>;
			if (area_id == Extensions.Get<int>(row, DATA_DB.DUNGEON_DATA.area_name))
			{
				ids.Add(Convert.ToInt32(entry.Key));
			}
		}
		ids.Sort((int x, int y) => x - y);
		return ids;
	}

	public DungeonInfo GetDungeonInfo(int dungeon_id)
	{
		List<object> row = App.db.GetRow(DT.DUNGEON_DATA, dungeon_id.ToString());
		return new DungeonInfo
		{
			id = dungeon_id,
			need_energy = Extensions.Get<int>(row, DATA_DB.DUNGEON_DATA.energy),
			min_user_level = Extensions.Get<int>(row, DATA_DB.DUNGEON_DATA.min_user_level),
			length = Extensions.Get<int>(row, DATA_DB.DUNGEON_DATA.length),
			name = App.db.GetLocale(LOCALE_DB.LT.DUNGEON_NAME_LOCALE, Extensions.Get<int>(row, DATA_DB.DUNGEON_DATA.dungeon_name))
		};
	}

	/// <summary>
	/// Reads columns 1 and 6 by fixed position and casts them straight to int. Returns int.MaxValue
	/// when no row belongs to the area, so that value means nothing matched.
	/// </summary>
	public int GetMinLevel(int area_id)
	{
		Dictionary<string, object> table = App.db.GetTable(DT.DUNGEON_DATA);
		int min_level = int.MaxValue;
		for (int i = 0; i < table.Count; i++)
		{
			List<object> row = table.ElementAt(i).Value as List<object>;
			if (area_id == (int)row[1])
			{
				min_level = Math.Min(min_level, (int)row[6]);
			}
		}
		return min_level;
	}
}
