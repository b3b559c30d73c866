// Stand-in for Unity's Screen, SystemInfo, QualitySettings, Caching and Gizmos (UnityEngine): values held, nothing shown.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		static string deviceId;

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId == null)
				{
					// Derived from the machine and user names, so two users on one machine get
					// different identifiers, unlike Unity's per-device value.
					string seed = Environment.MachineName + "|" + Environment.UserName;
					byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(seed));
					deviceId = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return deviceId;
			}
		}
	}

	public enum BlendWeights { OneBone = 1, TwoBones = 2, FourBones = 4 }

	public static class QualitySettings
	{
		public static BlendWeights blendWeights = BlendWeights.TwoBones;
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
