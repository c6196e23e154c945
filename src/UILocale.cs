using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI texts shipped with the client (App.ui_locale), for the dialogs that can show before the
/// patch brings the game data: Resources/ui_locale/UI_LOCALE, plain JSON in the form of the
/// UI_LOCALE locale table ({"id": ["ko", "en", "ja", "zh", "tw"]}). App.db falls back on these.
/// </summary>
public class UILocale
{
	const string UI_LOCALE_PATH = "ui_locale/UI_LOCALE";

	Dictionary<string, object> entries = new Dictionary<string, object>();

	public void Load()
	{
		TextAsset asset = Resources.Load(UI_LOCALE_PATH) as TextAsset;
		if (asset == null)
			return;

		var dic = MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object>;
		if (dic == null)
		{
			Debug.LogError("UILocale: Resources/" + UI_LOCALE_PATH + " is not a JSON object");
			return;
		}
		entries = dic;
	}

	/// <summary>
	/// The entry of the row id (the list of texts by country), or null.
	/// </summary>
	public object GetEntry(string id)
	{
		object entry;
		if (id == null || !entries.TryGetValue(id, out entry))
			return null;
		return entry;
	}
}
