/*
 * Base component for each level: it sets up the scene, tracks whether play is still going, and
 * ends the level as a win, loss or quit. Awake registers the instance with tGame and builds the
 * level data around a magic meter. Start then finds or creates the GUI, pushes the in-game screen,
 * resets the menus, initializes the level data and fires the level-start analytics and tutorial
 * events. Subclasses that use the GUI fields must call base.Start before touching them. Win, fail
 * and quit each report to the player record and fire one end-of-level analytics event, and a scene
 * preload that arrives while the state is still Playing counts as a quit. Audio fades, stingers
 * and HUD fades run as coroutines on this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/*
===========================================================================
Class: tSceneScript

Extends MonoBehaviour to provide a level setup point script for individual
levels.  It is invoked (automatically at the Awake stage) by all tSceneScript
children.

===========================================================================
*/

public class tSceneScript : UnityEngine.MonoBehaviour
{
	#region Variables


	public const float cWaitForInGameScreenPush = 1.5f;

	
	/// <summary>
	/// When true, Start reads the player's stored medal for this act and level and sets
	/// mHasGottenGoldBefore if that medal is gold or better.
	/// </summary>
	[UnityEngine.SerializeField]
	bool mCheckForGoldMedal = true;
	
	[UnityEngine.SerializeField]
	bool mUnlockBoost = false;
	[UnityEngine.SerializeField]
	bool mEndLevelCutscene = false;
	
	[UnityEngine.SerializeField]
	tDistanceNodeLogic mDistanceGraphStart;
	[UnityEngine.SerializeField]
	AudioSource BGM;
	
	/// <summary>
	/// Kept within 0 to 1 because it is written only through the SceneProgress setter, which
	/// clamps.
	/// </summary>
	float mSceneProgress = 0;
	float mHUDfaded = 0;
	
	public GameObject globalGUIObject;
	
	/// <summary>
	/// Assigned in Start, so it is null before base.Start runs or when the scene has no
	/// tDemoInGameGUI; fTriggerFail calls through it.
	/// </summary>
	protected tDemoInGameGUI DemoInGameGUI;
	/// <summary>
	/// Set in Start to the tDemoGlobalGUI already in the scene or, if there is none, to one created
	/// from globalGUIObject; it stays null when neither is available.
	/// </summary>
	protected tDemoGlobalGUI globalGUI;
	/// <summary>
	/// Points to the scene script that ran Awake most recently and is cleared in OnDestroy; Exists
	/// reads it.
	/// </summary>
	static tSceneScript mSceneScript = null;
	protected tLevelData mLevelData;
	protected tPlayerController mPlayerController;
	
	bool mHasGottenGoldBefore = false;
	
	public tLevelTrigger triggerExit;

	/// <summary>
	/// Starts as Playing. fSceneWin sets Win and fSceneFail sets Lose, while a quit leaves it
	/// unchanged. fOnNextScenePreLoad treats Playing as a sign that the level was left mid-play.
	/// </summary>
	eSceneScriptState mState = eSceneScriptState.Playing;

	/// <summary>
	/// Once true, fOnMagicDepleted shows no more popups until fSetMagicDepletionNotification(false)
	/// resets it.
	/// </summary>
	bool mMagicDepletedNotified = false;


	// custom event handler for tSceneScript's OnSceneProgressChange
    public event Action<float> OnSceneProgressChangeHandlers;
    #endregion

	
	#region Properties

	/// <summary>
	/// True from Awake until OnDestroy of the current scene script.
	/// </summary>
	public static bool Exists { get { return mSceneScript != null; } }
	public eSceneScriptState SceneScriptState { get { return mState; } }
	public tLevelData LevelData { get { return mLevelData; } }

	#endregion


	#region Methods
	//============================================
    //	Accessor Methods
    //============================================
	
	public int fGetLevelGemCount()
	{
		return mLevelData.fGetLevelGemCount();
	}
	public int fGetLevelTotalGemCount()
	{
		return mLevelData.fGetLevelTotalGemCount();
	}
	
	public string fGetFormattedGemCount()
	{
		return mLevelData.fGetFormattedGemCount();
	}
	
	public string fGetFormattedLevelTime()
	{
		return mLevelData.fGetFormattedLevelTime();
	}
	
	public void fStartLevelTimer()
	{
		mLevelData.fStartLevelTimer();
	}
	
	public void fStopLevelTime()
	{
		mLevelData.fStopLevelTimer();
	}
	
	public string fGetLevelName()
	{
		return mLevelData.fGetLevelName();
	}
	
	public float fGetLevelTime()
	{
		return mLevelData.fGetLevelTime();
	}
	
	public bool fGetUnlockBoost()
	{
		return mUnlockBoost;
	}
	
	public bool fGetLevelGearCollected()
	{
		return mLevelData.fGetLevelGearCollected();
	}
	
	/// <summary>
	/// Starts the lerp coroutine and returns at once. A second call on the same source runs
	/// alongside the first instead of replacing it.
	/// </summary>
	public void fLerpAudioToVolume(AudioSource audioToLerp, float toVolume, float duration)
	{
		StartCoroutine(fLerpAudioToVolumeRoutine(audioToLerp, toVolume, duration));
	}
	
	/// <summary>
	/// Enabling hides the HUD at once and blocks prince input. Disabling fades the HUD back in over
	/// one second and allows input again. The input step is skipped when there is no prince.
	/// </summary>
	public void fSetCinematicModeEnabled(bool enable)
	{
		if(enable)
		{
			fAlphaOutHUD();
		}
		else
		{
			fAlphaInHUD();
		}
		
		if(tGame.Instance.Prince != null)
		{
			tGame.Instance.Prince.fSetInputEnabled(!enable);
		}
	}

	public int fGetScoreTotal()
	{
		tLevelStats lLevelStats = tGame.Instance.CurrentSceneStats;
		
		// Each score input is paired with its target: gems against the level's goal gems, stars
		// against 3, whole seconds against the goal time, and z-coins against 5. The time is
		// floored first, so 61.8 s counts as 61.
		var lTotalScore = tScoreCalculator.fCalculateScore(this.fGetLevelGemCount(), lLevelStats.GoalGems,
			this.fGetStarsCollected(), 3,
			(int)System.Math.Floor(mLevelData.fGetLevelTime()), lLevelStats.fGetGoalTime(),
			mLevelData.fGetLevelZCoinCount(), 5);

		return lTotalScore;
	}

	public void fGetMedal(out tLevelStats.tMedal outMedal, out eScoreGoals outGoalsCompleted)
	{
		tLevelStats lLevelStats = tGame.Instance.CurrentSceneStats;
		// Takes exactly the same inputs as fGetScoreTotal, so the medal and the score always come
		// from the same numbers.
		tScoreCalculator.fCalculateMedal(this.fGetLevelGemCount(), lLevelStats.GoalGems,
			this.fGetStarsCollected(), 3,
			(int)System.Math.Floor(mLevelData.fGetLevelTime()), lLevelStats.fGetGoalTime(),
			mLevelData.fGetLevelZCoinCount(), 5,
			out outMedal, out outGoalsCompleted);
	}
	
	public void fSceneWin()
	{
		// With RequireReceiver, Unity logs an error if nothing under the tutorial controller
		// handles fCloseTutorial.
		tGame.Instance.MenuFramework.TutorialController.gameObject.BroadcastMessage("fCloseTutorial", true, SendMessageOptions.RequireReceiver);
		// The state is set to Win before the menus change, so a scene preload started from the win
		// menu is not reported as a quit.
		mState = eSceneScriptState.Win;

		tLevelStats.tMedal lMedal;
		eScoreGoals lGoalsCompleted;
		fGetMedal(out lMedal, out lGoalsCompleted);
		// fTriggerExit stops the level timer before calling here, so the score and medal use the
		// time at which the exit was reached.
		tGame.Instance.Player.fLevelWin(fGetScoreTotal(), lMedal, lGoalsCompleted);

		tMenuFramework lMenuFramework = tGame.Instance.MenuFramework;
		lMenuFramework.fSetHudEnabled(false);
		lMenuFramework.ChangeTo(eMenuID.SceneWin);

		fFireEndOfLevelEvent("level_win");
	}
	
	public void fSceneFail()
	{
		mState = eSceneScriptState.Lose;
		tGame.Instance.Player.fLevelLose();	
		
		var lMenuFramework = tGame.Instance.MenuFramework;
		
		lMenuFramework.fSetHudEnabled(false);
		// The fail screen opens as a popup over the scene instead of replacing the current menu.
		lMenuFramework.ChangePopupMenu(eMenuID.SceneFail);

		fFireEndOfLevelEvent("level_loss");
	}

	/// <summary>
	/// Records a loss with the player but shows no menu and leaves mState as Playing.
	/// fOnNextScenePreLoad calls it.
	/// </summary>
	public void fSceneQuit()
	{
		tGame.Instance.Player.fLevelLose();
		fFireEndOfLevelEvent("level_quit");
	}

	public void fSetMagicDepletionNotification(bool showNotification)
	{
		mMagicDepletedNotified = showNotification;
	}
	
	public void fStarCollected(tStar.Star starNumber)
	{
		mLevelData.fStarCollected(starNumber);
		// After recording the star, hides that star's marker in the scene's star finder.
		var starFinder = (tStarFinderController) UnityEngine.Object.FindObjectOfType(typeof(tStarFinderController));
		starFinder.fDisableStarGUI(starNumber);
	}
	
	public int fGetStarsCollected()
	{
		int starsCollected = 0;
		// Each collected star adds one, giving a count from 0 to 3.
		starsCollected += fGetStar1Collected() ? 1 : 0;
		starsCollected += fGetStar2Collected() ? 1 : 0;
		starsCollected += fGetStar3Collected() ? 1 : 0;
		return starsCollected;
	}
	
	public bool fGetStar1Collected()
	{
		return mLevelData.fGetStar1Collected();
	}
	
	public bool fGetStar2Collected()
	{
		return mLevelData.fGetStar2Collected();
	}
	
	public bool fGetStar3Collected()
	{
		return mLevelData.fGetStar3Collected();
	}

	public bool fGetHasGottenGoldBefore()
	{
		return mHasGottenGoldBefore;
	}
	
	public int fGetZCoinCollected()
	{
		return mLevelData.fGetLevelZCoinCount();
	}

	public tDistanceNodeLogic DistanceGraphStart
	{
		get { return mDistanceGraphStart; }
		// Assigning over an existing node logs a warning that names the old object, then replaces
		// it anyway.
		set
		{
			if(mDistanceGraphStart != null)
			{
				Debug.LogWarning(
					"tSceneScript.SetDistanceGraphStart - clobbering existing tDistanceNodeLogic GameObject [" +
					mDistanceGraphStart.gameObject.name + "]...");
			}
			
			mDistanceGraphStart = value;
		}
	}

	public float SceneProgress
	{
		get { return mSceneProgress; }
		set
		{
			// clamp the value and compare it to the current value
			float lValue = Mathf.Clamp(value, 0, 1);
			// The value is clamped before comparing, so setting 1.3 stores 1. Setting 1.3 again
			// afterwards fires nothing, because the clamped value has not changed.
			if (lValue != mSceneProgress)
			{
				// update the value and call any custom event handler(s)
				mSceneProgress = lValue;
				// The empty delegate assigned in Awake lets this call run without a null check.
				this.OnSceneProgressChangeHandlers(mSceneProgress);
			}
        }
	}
	
	public bool fGetEndLevelCutscene()
	{
		return mEndLevelCutscene;
	}
	
	/// <summary>
	/// Hides the HUD panel, the progress meter and the star-finder panels instantly by setting
	/// their alpha to 0. If there is no tInGameScreen, nothing is hidden, even when a star finder
	/// exists.
	/// </summary>
	public void fAlphaOutHUD()
	{
		var inGameScreen = (tInGameScreen) UnityEngine.Object.FindObjectOfType(typeof(tInGameScreen));
		var starFinder = (tStarFinderController) UnityEngine.Object.FindObjectOfType(typeof(tStarFinderController));
		
		UIPanel[] starFinderStars = null;
		
		if (starFinder != null){
			starFinderStars = starFinder.gameObject.GetComponentsInChildren<UIPanel>();
		}
		
		if(inGameScreen != null) 
		{
			var hud = inGameScreen.gameObject.GetComponent<UIPanel>();
			var progressMeter = inGameScreen.mWidgets.mProgressMeterSlider.gameObject.GetComponent<UIPanel>();
			
			// This fade flag is cleared at the end of fFadeInUI.
			inGameScreen.fSetFadeStatus(true);
			hud.alpha = 0;
			progressMeter.alpha = 0;
			
			if(starFinderStars != null){
				foreach (var star in starFinderStars)
				{
					star.alpha = 0;
				}
			}
		}
	}
	
	public void fAlphaInHUD()
	{
		// Returns before the one-second fade has finished.
		StartCoroutine(fFadeInUI(1));
	}
	
	/// <summary>
	/// Does nothing here; subclasses override it.
	/// </summary>
	public virtual void fShowCutscene()
	{
		
	}
	
	#endregion
	
	protected virtual void Awake()
	{
		// Runs before any Start, so other components can reach the scene and its level data from
		// their own Start.
		tGame.Instance.Scene = this;
		
		// Add a standard magic meter for now.  Subclasses can override them behavior in fInitialize()
		mLevelData = new tLevelData(new tMagicMeter());
		// This is a global quality setting, so it applies to every scene loaded afterwards as
		// well.
		QualitySettings.blendWeights = BlendWeights.FourBones;

		// initialize event handler(s)
		this.OnSceneProgressChangeHandlers = delegate(float a) {};
		mSceneScript = this;
	}


	protected virtual void Start()
	{
		// These items assume that you are in bootup, or have disabled the tDemoGlobalGUI if you have one.
		DemoInGameGUI = (tDemoInGameGUI) UnityEngine.Object.FindObjectOfType(typeof(tDemoInGameGUI));

		// This local hides the field of the same name; only the branches below write to the field.
		var globalGUI = (tDemoGlobalGUI) UnityEngine.Object.FindObjectOfType(typeof(tDemoGlobalGUI));

		// be safe in case we have no GUI and it's OK
		if(globalGUI == null)
		{
			if(globalGUIObject != null)
			{
				this.globalGUI = (UnityEngine.Object.Instantiate(globalGUIObject) as GameObject).GetComponent<tDemoGlobalGUI>();
			}
		}
		else
		{
			this.globalGUI = globalGUI;
		}

		tGame lGameInstance = tGame.Instance;
		// Removed again in OnDestroy.
		lGameInstance.OnScenePreLoadBeginHandlers += fOnNextScenePreLoad;
		
		var inGameScreen = Quamebex.tUnityUtility.fFindObjectOfType<tInGameScreen>();
		var screenManager = Quamebex.tUnityUtility.fFindObjectOfType<tScreenManager>();
		// We're starting in game - start it:
		if(inGameScreen != null && screenManager != null)
		{
			screenManager.fPushScreen(inGameScreen,true);
		}

		var lMenuFramework = lGameInstance.MenuFramework;
		// Clears whatever menu state the previous scene left, so the level begins with only the
		// HUD enabled and no menu or popup open.
		lMenuFramework.fSetInterfaceEnabled(false);
		lMenuFramework.fSetHudEnabled(false);
		lMenuFramework.fSetHudEnabled(true);
		lMenuFramework.fSetTitleEnabled(false);
		lMenuFramework.PopupClose();
		lMenuFramework.ChangeTo(eMenuID.None);

		// Wire up the settings panel with the player controller:
		mPlayerController = (tPlayerController) UnityEngine.Object.FindObjectOfType(typeof(tPlayerController));
		if(mPlayerController == null)
		{
			// A missing controller is only logged; Start carries on and mPlayerController stays
			// null.
			Debug.LogError("tSceneScript::Start() - tPlayerController could not be found in scene!");
		}
		
		// Initialize the player specific level data - this is overriden by children of tSceneScript
		mLevelData.fInitialize();

		if(mCheckForGoldMedal)
		{
			var lMedal = lGameInstance.Player.fLevelMedal(tGame.Instance.CurrentSceneStats.ActId, tGame.Instance.CurrentSceneStats.LevelId);
			
			if(tMedalEx.fIsEqualOrBetter(lMedal, tLevelStats.tMedal.cGold))
			{
				mHasGottenGoldBefore = true;
			}
		}
			
		lGameInstance.fSetLoadFinished();
		
		tAnalytics.fFireEvent(
			tAnalytics.eEventType.LevelStart,
			new tAnalytics.tLevel(lGameInstance.CurrentSceneStats),
			tAnalytics.fCreateTags("load_time", lGameInstance.TimeSinceLoadBegan));

		// The seen-flag is stored on the player, so this step fires once per act and level across
		// all play sessions.
		fFireTutorialEvent("LevelStart", tGame.Instance.CurrentSceneStats);
	}

	
	protected virtual void Update()
	{
		// Advances the level data by each frame's delta time.
		mLevelData.fUpdate(Time.deltaTime);
	}


	protected virtual void OnEnable()
	{
		// Runs after Awake, so mLevelData already exists here.
		mLevelData.fOnEnable();

		nMessenger.tMessenger.fAddListener("magic_depleted", fOnMagicDepleted);
	}
	
	protected virtual void OnDisable()
	{
		if(enabled)
		{
			if(mLevelData != null)
			{
				mLevelData.fOnDisable();
			}

			nMessenger.tMessenger.fRemoveListener("magic_depleted", fOnMagicDepleted);
		}
	}

	protected virtual void OnDestroy()
	{
		if(tGame.Instance != null)
		{
			tGame.Instance.OnScenePreLoadBeginHandlers -= fOnNextScenePreLoad;
		}

		// stop any coroutines which may be running
		StopAllCoroutines();
		
		OnSceneProgressChangeHandlers = null;

		// Exists reports false once this scene script has been destroyed.
		mSceneScript = null;
	}


	/// <summary>
	/// Magic depleted canned response
	/// </summary>
	protected virtual void fOnMagicDepleted()
	{
		// The popup and the analytics message appear only the first time magic runs out. Later
		// messages are ignored until the flag is reset.
		if(!mMagicDepletedNotified)
		{
			fSetMagicDepletionNotification(true);

			tAnalytics.fFireEvent(
				tAnalytics.eEventType.Messages,
				new tAnalytics.tStep(tAnalytics.eMessageStep.OutOfMagic),
				new tAnalytics.tLevel(tGame.Instance.CurrentSceneStats));
			
			var lMenuFramework = tGame.Instance.MenuFramework;
			lMenuFramework.ChangePopupMenu(eMenuID.SceneMagicDepleted);
		}
 	}
	
	
	protected IEnumerator fTriggerFail()
	{
		// turn off the camera joystick controller
		tTargetTransform tt = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
		if(tt != null)
			tt.fSetAxesLocked();

		// The camera axes are already locked during this one-second wait before the GUI reports
		// failure.
		yield return new WaitForSeconds(1.0f);
		
		DemoInGameGUI.fFail();
	}
	
	
	protected tDemoGlobalGUI fGetGlobalGUI()
	{
		// Searches the scene on every call instead of reading the globalGUI field.
		return (tDemoGlobalGUI) UnityEngine.Object.FindObjectOfType(typeof(tDemoGlobalGUI));
	}

	protected void fFadeOutAudio(AudioSource audioToFade, float duration)
	{
		StartCoroutine(fFadeOutAudioRoutine(audioToFade, duration));
	}
	
	
	protected void fPlayStinger(AudioSource music, AudioSource stinger)
	{
		StartCoroutine(fPlayStingerRoutine(music, stinger));
	}
	
	
	
	IEnumerator fLerpAudioToVolumeRoutine(AudioSource audioToLerp, float toVolume, float duration)
	{
		float lerp = 0.0f;
		float startingVolume = audioToLerp.volume;
		
		while(lerp < 1.0f)
		{
			audioToLerp.volume = Mathf.Lerp(startingVolume, toVolume, lerp);
			// Each frame moves the blend by deltaTime divided by duration. For example, a duration
			// of 0.25 at 60 fps reaches 1 after about 15 frames.
			lerp += Time.deltaTime / duration;
			yield return null;
		}
	}
	
	
	IEnumerator fFadeInUI(float duration)
	{
		var menu = (tInGameScreen) UnityEngine.Object.FindObjectOfType(typeof(tInGameScreen));
		var starFinder = (tStarFinderController) UnityEngine.Object.FindObjectOfType(typeof(tStarFinderController));
		
		UIPanel[] starFinderStars = null;
		
		if (starFinder != null){
			starFinderStars = starFinder.gameObject.GetComponentsInChildren<UIPanel>();
		}

		if(menu != null)
		{
			var hud = menu.gameObject.GetComponent<UIPanel>();
			var progressMeter = menu.mWidgets.mProgressMeterSlider.gameObject.GetComponent<UIPanel>();
			
			float elapsedTime = 0;
			float newAlpha = 0;
			
			while(elapsedTime <= duration)
			{
				// The alpha equals elapsed time over duration; with a duration of 1 and 0.5 s
				// elapsed, the alpha is 0.5. The loop continues while the elapsed time is at or
				// below the duration.
				newAlpha = elapsedTime/duration;
				hud.alpha = newAlpha;
				progressMeter.alpha = newAlpha;
				
				if(starFinderStars != null){
					foreach (var star in starFinderStars)
					{
						star.alpha = newAlpha;
					}
				}
				
				elapsedTime += Time.deltaTime;
				yield return null;
			}
			// Marks the HUD as no longer faded, matching the flag set in fAlphaOutHUD.
			menu.fSetFadeStatus(false);
		}
	}
	
	/// <summary>
	/// Stops the level timer before the one-second wait, so the delay is not counted in the
	/// recorded time. Meanwhile the background music fades out in its own coroutine.
	/// </summary>
	protected virtual IEnumerator fTriggerExit()
	{
		if(BGM != null)
		{
			StartCoroutine(fFadeOutAudioRoutine(BGM, 1.0f));
		}
		fStopLevelTime();

		// turn off the camera joystick controller
		tTargetTransform tt = tGame.Instance.CameraLogic.GetComponentInChildren<tTargetTransform>();
		if(tt != null)
			tt.fSetAxesLocked();
		
		yield return new WaitForSeconds(1.0f);
	
		fSceneWin();
	}

	/// <summary>
	/// Win and Lose change mState first, so only a level still in Playing is reported as a quit.
	/// </summary>
	void fOnNextScenePreLoad(object sender, tGameBase.tSceneLoadEventArgs args)
	{
		// we didn't hit the exit trigger so the scene must have been quit mid-level
		if(mState == eSceneScriptState.Playing)
		{
			fSceneQuit();
		}
	}

	IEnumerator fFadeOutAudioRoutine(AudioSource audioToFade, float duration)
	{
		float volume = audioToFade.volume;

		float currentTime = 0;
		
		while(currentTime <= duration) 
		{
			// Moves the volume from its start value toward 0; with a duration of 1 and 0.5 s
			// elapsed, it is half the start volume.
			audioToFade.volume = Mathf.Lerp(volume, 0, currentTime/duration);
			currentTime += Time.deltaTime;
			yield return null;
		}
		// The faded volume stays set after Stop.
		audioToFade.Stop();
	}
	
	
	IEnumerator fPlayStingerRoutine(AudioSource music, AudioSource stinger)
	{
		float initialVolume = 0f;
		
		// Without a stinger nothing happens at all. Without music the stinger plays alone, with no
		// ducking and no restore.
		if(stinger != null)
		{
			if(music != null)
			{
				initialVolume = music.volume;
				// Ducks the music over 0.25 s while the stinger starts.
				fLerpAudioToVolume(music, 0f, 0.25f);
			}
			
			stinger.Play();
			yield return new WaitForSeconds(stinger.clip.length + 1.0f);
			
			if(music != null)
			{
				// Brings the music back to the volume saved before the duck, over one second.
				fLerpAudioToVolume(music, initialVolume, 1.0f);
			}
		}
		
		yield return null;
	}



	IEnumerator fWaitForInGameScreenPush(float time)
	{
		yield return new WaitForSeconds(time);
		var inGameScreen = Quamebex.tUnityUtility.fFindObjectOfType<tInGameScreen>();
		var screenManager = Quamebex.tUnityUtility.fFindObjectOfType<tScreenManager>();
		// We're starting in game - start it:
		if(inGameScreen != null && screenManager != null)
		{
			screenManager.fPushScreen(inGameScreen,true);
		}
	}

	static tAnalytics.eLevelCompleteStep fGetLevelCompleteStep(string endCondition)
	{
		// The strings match those passed by fSceneWin, fSceneFail and fSceneQuit; any other string
		// maps to None.
		switch( endCondition )
		{
		case "level_win" :
			return tAnalytics.eLevelCompleteStep.Win;
		case "level_loss" :
			return tAnalytics.eLevelCompleteStep.Lose;
		case "level_quit" :
			return tAnalytics.eLevelCompleteStep.Quit;
		default :
			return tAnalytics.eLevelCompleteStep.None;
		}
	}

	void fFireEndOfLevelEvent(string endCondition)
	{
		// The medal stays cNone when there are no current scene stats.
		tLevelStats.tMedal lMedal = tLevelStats.tMedal.cNone;

		tLevelStats lLevelStats = tGame.Instance.CurrentSceneStats;
		if(lLevelStats != null)
		{
			lMedal = tGame.Instance.Player.fLevelMedal(lLevelStats.ActId, lLevelStats.LevelId);
		}

		var lLevelCompleteStep = fGetLevelCompleteStep(endCondition);
		
		// The medal tag is sent as the medal's ToString with its first character removed by
		// Substring(1).
		tAnalytics.fFireEvent(
			tAnalytics.eEventType.LevelComplete,
			new tAnalytics.tStep(lLevelCompleteStep),
			new tAnalytics.tLevel(lLevelStats),
			tAnalytics.fCreateTags(
				"collected_gems", mLevelData.fGetLevelGemCount(),
				"stars_collected", mLevelData.fStarCollectedCount(),
				"level_time", mLevelData.fGetLevelTime(),
				"magic_meter", mLevelData.fGetMagicMeter().fGetMeterRatio(),
				"magic_refills_left", tGame.Instance.Player.PlayerState.Inventory.fSTORE_MagicRefillCount(),
				"collected_zcoins", mLevelData.fGetLevelZCoinCount(),
				"medal_earned", lMedal.ToString().Substring(1),
				"gems_spent", mLevelData.fGetLevelGemSpent()));

		// A win fires the plain LevelComplete step. A loss or quit fires a step with a suffix made
		// from a dot and the step's ToString, and only while the plain step's flag is unset, so
		// after the first win no loss or quit step fires for that level.
		if(lLevelCompleteStep == tAnalytics.eLevelCompleteStep.Win)
		{
			fFireTutorialEvent("LevelComplete", lLevelStats);
		}
		else
		{
			string lTutorialStepId = fTutorialStepId("LevelComplete", lLevelStats);
			if(!tGame.Instance.Player.fGetFlag(lTutorialStepId))
			{
				fFireTutorialEvent("LevelComplete", lLevelStats, "." + lLevelCompleteStep.ToString());
			}
		}
	}

	void fFireTutorialEvent(string stepName, tLevelStats levelStats, string suffix = "")
	{
		string lTutorialStepId = fTutorialStepId(stepName, levelStats, suffix);
		
		// fire events for only those tutorials which the player has yet to see
		if(!tGame.Instance.Player.fGetFlag(lTutorialStepId))
		{
			// The flag is set right after this event, so each step id fires at most once per
			// player.
			tAnalytics.fFireEvent(tAnalytics.eEventType.Tutorial, new tAnalytics.tStep(lTutorialStepId));
			
			// mark this tutorial as having been seen
			tGame.Instance.Player.fSetFlag(lTutorialStepId, true);
		}
	}

	string fTutorialStepId(string stepName, tLevelStats levelStats, string suffix = "")
	{
		string lLevelAct = (levelStats != null) ? levelStats.ActId.fGetIdDescription() : "?";
		string lLevelId = (levelStats != null) ? levelStats.LevelId.fGetIdDescription() : "?";
		// Builds the id as the step name, then act, then level, joined by underscores, with the
		// suffix appended. When there are no stats, act and level become ?, so LevelStart gives
		// LevelStart_?_?.
		return string.Format("{0}_{1}_{2}{3}", stepName, lLevelAct, lLevelId, suffix);
	}
}
