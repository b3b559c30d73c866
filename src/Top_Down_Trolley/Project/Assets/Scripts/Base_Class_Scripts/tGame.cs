// The game root on the boot object: creates and joins the managers the scripts reach through tGame.Instance.
using System;
using System.Collections;
using System.Collections.Generic;
using JalraRix.PackageDownloader.Downloaders;
using UnityEngine;

public class tGame : tGameBase
{
	private const string cMiscTablePath = "Tables/MiscTable";
	private const string cClientVersion = "1.0";

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; other scripts reach the managers below through it.
	/// </summary>
	public static tGame Instance { get; private set; }

	/// <summary>
	/// Starts with an empty handler, so the sign-in routine can invoke OnSignIn() with no null
	/// check even when nobody has subscribed.
	/// </summary>
	public event Action OnSignIn = delegate { };

	public tMenuFramework MenuFramework { get; private set; }
	public tPlayer Player { get; private set; }
	public tPrinceLogic Prince { get; set; }
	public tCameraController CameraLogic { get; set; }
	public tSceneScript Scene { get; set; }
	public tLevelMapController LevelMapController { get; set; }
	public tInputSystem InputSystem { get; set; }
	public tCameraShot StartOfSceneShot { get; set; }

	public tLevelTable LevelTable { get; private set; }
	public tLevelMap LevelMap { get; private set; }
	public tGateManager GateManager { get; private set; }
	public tProfileManager ProfileManager { get; private set; }
	public tMiscTable MiscTable { get; private set; }
	public tInventoryItemTable InventoryItemTable { get; private set; }
	public tOfferTable OfferTable { get; private set; }
	public tRewardTable RewardTable { get; private set; }
	public tStatTable StatTable { get; private set; }
	public tBuffController BuffController { get; private set; }

	public tGameServer GameServer { get; private set; }
	public tRequestManager RequestManager { get; private set; }
	public iPackageDownloader PackageDownloader { get; private set; }
	public tAudioManager AudioManager { get; private set; }

	public tLevelStats CurrentSceneStats
	{
		// Looked up again on every read from the current SceneName, so it follows scene changes
		// without being stored.
		get { return LevelTable.fGetLevelStatsByLoadName(SceneName); }
	}

	public string TimeToNextLife
	{
		get
		{
			// Negative remaining time is clamped to zero, and minutes are not wrapped into hours:
			// 125 seconds gives "2:05", 3700 seconds gives "61:40", and an overdue timer gives
			// "0:00".
			int seconds = Mathf.Max(0, (int)Player.PlayerState.Inventory.fSTORE_SecondsRemainingUntilMagicRefill());
			TimeSpan left = new TimeSpan(0, 0, seconds);
			return string.Format("{0}:{1:D2}", (int)left.TotalMinutes, left.Seconds);
		}
	}

	private tTargetFactory mTargetFactory;
	private bool mSignedIn;

	public static void fLog(string message)
	{
		Debug.Log(message);
	}

	public static void fWarning(string message)
	{
		Debug.LogWarning(message);
	}

	public static void fError(string message)
	{
		Debug.LogError(message);
	}

	protected override void Awake()
	{
		// Instance is set before any manager is built, so code run during the rest of Awake can
		// already reach tGame.Instance.
		Instance = this;
		// The root survives scene loads, which lets OnLevelWasLoaded below see the return to the
		// title scene.
		DontDestroyOnLoad(gameObject);
		base.Awake();

		LevelTable = new tLevelTable();
		LevelTable.fInitialize();
		LevelMap = new tLevelMap();
		// The level map is built from the level table, so the table's fInitialize has to run
		// first.
		LevelMap.fInitialize(LevelTable);
		OfferTable = new tOfferTable();
		OfferTable.fInitialize();
		InventoryItemTable = new tInventoryItemTable();
		MiscTable = new tMiscTable(cMiscTablePath);
		RewardTable = new tRewardTable();
		StatTable = new tStatTable();
		StatTable.fInitialize();
		BuffController = new tBuffController();
		BuffController.fInitialize();
		mTargetFactory = new tTargetFactory();
		mTargetFactory.fInitialize();
		nInput.tInput.fInitialize();
		tElvoTia.Instance.fInitialize();

		AudioManager = new tAudioManager();
		PackageDownloader = new tPackageDownloader();
		GameServer = new tGameServer();
		GameServer.fInitialize();
		RequestManager = new tRequestManager();

		// The views must exist before the title coroutine started at the end of Awake, which
		// drives MenuFramework from its first frame.
		fBuildViews();
		Player = new tPlayer();
		Player.fLoad();

		ProfileManager = gameObject.AddComponent<tProfileManager>();
		GateManager = gameObject.AddComponent<tGateManager>();

		StartCoroutine(NetworkProcess.CreateProcess<PackageDownloaderProcess>(gameObject).RunCoroutine());
		StartCoroutine(fShowTitle());
	}

	protected override void Update()
	{
		base.Update();
		nInput.tInput.fUpdate();
		BuffController.fUpdate();

		// The life timer and magic refill run only after sign-in; fSoftReset clears the flag and
		// stops both.
		if (mSignedIn)
		{
			MenuFramework.fSetInterfaceLifeTimer(TimeToNextLife);
			fRefillMagicWhenDue();
		}
	}

	// A spent magic refill comes back when its timer runs out, shown or not.
	private void fRefillMagicWhenDue()
	{
		tInventoryData inventory = Player.PlayerState.Inventory;
		// A refill is granted only when the player has no infinite magic, is below the refill cap
		// and has zero or fewer seconds left on the timer.
		if (!inventory.fSTORE_InfiniteMagicPresent() && !inventory.fSTORE_MagicRefillsCapped() && inventory.fSTORE_SecondsRemainingUntilMagicRefill() <= 0)
		{
			// The stored timer is reset in the game server's player data before one refill is
			// added to the local inventory.
			GameServer.PlayerData.fSetInventoryTimer(tInventoryData.cMagicRefillId, -1);
			inventory.fAddItem(tInventoryData.cMagicRefillId, 1);
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Cleared only if this object is still the registered root, so destroying another instance
		// leaves the live one in place.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	// The boot scene's views: the menu framework and the panels its fields name.
	private void fBuildViews()
	{
		// A menu framework already in the scene is reused; the views are built under this object's
		// transform only when none is found.
		MenuFramework = (tMenuFramework)FindObjectOfType(typeof(tMenuFramework));
		if (MenuFramework == null)
		{
			MenuFramework = tBootViews.fBuild(transform);
		}
	}

	// Back at the title scene (the map's back, a soft reset): the title menu shows again, as at the start.
	private void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName == tLevelTable.cTitleMenuSceneName)
		{
			MenuFramework.fSetInterfaceEnabled(false);
			MenuFramework.fSetTitleEnabled(true);
			fSetLoadFinished();
		}
	}

	private IEnumerator fShowTitle()
	{
		fLog("Start: company logo roll");
		MenuFramework.fSetCompanyLogoRollEnabled(true);
		// Polls once a frame until the logo roll reports it is done, then swaps it for the title
		// menu.
		while (!MenuFramework.fCompanyLogoRollFinished())
		{
			yield return null;
		}
		MenuFramework.fSetCompanyLogoRollEnabled(false);
		MenuFramework.fSetTitleEnabled(true);
		fLog("Start: title menu");
	}

	public bool fSignedIn()
	{
		return mSignedIn;
	}

	public void fSignIn()
	{
		StartCoroutine(fSignInRoutine());
	}

	private IEnumerator fSignInRoutine()
	{
		AuthenticationProcess process = NetworkProcess.CreateProcess<AuthenticationProcess>(gameObject);
		AuthenticationProcessParams parameters = new AuthenticationProcessParams();
		// The Facebook id and token are sent only with a valid session; otherwise the parameters
		// go out without them.
		if (tFacebook.fIsSessionValid())
		{
			parameters.FacebookId = tFacebook.UserId;
			parameters.FacebookToken = tFacebook.AccessToken;
		}
		yield return StartCoroutine(process.RunCoroutine(parameters));

		// Set once the authentication coroutine has ended; no result of the process is read here
		// before OnSignIn fires.
		mSignedIn = true;
		OnSignIn();
	}

	public bool fInternetReachableAndAuthenticated()
	{
		return Application.internetReachability != NetworkReachability.NotReachable && GameServer.fAuthenticated();
	}

	public List<string> fGetBundlesToDownload(tLevelStats.tActId actId, tLevelStats.tLevelId levelId, int levelCount)
	{
		List<string> bundles = new List<string>();
		int firstIndex = tLevelStatsExtension.fGetLevelIndex(actId, levelId);
		// Walks levelCount consecutive level indices from the first one. With a first index of 4
		// and a count of 3, it checks 4, 5 and 6 and keeps the load names not yet prefetched. A
		// count of zero or less gives an empty list.
		for (int index = firstIndex; index < firstIndex + levelCount; index++)
		{
			string loadName = LevelTable.fGetLevelStats(index).fGetLoadName();
			if (!PackageDownloader.fIsPrefetched(loadName))
			{
				bundles.Add(loadName);
			}
		}
		return bundles;
	}

	public string fGetClientVersion()
	{
		return cClientVersion;
	}

	public void fHitEffect(float timeScale, float length)
	{
		StartCoroutine(fHitEffectRoutine(timeScale, length));
	}

	private IEnumerator fHitEffectRoutine(float timeScale, float length)
	{
		Time.timeScale = timeScale;
		// The end time uses real time, so the slowed timeScale doesn't stretch the wait: a scale
		// of 0.1 with a length of 0.5 still lasts half a real second.
		float endTime = Time.realtimeSinceStartup + length;
		while (Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}
		// Normal speed is restored only if timeScale still holds this effect's value, so a scale
		// set meanwhile by other code is left as it is.
		if (Time.timeScale == timeScale)
		{
			Time.timeScale = 1.0f;
		}
	}

	public void fSoftReset()
	{
		// The flag is cleared first so Update stops driving the life timer; then the player is
		// reloaded and the menus go back to the title.
		mSignedIn = false;
		Player.fLoad();
		MenuFramework.fReturnToTitle();
	}
}
