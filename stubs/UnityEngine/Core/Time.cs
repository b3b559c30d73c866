// Stand-in for Unity's Time (UnityEngine): clock values that follow EngineLoop's frames.
namespace UnityEngine
{
	public static class Time
	{
		static double scaledTime, fixedClock, unscaledTime, levelTime;
		static float frameDelta;
		static bool inFixed;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get { return (float)(inFixed ? fixedClock : scaledTime); } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// Advances only by whole frame steps here, not by wall-clock time as in Unity, so it stays
		/// still within a frame.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledTime; } }
		public static float timeSinceLevelLoad { get { return (float)levelTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float frameTime)
		{
			frameCount++;
			frameDelta = frameTime * timeScale;
			unscaledTime += frameTime;
			scaledTime += frameDelta;
			levelTime += frameDelta;
		}

		internal static bool FixedStepDue() { return fixedClock + fixedDeltaTime <= scaledTime + 1e-6; }
		internal static void BeginFixed() { fixedClock += fixedDeltaTime; inFixed = true; }
		internal static void EndFixed() { inFixed = false; }
		internal static void LevelLoaded() { levelTime = 0; }

		internal static void Reset()
		{
			scaledTime = fixedClock = unscaledTime = levelTime = 0;
			frameDelta = 0f;
			inFixed = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
