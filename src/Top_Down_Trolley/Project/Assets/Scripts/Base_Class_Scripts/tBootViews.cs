// The boot scene's views as the inspector wired them, no art: the menu framework, its panels and dialogs, each serialized view field a child object with its component; each panel a prefab its loader spawns from Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the whole boot object tree in code, with fBuild as the entry point. fWire and
/// fBoostMenuButtons are also public for use elsewhere.
/// </summary>
public static class tBootViews
{
	/// <summary>
	/// Limits how deep fWire and fMake create children for empty fields. Views wired at depth 1
	/// create their field children at depth 1 and wire those at 2, and so on. Fields reached at
	/// depth 5 stay null.
	/// </summary>
	private const int cMaxDepth = 4;
	private const float cLogoRollTime = 2.0f;
	private const float cTransitionTime = 0.5f;
	/// <summary>
	/// Gem reward used for the first-time connect, the like reward, every gate entry and every
	/// medal entry in fRewardEntries.
	/// </summary>
	private const int cRewardGems = 10;

	/// <summary>
	/// Each key is the name of a tMenuFramework field, set by reflection. It becomes a child object
	/// of that name under MenuFramework carrying the mapped component, and only "transitionMenu"
	/// starts active. Five keys share tYesNoDialog, and two each share tMiniBoostPurchaseMenu and
	/// tMiniLivesPurchaseMenu. The later button loops find all of them through
	/// GetComponentsInChildren.
	/// </summary>
	private static readonly Dictionary<string, Type> cViews = new Dictionary<string, Type>
	{
		{ "interfaceMenu", typeof(tInterfaceMenu) }, { "transitionMenu", typeof(tTransitionPanel) }, { "mTitleMenu", typeof(tTitleMenu) },
		{ "mPurchaseGemsPanel", typeof(tMiniGemPurchase) }, { "mPurchaseConfirm", typeof(tMiniBoostPurchaseMenu) },
		{ "mPurchaseConfirmGems", typeof(tMiniBoostPurchaseMenu) }, { "mPurchaseCongratsMenu", typeof(tPurchaseCongratsMenu) },
		{ "mPurchaseLivesMenu", typeof(tMiniLivesPurchaseMenu) }, { "mMiniKeyRingPanel", typeof(tMiniKeyRingPurchase) },
		{ "mMiniFriendSelector", typeof(tFriendSelector) }, { "mMiniFacebookRequest", typeof(tMiniFacebookRequest) },
		{ "mErrorDialog", typeof(tErrorDialog) }, { "mRestorePurchases", typeof(tRestorePurchasesPanel) },
		{ "mYesNoDialog", typeof(tYesNoDialog) }, { "mInfoDialog", typeof(tYesNoDialog) }, { "mDownloadDialog", typeof(tDownloadDialog) },
		{ "mCompanyLogoRoll", typeof(tCompanyLogoRoll) }, { "mForceUpdateDialog", typeof(tForceUpdateDialog) },
		{ "mRateAppDialog", typeof(tYesNoDialog) }, { "mFacebookFirstTimeDialog", typeof(tYesNoDialog) },
		{ "mFacebookLikeDialog", typeof(tYesNoDialog) }, { "mMagicOptionsDialog", typeof(tMiniLivesPurchaseMenu) }
	};

	// These close their popup by deactivating their parent: the popup holds them one level down.
	private static readonly HashSet<Type> cClosesItsPopup = new HashSet<Type>
	{
		typeof(tMiniGemPurchase), typeof(tMiniBoostPurchaseMenu), typeof(tPurchaseCongratsMenu), typeof(tMiniLivesPurchaseMenu), typeof(tMiniKeyRingPurchase), typeof(tRestorePurchasesPanel)
	};

	/// <summary>
	/// Menu ids that get a panel prefab. Each listed id gets a prefab under PanelPrefabs,
	/// registered at "Prefabs/Menus/&lt;id&gt;", plus a loader naming it. Ids not listed get an
	/// empty, inactive loader. Several ids share a controller type, for example ActGate and
	/// SectionGate.
	/// </summary>
	private static readonly Dictionary<eMenuID, Type> cPanels = new Dictionary<eMenuID, Type>
	{
		{ eMenuID.ActGate, typeof(tProgressGateLabel) }, { eMenuID.SectionGate, typeof(tProgressGateLabel) },
		{ eMenuID.ZCoinDescription, typeof(tZCoinDescriptionLabel) }, { eMenuID.LevelLocked, typeof(UIPanel) }, { eMenuID.GateLocked, typeof(UIPanel) },
		{ eMenuID.BoostUnlock, typeof(tBoostUnlockMenu) }, { eMenuID.BoostsDesc, typeof(tBoostLockedMenu) },
		{ eMenuID.Level, typeof(tBoostMenuController) }, { eMenuID.LevelDetails, typeof(tLevelPopupScreen) },
		{ eMenuID.NotEnoughGems, typeof(tMiniGemPurchase) }, { eMenuID.Pause, typeof(tOnPauseScreen) },
		{ eMenuID.PowerUpUnlock, typeof(tPowerUpUnlockMenu) }, { eMenuID.SceneFail, typeof(tOnFailScreen) },
		{ eMenuID.SceneMagicDepleted, typeof(tOnMagicDepletedScreen) }, { eMenuID.SceneWin, typeof(menuLevelComplete) },
		{ eMenuID.Shop, typeof(tStorePanel) }, { eMenuID.SlotMachine, typeof(tSlotMachineController) },
		{ eMenuID.SpinToken, typeof(tSpinToken) }, { eMenuID.UnderConstruction_Gate, typeof(UnderConstruction) },
		{ eMenuID.UnderConstruction_Level, typeof(UnderConstruction) }, { eMenuID.HelpAndSupport, typeof(tSettingsPanel) },
		{ eMenuID.Profile, typeof(tProfileLabelBehaviour) }, { eMenuID.TempGameCenter, typeof(tLeaderboardsPanel) }
	};

	// The panels opened in place of the current menu, each closed by a button back to no menu.
	private static readonly eMenuID[] cClosedToNone =
	{
		eMenuID.LevelDetails, eMenuID.ActGate, eMenuID.SectionGate, eMenuID.LevelLocked, eMenuID.GateLocked, eMenuID.ZCoinDescription,
		eMenuID.UnderConstruction_Gate, eMenuID.UnderConstruction_Level, eMenuID.Profile, eMenuID.SpinToken, eMenuID.BoostsDesc
	};
	/// <summary>
	/// Localization keys appended to the map ticker's message list.
	/// </summary>
	private static readonly string[] cTickerMessages = { "Ticker_Gift", "Ticker_Spin" };

	// The levels after which the map asks to rate the app, and next time to like the game on Facebook.
	private static readonly tLevelStats.tLevelId[] cAskAfterLevels = { tLevelStats.tLevelId.Level_6, tLevelStats.tLevelId.Level_12 };
	/// <summary>
	/// Each entry becomes one mini tutorial dialog with a 2×2 texture named "Portrait" and a single
	/// line equal to its name.
	/// </summary>
	private static readonly string[] cMenuMiniTutorials = { "MiniTutorialSlotMachine01", "MiniTutorialSlotMachine02" };
	// The tutorials the levels show by name, each a panel "Prefabs/Tutorials/Panel (<name>)" whose one line is its name.
	private static readonly string[] cLevelTutorials =
	{
		"OpeningCutScene", "TutorialGems", "MiniTutorialStars", "MiniTutorialSidneyIntro", "MiniTutorialQueenTease03", "MiniTutorialQueenTease04",
		"MiniTutorialQueenInstructions01", "MiniTutorialKingTease01", "MiniTutorialKingTease02", "MiniTutorialKingTease03", "MiniTutorialKingTease04",
		"MiniTutorialKingTease05", "MiniTutorialKingUnlocked", "MiniTutorialKingChallenge", "MiniTutorialWorkshop01", "MiniTutorialWorkshop02",
		"MiniTutorialCannon", "MiniTutorialFlyingMachine02", "Act1EndCutScene", "MiniTutorialActOneOutro01", "MiniTutorialActOneOutro02",
		"MiniTutorialPrincessKidnap01", "MiniTutorialPrincessKidnap02", "MiniTutorialKnightTalk01", "MiniTutorialKnightTalk03", "MiniTutorialKingAttack",
		"Act2EndCutScene", "MiniTutorialCathedralHint01", "MiniTutorialCathedralHint02", "MiniTutorialCathedralDialogue01", "MiniTutorialCathedralDialogue02",
		"MiniTutorialActThreeOpening01", "MiniTutorialGalleryPicture01", "MiniTutorialGalleryPicture02", "MiniTutorialGalleryPicture03", "Act3EndCutScene",
		"MiniTutorialActThreeOutro01", "MiniTutorialActThreeOutro02", "MiniTutorialActThreeOutro03", "MiniTutorialActThreeOutro04",
		"MiniTutorialActThreeOutro05", "MiniTutorialActThreeOutro06", "MiniTutorialActThreeOutro07"
	};
	// How long a tutorial panel shows its line before it moves on by itself, the game's own text life (tTutorialEvent).
	private const float cTutorialShowtime = 3.0f;

	/// <summary>
	/// Order matters here. The data objects come first, then MenuFramework is built inactive, so
	/// none of its children are activated until everything is wired and it is turned on at the end.
	/// Panel prefabs live under an inactive PanelPrefabs root.
	/// </summary>
	public static tMenuFramework fBuild(Transform parent)
	{
		fChild(parent, "InitialPlayerData", true).AddComponent<tInitialPlayerData>();
		GameObject music = fChild(parent, "ThemeMusic", true);
		music.tag = "ThemeMusic";
		music.AddComponent<tBackgroundMusic>();
		// GameData stays inactive until both data components are wired and their entries added,
		// then it is activated.
		GameObject gameData = fChild(parent, "GameData", false);
		fWire(gameData.AddComponent<tGameData>(), 0);
		fWire(gameData.AddComponent<tTutorialData>(), 0);
		// The tips object and its lists are read after fWire, which fills null serializable fields
		// and lists, so the tip key and sprite name can be appended.
		DownloadTipsData tips = gameData.GetComponent<tGameData>().mDownloadTipsData;
		fGet<List<string>>(tips, "mTipLocKeys").Add("Download_Tip");
		fGet<List<string>>(tips, "mArtSpriteNames").Add("Download_Art");
		fRewardEntries(gameData.GetComponent<tGameData>());
		gameData.SetActive(true);

		GameObject root = new GameObject("MenuFramework");
		root.SetActive(false);
		root.tag = "MenuFramework";
		root.transform.parent = parent;
		tMenuFramework framework = root.AddComponent<tMenuFramework>();

		GameObject prefabs = new GameObject("PanelPrefabs");
		prefabs.SetActive(false);
		// DontDestroyOnLoad keeps the prefab holder across scene loads, and being inactive keeps
		// the stored prefabs from running.
		UnityEngine.Object.DontDestroyOnLoad(prefabs);
		List<GameObject> panels = new List<GameObject>();
		// One loader per enum value in Enum.GetValues order, which is sorted by value. MenuPanels
		// therefore holds the loaders in that order.
		foreach (eMenuID id in Enum.GetValues(typeof(eMenuID)))
		{
			GameObject loader = fChild(root.transform, id.GetPanelLoaderName(), false);
			Type controller;
			if (cPanels.TryGetValue(id, out controller))
			{
				GameObject prefab = fChild(prefabs.transform, id.ToString(), true);
				fWire(prefab.AddComponent(controller), 1);
				Resources.Add("Prefabs/Menus/" + id, prefab);
				loader.AddComponent<panelLoader>().panelToSpawn = id.ToString();
			}
			panels.Add(loader);
		}
		fSet(framework, "MenuPanels", panels.ToArray());

		foreach (KeyValuePair<string, Type> view in cViews)
		{
			// Each view gets a child named after its field, and only the transition menu starts
			// active.
			GameObject go = fChild(root.transform, view.Key, view.Key == "transitionMenu");
			fSet(framework, view.Key, go);
			// For types in cClosesItsPopup the component sits on a child named after its type. The
			// view object then acts as the popup that the component deactivates as its parent.
			GameObject holder = cClosesItsPopup.Contains(view.Value) ? fChild(go.transform, view.Value.Name, true) : go;
			fWire(holder.AddComponent(view.Value), 1);
		}
		// The framework is wired last, at depth 0. Fields already set by fSet, such as MenuPanels
		// and the views, are non-null and are skipped.
		fWire(framework, 0);

		// The logo roll's fade calls fRollFinished on the logo object itself when it ends.
		TweenAlpha logoRoll = fGet<GameObject>(framework, "mCompanyLogoRoll").AddComponent<TweenAlpha>();
		logoRoll.duration = cLogoRollTime;
		logoRoll.eventReceiver = logoRoll.gameObject;
		logoRoll.callWhenFinished = "fRollFinished";

		GameObject transition = fGet<GameObject>(framework, "transitionMenu");
		UIButtonTween curtain = transition.AddComponent<UIButtonTween>();
		// The transition button tweens a new active "Curtain" child's position over
		// cTransitionTime.
		curtain.tweenTarget = fChild(transition.transform, "Curtain", true);
		curtain.tweenTarget.AddComponent<TweenPosition>().duration = cTransitionTime;

		GameObject title = fGet<GameObject>(framework, "mTitleMenu");
		fButton(title, "Play", title, "fPlayGame");
		// The Facebook button sends to the MenuFramework root rather than to the title menu.
		fButton(title, "Facebook", root, "fLoginToFacebook");
		fMenuButton(title, "Store", framework, eMenuID.Shop);
		GameObject interfaceMenu = fGet<GameObject>(framework, "interfaceMenu");
		fMenuButton(interfaceMenu, "Settings", framework, eMenuID.HelpAndSupport);
		// The medal rewards overlay is stored as a prefab on the interface menu. Its reward prefab
		// is a separate tGenericReward object, also kept under PanelPrefabs.
		tRewardsOverlay rewards = fChild(prefabs.transform, "MedalRewards", true).AddComponent<tRewardsOverlay>();
		rewards._rewardPrefab = fChild(prefabs.transform, "GenericReward", true);
		fWire(rewards._rewardPrefab.AddComponent<tGenericReward>(), 1);
		fWire(rewards, 1);
		fSet(interfaceMenu.GetComponent<tInterfaceMenu>(), "mMedalRewardsPrefab", rewards.gameObject);
		fSocialViews(prefabs, framework, interfaceMenu);
		fProfileViews(prefabs);
		fMiniTutorials(prefabs, gameData.GetComponent<tTutorialData>());
		fNamedPrefabs(prefabs);
		fGet<UISprite>(interfaceMenu.GetComponent<tInterfaceMenu>(), "mSpinSprite").gameObject.AddComponent<Animation>();
		// Index 0 is the only slot machine controller, because SlotMachine is the only id mapped
		// to that type in cPanels. The same one-to-one mapping holds for tSettingsPanel.
		tSlotMachineController slot = prefabs.GetComponentsInChildren<tSlotMachineController>(true)[0];
		slot.gameObject.AddComponent<AudioSource>();
		fGet<UISlider>(slot, "mLeverSlider").sliderValue = 0f;
		GameObject settings = prefabs.GetComponentsInChildren<tSettingsPanel>(true)[0].gameObject;
		UISlider sfxSlider = fChild(settings.transform, "SoundFxSlider", true).AddComponent<UISlider>();
		sfxSlider.gameObject.AddComponent<tSoundFxSlider>().slider = sfxSlider;
		UISlider musicSlider = fChild(settings.transform, "MusicSlider", true).AddComponent<UISlider>();
		musicSlider.gameObject.AddComponent<tBackgroundMusicSlider>().slider = musicSlider;
		// Covers both the ActGate and SectionGate panels, which share tProgressGateLabel.
		foreach (tProgressGateLabel label in prefabs.GetComponentsInChildren<tProgressGateLabel>(true))
		{
			fGet<GameObject>(label, "mUnlockedParticleEffect").AddComponent<ParticleSystem>();
		}
		// Includes all five tYesNoDialog views. Each gets Yes and No buttons under its
		// mButtonContainer.
		foreach (tYesNoDialog dialog in root.GetComponentsInChildren<tYesNoDialog>(true))
		{
			fButton(fGet<GameObject>(dialog, "mButtonContainer"), "Yes", dialog.gameObject, "fOnYes");
			fButton(fGet<GameObject>(dialog, "mButtonContainer"), "No", dialog.gameObject, "fOnNo");
		}

		// Buttons are wired only after every view and prefab exists, because each helper looks its
		// targets up by component or field.
		fLevelButtons(prefabs, framework);
		fDialogButtons(framework);
		fMapButtons(prefabs, framework, interfaceMenu);
		fStoreButtons(root, prefabs);
		fSettingsButtons(prefabs);
		fLevelPanelButtons(prefabs);
		fSocialButtons(framework, prefabs);
		fSlotMachineButtons(prefabs);
		fGameCenterButtons(prefabs, framework, title, interfaceMenu);
		root.SetActive(true);
		return framework;
	}

	private static void fSocialViews(GameObject prefabs, tMenuFramework framework, GameObject interfaceMenu)
	{
		// The friend row starts inactive. It serves as the template stored in the friend
		// selector's mPrefabFriendContainer.
		tFriendCheckbox friend = fChild(prefabs.transform, "FriendCheckbox", false).AddComponent<tFriendCheckbox>();
		fWire(friend, 1);
		UICheckbox checkbox = friend.GetComponentsInChildren<UICheckbox>(true)[0];
		checkbox.gameObject.AddComponent<BoxCollider>();
		checkbox.eventReceiver = friend.gameObject;
		checkbox.functionName = "fOnActivate";
		fSet(fGet<GameObject>(framework, "mMiniFriendSelector").GetComponent<tFriendSelector>(), "mPrefabFriendContainer", friend.gameObject);
		UIButtonMessage invite = fGet<GameObject>(interfaceMenu.GetComponent<tInterfaceMenu>(), "mInviteButton").AddComponent<UIButtonMessage>();
		invite.target = interfaceMenu;
		invite.functionName = "fInviteFriends";

		// The message center prefab is registered at "Prefabs/Menus/MessageCenter" and spawned by
		// a loader under the interface menu that starts inactive. The Messages button enables that
		// loader, and the center's Close disables it.
		tMessageCenter center = fChild(prefabs.transform, "MessageCenter", true).AddComponent<tMessageCenter>();
		fSet(center, "mPrefabMessage", fChild(prefabs.transform, "MessageLabel", true));
		fWire(fGet<GameObject>(center, "mPrefabMessage").AddComponent<tMessageLabel>(), 1);
		fWire(center, 1);
		Resources.Add("Prefabs/Menus/MessageCenter", center.gameObject);
		GameObject loader = fChild(interfaceMenu.transform, "PanelLoader (MessageCenter)", false);
		loader.AddComponent<panelLoader>().panelToSpawn = "MessageCenter";
		GameObject messages = fChild(interfaceMenu.transform, "Messages", true);
		fWire(messages.AddComponent<tMessageButton>(), 1);
		messages.AddComponent<tToggleObjectButton>().enableObject = loader;
		fChild(center.transform, "Close", true).AddComponent<tToggleObjectButton>().disableObject = loader;
	}

	private static void fProfileViews(GameObject prefabs)
	{
		// The Profile panel built from cPanels, the only tProfileLabelBehaviour under the prefabs.
		tProfileLabelBehaviour profile = prefabs.GetComponentsInChildren<tProfileLabelBehaviour>(true)[0];
		UIButtonMessage requestMagic = fGet<GameObject>(profile, "mButtonRequestMagic").AddComponent<UIButtonMessage>();
		requestMagic.target = profile.gameObject;
		requestMagic.functionName = "fRequestMagic";
		// The collider added to the request-magic button is the one stored in mButtonCollider.
		fSet(profile, "mButtonCollider", requestMagic.gameObject.AddComponent<BoxCollider>());

		GameObject picture = fChild(prefabs.transform, "pm_profilePicture", true);
		picture.AddComponent<MeshRenderer>();
		picture.AddComponent<BoxCollider>();
		picture.AddComponent<TweenPosition>();
		// The profile picture object is its own image object.
		fSet(picture.AddComponent<tProfileBehaviour>(), "mImageGameObject", picture);
		picture.AddComponent<tProfileButtonBehaviour>();
		Resources.Add("Prefabs/ProgressionMap/pm_profilePicture", picture);

		tScoreLabelBehaviour score = fChild(prefabs.transform, "ScoreLabel", true).AddComponent<tScoreLabelBehaviour>();
		fWire(score, 1);
		UIButtonMessage askMagic = fGet<GameObject>(score, "mButtonContainer").AddComponent<UIButtonMessage>();
		askMagic.target = score.gameObject;
		askMagic.functionName = "fOnClick";
		tProfileLevelScoresBehaviour scores = fChild(prefabs.GetComponentsInChildren<tLevelPopupScreen>(true)[0].transform, "Scores", true).AddComponent<tProfileLevelScoresBehaviour>();
		fSet(scores, "mPrefabHighScore", score.gameObject);
		// Both the high and the normal score slots use the same score label prefab.
		fSet(scores, "mPrefabNormalScore", score.gameObject);
		// Wired after both prefab fields are set, so they are skipped. mPrefabFriendInvite is then
		// set back to null, so it ends empty even if wiring filled it.
		fWire(scores, 2);
		fSet(scores, "mPrefabFriendInvite", null);
	}

	private static void fMiniTutorials(GameObject prefabs, tTutorialData data)
	{
		// This path is also where fTutorialPanel registers the shared mini tutorial panel.
		data.mMiniTutorialResource = "Prefabs/Tutorials/MiniTutorial";
		foreach (string name in cMenuMiniTutorials)
		{
			data.mMiniTutorialData.Add(new tTutorialData.tMiniTutorialData { mDialogName = name, mPortraitTexture = new Texture2D(2, 2) { name = "Portrait" }, mDialogLines = new List<string> { name } });
		}
		fTutorialPanel(prefabs, "MiniTutorial", data.mMiniTutorialResource);
		foreach (string name in cLevelTutorials)
		{
			// Each level tutorial gets its own panel at "Prefabs/Tutorials/Panel (<name>)", with
			// the name as its only dialog line.
			fTutorialPanel(prefabs, name, "Prefabs/Tutorials/Panel (" + name + ")").DialogLines.Add(name);
		}
	}

	/// <summary>
	/// Creates an active tutorial panel with a UIPanel, its showtime, an Ok button calling
	/// fCloseTutorial, and an appear fade that calls fTweenComplete. It then registers the panel at
	/// the given path.
	/// </summary>
	private static tTutorialPanel fTutorialPanel(GameObject prefabs, string name, string path)
	{
		tTutorialPanel panel = fChild(prefabs.transform, name, true).AddComponent<tTutorialPanel>();
		panel.gameObject.AddComponent<UIPanel>();
		fSet(panel, "mTutorialShowtime", cTutorialShowtime);
		fWire(panel, 1);
		fButton(panel.OkButtonContainer.gameObject, "Ok", panel.gameObject, "fCloseTutorial");
		TweenAlpha appear = panel.gameObject.AddComponent<TweenAlpha>();
		appear.eventReceiver = panel.gameObject;
		appear.callWhenFinished = "fTweenComplete";
		Resources.Add(path, panel.gameObject);
		return panel;
	}

	// The prefabs the map and the levels load by name: the profile group over a level node, the locked and the unlocked structure, the power-up a spawner sells.
	private static void fNamedPrefabs(GameObject prefabs)
	{
		GameObject profileGroup = fChild(prefabs.transform, "pm_profileGroupUi", true);
		fWire(profileGroup.AddComponent<tProfileGroupUi>(), 1);
		Resources.Add("Prefabs/ProgressionMap/pm_profileGroupUi", profileGroup);
		foreach (string name in new[] { "pm_structure", "pm_lockedStructure" })
		{
			GameObject structure = fChild(prefabs.transform, name, true);
			structure.AddComponent<MeshRenderer>();
			tTimedShaderOpacityFade fade = structure.AddComponent<tTimedShaderOpacityFade>();
			// Only pm_lockedStructure fades out; pm_structure keeps mFadeOut false.
			fSet(fade, "mFadeOut", name == "pm_lockedStructure");
			fWire(fade, 1);
			Resources.Add("Prefabs/ProgressionMap/" + name, structure);
		}
		// Loads back the locked structure registered above and adds tLockedStructure to it, so one
		// object carries both the fade and the lock.
		tLockedStructure locked = ((GameObject)Resources.Load("Prefabs/ProgressionMap/pm_lockedStructure")).AddComponent<tLockedStructure>();
		fWire(locked, 1);
		fGet<GameObject>(locked, "mKey").AddComponent<Animation>();

		tPowerUp powerUp = fChild(prefabs.transform, "powerup_pf", true).AddComponent<tPowerUp>();
		powerUp.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		fWire(powerUp, 1);
		// Each loader gets the enum value equal to its index: mSwordPowerUp 0,
		// mFlyingMachinePowerUp 1, mKingPowerUp 2, mQueenPowerUp 3.
		string[] loaders = { "mSwordPowerUp", "mFlyingMachinePowerUp", "mKingPowerUp", "mQueenPowerUp" };
		for (int i = 0; i < loaders.Length; i++)
		{
			tPowerUpLoader loader = fGet<tPowerUpLoader>(powerUp, loaders[i]);
			loader.mPowerUp = (tPowerUp.PowerUp)i;
			loader.gameObject.AddComponent<Animation>();
			// Power-up loaders start inactive inside the prefab.
			loader.gameObject.SetActive(false);
		}
		Resources.Add("Prefabs/powerup_pf", powerUp.gameObject);

		GameObject fireball = fChild(prefabs.transform, "FireballProjectile", true);
		fireball.AddComponent<Rigidbody>();
		fireball.AddComponent<SphereCollider>().isTrigger = true;
		fireball.AddComponent<tProjectileLogic>();
		Resources.Add("FireballProjectile", fireball);
	}

	/// <summary>
	/// Adds a rate-app entry and a like reminder for each level in cAskAfterLevels. It also sets
	/// both Facebook rewards, adds one gate entry for every act and group below Count, and adds one
	/// entry for each of the four medals, each worth cRewardGems.
	/// </summary>
	private static void fRewardEntries(tGameData data)
	{
		foreach (tLevelStats.tLevelId level in cAskAfterLevels)
		{
			// _levelData is read by reflection because it may be non-public. The list comes from
			// fWire on the GameData object.
			fGet<List<RateAppData.LevelData>>(data.mRateAppData, "_levelData").Add(new RateAppData.LevelData { levelId = level });
			data.mFacebookData._facebookLikeReminderAtLevels.Add(new FacebookData.LevelData { levelId = level });
		}
		data.mFacebookData._firstTimeConnectReward.Gems = cRewardGems;
		data.mFacebookData._facebookLikeReward.Gems = cRewardGems;
		for (tLevelStats.tActId act = tLevelStats.tActId.Act1; act < tLevelStats.tActId.Count; act++)
		{
			for (tLevelStats.tGroupId group = tLevelStats.tGroupId.Group_1; group < tLevelStats.tGroupId.Count; group++)
			{
				data.mGateData._gateEntries.Add(new GateData.GateEntry { _actId = act, _groupId = group, _reward = new RewardData { Gems = cRewardGems } });
			}
		}
		foreach (tLevelStats.tMedal medal in new[] { tLevelStats.tMedal.cBronze, tLevelStats.tMedal.cSilver, tLevelStats.tMedal.cGold, tLevelStats.tMedal.cPlatinum })
		{
			// Each medal's reward name key is the medal's own ToString text.
			data.mMedalData.MedalEntries.Add(new MedalEntry(medal) { _gemReward = cRewardGems, _rewardName_LocalizationKey = medal.ToString() });
		}
	}

	private static void fLevelButtons(GameObject prefabs, tMenuFramework framework)
	{
		// hudPanel is not one of the cViews, so this uses whatever fWire set on that framework
		// field.
		fMenuButton(fGet<GameObject>(framework, "hudPanel"), "Pause", framework, eMenuID.Pause);
		GameObject pause = prefabs.GetComponentsInChildren<tOnPauseScreen>(true)[0].gameObject;
		GameObject fail = prefabs.GetComponentsInChildren<tOnFailScreen>(true)[0].gameObject;
		GameObject complete = prefabs.GetComponentsInChildren<menuLevelComplete>(true)[0].gameObject;
		fButton(pause, "Resume", pause, "fUnpauseGame");
		// Pause, fail and level complete screens each get a Restart button calling
		// fCheckRestartLevel.
		foreach (GameObject screen in new[] { pause, fail, complete })
		{
			fButton(screen, "Restart", screen, "fCheckRestartLevel");
		}
		fChild(pause.transform, "Quit", true).AddComponent<tLoadMapButton>();
		fChild(fail.transform, "Quit", true).AddComponent<tLoadMapButton>();
		fButton(complete, "Next", complete, "fEndLevel");
	}

	private static void fDialogButtons(tMenuFramework framework)
	{
		GameObject info = fGet<GameObject>(framework, "mInfoDialog");
		fButton(fGet<GameObject>(info.GetComponent<tYesNoDialog>(), "mButtonContainer"), "Close", info, "fOnClose");
		fButtons(fGet<GameObject>(framework, "mErrorDialog").GetComponent<tErrorDialog>(), "Ok", "fOnDismiss");
	}

	private static void fMapButtons(GameObject prefabs, tMenuFramework framework, GameObject interfaceMenu)
	{
		tInterfaceMenu menu = interfaceMenu.GetComponent<tInterfaceMenu>();
		fButtons(menu, "Gems", "fGemOnClick", "Shop", "fShopOnClick");
		fButton(fGet<GameObject>(menu, "mBackButton"), "Back", interfaceMenu, "fReturnToTitle");
		fButton(fGet<UIButton>(menu, "mSpinButton").gameObject, "Spin", interfaceMenu, "fTransitionToSlotMachine");
		tRefillCounterIcon refill = fGet<tRefillCounterIcon>(menu, "mRefillCounterIcon");
		fButton(refill.gameObject, "Refill", interfaceMenu, "fMagicRefillOnClick");
		// The refill icon and its plus share a function name but send to different receivers: the
		// interface menu and the refill icon.
		fButton(fGet<GameObject>(refill, "mPlusContainer"), "Plus", refill.gameObject, "fMagicRefillOnClick");
		tTickerController ticker = fGet<GameObject>(menu, "mTickerContainer").AddComponent<tTickerController>();
		// The ticker is wired at depth 2, so its children stop one level earlier than the views.
		fWire(ticker, 2);
		fGet<List<string>>(ticker, "mLocMessages").AddRange(cTickerMessages);
		TweenAlpha fade = fGet<TweenAlpha>(ticker, "mTextTweenAlpha");
		fade.eventReceiver = ticker.gameObject;
		fade.callWhenFinished = "fOnTweenComplete";
		fButtons(prefabs.GetComponentsInChildren<tLevelPopupScreen>(true)[0], "Play", "fCheckStartLevel", "Challenges", "fToggleChallenges", "Connect", "fConnectToFacebook");
		foreach (tProgressGateLabel gate in prefabs.GetComponentsInChildren<tProgressGateLabel>(true))
		{
			fButtons(gate, "Buy", "fOnTryPurchase", "AskFriends", "fOnAskFriends");
			foreach (string medal in new[] { "Bronze", "Silver", "Gold", "Platinum" })
			{
				// Sets keys such as mMedalGoldLocKey to "Gate_Requirement_Gold" on each gate
				// panel.
				fSet(gate, "mMedal" + medal + "LocKey", "Gate_Requirement_" + medal);
			}
		}
		foreach (eMenuID id in cClosedToNone)
		{
			// Finds the panel by the id name used in fBuild. Every id in cClosedToNone has an
			// entry in cPanels, so each panel exists.
			GameObject panel = prefabs.transform.Find(id.ToString()).gameObject;
			// Close returns to eMenuID.None with enablePopupMenu switched off.
			fMenuButton(panel, "Close", framework, eMenuID.None).enablePopupMenu = false;
		}
	}

	private static void fStoreButtons(GameObject root, GameObject prefabs)
	{
		// Finds both confirm menus from cViews, each sitting one level below its view object.
		foreach (tMiniBoostPurchaseMenu confirm in root.GetComponentsInChildren<tMiniBoostPurchaseMenu>(true))
		{
			fButton(fGet<GameObject>(confirm, "mButtonGO"), "Buy", confirm.gameObject, "fTryPurchase");
			fButton(fGet<UIButton>(confirm, "mButtonExit").gameObject, "Exit", confirm.gameObject, "fCloseMenu");
		}
		fButtons(prefabs.GetComponentsInChildren<tMiniGemPurchase>(true)[0], "Buy", "fPurchaseGems", "Close", "fCancelPurchase");
		// Covers both mPurchaseLivesMenu and mMagicOptionsDialog, which share this type.
		foreach (tMiniLivesPurchaseMenu lives in root.GetComponentsInChildren<tMiniLivesPurchaseMenu>(true))
		{
			fButtons(lives, "Buy", "fPurchaseMagic", "AskFriends", "fRequestMagic", "Close", "fCancelPurchase");
			fButton(fGet<GameObject>(lives, "mPlayContainer"), "PlayAnyway", lives.gameObject, "fPlayAnyway");
		}
		fButtons(root.GetComponentsInChildren<tMiniKeyRingPurchase>(true)[0], "Buy", "fOnPurchase", "Close", "fOnCancel");
		fButtons(root.GetComponentsInChildren<tPurchaseCongratsMenu>(true)[0], "Close", "fCloseMenu");
		fButtons(prefabs.GetComponentsInChildren<tStorePanel>(true)[0], "Close", "fExitShop");
		tRestorePurchasesPanel restore = root.GetComponentsInChildren<tRestorePurchasesPanel>(true)[0];
		fButton(fGet<GameObject>(restore, "mYesButton"), "Restore", restore.gameObject, "fOnRestorePurchasesClick");
		fButton(fGet<GameObject>(restore, "mNoButton"), "Cancel", restore.gameObject, "fOnDismiss");
		fButton(fGet<GameObject>(restore, "mOkButton"), "Ok", restore.gameObject, "fOnDismiss");
	}

	private static void fSettingsButtons(GameObject prefabs)
	{
		tSettingsPanel settings = prefabs.GetComponentsInChildren<tSettingsPanel>(true)[0];
		fButton(fGet<UIButton>(settings, "mFacebookButton").gameObject, "Toggle", settings.gameObject, "fOnFacebookToggle");
		fSet(settings, "mFacebookConnect_LocKey", "Settings_FacebookConnect");
		fSet(settings, "mFacebookDisconnect_LocKey", "Settings_FacebookDisconnect");
		fButtons(settings, "RestorePurchases", "fOnRestorePurchasesClick", "ResetProgress", "fOnResetProgressClick", "English", "fOnEnglishClick");
		// The language list holds just the "English" text asset loaded from resources.
		Localization.instance.languages = new[] { (TextAsset)Resources.Load("English", typeof(TextAsset)) };
		fChild(settings.transform, "Close", true).AddComponent<tButtonPopupClose>();
	}

	private static void fLevelPanelButtons(GameObject prefabs)
	{
		fButtons(prefabs.GetComponentsInChildren<tBoostUnlockMenu>(true)[0], "Close", "fCloseBoostUnlocked");
		fButtons(prefabs.GetComponentsInChildren<tPowerUpUnlockMenu>(true)[0], "Close", "fClosePowerUpUnlock");
		tOnMagicDepletedScreen depleted = prefabs.GetComponentsInChildren<tOnMagicDepletedScreen>(true)[0];
		fButtons(depleted, "UseRefill", "fUseRefill", "AskFriends", "fRequestMagic");
		// Finds the UseRefill button created just above and adds popup closing next to its
		// fUseRefill message.
		depleted.transform.Find("UseRefill").gameObject.AddComponent<tButtonPopupClose>();
		menuLevelComplete complete = prefabs.GetComponentsInChildren<menuLevelComplete>(true)[0];
		fButton(fGet<UIButton>(complete, "mSkipAllButton").gameObject, "Skip", complete.gameObject, "fSkipTally");
		fButton(fGet<UIButton>(complete, "mFacebookButton").gameObject, "Connect", complete.gameObject, "fConnectToFacebook");
		fButtons(complete, "Challenges", "fToggleChallengeSelect");
		fBoostMenuButtons(prefabs.GetComponentsInChildren<tBoostMenuController>(true)[0]);
	}

	// The boost menu's buttons, for the panel here and for the one a level's scene holds.
	public static void fBoostMenuButtons(tBoostMenuController menu)
	{
		fButton(fGet<GameObject>(menu, "mCloseButton"), "Close", menu.gameObject, "fCloseBoostMenu");
		fButtons(menu, "Info", "fShowInfo");
	}

	private static void fSocialButtons(tMenuFramework framework, GameObject prefabs)
	{
		// The selector's Send calls fSendToFriends. The request dialog's Send and Cancel call
		// fSend and fCancel.
		fButtons(fGet<GameObject>(framework, "mMiniFriendSelector").GetComponent<tFriendSelector>(), "Send", "fSendToFriends", "Close", "fClose");
		fButtons(fGet<GameObject>(framework, "mMiniFacebookRequest").GetComponent<tMiniFacebookRequest>(), "Send", "fSend", "Cancel", "fCancel");
		tMessageCenter center = prefabs.GetComponentsInChildren<tMessageCenter>(true)[0];
		tToggleGroup group = fGet<tToggleGroup>(center, "mButtonGroup");
		fButton(fGet<GameObject>(group, "mFirstObject"), "CheckAll", center.gameObject, "fCheckAll");
		fButton(fGet<GameObject>(group, "mSecondObject"), "UncheckAll", center.gameObject, "fUncheckAll");
		fButton(fGet<GameObject>(center, "mContainerActiveOnMessages"), "Accept", center.gameObject, "fAccept");
	}

	private static void fSlotMachineButtons(GameObject prefabs)
	{
		tSlotMachineController slot = prefabs.GetComponentsInChildren<tSlotMachineController>(true)[0];
		UIButtonMessage lever = fGet<UISlider>(slot, "mLeverSlider").gameObject.AddComponent<UIButtonMessage>();
		lever.target = slot.gameObject;
		lever.functionName = "fLeverPressed";
		// The lever sends fLeverPressed on press rather than on click.
		lever.trigger = UIButtonMessage.Trigger.OnPress;
		fButton(fGet<UIButton>(slot, "mCloseButton").gameObject, "Close", slot.gameObject, "fExitSlotMachine");
		fSet(prefabs.GetComponentsInChildren<tSpinToken>(true)[0], "mLocKey", "SpinToken_NextSpin");
	}

	// Game Center: the title's leaderboards button, and the map's button to the Game Center panel with its achievements and close.
	private static void fGameCenterButtons(GameObject prefabs, tMenuFramework framework, GameObject title, GameObject interfaceMenu)
	{
		fWire(fChild(title.transform, "Leaderboards", true).AddComponent<tLeaderboardsButton>(), 1);
		// Opens the Game Center panel with enablePopupMenu off, as the close buttons do.
		fMenuButton(interfaceMenu, "GameCenter", framework, eMenuID.TempGameCenter).enablePopupMenu = false;
		tLeaderboardsPanel panel = prefabs.GetComponentsInChildren<tLeaderboardsPanel>(true)[0];
		fChild(panel.transform, "Achievements", true).AddComponent<tButtonGameCenterConnect>();
		fButtons(panel, "Close", "fExitLeaderboards");
	}

	// Buttons on a view, given as name then handler, each calling that handler of the view.
	private static void fButtons(Component view, params string[] namesAndHandlers)
	{
		// Arguments must come in name/handler pairs. An odd count makes the last i + 1 index fall
		// outside the array.
		for (int i = 0; i < namesAndHandlers.Length; i += 2)
		{
			fButton(view.gameObject, namesAndHandlers[i], view.gameObject, namesAndHandlers[i + 1]);
		}
	}

	private static void fButton(GameObject parent, string name, GameObject target, string function)
	{
		// Each call adds a new active child of that name under parent, even if one with the same
		// name already exists.
		UIButtonMessage message = fChild(parent.transform, name, true).AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
	}

	private static tButtonMenuChange fMenuButton(GameObject parent, string name, tMenuFramework framework, eMenuID id)
	{
		// Defaults enablePopupMenu to true, and returns the button so callers can turn it off.
		tButtonMenuChange button = fChild(parent.transform, name, true).AddComponent<tButtonMenuChange>();
		button.menuFramework = framework;
		button.nextMenuID = id;
		button.enablePopupMenu = true;
		return button;
	}

	private static GameObject fChild(Transform parent, string name, bool active)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Walks the component's type and its base types while they belong to this assembly, stopping
	/// at the first outside one, such as MonoBehaviour. Each declared instance field that Unity
	/// would serialize and that is null gets a value from fMake.
	/// </summary>
	public static void fWire(Component component, int depth)
	{
		for (Type type = component.GetType(); type != null && type.Assembly == typeof(tBootViews).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// A field is skipped if it is private without SerializeField, marked
				// NonSerialized, readonly, or already set. Value-type fields box to non-null, so
				// they are never touched.
				if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || field.IsNotSerialized || field.IsInitOnly || field.GetValue(component) != null)
				{
					continue;
				}
				field.SetValue(component, fMake(component.transform, field, depth));
			}
		}
	}

	/// <summary>
	/// Tried in order: a string becomes empty, an array becomes length 0, and a List&lt;&gt;
	/// becomes a new empty list. A serializable class from this assembly with a parameterless
	/// constructor, within depth, becomes a new instance. A GameObject or concrete component
	/// becomes a new active child named after the field. Anything else gives null.
	/// </summary>
	private static object fMake(Transform parent, FieldInfo field, int depth)
	{
		Type type = field.FieldType;
		if (type == typeof(string))
		{
			return string.Empty;
		}
		if (type.IsArray)
		{
			return Array.CreateInstance(type.GetElementType(), 0);
		}
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
		{
			return Activator.CreateInstance(type);
		}
		if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly == typeof(tBootViews).Assembly && type.GetConstructor(Type.EmptyTypes) != null && depth <= cMaxDepth)
		{
			object nested = Activator.CreateInstance(type);
			foreach (FieldInfo nestedField in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				// Values the constructor already set are kept. Only public fields are filled, and
				// nested views go under the same parent, one depth deeper.
				nestedField.SetValue(nested, nestedField.GetValue(nested) ?? fMake(parent, nestedField, depth + 1));
			}
			return nested;
		}
		// Bare MonoBehaviour, Component, Behaviour and abstract types cannot be added with
		// AddComponent, so they do not count as views.
		bool isView = type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(MonoBehaviour) && type != typeof(Component) && type != typeof(Behaviour));
		// tGameBase types and tMenuFramework are never created here, and neither is any view
		// beyond cMaxDepth.
		if (!isView || depth > cMaxDepth || typeof(tGameBase).IsAssignableFrom(type) || type == typeof(tMenuFramework))
		{
			return null;
		}
		GameObject go = fChild(parent, field.Name, true);
		if (type == typeof(GameObject))
		{
			return go;
		}
		// A Transform field gets the transform of a new child object, not the parent's own
		// transform.
		if (type == typeof(Transform))
		{
			return go.transform;
		}
		Component component = go.AddComponent(type);
		// Only this assembly's components are wired further. Library components keep their own
		// defaults.
		if (type.Assembly == typeof(tBootViews).Assembly)
		{
			fWire(component, depth + 1);
		}
		return component;
	}

	private static T fGet<T>(object target, string name)
	{
		// Looks up the field by exact name on the runtime type, public or not. Private fields
		// declared on a base class are not found, and a missing field makes GetValue fail on null.
		return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	private static void fSet(object target, string name, object value)
	{
		// Same lookup as fGet. The value must be assignable to the field's type, or SetValue
		// throws.
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
