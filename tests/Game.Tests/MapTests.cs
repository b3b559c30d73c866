/*
 * These tests drive the game through its level map in a stepped engine loop. Wins are recorded by
 * loading a level scene and calling the player's level-win hook. The game is then restarted over
 * the same save folder, so the map is rebuilt from saved progress. The tests check medals and
 * locks on map nodes, camera focus and dragging, the level popup, progress gates (by medals, keys
 * or bought key rings) and reward overlays. Call order matters: Win must run before PlayToMap,
 * because PlayToMap restarts the game and reads only what was saved. Most tests end by asserting
 * that no errors were logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Act = tLevelStats.tActId;
using Level = tLevelStats.tLevelId;
using Medal = tLevelStats.tMedal;

public class MapTests
{
	/// <summary>
	/// Loads the named level scene and steps one frame so the scene is in place before the win is
	/// recorded. Every win gets the same 5000 score, the given medal and no score goals, so a later
	/// win on the same level changes only the medal.
	/// </summary>
	static void Win(string level, Medal medal)
	{
		Application.LoadLevel(level);
		EngineLoop.Step(1);
		tGame.Instance.Player.fLevelWin(5000, medal, eScoreGoals.None);
	}

	/// <summary>
	/// Rebuilds the game from nothing over the same save folder. The persistent data path is read
	/// before the engine reset and written back after it, so the new tGame loads what the last
	/// session saved. Errors are asserted before the reset, and 300 frames give the boot time to
	/// finish.
	/// </summary>
	static tGame Restart()
	{
		string path = Application.persistentDataPath;
		Assert.Empty(Debug.Errors);
		EngineLoop.Reset();
		Application.persistentDataPath = path;
		tGame game = new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(300);
		return game;
	}

	/// <summary>
	/// The first-time social dialog is declined only when it is showing, because it need not appear
	/// on every boot. After downloads finish, the test asserts that the map scene is loaded before
	/// it builds the map content.
	/// </summary>
	static tLevelMapController PlayToMap()
	{
		tGame game = Restart();
		UICamera.Click(GameObject.Find("Play"));
		EngineLoop.Step(60);
		if (game.MenuFramework.fIsShowingFacebookFirstTimeDialog()) UICamera.Click(GameObject.Find("No"));
		GameBoot.StepUntilDownloaded();
		EngineLoop.Step(120);
		Assert.Equal("LevelMap", Application.loadedLevelName);
		return BuildMap();
	}

	static tLevelMapController BuildMap()
	{
		// Builds the map controller and its nodes. The following 120 frames let the nodes set
		// themselves up from the player's progress.
		tLevelMapController map = MapScene.Build();
		EngineLoop.Step(120);
		return map;
	}

	static string Label(GameObject panel, string name)
	{
		// First throws when no child label has exactly this name, so a renamed label fails the
		// test instead of returning empty text.
		return panel.GetComponentsInChildren<UILabel>().First(label => label.name == name).text;
	}

	[Fact]
	public void PickingALevelOpensItsPopupWithItsGoalsAndBestScoreAndPlaysItAfterAnotherButALockedLevelStaysLocked()
	{
		GameBoot.Start(300);
		Win("1_1", Medal.cSilver);
		tLevelMapController map = PlayToMap();
		tGame game = tGame.Instance;
		// A silver win on level 1 shows only the silver medal on that node and unlocks level 2;
		// level 3 stays locked.
		tLevelNode played = map.fGetLevelNode(Act.Act1, Level.Level_1);
		tLevelNode locked = map.fGetLevelNode(Act.Act1, Level.Level_3);
		Assert.True(played.transform.Find("mSilverMedal").renderer.enabled);
		Assert.False(played.transform.Find("mBronzeMedal").renderer.enabled);
		Assert.False(map.fGetLevelNode(Act.Act1, Level.Level_2).fGetIsLocked());

		tCameraControl cameraControl = Object.FindObjectOfType<tCameraControl>();
		Transform mapCamera = cameraControl.transform;
		// The locked node is moved and focused, and the played node is focused only 5 frames
		// later, so the second focus request starts while the first camera move may still be
		// running. The 600 frames let the camera settle, which the next assertion checks before
		// the drag.
		locked.transform.position = new Vector3(1, 0, 0);
		locked.fCameraFocusOnNode();
		EngineLoop.Step(5);
		played.fCameraFocusOnNode();
		EngineLoop.Step(600);
		Assert.False(cameraControl.fCheckIfCameraIsMoving());
		Vector3 before = mapCamera.position;
		// Simulated drag: press on the map, hold mouse button 0, move the mouse to x = -200, then
		// release. A leftward drag is expected to move the camera to a larger x.
		UICamera.Press(map.gameObject, true, Vector2.zero);
		Input.SetMouseButton(0, true);
		EngineLoop.Step(1);
		Input.mousePosition = new Vector3(-200, 0, 0);
		EngineLoop.Step(1);
		Input.SetMouseButton(0, false);
		UICamera.Press(map.gameObject, false, Vector2.zero);
		Assert.True(mapCamera.position.x > before.x);

		// Clicking a locked node opens the LevelLocked menu, and the node stays locked afterwards.
		UICamera.Click(locked.gameObject);
		Assert.Equal(eMenuID.LevelLocked, game.MenuFramework.fGetCurrentMenu());
		Assert.True(locked.fGetIsLocked());

		// Level 2 is clicked before level 1, so the popup checked below must belong to the last
		// node clicked. Its score is the 5000 recorded by Win.
		UICamera.Click(map.fGetLevelNode(Act.Act1, Level.Level_2).gameObject);
		EngineLoop.Step(1);
		UICamera.Click(played.gameObject);
		EngineLoop.Step(1);
		Assert.Equal(eMenuID.LevelDetails, game.MenuFramework.fGetCurrentMenu());
		GameObject popup = game.MenuFramework.fGetCurrentMenuObject();
		Assert.Equal("5000", Label(popup, "mScore"));
		Assert.Equal("100", Label(popup, "mGemLabel"));
		Assert.Equal("02:00", Label(popup, "mTimeLabel"));
		// The popup's Play button loads that level's scene, 1_1.
		UICamera.Click(popup.GetComponentInChildren<tLevelPopupScreen>().transform.Find("Play").gameObject);
		EngineLoop.Step(100);
		Assert.Equal("1_1", Application.loadedLevelName);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void BackOnTheMapReturnsToTheTitleWhosePlayOpensTheMapAgain()
	{
		GameBoot.Start(300);
		Win("1_1", Medal.cSilver);
		PlayToMap();
		tGame game = tGame.Instance;
		// Back leaves the map for the title scene, with the title showing and the in-game
		// interface hidden. The second Play needs no dialog or download step to reach the map
		// again.
		UICamera.Click(GameObject.Find("mBackButton/Back"));
		EngineLoop.Step(120);
		Assert.Equal(tLevelTable.cTitleMenuSceneName, Application.loadedLevelName);
		Assert.True(game.MenuFramework.fGetTitleEnabled());
		Assert.False(game.MenuFramework.fGetInterfaceEnabled());

		UICamera.Click(GameObject.Find("Play"));
		EngineLoop.Step(120);
		Assert.Equal("LevelMap", Application.loadedLevelName);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void AGateBlocksTheNextGroupUntilItsSilverMedalsAreMetThenGivesItsRewardAndItsPathIsOpen()
	{
		GameBoot.Start(300);
		// Five bronze wins leave the player on level 5, which sits in front of the first gate.
		// Clicking the gate with only bronze medals shows its requirement text, the player does
		// not advance, and node 5 keeps its locked structure.
		for (int level = 1; level <= 5; level++) Win("1_" + level, Medal.cBronze);
		Assert.Equal(Level.Level_5, tGame.Instance.Player.LevelId);
		tLevelMapController map = PlayToMap();
		UICamera.Click(map.GetComponentInChildren<tProgressGate>().gameObject);
		EngineLoop.Step(200);
		Assert.Equal(eMenuID.SectionGate, tGame.Instance.MenuFramework.fGetCurrentMenu());
		Assert.Equal("Win 3 silver medals to open the gate", Label(tGame.Instance.MenuFramework.fGetCurrentMenuObject(), "mMedalRequirementsDescription"));
		Assert.Equal(Level.Level_5, tGame.Instance.Player.LevelId);
		Assert.NotNull(map.fGetLevelNode(Act.Act1, Level.Level_5).GetComponentInChildren<tLockedStructure>());

		// Raising levels 1 to 3 to silver meets the gate's medal requirement. The gem count is
		// read first so the gate's reward can be measured.
		for (int level = 1; level <= 3; level++) Win("1_" + level, Medal.cSilver);
		map = PlayToMap();
		Assert.True(map.fGetLevelNode(Act.Act1, Level.Level_6).fGetIsLocked());
		uint gems = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount();
		UICamera.Click(map.GetComponentInChildren<tProgressGate>().gameObject);
		EngineLoop.Step(200);
		// The first 200 frames open the rewards overlay and the next 200 close it. Only then are
		// the 10 gems paid and the player moved to level 6.
		Assert.True(tRewardsOverlay.Exists);
		EngineLoop.Step(200);
		Assert.False(tRewardsOverlay.Exists);
		Assert.Equal(gems + 10, tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount());
		Assert.Equal(Level.Level_6, tGame.Instance.Player.LevelId);
		// After the map reloads, the gate is open: level 6 is unlocked, level 7 is still locked,
		// and node 5 no longer has its locked structure.
		tGame.Instance.fLoadScene("LevelMap");
		EngineLoop.Step(60);
		map = BuildMap();
		Assert.False(map.fGetLevelNode(Act.Act1, Level.Level_6).fGetIsLocked());
		Assert.True(map.fGetLevelNode(Act.Act1, Level.Level_7).fGetIsLocked());
		Assert.Null(map.fGetLevelNode(Act.Act1, Level.Level_5).GetComponentInChildren<tLockedStructure>());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void TheFirstGateOfAct3OpensItsPanelOnceItsGroupIsWon()
	{
		GameBoot.Start(300);
		for (int level = 1; level <= 5; level++) Win("3_" + level, Medal.cBronze);
		PlayToMap();
		// The Act 3 gate is found by its object name, since the map holds more than one gate.
		UICamera.Click(GameObject.Find("Gate Act3 Group_1"));
		EngineLoop.Step(200);
		Assert.Equal(eMenuID.SectionGate, tGame.Instance.MenuFramework.fGetCurrentMenu());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void MedalsWonThisSessionGiveTheirRewardsWhenTheMapOpens()
	{
		GameBoot.Start(300);
		uint gems = tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount();
		// No restart happens here. A silver won in this session makes the map show the rewards
		// overlay as soon as it is built, and pays 20 gems once the overlay closes.
		Win("1_1", Medal.cSilver);
		tGame.Instance.fLoadScene("LevelMap");
		EngineLoop.Step(60);
		BuildMap();
		Assert.True(tRewardsOverlay.Exists);
		EngineLoop.Step(200);
		Assert.False(tRewardsOverlay.Exists);
		Assert.Equal(gems + 20, tGame.Instance.Player.PlayerState.Inventory.fSTORE_GemCount());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void ThreeKeysUnlockTheGateWhenItsMedalsAreNotMet()
	{
		tGame game = GameBoot.Start(300);
		for (int level = 1; level <= 5; level++) Win("1_" + level, Medal.cBronze);
		// With only bronze medals, the gate manager refuses to unlock. Three keys let it unlock,
		// all three are spent, and the player moves on to level 6.
		Assert.False(game.GateManager.fGateTryUnlock());
		game.Player.PlayerState.Inventory.fAddItem("key", 3);
		Assert.True(game.GateManager.fGateTryUnlock());
		Assert.Equal(0u, game.Player.PlayerState.Inventory.fGetItemCount("key"));
		Assert.Equal(Level.Level_6, game.Player.LevelId);
	}

	[Fact]
	public void AKeyRingBoughtWithGemsAtTheGateUnlocksIt()
	{
		// The 50 gems are added before the wins so the player can pay for the key ring at the
		// gate.
		GameBoot.Start(300).Player.PlayerState.Inventory.fAddItem("gem", 50);
		for (int level = 1; level <= 5; level++) Win("1_" + level, Medal.cBronze);
		tLevelMapController map = PlayToMap();
		tInventoryData inventory = tGame.Instance.Player.PlayerState.Inventory;
		uint gems = inventory.fSTORE_GemCount();
		UICamera.Click(map.GetComponentInChildren<tProgressGate>().gameObject);
		EngineLoop.Step(200);
		// Buy takes 50 gems and uses the key ring at once, so none is left in the inventory and
		// the player is on level 6.
		UICamera.Click(tGame.Instance.MenuFramework.fGetCurrentMenuObject().GetComponentInChildren<tProgressGateLabel>().transform.Find("Buy").gameObject);
		Assert.Equal(gems - 50, inventory.fSTORE_GemCount());
		Assert.Equal(0u, inventory.fGetItemCount("keyRing"));
		Assert.Equal(Level.Level_6, tGame.Instance.Player.LevelId);
	}

	[Fact]
	public void MedalsAreCountedPerActAtTheGatesMedalOrBetter()
	{
		// Thirty medal slots, one per level index. Indexes 0 to 2 fall in Act 1, and index 15 is
		// counted for Act 2 by the second assertion.
		int[] medals = Enumerable.Repeat((int)Medal.cNone, 30).ToArray();
		medals[0] = (int)Medal.cGold;
		medals[1] = (int)Medal.cSilver;
		medals[2] = (int)Medal.cBronze;
		medals[15] = (int)Medal.cPlatinum;
		tLevelProgressData progress = new tLevelProgressData(1, 0, 0, new int[30], medals);
		// Counting at a given medal includes better medals: in Act 1, the gold and silver count at
		// silver but the bronze does not; in Act 2, the platinum counts at gold. Counting at cNone
		// is expected to give 0.
		Assert.Equal(2, progress.fMedalCountByActId(Act.Act1, Medal.cSilver));
		Assert.Equal(1, progress.fMedalCountByActId(Act.Act2, Medal.cGold));
		Assert.Equal(0, progress.fMedalCountByActId(Act.Act1, Medal.cNone));
	}
}
