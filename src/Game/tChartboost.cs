/*
 * Wraps the Chartboost SDK for interstitial and More Apps ads and passes SDK callbacks on to
 * static events that game code subscribes to. fInitialize must run first. It hooks SDK callbacks
 * to private handlers, resets each public event to an empty delegate so the handlers can raise
 * them without null checks, and asks the SDK to cache five interstitial locations.
 * fShowInterstitial records which location it showed. When the SDK reports that interstitial
 * closed, the handler caches that same location again before notifying listeners. fShutdown
 * detaches the SDK callbacks and sets the events to null.
 */
using System;

// Do on Unity's main thread.
public class tChartboost
{
	/// <summary>
	/// Listeners added before fInitialize are lost, because it overwrites every event with an empty
	/// delegate.
	/// </summary>
	public	static	event Action<ChartboostSDK.CBLocation> OnCacheInterstitialSuccessHandlers;

	public	static	event Action<ChartboostSDK.CBLocation> OnCacheInterstitialFailureHandlers;

	public static event Action<ChartboostSDK.CBLocation> OnFinishInterstitialHandlers;

	public static event Action<ChartboostSDK.CBLocation> OnCacheMoreAppsSuccessHandlers;

	public static event Action<ChartboostSDK.CBLocation> OnCacheMoreAppsFailureHandlers;

	public static event Action<ChartboostSDK.CBLocation> OnFinishMoreAppsHandlers;

	////////////////////////////////////////////
	// Consts
	////////////////////////////////////////////
	public	const	string									cInterstitialLocation_Default		= "default";
	public	const	string									cInterstitialLocation_Title			= "title";
	public	const	string									cInterstitialLocation_Leaderboard	= "leaderboard";
	public	const	string									cInterstitialLocation_Shop			= "shop";
	public	const	string									cInterstitialLocation_SlotMachine	= "slotMachine";
	public	const	string									cInterstitialLocation_LevelFinish	= "levelFinish";

	public	const	string									cFinishReason_Dismiss				= "dismiss";
	public	const	string									cFinishReason_Close					= "close";
	public	const	string									cFinishReason_Click					= "click";

	////////////////////////////////////////////
	// Variables
	////////////////////////////////////////////
	private	static	string									mPrevShownInterstitialLocation;

	////////////////////////////////////////////
	// Initialization
	////////////////////////////////////////////
	public static void fInitialize()
	{
		// Register delegates
		ChartboostSDK.Chartboost.didCacheInterstitial		+= fOnCacheInterstitialSuccessHandler;
		// The SDK close callbacks go to the finish handlers. fShutdown removes these same four
		// subscriptions.
		ChartboostSDK.Chartboost.didCloseInterstitial		+= fOnFinishInterstitialHandler;
		ChartboostSDK.Chartboost.didCacheMoreApps			+= fOnCacheMoreAppsSuccessHandler;
		ChartboostSDK.Chartboost.didCloseMoreApps			+= fOnFinishMoreAppsHandler;

		// Initialize event handlers
		OnCacheInterstitialSuccessHandlers					= delegate { };
		OnCacheInterstitialFailureHandlers					= delegate { };
		OnFinishInterstitialHandlers						= delegate { };
		OnCacheMoreAppsSuccessHandlers						= delegate { };
		OnCacheMoreAppsFailureHandlers						= delegate { };
		OnFinishMoreAppsHandlers							= delegate { };

		// Initialize variables
		mPrevShownInterstitialLocation						= null;

		// Initialize interstitials
		fCacheInterstitial(cInterstitialLocation_Default);
		// levelFinish is not in this warm-up list, so callers cache it themselves with
		// fCacheInterstitial.
		fCacheInterstitial(cInterstitialLocation_Title);
		fCacheInterstitial(cInterstitialLocation_Leaderboard);
		fCacheInterstitial(cInterstitialLocation_Shop);
		fCacheInterstitial(cInterstitialLocation_SlotMachine);
	}

	////////////////////////////////////////////
	// Deinitialization
	////////////////////////////////////////////
	public static void fShutdown()
	{
		// Unregister delegates
		ChartboostSDK.Chartboost.didCacheInterstitial		-= fOnCacheInterstitialSuccessHandler;
		// Removal uses the same static method groups, so each subscription made in fInitialize is
		// undone.
		ChartboostSDK.Chartboost.didCloseInterstitial		-= fOnFinishInterstitialHandler;
		ChartboostSDK.Chartboost.didCacheMoreApps			-= fOnCacheMoreAppsSuccessHandler;
		ChartboostSDK.Chartboost.didCloseMoreApps			-= fOnFinishMoreAppsHandler;

		// Clear out event handlers
		OnCacheInterstitialSuccessHandlers					= null;
		// Nulling drops every outside subscriber, and a later fInitialize starts again from empty
		// delegates.
		OnCacheInterstitialFailureHandlers					= null;
		OnFinishInterstitialHandlers						= null;
		OnCacheMoreAppsSuccessHandlers						= null;
		OnCacheMoreAppsFailureHandlers						= null;
		OnFinishMoreAppsHandlers							= null;
	}

	////////////////////////////////////////////
	// Ads
	////////////////////////////////////////////
	public static void fCacheInterstitial(string interstitialLocation)
	{
		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.locationFromName(interstitialLocation));
	}

	/// <summary>
	/// Lets callers check readiness before fShowInterstitial, using the same name-to-location
	/// mapping as the other methods.
	/// </summary>
	public static bool fHasCachedInterstitial(string interstitialLocation)
	{
		return ChartboostSDK.Chartboost.hasInterstitial(ChartboostSDK.CBLocation.locationFromName(interstitialLocation));
	}

	public static void fShowInterstitial(string interstitialLocation)
	{
		// Stored before showing so the close handler knows which location to cache again.
		mPrevShownInterstitialLocation = interstitialLocation;
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.locationFromName(interstitialLocation));
	}

	public static void fCacheMoreApps(string location)
	{
		ChartboostSDK.Chartboost.cacheMoreApps(ChartboostSDK.CBLocation.locationFromName(location));
	}

	public static void fShowMoreApps(string location)
	{
		ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.locationFromName(location));
	}

	public static void fTrackEvent()
	{
	}

	////////////////////////////////////////////
	// Delegates - Invoked from Unity thread
	////////////////////////////////////////////
	// Interstitials
	private static void fOnCacheInterstitialSuccessHandler(ChartboostSDK.CBLocation location)
	{
		OnCacheInterstitialSuccessHandlers(location);
	}
	
	private static void fOnCacheInterstitialFailureHandler(ChartboostSDK.CBLocation location)
	{
		OnCacheInterstitialFailureHandlers(location);
	}

	private static void fOnFinishInterstitialHandler(ChartboostSDK.CBLocation reason)
	{
		// Requests a new ad for the location just shown, then clears the record before telling
		// listeners. For example, after fShowInterstitial("shop") closes, "shop" is cached again.
		fCacheInterstitial(mPrevShownInterstitialLocation);
		mPrevShownInterstitialLocation = null;
		OnFinishInterstitialHandlers(reason);
	}

	// MoreApps
	private static void fOnCacheMoreAppsSuccessHandler(ChartboostSDK.CBLocation location)
	{
		OnCacheMoreAppsSuccessHandlers(location);
	}

	private static void fOnCacheMoreAppsFailureHandler(ChartboostSDK.CBLocation location)
	{
		OnCacheMoreAppsFailureHandlers(location);
	}

	private static void fOnFinishMoreAppsHandler(ChartboostSDK.CBLocation reason)
	{
		OnFinishMoreAppsHandlers(reason);
	}
}
