/*
 * Drives whole levels through the game's own scene scripts under a stepped engine loop. Each test
 * boots the game, loads a level's scene script, feeds touches, drags and clicks, and advances a
 * set number of frames before checking scene state, menus, the level clock or saved progress.
 * Several tests also check that Debug.Errors stayed empty. Play, Click and Label are the shared
 * helpers. The frame counts between an input and its assert are what give timers, menus and scene
 * loads room to run before they are checked.
 */
using System.Collections.Generic;
using System.Linq;
using Quamebex;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Every test but the all-levels one begins here: the game is booted first, then the scene
	/// script T is loaded from the named scene and returned for the test's asserts.
	/// </summary>
	static T Play<T>(string sceneName) where T : tSceneScript
	{
		GameBoot.Start(200);
		return LevelScene.Load<T>(sceneName);
	}

	static void Click(Component under, string name)
	{
		// The true argument includes inactive children in the search. First throws when no
		// Transform has that name, which fails the test.
		UICamera.Click(under.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject);
	}

	static string Label(Component screen, string name)
	{
		// Unlike Click, this passes no includeInactive flag. First throws when no label has that
		// name.
		return screen.GetComponentsInChildren<UILabel>().First(l => l.name == name).text;
	}

	[Fact]
	public void ALevelWonShowsItsScoreAndMedalOnTheCompleteScreenAndKeepsThem()
	{
		tScene1_6 scene = Play<tScene1_6>("1_6");
		LevelScene.Touch(scene.triggerStart, LevelScene.Limb);
		EngineLoop.Step(300);
		// The gem and star are created only after the start trigger and 300 frames. One frame runs
		// before each is touched once, and the two counts must then be exactly 1.
		tGem gem = LevelScene.Pickup<tGem>("gem");
		tStar star = LevelScene.Pickup<tStar>("star");
		EngineLoop.Step(1);
		LevelScene.Touch(gem);
		LevelScene.Touch(star);
		Assert.Equal(1, scene.fGetLevelGemCount());
		Assert.Equal(1, scene.fGetStarsCollected());

		LevelScene.Touch(scene.triggerExit, LevelScene.Limb);
		EngineLoop.Step(90);
		tGame game = tGame.Instance;
		Assert.Equal(eSceneScriptState.Win, scene.SceneScriptState);
		Assert.Equal(eMenuID.SceneWin, game.MenuFramework.fGetCurrentMenu());

		// 1000 for the win, 10 for the one gem, 200 for the one star, 500 + 13 a second for the 115 s under the 120 s goal time.
		const int score = 3205;
		// The 1200 frames let the complete screen come up and fill its labels. The sum is 1000 +
		// 10 + 200 + 1995 = 3205.
		EngineLoop.Step(1200);
		menuLevelComplete complete = (menuLevelComplete)Object.FindObjectOfType(typeof(menuLevelComplete));
		Assert.Equal(score.ToString(), Label(complete, "scoreLabel"));
		Assert.Equal("LevelComplete_BronzeAwarded", Label(complete, "medalAwardedLabel"));

		// fLoad runs before the level's score and medal are read back, so the check covers the
		// player's data after a reload and not only values set during the win.
		game.Player.fLoad();
		Assert.Equal(score, game.Player.fLevelScore(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_6));
		Assert.Equal(tLevelStats.tMedal.cBronze, game.Player.fLevelMedal(tLevelStats.tActId.Act1, tLevelStats.tLevelId.Level_6));
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void TouchMovesThePrinceTheCameraFollowsAndAMagicDropRefillsHisDrainedMeter()
	{
		Play<tScene1_6>("1_6");
		tPrinceLogic prince = tGame.Instance.Prince;
		// No frame is stepped between the 40-unit rightward drag on fallThrough and the velocity
		// check, so the push must act at once.
		UICamera.Drag(UICamera.fallThrough, new Vector2(40, 0));
		Assert.True(prince.PlayerRagdoll.Root.velocity.x > 0);
		prince.transform.position = new Vector3(10, 5, 0);
		EngineLoop.Step(120);
		// The prince was placed at x = 10, so after 120 frames the current camera must be within
		// 0.5 of him.
		Assert.InRange(tGame.Instance.CameraLogic.fGetCurrentCamera().transform.position.x, 9.5f, 10.5f);

		tStatsInstance stats = prince.GetComponent<tStatsInstance>();
		// The meter is drained first, so the pickup's refill shows as a rise above 0.
		prince.fDrainMagic();
		tMagicDrop drop = LevelScene.Pickup<tMagicDrop>("magic_drop");
		EngineLoop.Step(1);
		LevelScene.Touch(drop);
		EngineLoop.Step(1);
		Assert.True(stats.fGetStatValue(tScalingStat.tStatType.cStat_MagicMeter) > 0);
	}

	[Fact]
	public void HangingFromAGrabNodeBurnsMagicUntilTheMagicDepletedScreenPausesTheLevel()
	{
		Play<tScene1_6>("1_6");
		// All magic refills are used up first, so the inventory holds none when the meter runs
		// out.
		tGame.Instance.Player.PlayerState.Inventory.fConsumeAllItems(tInventoryData.cMagicRefillId, string.Empty);
		// The grab node is built by hand with a SphereCollider and a Rigidbody, then wired into
		// the scene before one frame runs.
		GameObject node = new GameObject("GrabNode", typeof(SphereCollider), typeof(Rigidbody));
		tGrabController grab = node.AddComponent<tGrabController>();
		grab.controlRadius = 1000;
		LevelScene.Wire(grab);
		EngineLoop.Step(1);
		tPrinceLogic prince = tGame.Instance.Prince;
		LevelScene.Touch(prince, node.collider);
		UICamera.Press(prince.gameObject, true, new Vector2(100, 100));
		// Steps one frame at a time, at most 4000 frames, until any popup opens. The asserts then
		// require that popup to be the depleted one, the prince to be still grabbing and the meter
		// at exactly 0.
		for (int i = 0; i < 4000 && tGame.Instance.MenuFramework.fGetCurrentPopup() == eMenuID.None; i++) EngineLoop.Step(1);
		Assert.True(prince.IsGrabbing);
		Assert.Equal(0f, prince.GetComponent<tStatsInstance>().fGetStatValue(tScalingStat.tStatType.cStat_MagicMeter));
		Assert.Equal(eMenuID.SceneMagicDepleted, tGame.Instance.MenuFramework.fGetCurrentPopup());
		// The scene's pause is expected only after one further frame, not in the frame the popup
		// appeared.
		EngineLoop.Step(1);
		Assert.True(tGame.Instance.fGetScenePaused());
	}

	[Fact]
	public void PauseStopsTheLevelClockResumeRestartsItAndQuitGoesToTheMap()
	{
		tScene1_6 scene = Play<tScene1_6>("1_6");
		tGame game = tGame.Instance;
		Component hud = game.MenuFramework.transform.Find("hudPanel");
		Click(hud, "Pause");
		// Two frames let the pause take hold. The time read then must not move over the next 60
		// frames.
		EngineLoop.Step(2);
		float paused = scene.fGetLevelTime();
		EngineLoop.Step(60);
		Assert.Equal(paused, scene.fGetLevelTime());

		Click((Component)Object.FindObjectOfType(typeof(tOnPauseScreen)), "Resume");
		EngineLoop.Step(60);
		// After Resume and 60 frames, the clock must have grown by more than 0.9 and no popup may
		// be left open.
		Assert.True(scene.fGetLevelTime() > paused + 0.9f);
		Assert.Equal(eMenuID.None, game.MenuFramework.fGetCurrentPopup());

		Click(hud, "Pause");
		// Quit is clicked straight after Pause, with no frame between. The loop then waits up to
		// 300 frames for LevelMap to become the loaded level.
		Click((Component)Object.FindObjectOfType(typeof(tOnPauseScreen)), "Quit");
		for (int i = 0; i < 300 && Application.loadedLevelName != "LevelMap"; i++) EngineLoop.Step(1);
		Assert.Equal("LevelMap", Application.loadedLevelName);
		// scene == null uses UnityEngine.Object's overloaded equality, which is true once the
		// scene script has been destroyed by the map load.
		Assert.True(scene == null);
	}

	// Every level of the table whose scene script exists (and the tutorial level before them) builds from a signed-in start and runs
	// its first frames without an error; the new player's route runs further: 1_0 to Sidney's taunt, 1_1 past its start trigger and its opening tutorial, which pauses
	// the level with its line until Ok, to the ring's path.
	[Fact]
	public void EveryLevelWithAScriptBuildsAsItsSceneHoldsItAndRunsWithoutErrors()
	{
		tGame game = GameBoot.Start(300);
		game.fSignIn();
		EngineLoop.Step(2);
		List<tLevelStats> table = tXmlSerializer.fXmlDeserializeType<List<tLevelStats>>(tLevelTable.cResourcePath);
		// The table's rows are mapped to load names, with the tutorial scene put first.
		foreach (string level in table.Select(stats => stats.fGetLoadName()).Prepend(tLevelTable.cTutorialSceneName))
		{
			// A script is found by "tScene" plus the load name, so 1_6 gives tScene1_6. Levels
			// with no such type are skipped.
			System.Type script = typeof(tSceneScript).Assembly.GetType("tScene" + level);
			if (script == null) continue;
			// LevelScene.Load<T> is closed over the found type by reflection, since T is known
			// only at run time.
			object scene = typeof(LevelScene).GetMethod("Load").MakeGenericMethod(script).Invoke(null, new object[] { level });
			EngineLoop.Step(level == tLevelTable.cTutorialSceneName ? 120 : 5);
			// Only 1_1 goes further. The panel is checked after 200 frames and the unpause after
			// 90 frames following Ok. Then 310 more frames run.
			if (scene is tScene1_1 first)
			{
				LevelScene.Touch(first.triggerStart, LevelScene.Limb);
				EngineLoop.Step(200);
				tTutorialPanel opening = game.MenuFramework.TutorialController.GetComponentInChildren<tTutorialPanel>();
				Assert.Equal(Localization.Localize("OpeningCutScene"), opening.GetComponentInChildren<UILabel>().text);
				Assert.True(game.fGetScenePaused());
				Click(game.MenuFramework.TutorialController, "Ok");
				EngineLoop.Step(90);
				Assert.False(game.fGetScenePaused());
				Assert.True(game.Player.fGetFlag("OpeningCutScene"));
				EngineLoop.Step(310);
			}
			// Debug.Errors is not cleared between levels. The first level that logs an error fails
			// here, with its name and every error so far in the message.
			Assert.True(Debug.Errors.Count == 0, level + ": " + string.Join("\n", Debug.Errors));
		}
	}

	[Fact]
	public void TheBatSpawnerRunsWhileThePrinceIsInItsTriggerAndStopsWhenHeLeavesIt()
	{
		tScene2_6 scene = Play<tScene2_6>("2_6");
		// Enter and exit are driven by hand: Touch for the enter and OnTriggerExit sent with the
		// same limb for the exit. Each is checked at once, with no frame stepped.
		LevelScene.Touch(scene.triggerBats, LevelScene.Limb);
		Assert.True(scene.spawnerBats.fIsEnabled());
		scene.triggerBats.SendMessage("OnTriggerExit", LevelScene.Limb);
		Assert.False(scene.spawnerBats.fIsEnabled());
		EngineLoop.Step(90);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void APlushkinPickedUpWhileAnotherStillFliesKeepsItsMachineForItsFullTimeThenEnds()
	{
		Play<tScene1_6>("1_6");
		tRoyalAbilityController abilities = (tRoyalAbilityController)Object.FindObjectOfType(typeof(tRoyalAbilityController));
		abilities.fActivatePlushkinAbility(null);
		EngineLoop.Step(30);
		// The second activation comes 30 frames after the first. The clone must still exist 300
		// frames later, at frame 330, and be gone at frame 730.
		abilities.fActivatePlushkinAbility(null);
		EngineLoop.Step(300);
		Assert.NotNull(GameObject.Find("mPlushkinAbilityPrefab(Clone)"));
		EngineLoop.Step(400);
		Assert.Null(GameObject.Find("mPlushkinAbilityPrefab(Clone)"));
		Assert.Empty(Debug.Errors);
	}

	// The gym is no level of the table: its exit is seen by the clock it stops, ahead of the win that scores against a table row.
	[Fact]
	public void TheMovementGymsExitStopsItsClock()
	{
		tScene_MovementGym scene = Play<tScene_MovementGym>("MovementGym");
		EngineLoop.Step(30);
		float time = scene.fGetLevelTime();
		Assert.True(time > 0);
		LevelScene.Touch(scene.triggerExit, LevelScene.Limb);
		EngineLoop.Step(30);
		// Both values are rounded to one decimal place before they are compared, so only a change
		// smaller than that rounding passes.
		Assert.Equal(time, scene.fGetLevelTime(), 1);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void ALevelWhoseScriptOverridesStartStillFinishesLoading()
	{
		Play<tScene5_1>("5_1");
		// Checked straight after Load returns, with no frame stepped.
		Assert.False(tGame.Instance.Loading);
	}

	[Fact]
	public void AMiniGameFailsOnItsFailTriggerShowsTheFailScreenAndRestarts()
	{
		tScenemg_pb_1_1 scene = Play<tScenemg_pb_1_1>("mg_pb_1_1");
		LevelScene.Touch(scene.triggerStart, LevelScene.Limb);
		EngineLoop.Step(90);
		LevelScene.Touch(scene.triggerFail01, LevelScene.Limb);
		EngineLoop.Step(90);
		Assert.Equal(eSceneScriptState.Lose, scene.SceneScriptState);
		Assert.Equal(eMenuID.SceneFail, tGame.Instance.MenuFramework.fGetCurrentPopup());

		Click((Component)Object.FindObjectOfType(typeof(tOnFailScreen)), "Restart");
		// Waits up to 300 frames until the old scene script is destroyed and mg_pb_1_1 is the
		// loaded level again.
		for (int i = 0; i < 300 && (scene != null || Application.loadedLevelName != "mg_pb_1_1"); i++) EngineLoop.Step(1);
		Assert.True(scene == null);
		// The restarted level's script is built afresh. It must be back to Playing, with no popup
		// open.
		scene = LevelScene.Build<tScenemg_pb_1_1>("mg_pb_1_1");
		Assert.Equal(eSceneScriptState.Playing, scene.SceneScriptState);
		Assert.Equal(eMenuID.None, tGame.Instance.MenuFramework.fGetCurrentPopup());
	}
}
