using UnityEngine;

/// <summary>
/// The player's option values (volumes, vibration, push), kept in PreviewLabs.PlayerPrefs. A flag
/// is stored as an int, 1 for on and 0 for off, as ScOption writes "vibrate_on".
/// </summary>
public static class Option
{
	public static bool GetBool(string key, bool def)
	{
		if (!PreviewLabs.PlayerPrefs.HasKey(key))
			return def;

		return PreviewLabs.PlayerPrefs.GetInt(key) != 0;
	}

	public static float GetFloat(string key, float def)
	{
		return PreviewLabs.PlayerPrefs.GetFloat(key, def);
	}

	public static void SetFloat(string key, float value)
	{
		PreviewLabs.PlayerPrefs.SetFloat(key, value);
	}
}
