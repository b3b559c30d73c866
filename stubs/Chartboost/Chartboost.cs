// Stand-in for the Chartboost SDK (ChartboostSDK): an ad service that never has an interstitial cached.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string mName;

		CBLocation(string name)
		{
			mName = name;
		}

		public static CBLocation locationFromName(string name)
		{
			return new CBLocation(name);
		}

		public override string ToString()
		{
			return mName;
		}
	}

	public static class Chartboost
	{
		public static event Action<CBLocation> didCacheInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didCacheMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;

		/// <summary>
		/// Fetches nothing and never raises didCacheInterstitial; the SDK fetches an ad and then
		/// raises that event.
		/// </summary>
		public static void cacheInterstitial(CBLocation location) { }
		public static bool hasInterstitial(CBLocation location) { return false; }
		public static void showInterstitial(CBLocation location) { }
		public static void cacheMoreApps(CBLocation location) { }
		public static void showMoreApps(CBLocation location) { }
	}
}
