using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DATA_DB;
using LOCALE_DB;

/// <summary>
/// The game data (App.db): one table per DATA_DB.DT member and one locale table per LOCALE_DB.LT
/// member, read by Load from the patched client_data folder, a plain JSON file each named after the
/// member ("CARD_BIRTH.txt"). A table is {"id": [cells in the order of its column enum]}; a locale
/// table is {"id": ["ko", "en", "ja", "zh", "tw"]}, the text being the entry of App.conf's country.
/// A missing file is an empty table. Lookups of what is not there give default(T), null rows and
/// empty texts.
/// </summary>
public class DB
{
	const string FILE_EXT = ".txt";

	Dictionary<DT, Dictionary<string, object>> tables = new Dictionary<DT, Dictionary<string, object>>();
	Dictionary<LT, Dictionary<string, object>> locales = new Dictionary<LT, Dictionary<string, object>>();
	bool is_loaded;

	public bool IsLoaded
	{
		get { return is_loaded; }
	}

	#region load
	public IEnumerator Load()
	{
		var new_tables = new Dictionary<DT, Dictionary<string, object>>();
		var new_locales = new Dictionary<LT, Dictionary<string, object>>();

		foreach (DT t in Enum.GetValues(typeof(DT)))
		{
			WWW www = App.patch.GetClientDataWWW(t.ToString() + FILE_EXT);
			yield return www;
			new_tables[t] = ReadTable(www);
		}

		foreach (LT lt in Enum.GetValues(typeof(LT)))
		{
			WWW www = App.patch.GetClientDataWWW(lt.ToString() + FILE_EXT);
			yield return www;
			new_locales[lt] = ReadTable(www);
		}

		tables = new_tables;
		locales = new_locales;
		is_loaded = true;
	}

	Dictionary<string, object> ReadTable(WWW www)
	{
		if (!string.IsNullOrEmpty(www.error))
			return new Dictionary<string, object>();

		var dic = MiniJSON.Json.Deserialize(www.text) as Dictionary<string, object>;
		if (dic == null)
		{
			Debug.LogError("DB: not a JSON object: " + www.url);
			return new Dictionary<string, object>();
		}
		return dic;
	}
	#endregion

	#region table
	/// <summary>
	/// Cell col of row id. A list cell read as a single value gives its first element, a single
	/// value read as a list a list of that value; numbers convert to the numeric type asked for,
	/// and to an enum by value.
	/// </summary>
	public T Get<T>(DT t, Enum col, int id)
	{
		return Get<T>(t, col, id.ToString());
	}

	public T Get<T>(DT t, Enum col, string id)
	{
		List<object> row = FindRow(t, id);
		if (row == null)
			return default(T);

		int idx = Convert.ToInt32(col);
		if (idx < 0 || idx >= row.Count)
			return default(T);

		return ConvertCell<T>(row[idx]);
	}

	/// <summary>
	/// A copy of the row, or null when the table has no such row.
	/// </summary>
	public List<object> GetRow(DT t, string key)
	{
		List<object> row = FindRow(t, key);
		return (row == null) ? null : new List<object>(row);
	}

	public List<object> GetRow(DT t, int key)
	{
		return GetRow(t, key.ToString());
	}

	/// <summary>
	/// The whole table: row id (as text) to row (List of cells).
	/// </summary>
	public Dictionary<string, object> GetTable(DT t)
	{
		Dictionary<string, object> table;
		if (!tables.TryGetValue(t, out table))
		{
			table = new Dictionary<string, object>();
			tables[t] = table;
		}
		return table;
	}

	public List<string> GetKeys(DT t)
	{
		return new List<string>(GetTable(t).Keys);
	}

	List<object> FindRow(DT t, string id)
	{
		Dictionary<string, object> table;
		object row;
		if (id == null || !tables.TryGetValue(t, out table) || !table.TryGetValue(id, out row))
			return null;

		return row as List<object>;
	}

	static T ConvertCell<T>(object cell)
	{
		Type type = typeof(T);

		if (cell is List<object> && !(type.IsAssignableFrom(typeof(List<object>))))
		{
			List<object> lst = (List<object>)cell;
			cell = (lst.Count != 0) ? lst[0] : null;
		}

		if (cell == null)
			return default(T);

		if (cell is T)
			return (T)cell;

		if (type == typeof(List<object>))
			return (T)(object)new List<object>() { cell };

		if (type == typeof(string))
			return (T)(object)Convert.ToString(cell, CultureInfo.InvariantCulture);

		if (type.IsEnum)
		{
			if (cell is string)
				return (T)Enum.Parse(type, (string)cell);
			return (T)Enum.ToObject(type, Convert.ToInt64(cell, CultureInfo.InvariantCulture));
		}

		if (cell is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
			return (T)Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);

		return default(T);
	}
	#endregion

	#region locale
	/// <summary>
	/// The UI text of the row id; before the data is loaded, or for a row the data lacks, the
	/// built-in text of App.ui_locale.
	/// </summary>
	public string GetLocale(UI_LOCALE id)
	{
		return GetLocale(LT.UI_LOCALE, (int)id);
	}

	public string GetLocale(LT cat, int id)
	{
		return GetLocale(cat, id.ToString());
	}

	public string GetLocale(LT cat, string id)
	{
		Dictionary<string, object> table;
		object entry = null;
		if (id != null && locales.TryGetValue(cat, out table))
			table.TryGetValue(id, out entry);

		if (entry == null && cat == LT.UI_LOCALE && App.ui_locale != null)
			entry = App.ui_locale.GetEntry(id);

		return CountryText(entry);
	}

	/// <summary>
	/// The text of App.conf's country in a locale entry (a list ordered by Conf.LOCALE_COUNTRY); a
	/// plain string entry is the text for every country.
	/// </summary>
	static string CountryText(object entry)
	{
		if (entry == null)
			return string.Empty;

		List<object> texts = entry as List<object>;
		if (texts == null)
			return entry.ToString();

		int idx = (int)App.conf.country_code - 1;
		if (idx < 0 || idx >= texts.Count || texts[idx] == null)
			return string.Empty;

		return texts[idx].ToString();
	}
	#endregion
}
