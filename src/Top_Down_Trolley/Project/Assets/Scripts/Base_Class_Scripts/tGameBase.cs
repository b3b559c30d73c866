/*
 * Drives scene transitions as a sequence of weighted load phases run in one coroutine, and owns
 * the pause state through Time.timeScale. fLoadScene builds a list of tLoadPhase objects, each
 * wrapping a lazy IEnumerable<float> that reports progress from 0 to 1. fLoadArbitraryRoutineList
 * then steps through the phases one frame per yield and folds each phase's progress into one
 * weighted figure, which it sends to the begin, update and end handlers. Awake fills every handler
 * with a no-op so they can be invoked without null checks, and OnDestroy clears them. The class
 * also chains network account callbacks and sets up platform services in Awake, shutting most of
 * them down on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalraRix.PackageDownloader.Downloaders;
using UnityEngine;

public abstract class tGameBase : MonoBehaviour
{
	public EventHandler<tSceneLoadEventArgs> OnScenePreLoadBeginHandlers  { get; set; }
	public EventHandler<tSceneLoadEventArgs> OnSceneLoadBeginHandlers { get; set; }
	public EventHandler<tSceneLoadEventArgs> OnSceneLoadUpdateHandlers { get; set; }
	public EventHandler<tSceneLoadEventArgs> OnSceneLoadEndHandlers { get; set; }

	public EventHandler OnScenePauseHandlers { get; set; }
	public EventHandler OnSceneUnpauseHandlers { get; set; }

	/// <summary>
	/// Seconds since the last fLoadScene call; before any load the stamp is the DateTime default,
	/// so the value is very large.
	/// </summary>
	public double TimeSinceLoadBegan
	{
		get
		{
			return (DateTime.UtcNow - mLastLoadBeginStamp).TotalSeconds;
		}
	}

	/// <summary>
	/// Set to true when a load starts. Nothing in the load coroutine clears it, so it stays true
	/// until something calls fSetLoadFinished.
	/// </summary>
	public bool Loading { get; private set; }
	private string TargetSceneName { get; set; }
	/// <summary>
	/// Falls back to the name last passed to the string overload of fLoadTargetScene while the
	/// engine reports an empty level name; scenes loaded by index never update TargetSceneName.
	/// </summary>
	public string SceneName
	{
		get
		{
			string curSceneName = Application.loadedLevelName;
			return (String.IsNullOrEmpty(curSceneName) == false) ? curSceneName : TargetSceneName;
		}
	}

	private const string cLoadingLocKey = "Transition_Loading";
	private const string cDownloadingLocKey = "Transition_Downloading";
	private const string cUpdatingLocKey = "Transition_Updating";
	private const string cSyncingLocKey = "Transition_Syncing";

	/// <summary>
	/// The order is: stamp the time, mark loading, notify pre-load listeners, unpause, then queue
	/// phases. Building the list runs none of the routines, because iterator methods execute only
	/// when enumerated; for example, the bundle download starts only when its phase is reached.
	/// Because EmptyLoadScene loads first, the later UnloadUnusedAssets call runs after the old
	/// scene is gone. With no hard sync, background download or Facebook phase, the weights add up
	/// to 1 + 1 + 1 + 0.5 + 0.5 = 4.0.
	/// </summary>
	public void fLoadScene(string sceneName)
	{
		fStampLoadTime();
		Loading = true;
		OnScenePreLoadBeginHandlers(this, new tSceneLoadEventArgs());

		fSetScenePaused(false);

		List<tLoadPhase> loadPhases = new List<tLoadPhase>();

		if(tGame.Instance.GameServer.fHardSyncTriggered())
		{
			loadPhases.Add(new tLoadPhase(1.0f, 0, cSyncingLocKey, fWaitWhileHardSyncing()));
		}

		loadPhases.Add(new tLoadPhase(1.0f, 0, cLoadingLocKey, fLoadTargetScene("EmptyLoadScene")));
		loadPhases.Add(new tLoadPhase(1.0f, 0, cLoadingLocKey, fUnloadUnusedResources()));

		float dummy = 0.0f;
		// Only the returned bool matters here; the progress written to dummy is ignored.
		if(tGame.Instance.PackageDownloader.fBusyFetching(out dummy))
		{
			loadPhases.Add(new tLoadPhase(1.0f, 0, cDownloadingLocKey, fWaitForBackgroundDownload()));
		}

		// The label reads as loading when the scene's package was already prefetched, and as
		// updating otherwise.
		string assetBundleText = 
			tGame.Instance.PackageDownloader.fIsPrefetched(sceneName) ? cLoadingLocKey : cUpdatingLocKey;

		loadPhases.Add(new tLoadPhase(1.0f, 0, assetBundleText, fDownloadAssetBundle(sceneName)));
		loadPhases.Add(new tLoadPhase(0.5f, 0, cLoadingLocKey, fUnloadUnusedResources()));

		if((sceneName == "LevelMap") && fShouldFacebookRefresh())
		{
			loadPhases.Add(new tLoadPhase(1.0f, 0, cLoadingLocKey, fFacebookRefresh()));
		}

		loadPhases.Add(new tLoadPhase(0.5f, 0, cLoadingLocKey, fLoadTargetScene(sceneName)));

		StartCoroutine(fLoadArbitraryRoutineList(loadPhases.ToArray()));
	}

	/// <summary>
	/// Runs the same sequence by build index, but it waits for background downloads with weight 5.0
	/// and queues no asset bundle download phase.
	/// </summary>
	public void fLoadScene(uint sceneId)
	{
		fStampLoadTime();
		Loading = true;
		OnScenePreLoadBeginHandlers(this, new tSceneLoadEventArgs());

		fSetScenePaused(false);

		List<tLoadPhase> loadPhases = new List<tLoadPhase>();

		if(tGame.Instance.GameServer.fHardSyncTriggered())
		{
			loadPhases.Add(new tLoadPhase(1.0f, 0, cSyncingLocKey, fWaitWhileHardSyncing()));
		}

		loadPhases.Add(new tLoadPhase(1.0f, 0, cLoadingLocKey, fLoadTargetScene("EmptyLoadScene")));
		loadPhases.Add(new tLoadPhase(1.0f, 0, cLoadingLocKey, fUnloadUnusedResources()));

		float dummy = 0.0f;
		if(tGame.Instance.PackageDownloader.fBusyFetching(out dummy))
		{
			loadPhases.Add(new tLoadPhase(5.0f, 0, cDownloadingLocKey, fWaitForBackgroundDownload()));
		}

        loadPhases.Add(new tLoadPhase(0.5f, 0, cLoadingLocKey, fUnloadUnusedResources()));

        // The threshold is 1 + 1 = 2, so the Facebook phase is queued only when loading scene
        // index 2 with a valid session and network access.
        int mapSceneId = 1;
        UInt32 facebookRefreshThreshold = (UInt32)mapSceneId + 1;
        if ((sceneId == facebookRefreshThreshold) && fShouldFacebookRefresh())
        {
            loadPhases.Add(new tLoadPhase(1.0f, 0, cLoadingLocKey, fFacebookRefresh()));
        }

		loadPhases.Add(new tLoadPhase(0.5f, 0, cLoadingLocKey, fLoadTargetScene((int)sceneId)));

		StartCoroutine(fLoadArbitraryRoutineList(loadPhases.ToArray()));
	}

	/// <summary>
	/// Yields 0 until the server reports that the hard sync is over. It then finalizes the sync,
	/// reinitializes the player state, and points the level map at the stats for the player's
	/// current act and level before reporting 1.
	/// </summary>
	private IEnumerable<float> fWaitWhileHardSyncing()
	{
		yield return 0.0f;

		while(tGame.Instance.GameServer.fCurrentlyHardSyncing())
		{
			yield return 0.0f;
		}
		tGame.Instance.GameServer.fFinalizeHardSync();
		// Reset player
		tPlayer player = tGame.Instance.Player;
		tGame.Instance.Player.PlayerState.fInitialize();
		tGame.Instance.LevelMap.fSetLastActiveLevel(tGame.Instance.LevelTable.fGetLevelStats(player.ActId, player.LevelId));

		yield return 1.0f;
	}

	/// <summary>
	/// Forwards the engine's unload progress every frame, with a 0 at the start and a 1 at the end,
	/// as each phase routine here does.
	/// </summary>
	private IEnumerable<float> fUnloadUnusedResources()
	{
		yield return 0.0f;

		AsyncOperation unloadOp = Resources.UnloadUnusedAssets();
		while(unloadOp.isDone == false)
		{
			yield return unloadOp.progress;
		}

		yield return 1.0f;
	}

	private IEnumerable<float> fPrefetchLevels(List<string> bundlesToLoad)
	{
		yield return 0.0f;

		iPackageDownloader dler = tGame.Instance.PackageDownloader;

		IEnumerable<float> prefetching = dler.fLoadPackageListAndDependencies(bundlesToLoad.ToArray(), true);

		foreach(float progress in prefetching)
		{
			yield return progress;
		}

		yield return 1.0f;
	}

	/// <summary>
	/// Polls the downloader once per frame and forwards its overall progress until it reports that
	/// it is no longer fetching.
	/// </summary>
	private IEnumerable<float> fWaitForBackgroundDownload()
	{
		yield return 0.0f;

		iPackageDownloader dler = tGame.Instance.PackageDownloader;

		float overallProgress = 0.0f;
		while(dler.fBusyFetching(out overallProgress))
		{
			yield return overallProgress;
		}

		yield return 1.0f;
	}

	private IEnumerable<float> fDownloadAssetBundle(string sceneName)
	{
		yield return 0.0f;

		IEnumerable<float> loadOp = tGame.Instance.PackageDownloader.fLoadPackageAndDependencies(sceneName, false);
		foreach(float progress in loadOp)
		{
			yield return progress;
		}

		yield return 1.0f;
	}

	private IEnumerable<float> fLoadTargetScene(string sceneName)
	{
		yield return 0.0f;

		// Recorded before loading so that SceneName can fall back to it.
		TargetSceneName = sceneName;
		AsyncOperation asyncOperation = Application.LoadLevelAsync(sceneName);

        asyncOperation.allowSceneActivation = true;

		while (asyncOperation.isDone == false)
		{
			yield return asyncOperation.progress;
		}

        yield return 1.0f;
	}

	private IEnumerable<float> fLoadTargetScene(int sceneIdx)
	{
		yield return 0.0f;

		AsyncOperation asyncOperation = Application.LoadLevelAsync(sceneIdx);
        asyncOperation.allowSceneActivation = true;

		while(asyncOperation.isDone == false)
		{
			yield return asyncOperation.progress;
		}

        yield return 1.0f;
	}

	private bool fShouldFacebookRefresh()
	{
		return (tFacebook.fIsSessionValid() && (Application.internetReachability != NetworkReachability.NotReachable));
	}

	/// <summary>
	/// Checks the session again when the phase runs, not only when fLoadScene queued it. Progress
	/// is the share of the 10-second window used up: with 6 seconds left, (10 - 6) / 10 = 0.4. The
	/// loop ends early once the profile manager's reinitialized event, subscribed in Start, sets
	/// mProfilesReinitialized. Otherwise it stops at the deadline and still finishes with 1.
	/// </summary>
	private IEnumerable<float> fFacebookRefresh()
	{
		yield return 0.0f;

		// Fire off a user refresh call
		if(fShouldFacebookRefresh())
		{
			mProfilesReinitialized = false;
			DateTime abortTime = DateTime.Now.AddSeconds(10.0);
			tGame.Instance.ProfileManager.fProfileRefresh();

			// Keep checking fb user state results until we either have a valid result or time out
			while(DateTime.Now < abortTime && (mProfilesReinitialized == false))
			{
				double progress = 10.0 - (abortTime - DateTime.Now).TotalSeconds;
				progress /= 10.0;

				yield return (float)progress;
			}
		}

		yield return 1.0f;
	}

	private bool mProfilesReinitialized = false;
	private void fOnProfilesReinitialized()
	{
		mProfilesReinitialized = true;
	}

	public bool fGetScenePaused()
	{
		return Time.timeScale == 0.0f;
	}

	/// <summary>
	/// The pause state is read from Time.timeScale being 0, and the handlers fire only on an actual
	/// change, so two calls with the same value notify once.
	/// </summary>
	public void fSetScenePaused(bool pause)
	{
		if(pause != fGetScenePaused())
		{
			if(pause)
			{
				Time.timeScale = 0.0f;
				OnScenePauseHandlers(this, EventArgs.Empty);
			}
			else
			{
				Time.timeScale = 1.0f;
				OnSceneUnpauseHandlers(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Reloads through the string overload, so a scene reached by index is reloaded by its name.
	/// </summary>
	public void fRestartScene()
	{
		fLoadScene(SceneName);
	}

	public void fSetLoadFinished()
	{
		Loading = false;
	}

	/// <summary>
	/// fLoadScene and fSetScenePaused invoke these handlers directly, so the no-ops must be in
	/// place before either runs.
	/// </summary>
	protected virtual void Awake()
	{
		OnScenePreLoadBeginHandlers = (x, y) => {};
		OnSceneLoadBeginHandlers = (x, y) => {};
		OnSceneLoadUpdateHandlers = (x, y) => {};
		OnSceneLoadEndHandlers = (x, y) => {};
		OnScenePauseHandlers = (x, y) => {};
		OnSceneUnpauseHandlers = (x, y) => {};

		fGCRegisterCallbacks();
		fElvoTiaRegisterCallbacks();

		tGameCenter.fInitialize();
		tChartboost.fInitialize();
		tFacebook.fInitialize();
		tAnalytics.fInitialize();
	}

	/// <summary>
	/// Needs tGame.Instance.ProfileManager to exist when Start runs; the matching unsubscribe is in
	/// OnDestroy.
	/// </summary>
	protected virtual void Start()
	{
		tGame.Instance.ProfileManager.OnProfilesReinitialized += fOnProfilesReinitialized;
	}

	protected virtual void Update()
	{
	}

	protected virtual void OnApplicationPause(bool paused)
	{
	}

	protected virtual void OnApplicationQuit()
	{
		fGCUnregisterCallbacks();
		fElvoTiaUnregisterCallbacks();
		tAnalytics.fShutdown();
		tFacebook.fShutdown();
		tChartboost.fShutdown();
	}

	/// <summary>
	/// After this the handlers are null, so loading or pausing through this object would throw. The
	/// guard lets destruction go ahead after the game instance or its profile manager is gone.
	/// </summary>
	protected virtual void OnDestroy()
	{
		OnScenePreLoadBeginHandlers = null;
		OnSceneLoadBeginHandlers = null;
		OnSceneLoadUpdateHandlers = null;
		OnSceneLoadEndHandlers = null;

		OnScenePauseHandlers = null;
		OnSceneUnpauseHandlers = null;

		if((tGame.Instance != null) && (tGame.Instance.ProfileManager != null))
		{
			tGame.Instance.ProfileManager.OnProfilesReinitialized -= fOnProfilesReinitialized;
		}
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
	}

	/// <summary>
	/// The coroutines reuse one instance for each load and change it between updates, so a handler
	/// that keeps a reference sees later values.
	/// </summary>
	public class tSceneLoadEventArgs : EventArgs
	{
		public tSceneLoadEventArgs()
			: this(0.0f, null)
		{
		}

		public tSceneLoadEventArgs(float progress, string loadText)
		{
			Progress = progress;
			LoadText = loadText;
		}

		public float Progress { get; set; }
		public string LoadText { get; set; }
		public int CurrentSubsection { get; set; }
		public int TotalSubsections { get; set; }
	}

	private delegate AsyncOperation tSceneLoadHandler();

	/// <summary>
	/// The weight sets the phase's share of the overall bar. The localized text is looked up when
	/// the phase is built, not when it runs.
	/// </summary>
	private class tLoadPhase
	{
		public tLoadPhase(float weight, int subsects, string loadLocKey, IEnumerable<float> func)
		{
			ProgressWeight = weight;
			Subsections = subsects;
			LoadText = Localization.Localize(loadLocKey);
			LoadFunction = func;
		}

		public float ProgressWeight { get; private set; }
		public int Subsections { get; private set; }
		public string LoadText { get; private set; }
		public IEnumerable<float> LoadFunction { get; private set; }
	}

	public void fStartArbitraryLoadCoroutine(IEnumerable<float> subRoutine)
	{
		StartCoroutine(fLoadArbitraryRoutine(subRoutine));
	}
	/// <summary>
	/// Single-routine variant: progress is passed through unweighted and LoadText stays null.
	/// </summary>
	private IEnumerator fLoadArbitraryRoutine(IEnumerable<float> subRoutine)
	{
		tSceneLoadEventArgs args = new tSceneLoadEventArgs();
		OnSceneLoadBeginHandlers(this, args);
		yield return null;

		foreach(float progress in subRoutine)
		{
			args.Progress = progress;
			OnSceneLoadUpdateHandlers(this, args);
			yield return null;
		}

		OnSceneLoadEndHandlers(this, args);
	}

	/// <summary>
	/// Overall progress is (sum of finished weights + phase progress × phase weight) / total
	/// weight. With weights 1, 1, 1, 0.5, 0.5 (total 4), halfway through the third phase gives (2 +
	/// 0.5 × 1) / 4 = 0.625. Each yield waits one frame. An empty list makes the total 0, but no
	/// division happens because no phase runs, and the end event still reports 1.
	/// </summary>
	private IEnumerator fLoadArbitraryRoutineList(tLoadPhase[] routinesList)
	{
		tSceneLoadEventArgs args = new tSceneLoadEventArgs();
		OnSceneLoadBeginHandlers(this, args);
		yield return null;

		float totalCount = 0.0f;
		foreach(tLoadPhase phase in routinesList)
		{
			totalCount += phase.ProgressWeight;
		}
		float cumulativeProgress = 0.0f;
		for(int x = 0;x < routinesList.Length;x++)
		{
			tLoadPhase subRoutine = routinesList[x];
			foreach(float progress in subRoutine.LoadFunction)
			{
				args.Progress = (cumulativeProgress + (progress * subRoutine.ProgressWeight)) / totalCount;
				args.LoadText = subRoutine.LoadText;
				args.TotalSubsections = subRoutine.Subsections;
				if(subRoutine.Subsections > 0)
				{
					// Subsections count from 1: with 4 subsections, progress 0 gives max(1, 0) = 1
					// and progress 0.6 gives 2. Every phase built here passes 0, so those phases
					// skip this branch.
					args.CurrentSubsection = Mathf.Max(1, (int)(progress * subRoutine.Subsections));
				}

				OnSceneLoadUpdateHandlers(this, args);
				yield return null;
			}
			cumulativeProgress += subRoutine.ProgressWeight;
		}

		args.Progress = 1.0f;
		OnSceneLoadEndHandlers(this, args);

		yield return null;
	}

	/// <summary>
	/// Holds the DateTime default until the first load stamps it.
	/// </summary>
	private DateTime mLastLoadBeginStamp = new DateTime();
	private void fStampLoadTime()
	{
		mLastLoadBeginStamp = DateTime.UtcNow;
	}

	//
	// Network API Events
	//
	private void fElvoTiaRegisterCallbacks()
	{
		tElvoTiaEvents.fOnUserInfoSuccess += fOnUserInfoSuccess;
		tElvoTiaEvents.fOnUserInfoFailed += fOnUserInfoFailed;
		tElvoTiaEvents.fOnAccountCreateSuccess += fOnAccountCreateSuccess;
		tElvoTiaEvents.fOnAccountCreateFailed += fOnAccountCreateFailed;
		tElvoTiaEvents.fOnGameDataLoadSuccess += fOnGameDataLoadSuccess;
		tElvoTiaEvents.fOnGameDataLoadFailure += fOnGameDataLoadFailure;
	}

	private void fElvoTiaUnregisterCallbacks()
	{
		tElvoTiaEvents.fOnUserInfoSuccess -= fOnUserInfoSuccess;
		tElvoTiaEvents.fOnUserInfoFailed -= fOnUserInfoFailed;
		tElvoTiaEvents.fOnAccountCreateSuccess -= fOnAccountCreateSuccess;
		tElvoTiaEvents.fOnAccountCreateFailed -= fOnAccountCreateFailed;
		tElvoTiaEvents.fOnGameDataLoadSuccess -= fOnGameDataLoadSuccess;
		tElvoTiaEvents.fOnGameDataLoadFailure -= fOnGameDataLoadFailure;
	}

	private void fOnUserInfoSuccess()
	{
		Debug.Log("----------->  CALLBACK: fOnUserInfoSuccess");
		tElvoTia.Instance.fGameDataLoad(this);
	}

	/// <summary>
	/// A 404 from the user info request leads to account creation. Its success handler asks for
	/// user info again, which on success loads game data; other statuses are only logged.
	/// </summary>
	private void fOnUserInfoFailed(int status, string error)
	{
		Debug.Log("----------->  CALLBACK: fOnUserInfoFailed");
		if(status == 404) //resource not found
		{
			//create user!
			tElvoTia.Instance.fCreateUser(this);
		}
		else
		{
			Debug.Log("Unknown Failure");
		}

	}

	private void fOnAccountCreateSuccess()
	{
		Debug.Log("----------->  CALLBACK: fOnAccountCreateSuccess");
		tElvoTia.Instance.fGetUserInfo(this);
	}

	private void fOnAccountCreateFailed(int status, string error)
	{
		Debug.Log("----------->  CALLBACK: fOnAccountCreateFailed");
	}

	private void fOnGameDataLoadSuccess(string data, long datasize)
	{
		Debug.Log("----------->  CALLBACK: fOnGameDataLoadSuccess");
	}

	private void fOnGameDataLoadFailure(int status, string error)
	{
		Debug.Log("----------->  CALLBACK: fOnGameDataLoadFailure");
	}

	//
	// Game Center Events
	//
	private void fGCRegisterCallbacks()
	{
		tGameCenterEvents.fOnAuthenticate += fOnGCAuthentication;
	}

	private void fGCUnregisterCallbacks()
	{
		tGameCenterEvents.fOnAuthenticate -= fOnGCAuthentication;
	}

	private void fOnGCAuthentication()
	{
		if(tGameCenter.fIsUserAuthenticated())
		{
		}		
	}
}
