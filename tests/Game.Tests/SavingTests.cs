/*
 * These tests cover saving. Local saves survive a restart, a damaged newest save falls back to the
 * other copy, a server hard sync replaces local progress, the ElvoTia account flow runs against a
 * local server, and a server-set item count lowers the inventory. Restart takes the folder
 * explicitly and sets it after the engine reset, so the new game reads the same files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class SavingTests
{
	static void Restart(string folder)
	{
		Assert.Empty(Debug.Errors);
		EngineLoop.Reset();
		Application.persistentDataPath = folder;
		new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(5);
	}

	static void SignIn(string facebookId = null)
	{
		// The authentication process is created on the game object and run as one of its
		// coroutines. A null id signs in without a social account.
		AuthenticationProcess process = NetworkProcess.CreateProcess<AuthenticationProcess>(tGame.Instance.gameObject);
		tGame.Instance.StartCoroutine(process.RunCoroutine(new AuthenticationProcessParams { FacebookId = facebookId, FacebookToken = "token" }));
		EngineLoop.Step(5);
		Assert.True(tGame.Instance.GameServer.fSignedIn());
	}

	static void WinLevel(int score, tLevelStats.tMedal medal)
	{
		// Always wins level 1_1, so fLevelScore(0) reads this result.
		Application.LoadLevel("1_1");
		EngineLoop.Step(1);
		tGame.Instance.Player.fLevelWin(score, medal, eScoreGoals.None);
	}

	[Fact]
	public void ProgressInventoryAndFlagsSurviveARestart()
	{
		GameBoot.Start(5);
		string folder = Application.persistentDataPath;
		SignIn();
		uint spins = tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("spin");
		tGame.Instance.Player.fSetFlag("seenIntro", true);
		tGame.Instance.Player.PlayerState.Inventory.fAddItem("spin", 2);
		WinLevel(1234, tLevelStats.tMedal.cGold);

		Restart(folder);
		tPlayer player = tGame.Instance.Player;
		Assert.Equal(1234, player.fLevelScore(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_1));
		Assert.Equal(tLevelStats.tMedal.cGold, player.fLevelMedal(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_1));
		Assert.True(player.fGetFlag("seenIntro"));
		Assert.Equal(spins + 2, player.PlayerState.Inventory.fGetItemCount("spin"));
	}

	[Fact]
	public void ABrokenNewestSaveLoadsTheOtherSave()
	{
		GameBoot.Start(5);
		string folder = Application.persistentDataPath;
		SignIn();
		WinLevel(1234, tLevelStats.tMedal.cGold);
		// The newest local save is chosen by ordering the files on the 32-bit integer read at byte
		// offset 4. The SavedGames folder is deleted so the recovery checks start from the local
		// files alone.
		string newest = Directory.GetFiles(folder, "LocalPlayerData*").OrderBy(file => BitConverter.ToInt32(File.ReadAllBytes(file), 4)).Last();
		byte[] save = File.ReadAllBytes(newest);
		string savedGames = Path.Combine(folder, "SavedGames");
		Directory.Delete(savedGames, true);

		// Three kinds of damage are tried in turn: an empty newest file, a newest file zeroed
		// after its first 12 bytes, and a 100-byte truncated copy in SavedGames. Each time, the
		// 1234 score must still load.
		File.WriteAllBytes(newest, new byte[0]);
		Restart(folder);
		Assert.Equal(1234, tGame.Instance.Player.fLevelScore(0));

		byte[] zeroedBody = (byte[])save.Clone();
		Array.Clear(zeroedBody, 12, zeroedBody.Length - 12);
		File.WriteAllBytes(newest, zeroedBody);
		Restart(folder);
		Assert.Equal(1234, tGame.Instance.Player.fLevelScore(0));

		File.WriteAllBytes(newest, save);
		Directory.CreateDirectory(savedGames);
		File.WriteAllBytes(Path.Combine(savedGames, Path.GetFileNameWithoutExtension(newest)), save[..100]);
		Restart(folder);
		Assert.Equal(1234, tGame.Instance.Player.fLevelScore(0));
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void HardSyncReplacesTheLocalStateWithTheServers()
	{
		// A random file name gives this run a server account that no earlier run has used.
		string facebookId = Path.GetRandomFileName();
		GameBoot.Start(5);
		SignIn(facebookId);
		WinLevel(777, tLevelStats.tMedal.cSilver);

		// The second boot wins the same level with a lower score before signing in to the same
		// account. The sign-in triggers a hard sync, and after the map loads the server's score
		// and medal replace the local ones.
		GameBoot.Start(5);
		WinLevel(100, tLevelStats.tMedal.cBronze);
		SignIn(facebookId);
		Assert.True(tGame.Instance.GameServer.fHardSyncTriggered());
		tGame.Instance.fLoadScene("LevelMap");
		EngineLoop.Step(30);
		Assert.Equal(777, tGame.Instance.Player.fLevelScore(0));
		Assert.Equal(tLevelStats.tMedal.cSilver, tGame.Instance.Player.fLevelMedal(0));
	}

	[Fact]
	public void ElvoTiaCreatesTheUserOnA404AndLoadsItsData()
	{
		GameBoot.Start(5);
		// The host preference points the client at the local test server. An account that is not
		// found is created, and the first load returns no game data.
		PlayerPrefs.SetString("tElvoTia.Host", ElvoTiaServer.Start());
		bool created = false;
		string loaded = null;
		tElvoTiaEvents.fOnAccountCreateSuccess += () => created = true;
		tElvoTiaEvents.fOnGameDataLoadSuccess += (data, size) => loaded = data;

		tElvoTia.Instance.fGetUserInfo(tGame.Instance);
		Wait(() => tElvoTia.State == tElvoTia.tElvoTiaState.GameDataLoadComplete);
		Assert.True(created);
		Assert.Null(loaded);

		tElvoTia.Instance.fGameDataSave("{\"gems\":5}", tGame.Instance);
		Wait(() => tElvoTia.State == tElvoTia.tElvoTiaState.GameDataSaveComplete);
		tElvoTia.Instance.fGetUserInfo(tGame.Instance);
		Wait(() => loaded != null);
		Assert.Equal("{\"gems\":5}", loaded);
	}

	static void Wait(System.Func<bool> done)
	{
		// The server answers on other threads, so this polls for up to 500 frames with 10 ms
		// sleeps and then asserts the condition, failing the test on timeout.
		for (int i = 0; i < 500 && !done(); i++)
		{
			EngineLoop.Step(1);
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	[Fact]
	public void SettingAnItemCountLowerSetsIt()
	{
		GameBoot.Start(5);
		tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;
		// Tops the spin count up to exactly 10, so the server's value of 3 below is a lowering.
		inventory.fAddItem("spin", 10 - inventory.fGetItemCount("spin"));

		tGame.Instance.GameServer.PlayerData.fSetInventoryItemCount(tInventoryData.fGetItemDef("spin").ServerId, 0, 3);
		Assert.Equal(3u, inventory.fGetItemCount("spin"));
	}
}
