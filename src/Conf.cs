using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client's settings (App.conf), read by Load from Resources/conf, a plain JSON object:
/// {"version":"1.0.0","game_data_version":"1","country":2,"dispatch":"http://...","crypto_key":"..."}.
/// The constructor reads nothing: App builds the services before Conf exists.
/// </summary>
public class Conf
{
	const string CONF_PATH = "conf";

	/// <summary>
	/// The values are the 1-based language slots of the locale lists (text = list[country - 1]).
	/// </summary>
	public enum LOCALE_COUNTRY
	{
		Korean	= 1,
		English	= 2,
		Japan	= 3,
		China	= 4,
		Taiwan	= 5,
	}

	/// <summary>
	/// The client version; version() and ToString() give the same text.
	/// </summary>
	public class Version
	{
		string ver;

		public Version(string ver)
		{
			this.ver = ver;
		}

		public string version()
		{
			return ver;
		}

		public override string ToString()
		{
			return ver;
		}
	}

	public LOCALE_COUNTRY country_code = LOCALE_COUNTRY.English;
	public Version version = new Version("1.0.0");
	/// <summary>
	/// Address of the dispatch server; requests go there until the dispatch reply names the servers.
	/// </summary>
	public string dispatch_url = string.Empty;
	public string crypto_key = string.Empty;

	string game_data_version = string.Empty;

	public string GameDataVersion
	{
		get { return game_data_version; }
	}

	public void Load()
	{
		TextAsset asset = Resources.Load(CONF_PATH) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Conf: no settings file Resources/" + CONF_PATH);
			return;
		}

		var dic = MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object>;
		if (dic == null)
		{
			Debug.LogError("Conf: Resources/" + CONF_PATH + " is not a JSON object");
			return;
		}

		if (dic.ContainsKey("version"))
			version = new Version(dic.Get<string>("version"));
		if (dic.ContainsKey("game_data_version"))
			game_data_version = dic.Get<object>("game_data_version").ToString();
		if (dic.ContainsKey("country"))
			country_code = (LOCALE_COUNTRY)System.Convert.ToInt32(dic["country"]);
		if (dic.ContainsKey("dispatch"))
			dispatch_url = dic.Get<string>("dispatch").TrimEnd('/');
		if (dic.ContainsKey("crypto_key"))
			crypto_key = dic.Get<string>("crypto_key");
	}
}
