/*
 * Tests the patch list rules: text lines split by '|' are parsed by GetPatchInfos, and
 * GetNeedPatchInfos compares the server's list with the local one. The last test loads the patched
 * tables from the repository, scans every source file for enum members, and requires that each
 * named text and sound has data behind it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Patch's list rules: which of the server's files need downloading; and the patched tables, loaded
/// into App.db as the game loads them (so the class runs alone, beside no test's own rows).
/// </summary>
[Collection("in-process game")]
public class PatchTests
{
	static List<PatchInfo> List(string text)
	{
		return new Patch().GetPatchInfos(text);
	}

	[Fact]
	public void OnlyNewOrChangedFilesAreNeeded()
	{
		// a matches in full. b differs in its second field, c in its third, and d is missing
		// locally. gone.txt exists only locally and is not needed.
		var server = List("a.txt|10|aaa\nb.txt|20|bbb\nc.txt|30|ccc\nd.txt|40|ddd");
		var local = List("a.txt|10|aaa\nb.txt|21|bbb\nc.txt|30|xxx\ngone.txt|1|zzz");

		var need = new Patch().GetNeedPatchInfos(server, local);

		// The result follows the server list's order.
		Assert.Equal(new[] { "b.txt", "c.txt", "d.txt" }, need.Select(p => p.fname).ToArray());
	}

	[Fact]
	public void ListLinesEndingInCarriageReturnStillMatch()
	{
		// Trailing carriage returns and a final newline must not make a line count as changed.
		var server = List("a.txt|10|aaa\r\nb.txt|20|bbb\r\n");
		var local = List("a.txt|10|aaa\nb.txt|20|bbb");

		Assert.Empty(new Patch().GetNeedPatchInfos(server, local));
	}

	[Fact]
	public void EveryTextAndVoiceTheCodeNamesHasItsRow()
	{
		string local = Patch.PATCH_LOCAL;
		// PATCH_LOCAL is static and shared, so it is pointed at the repository data only for this
		// test and restored in finally.
		Patch.PATCH_LOCAL = Path.Combine(Player.RepoData(), "patch");
		try
		{
			// Load is an enumerator, and draining it runs the whole load synchronously.
			for (var load = App.db.Load(); load.MoveNext(); ) { }
			string src = string.Concat(Directory.GetFiles(Path.Combine(Player.RepoData(), "..", "src"), "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText));
			// Captures each capitalised member written after the type name, such as UI_LOCALE.X,
			// counting each name once.
			Func<string, IEnumerable<string>> named = type => Regex.Matches(src, type + @"\.([A-Z][A-Z_0-9]+)\b").Select(m => m.Groups[1].Value).Distinct();

			// Enum.Parse throws if a captured name is not a member of the enum, which also fails
			// the test.
			string[] blank_texts = named("UI_LOCALE").Where(name => App.db.GetLocale(Enum.Parse<LOCALE_DB.UI_LOCALE>(name)) == "").ToArray();
			string[] silent_voices = named("SOUND_SITUATION").Where(name => {
				var ids = App.db.Get<List<object>>(DATA_DB.DT.SOUND_SITUATION, DATA_DB.SOUND_SITUATION.sound_ids, (int)Enum.Parse<Def.SOUND_SITUATION>(name));
				// A situation is silent if it has no sound ids or if any of its ids has no sound
				// name.
				return ids == null || ids.Count == 0 || ids.Any(id => string.IsNullOrEmpty(App.db.Get<string>(DATA_DB.DT.SOUND_TABLE, DATA_DB.SOUND_TABLE.sound_name, (int)id)));
			}).ToArray();
			Assert.Empty(blank_texts);
			Assert.Empty(silent_voices);
		}
		finally
		{
			Patch.PATCH_LOCAL = local;
		}
	}
}
