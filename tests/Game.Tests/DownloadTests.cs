using System;
using System.Collections.Generic;
using System.Threading;
using JalraRix.PackageDownloader.Downloaders;
using UnityEngine;
using Xunit;

public class DownloadTests
{
	static string Crc32(byte[] data)
	{
		uint crc = 0xFFFFFFFF;
		foreach (byte b in data)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
		}
		return (~crc).ToString();
	}

	// The fetches are real HTTP requests: give them real time between frames.
	static void StepUntil(Func<bool> done)
	{
		for (int i = 0; i < 1500 && !done(); i++) { EngineLoop.Step(1); Thread.Sleep(2); }
	}

	static tContentAsset Asset(string name, byte[] data, string crc, params string[] dependencies)
	{
		return new tContentAsset { name = name, url = "bundles/" + name, version = 1, crC32 = crc, dependencies = new List<string>(dependencies) };
	}

	static tGame BootWithContent(Dictionary<string, byte[]> files, params tContentAsset[] assets)
	{
		tGame game = GameBoot.Start(1);
		PlayerPrefs.SetString(tPackageDownloader.cContentUrlKey, ContentServer.Start(files));
		game.GameServer.PlayerData.fSetManifest(new tContentManifest { assetBundles = new List<tContentAsset>(assets) });
		return game;
	}

	[Fact]
	public void LoadingALevelFetchesItsPackageAndDependencyThenLoadsIt()
	{
		byte[] level = { 1, 2, 3 }, shared = { 4, 5 };
		var files = new Dictionary<string, byte[]> { { "bundles/1_1", level }, { "bundles/shared", shared } };
		tGame game = BootWithContent(files, Asset("1_1", level, Crc32(level), "shared"), Asset("shared", shared, Crc32(shared)));
		Assert.False(game.PackageDownloader.fIsPrefetched("1_1"));

		game.fLoadScene("1_1");
		StepUntil(() => Application.loadedLevelName == "1_1");

		Assert.Equal("1_1", Application.loadedLevelName);
		Assert.True(game.PackageDownloader.fIsPrefetched("1_1"));
		Assert.True(game.PackageDownloader.fIsPrefetched("shared"));
		float progress;
		Assert.False(game.PackageDownloader.fBusyFetching(out progress));
		Assert.Equal(1f, progress);
	}

	[Fact]
	public void APackageWhoseCrcDoesNotMatchIsRefused()
	{
		byte[] level = { 1, 2, 3 };
		tGame game = BootWithContent(new Dictionary<string, byte[]> { { "bundles/1_2", level } }, Asset("1_2", level, "12345"));

		iDownloadHandle handle = game.PackageDownloader.fLoadPackageListAndDependenciesHandle(new[] { "1_2" }, false);
		StepUntil(() => { float p; game.PackageDownloader.fBusyFetching(out p); return handle.IsDone; });

		Assert.True(handle.IsDone);
		Assert.True(handle.TimedOut);
		Assert.False(game.PackageDownloader.fIsPrefetched("1_2"));
		Assert.NotEmpty(Debug.Errors);
	}

	[Fact]
	public void TheDownloadDialogShowsProgressAndGivesUpWithANetworkErrorWhenAFetchFails()
	{
		tGame game = BootWithContent(new Dictionary<string, byte[]>(), Asset("1_3", new byte[] { 7 }, "0"));

		Assert.True(game.MenuFramework.fShowDownloadDialog(new[] { "1_3" }, false));
		Assert.True(game.MenuFramework.fIsShowingDownloadDialog());
		StepUntil(() => !game.MenuFramework.fIsShowingDownloadDialog());

		Assert.False(game.MenuFramework.fIsShowingDownloadDialog());
		Assert.True(game.MenuFramework.fIsShowingInfoDialog());
		Assert.False(game.PackageDownloader.fIsPrefetched("1_3"));
	}
}
