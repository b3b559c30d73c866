// Stand-in for Unity's Application (UnityEngine): level loading, quit flag, paths and platform facts.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataFolder;
		static string pendingName;
		static int pendingIndex;
		static readonly List<string> levels = new List<string>();
		static AsyncOperation pendingOp;
		internal static bool quitRequested;

		public static RuntimePlatform platform = RuntimePlatform.IPhonePlayer;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; private set; } = "";
		internal static int loadedLevel;

		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null) dataFolder = Path.Combine(Path.GetTempPath(), "UnityStandIn");
				Directory.CreateDirectory(dataFolder);
				return dataFolder;
			}
			set { dataFolder = value; PlayerPrefs.Unload(); }
		}

		public static void LoadLevel(string name) { Begin(name, -1); }
		public static void LoadLevel(int index) { Begin(null, index); }
		public static AsyncOperation LoadLevelAsync(string name) { return Begin(name, -1); }
		public static AsyncOperation LoadLevelAsync(int index) { return Begin(null, index); }

		static AsyncOperation Begin(string name, int index)
		{
			if (name != null && !levels.Contains(name)) levels.Add(name);
			// Level indexes here follow the order in which names were first requested, not Unity's
			// build-settings order, and an index never requested loads with an empty name.
			pendingName = name ?? (index >= 0 && index < levels.Count ? levels[index] : "");
			pendingIndex = name != null ? levels.IndexOf(name) : index;
			if (pendingOp == null) pendingOp = new AsyncOperation();
			return pendingOp;
		}

		internal static void FinishLevelLoad()
		{
			if (pendingOp == null) return;
			AsyncOperation op = pendingOp;
			pendingOp = null;
			EngineLoop.UnloadScene();
			loadedLevelName = pendingName;
			loadedLevel = pendingIndex;
			Time.LevelLoaded();
			op.done = true;
			EngineLoop.SendToAll("OnLevelWasLoaded", loadedLevel);
		}

		public static void Quit() { EngineLoop.Quit(); }

		/// <summary>
		/// Only logs the URL, while Unity opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		internal static void Reset()
		{
			pendingOp = null;
			pendingName = null;
			quitRequested = false;
			loadedLevelName = "";
			loadedLevel = 0;
			levels.Clear();
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
}
