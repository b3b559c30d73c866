// Boots tGame the way host/ does, in a fresh engine world with its own saved-state folder.
using System.IO;
using UnityEngine;

public static class GameBoot
{
	static string elvoTiaHost;

	public static tGame Start(int frames = 0)
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
		if (elvoTiaHost == null) elvoTiaHost = ElvoTiaServer.Start();
		PlayerPrefs.SetString("tElvoTia.Host", elvoTiaHost);
		tGame game = new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(frames);
		return game;
	}
}
