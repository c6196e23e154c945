using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Patch's list rules: which of the server's files need downloading.
/// </summary>
public class PatchTests
{
	static List<PatchInfo> List(string text)
	{
		return new Patch().GetPatchInfos(text);
	}

	[Fact]
	public void OnlyNewOrChangedFilesAreNeeded()
	{
		var server = List("a.txt|10|aaa\nb.txt|20|bbb\nc.txt|30|ccc\nd.txt|40|ddd");
		var local = List("a.txt|10|aaa\nb.txt|21|bbb\nc.txt|30|xxx\ngone.txt|1|zzz");

		var need = new Patch().GetNeedPatchInfos(server, local);

		Assert.Equal(new[] { "b.txt", "c.txt", "d.txt" }, need.Select(p => p.fname).ToArray());
	}

	[Fact]
	public void ListLinesEndingInCarriageReturnStillMatch()
	{
		var server = List("a.txt|10|aaa\r\nb.txt|20|bbb\r\n");
		var local = List("a.txt|10|aaa\nb.txt|20|bbb");

		Assert.Empty(new Patch().GetNeedPatchInfos(server, local));
	}
}
