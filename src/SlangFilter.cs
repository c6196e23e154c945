using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Masks forbidden words in what the player writes (App.sp). The word list comes with the patch:
/// client_data/SLANG.txt, a plain JSON list of words; without it nothing is masked.
/// </summary>
public class SlangFilter
{
	const string SLANG_FNAME = "SLANG.txt";
	const char MASK_CHAR = '*';

	Regex slang_regex;

	public IEnumerator Load()
	{
		WWW www = App.patch.GetClientDataWWW(SLANG_FNAME);
		yield return www;

		slang_regex = null;
		if (!string.IsNullOrEmpty(www.error))
			yield break;

		List<object> words = MiniJSON.Json.Deserialize(www.text) as List<object>;
		if (words == null)
		{
			Debug.LogError("SlangFilter: not a JSON list: " + www.url);
			yield break;
		}

		// Longer words first, so a word is masked whole even when a shorter one is part of it.
		List<string> patterns = new List<string>();
		foreach (object w in words)
		{
			string word = (w == null) ? string.Empty : w.ToString().Trim();
			if (word.Length != 0)
				patterns.Add(Regex.Escape(word));
		}
		if (patterns.Count == 0)
			yield break;

		patterns.Sort((a, b) => b.Length.CompareTo(a.Length));
		slang_regex = new Regex(string.Join("|", patterns.ToArray()), RegexOptions.IgnoreCase);
	}

	/// <summary>
	/// The text with every forbidden word replaced by as many '*'.
	/// </summary>
	public string CheckSlang(string text)
	{
		if (string.IsNullOrEmpty(text) || slang_regex == null)
			return text;

		return slang_regex.Replace(text, m => new string(MASK_CHAR, m.Length));
	}
}
