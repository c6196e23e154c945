/*
 * Runs start-up through to the title screen. The first test starts twice on the same data path: it
 * checks that the downloaded sound table matches the repository's patch copy, and that the second
 * start leaves the file's write time unchanged. The second test points the Player at an empty
 * directory, so there is no patch list; it expects the confirm notice and no title.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Start-up: GuiEntryPoint through the splash screens, the dispatch and the patch download to the
/// title screen.
/// </summary>
public class StartupTests
{
	[Fact]
	public void StartReachesTheTitleAndASecondStartDownloadsNothing()
	{
		using (var player = new Player())
		{
			string first = player.Play("wait 20", "show");
			Assert.Contains("screen pnl_title", first);
			Assert.Contains("lbl_version: ppl-1.0.0", first);

			string table = Path.Combine(player.data_path, "client_data", "SOUND_TABLE.txt");
			Assert.Equal(File.ReadAllBytes(Path.Combine(Player.RepoData(), "patch", "client_data", "SOUND_TABLE.txt")), File.ReadAllBytes(table));
			var written = File.GetLastWriteTimeUtc(table);

			string second = player.Play("wait 20", "show");
			Assert.Contains("screen pnl_title", second);
			// An unchanged write time is the test's evidence that nothing was downloaded again.
			Assert.Equal(written, File.GetLastWriteTimeUtc(table));
		}
	}

	[Fact]
	public void MissingPatchListShowsTheNoticeAndNoTitle()
	{
		string empty = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-test-empty-" + System.Guid.NewGuid().ToString("N"))).FullName;
		using (var player = new Player(empty))
		{
			string output = player.Play("wait 20", "show");
			Assert.Contains("dialog dlg_confirm", output);
			Assert.DoesNotContain("screen pnl_title", output);
		}
		// Runs after the Player is disposed, so the empty directory is no longer in use.
		Directory.Delete(empty, true);
	}
}
