/*
 * Tests of the start-up package download. PlayAndDecline boots the game, clicks Play and then No,
 * and waits for the download dialog. StepUntilDownloaded then steps frames, with real time between
 * them, until the download process component leaves tGame. DownloadWhileServing first swaps one
 * package's bytes in ContentServer.Packages under its lock, and restores the published bytes in a
 * finally so that later tests get the real package even after a failure. The tests check the
 * dialog's widgets, the files kept in the Packages folder under persistentDataPath, and what
 * Debug.Errors logged.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	// The title's Play, then No to Facebook: once signed in, the start's download process shows the download dialog, which
	// has the game server's manifest by then.
	static tGame PlayAndDecline()
	{
		tGame game = GameBoot.Start(300);
		UICamera.Click(GameObject.Find("Play"));
		EngineLoop.Step(60);
		UICamera.Click(GameObject.Find("No"));
		// Waits at most 60 single frames for the dialog; the assert below fails the test if it
		// never appears.
		for (int i = 0; i < 60 && !game.MenuFramework.fIsShowingDownloadDialog(); i++) EngineLoop.Step(1);
		Assert.True(game.MenuFramework.fIsShowingDownloadDialog());
		return game;
	}

	static string[] KeptPackages()
	{
		// Sorted by name, so the result compares with an equally sorted expected array whatever
		// order the directory lists its files in.
		return Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Packages")).Select(Path.GetFileName).OrderBy(name => name).ToArray();
	}

	[Fact]
	public void AfterPlayTheDownloadDialogShowsItsProgressAndKeepsTheFirstLevelsPackagesWhichTheNextStartHas()
	{
		tGame game = PlayAndDecline();
		tDownloadDialog dialog = game.MenuFramework.GetComponentInChildren<tDownloadDialog>();
		UISlider progress = dialog.GetComponentInChildren<UISlider>();
		UILabel stats = dialog.GetComponentsInChildren<UILabel>().First(label => label.name == "mStatsText");
		GameBoot.StepUntilDownloaded();

		Assert.False(game.MenuFramework.fIsShowingDownloadDialog());
		Assert.True(progress.sliderValue > 0);
		Assert.EndsWith(" / 15", stats.text);
		// The expected names are levels 1 to 15 of the first act, as "1_7_1"; sorting matters
		// because "1_10_1" comes before "1_2_1".
		string[] kept = Enumerable.Range(1, 15).Select(level => "1_" + level + "_1").OrderBy(name => name).ToArray();
		Assert.Equal(kept, KeptPackages());
		Assert.False(game.PackageDownloader.fIsPrefetched("2_1"));

		string folder = Application.persistentDataPath;
		Assert.Empty(Debug.Errors);
		// Reset starts a new world, so the saved-state folder is set again after it; the restarted
		// game then reads the same settings and packages and must start no new download process.
		EngineLoop.Reset();
		Application.persistentDataPath = folder;
		game = new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(2);
		Assert.Null(game.GetComponent<PackageDownloaderProcess>());
		Assert.False(game.MenuFramework.fIsShowingDownloadDialog());
		Assert.Equal(kept, KeptPackages());
		Assert.Empty(Debug.Errors);
	}

	// What the content server serves for a package changes after the manifest was answered, until the download ends.
	static tGame DownloadWhileServing(string package, byte[] bytes)
	{
		tGame game = PlayAndDecline();
		byte[] published;
		lock (ContentServer.Packages)
		{
			published = ContentServer.Packages[package];
			// A null argument removes the package, so its fetch fails instead of returning wrong
			// bytes.
			if (bytes == null) ContentServer.Packages.Remove(package);
			else ContentServer.Packages[package] = bytes;
		}
		try
		{
			GameBoot.StepUntilDownloaded();
		}
		finally
		{
			lock (ContentServer.Packages) ContentServer.Packages[package] = published;
		}
		return game;
	}

	[Fact]
	public void APackageWhoseCrcDoesNotMatchTheManifestIsRefused()
	{
		tGame game = DownloadWhileServing("1_15", new byte[] { 1, 2, 3 });

		Assert.False(game.PackageDownloader.fIsPrefetched("1_15"));
		Assert.True(game.PackageDownloader.fIsPrefetched("1_14"));
		Assert.Contains(Debug.Errors, error => error.Contains("refused 1_15"));
	}

	[Fact]
	public void TheDownloadDialogGivesUpWithANetworkErrorWhenAFetchFails()
	{
		tGame game = DownloadWhileServing("1_15", null);

		Assert.False(game.MenuFramework.fIsShowingDownloadDialog());
		Assert.True(game.MenuFramework.fIsShowingInfoDialog());
		Assert.False(game.PackageDownloader.fIsPrefetched("1_15"));
	}

	[Fact]
	public void TheDownloadDialogGivesUpWhenAFetchedPackageCannotBeWritten()
	{
		tGame game = PlayAndDecline();
		// A directory with the package's file name makes writing that file fail.
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Packages", "1_15_1"));
		GameBoot.StepUntilDownloaded();

		Assert.False(game.MenuFramework.fIsShowingDownloadDialog());
		Assert.True(game.MenuFramework.fIsShowingInfoDialog());
		Assert.False(game.PackageDownloader.fIsPrefetched("1_15"));
		Assert.Contains(Debug.Errors, error => error.Contains("could not keep 1_15"));
	}
}
