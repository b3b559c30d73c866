/*
 * These tests cover smaller features in the stepped engine: mini-tutorials and their saved seen
 * flag, a level tutorial sequence assembled from bare objects, the settings panel and its saved
 * volumes, the rewards overlay and ticker, and the demo title screen. Scenes are built by hand
 * with Child and Widget. Parents stay inactive until every field is set, so components start up
 * with a complete setup. Restart reboots the game on the same save folder to show what persists
 * between sessions.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MiscTests
{
	/// <summary>
	/// Errors are asserted before the engine reset. The save folder is carried across the reset so
	/// the new game reads the same files, and only 5 frames are stepped because these tests need no
	/// downloads.
	/// </summary>
	static void Restart()
	{
		Assert.Empty(Debug.Errors);
		string dataPath = Application.persistentDataPath;
		EngineLoop.Reset();
		Application.persistentDataPath = dataPath;
		new GameObject("Game").AddComponent<tGame>();
		EngineLoop.Step(5);
	}

	[Fact]
	public void MenuMiniTutorialShowsOnceAndItsFlagIsKept()
	{
		GameBoot.Start(5);
		tTutorialController controller = tGame.Instance.MenuFramework.TutorialController;
		// The first showing of the mini-tutorial puts up a panel whose localized text appears
		// after 90 frames. The tutorial counts as unfinished until OK is pressed, and the panel is
		// removed 90 frames after that.
		controller.fShowTutorial("MiniTutorialSlotMachine01", true);
		EngineLoop.Step(1);
		tTutorialPanel panel = controller.GetComponentInChildren<tTutorialPanel>();
		EngineLoop.Step(90);
		Assert.Equal(Localization.Localize("MiniTutorialSlotMachine01"), panel.GetComponentInChildren<UILabel>().text);
		Assert.False(controller.fCurrentTutorialFinished());
		UICamera.Click(panel.OkButtonContainer.transform.Find("Ok").gameObject);
		EngineLoop.Step(90);
		Assert.Null(controller.GetComponentInChildren<tTutorialPanel>());
		Assert.Empty(Debug.Errors);

		// After a restart, the same request shows no panel, because the player's flag for this
		// tutorial was saved.
		Restart();
		controller = tGame.Instance.MenuFramework.TutorialController;
		controller.fShowTutorial("MiniTutorialSlotMachine01", true);
		EngineLoop.Step(1);
		Assert.Null(controller.GetComponentInChildren<tTutorialPanel>());
		Assert.True(tGame.Instance.Player.fGetFlag("MiniTutorialSlotMachine01"));
		Assert.Empty(Debug.Errors);
	}

	/// <summary>
	/// Adds an event child under the sequence. The one name goes into the button, trigger and
	/// custom object fields, so whichever field the event type reads finds the same object. The
	/// indicator name is set empty.
	/// </summary>
	static void TutorialEvent(GameObject sequence, string name, tTutorialEvent.eventType type, string text, string prompt)
	{
		tTutorialEvent tutorialEvent = Widget<tTutorialEvent>(name, sequence);
		tutorialEvent._selectedEventType = type;
		tutorialEvent._textTutorialName = text;
		tutorialEvent._promptButtonName = tutorialEvent._promptTriggerName = tutorialEvent._customObjectName = prompt;
		tutorialEvent._promptIndicatorName = "";
	}

	[Fact]
	public void LevelTutorialSequenceShowsItsPanelAndAdvancesOnItsTriggers()
	{
		GameBoot.Start(200);
		// Level 1_6 is loaded so the prince exists for the trigger messages. Tutorial events find
		// their objects by name, so each object name must match the name passed to TutorialEvent.
		LevelScene.Load<tScene1_6>("1_6");
		tTutorialController controller = tGame.Instance.MenuFramework.TutorialController;
		GameObject button = new GameObject("JumpButton");
		button.AddComponent<tTutorialObject>();
		BoxCollider buttonCollider = button.AddComponent<BoxCollider>();
		GameObject trigger = new GameObject("LedgeTrigger");
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		GameObject gate = new GameObject("GateTrigger");
		gate.AddComponent<BoxCollider>().isTrigger = true;
		GameObject slime = new GameObject("Slime");
		GameObject slimeWave = new GameObject("SlimeWave");
		tTutorialCustomObject wave = slimeWave.AddComponent<tTutorialCustomObject>();
		// The spawner child starts inactive so the custom event is what switches it on. A death
		// target of 1 means a single enemy death finishes the wave.
		wave.objectToActivate = Child("Spawner", slimeWave);
		wave.objectToActivate.SetActive(false);
		tTutorialCustom_MonsterSpawner spawner = wave.objectToActivate.AddComponent<tTutorialCustom_MonsterSpawner>();
		spawner._monsterReference = slime;
		spawner._deathCounter = slimeWave.AddComponent<tTutorialCustom_MonsterDeathCounter>();
		spawner._deathCounter.targetDeathCount = 1;
		GameObject sequenceObject = new GameObject("TutorialSequence");
		// The sequence stays inactive while its events are added, so activating it starts with all
		// four children in order: gate trigger, slime wave, tap on JumpButton with the
		// TutorialGems text, then the ledge trigger.
		sequenceObject.SetActive(false);
		tTutorialSequence sequence = sequenceObject.AddComponent<tTutorialSequence>();
		sequence._uiRootsNames = new tTutorialSequence.UIRootsNames[0];
		TutorialEvent(sequenceObject, "Event00a", tTutorialEvent.eventType.Trigger, "", "GateTrigger");
		TutorialEvent(sequenceObject, "Event00b", tTutorialEvent.eventType.Custom, "", "SlimeWave");
		TutorialEvent(sequenceObject, "Event01", tTutorialEvent.eventType.Tap, "TutorialGems", "JumpButton");
		TutorialEvent(sequenceObject, "Event02", tTutorialEvent.eventType.Trigger, "", "LedgeTrigger");

		sequenceObject.SetActive(true);
		// Two trigger messages on the gate and the slime's death message complete the first two
		// events. The ledge event has not been reached yet, so no event trigger is attached to its
		// object.
		gate.SendMessage("OnTriggerStay", tGame.Instance.Prince.collider);
		gate.SendMessage("OnTriggerStay", tGame.Instance.Prince.collider);
		slime.SendMessage("TutorialEnemyDead");
		EngineLoop.Step(1);
		Assert.Null(trigger.GetComponent<tTutorialEventTrigger>());
		tTutorialPanel panel = controller.GetComponentInChildren<tTutorialPanel>();
		EngineLoop.Step(150);
		Assert.Equal(Localization.Localize("TutorialGems"), panel.GetComponentInChildren<UILabel>().text);
		// While the tap event is active, the button's collider is enabled; tapping disables it
		// again. The sequence is not complete until the ledge trigger fires.
		Assert.True(buttonCollider.enabled);
		UICamera.Click(button);
		Assert.False(buttonCollider.enabled);
		Assert.False(sequence.IsComplete);

		trigger.SendMessage("OnTriggerStay", tGame.Instance.Prince.collider);
		Assert.True(sequence.IsComplete);
		EngineLoop.Step(70);
		Assert.Null(controller.GetComponentInChildren<tTutorialPanel>());
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void SettingsPanelShowsVersionAndAccountAndItsSlidersKeepTheVolumes()
	{
		tGame game = GameBoot.Start(300);
		UICamera.Click(GameObject.Find("Play"));
		EngineLoop.Step(60);
		// Here the first-time dialog is always declined, and the interface is then enabled so the
		// Settings button can be reached.
		UICamera.Click(GameObject.Find("No"));
		EngineLoop.Step(120);
		GameObject music = GameObject.FindGameObjectWithTag("ThemeMusic");
		game.MenuFramework.fSetInterfaceEnabled(true);
		UICamera.Click(GameObject.Find("Settings"));
		EngineLoop.Step(2);
		string shown = game.MenuFramework.GetComponentInChildren<tSettingsPanel>().GetComponentInChildren<UILabel>().text;
		UISlider sfxSlider = GameObject.Find("SoundFxSlider").GetComponent<UISlider>();
		UISlider musicSlider = GameObject.Find("MusicSlider").GetComponent<UISlider>();
		// The panel's first label holds both the client version and the text "User ID: " followed
		// by the account id.
		Assert.Contains(game.fGetClientVersion(), shown);
		Assert.Contains("User ID: " + game.GameServer.fGetTitleAccountIdUnsigned(), shown);

		// Dragging the sliders left by 150 and by 100 is expected to set the effects volume to
		// 0.25 and the music volume to 0.5.
		UICamera.Drag(sfxSlider.gameObject, new Vector2(-150, 0));
		UICamera.Drag(musicSlider.gameObject, new Vector2(-100, 0));
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.Equal(0.5f, music.audio.volume);
		Assert.Empty(Debug.Errors);

		// The listener volume is reset to 1 before the restart, so reading 0.25 afterwards proves
		// the value was loaded from saved settings.
		AudioListener.volume = 1f;
		Restart();
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.Equal(0.5f, GameObject.FindGameObjectWithTag("ThemeMusic").audio.volume);
	}

	static GameObject Child(string name, GameObject parent)
	{
		// Parenting under an inactive object leaves the new child inactive in the hierarchy until
		// the parent is activated.
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static T Widget<T>(string name, GameObject parent) where T : Component
	{
		return Child(name, parent).AddComponent<T>();
	}

	[Fact]
	public void RewardsOverlayAndTickerShowAnAward()
	{
		GameBoot.Start(5);
		// The true argument includes inactive children. Reflection reads the menu's private prefab
		// field, so the overlay spawned here is the one the menu itself uses.
		tInterfaceMenu menu = tGame.Instance.MenuFramework.GetComponentsInChildren<tInterfaceMenu>(true)[0];
		GameObject overlay = (GameObject)typeof(tInterfaceMenu).GetField("mMedalRewardsPrefab", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
		bool completed = false;
		uint gems = tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("gem");
		var spawnParams = new tRewardsOverlay.SpawnParams { text = "Gold", rewardData = new RewardData { Gems = 5 }, onComplete = () => completed = true };

		// Spawning the overlay only displays the award; RewardPlayer is what adds the 5 gems.
		// After 30 frames the award shows "+5" with the gem sprite.
		GameObject shown = tRewardsOverlay.SpawnPrefab(overlay, new GameObject("Attach"), spawnParams);
		RewardData.RewardPlayer(tGame.Instance.Player, spawnParams.rewardData);
		EngineLoop.Step(30);
		tGenericReward award = shown.GetComponentInChildren<tGenericReward>();
		Assert.Equal("+5", award._textLabel.text);
		Assert.Equal(tInventoryData.fGetItemDef("gem").SpriteName, award.Sprite.spriteName);
		Assert.Equal(gems + 5, tGame.Instance.Player.PlayerState.Inventory.fGetItemCount("gem"));
		Assert.True(tRewardsOverlay.Exists);
		// After 200 more frames the overlay has run its onComplete callback and is gone.
		EngineLoop.Step(200);
		Assert.True(completed);
		Assert.False(tRewardsOverlay.Exists);

		tGame.Instance.MenuFramework.fSetInterfaceEnabled(true);
		EngineLoop.Step(1);
		// Once the interface is enabled, the ticker shows the gift message first and switches to
		// the spin message after 360 frames.
		UILabel tickerLabel = menu.GetComponentInChildren<tTickerController>().GetComponentInChildren<UILabel>();
		Assert.Equal(Localization.Localize("Ticker_Gift"), tickerLabel.text);
		EngineLoop.Step(360);
		Assert.Equal(Localization.Localize("Ticker_Spin"), tickerLabel.text);
		Assert.Empty(Debug.Errors);
	}

	[Fact]
	public void DemoTitleScreenButtonsLoadTheChosenLevel()
	{
		GameBoot.Start(5);
		// Both the title and the prefabs holder start inactive, so the demo GUI starts up only
		// after every field below is set. One AudioSource serves the music field and all three
		// snoring fields.
		GameObject title = new GameObject("DemoTitle");
		title.SetActive(false);
		tDemoTitleGUI gui = title.AddComponent<tDemoTitleGUI>();
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		gui.globalGUIObject = Widget<tDemoGlobalGUI>("GlobalGUI", prefabs).gameObject;
		gui.tspCamera = Widget<Camera>("Camera", title).gameObject;
		gui.tspMusic = gui.snoring1 = gui.snoring2 = gui.snoring3 = title.AddComponent<AudioSource>();
		gui.ambientAudioTrigger = Widget<tAmbientAudioTrigger>("Ambient", title);
		gui.backgroundObject = Child("Background", title);
		Widget<Animation>("Sleeping", gui.backgroundObject);
		gui.spawnerBat = Widget<tSlimeBatSpawner>("Bats", title);
		gui.fx_z = Widget<ParticleSystem>("Z", title);
		title.SetActive(true);
		EngineLoop.Step(200);

		// The three immediate-mode GUI buttons are clicked in order, two frames apart. The level
		// is not loaded right after the clicks; it is loaded within the next 150 frames.
		foreach (string button in new[] { "titlePlay", "Act 1", "Prince's Chamber" })
		{
			GUI.Click(button);
			EngineLoop.Step(2);
		}
		Assert.NotEqual("1_1", Application.loadedLevelName);
		EngineLoop.Step(150);
		Assert.Equal("1_1", Application.loadedLevelName);
		Assert.Empty(Debug.Errors);
	}
}
