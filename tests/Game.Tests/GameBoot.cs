// Boots tGame the way host/ does, in a fresh engine world with its own saved-state folder (the servers' settings saved, so a
// restart on that folder finds them).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using JalraRix.PackageDownloader.Downloaders;
using Quamebex;
using UnityEngine;

public static class GameBoot
{
	static string elvoTiaHost;
	static string contentUrl;

	public static tGame Start(int frames = 0)
	{
		EngineLoop.Reset();
		// Each start gets a new saved-state folder, so nothing a previous test kept is seen.
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
		// The servers are started once per process and reused; only their addresses are written
		// into each new folder's settings.
		if (elvoTiaHost == null) elvoTiaHost = ElvoTiaServer.Start();
		PlayerPrefs.SetString("tElvoTia.Host", elvoTiaHost);
		if (contentUrl == null)
		{
			List<tLevelStats> levels = tXmlSerializer.fXmlDeserializeType<List<tLevelStats>>(tLevelTable.cResourcePath);
			// One package is served for each level in the level table, under its load name.
			contentUrl = ContentServer.Start(levels.Select(level => level.fGetLoadName()));
		}
		PlayerPrefs.SetString(tPackageDownloader.cContentUrlKey, contentUrl);
		// Saved so a restart on the same folder finds both servers.
		PlayerPrefs.Save();
		tGame game = new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(frames);
		return game;
	}

	// After sign-in the start's download process fetches the first levels' packages over real HTTP: frames with real time
	// between them until it is done.
	public static void StepUntilDownloaded()
	{
		// At most 3000 frames; if the process is never removed this returns anyway and the
		// caller's asserts fail.
		for (int i = 0; i < 3000 && tGame.Instance.GetComponent<PackageDownloaderProcess>() != null; i++)
		{
			EngineLoop.Step(1);
			// The HTTP work runs on other threads and needs real time between frames.
			Thread.Sleep(1);
		}
	}
}
