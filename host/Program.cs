// The start: Unity's part of booting the game (see README).
using System.Collections.Generic;
using System.Linq;
using JalraRix.PackageDownloader.Downloaders;
using Quamebex;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// The first argument caps the number of frames; with no argument the cap is int.MaxValue,
		// so in practice only a quit request ends the loop below.
		int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
		PlayerPrefs.SetString("tElvoTia.Host", ElvoTiaServer.Start());
		List<tLevelStats> levels = tXmlSerializer.fXmlDeserializeType<List<tLevelStats>>(tLevelTable.cResourcePath);
		// The content server gets every level's load name from the level table, and its address is
		// stored under the downloader's key before the game object is created.
		PlayerPrefs.SetString(tPackageDownloader.cContentUrlKey, ContentServer.Start(levels.Select(level => level.fGetLoadName())));
		new GameObject("Game").AddComponent<tGame>();
		for (int frame = 0; frame < frames && !EngineLoop.QuitRequested; frame++)
		{
			EngineLoop.Step(1);
		}
		EngineLoop.Quit();
		return 0;
	}
}
