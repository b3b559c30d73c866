// Stand-in for Unity's Input (UnityEngine): reports the touches, mouse, keys and axes the driver (host or test) set.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static Touch[] touchList = new Touch[0];
		static readonly Dictionary<int, bool> buttons = new Dictionary<int, bool>();
		static readonly Dictionary<int, int> buttonFrames = new Dictionary<int, int>();
		static readonly Dictionary<KeyCode, bool> keys = new Dictionary<KeyCode, bool>();
		static readonly Dictionary<KeyCode, int> keyFrames = new Dictionary<KeyCode, int>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }

		// Driver side: a press or release counts as Down/Up in the next frame the loop runs.
		public static void SetTouches(params Touch[] touches) { touchList = touches ?? new Touch[0]; }
		public static void SetMouseButton(int button, bool down) { Set(buttons, buttonFrames, button, down); }
		public static void SetKey(KeyCode key, bool down) { Set(keys, keyFrames, key, down); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		static void Set<T>(Dictionary<T, bool> held, Dictionary<T, int> frames, T id, bool down)
		{
			bool was;
			held.TryGetValue(id, out was);
			if (was != down) frames[id] = DriverFrame.Next;
			held[id] = down;
		}

		static bool Held<T>(Dictionary<T, bool> held, T id) { bool v; return held.TryGetValue(id, out v) && v; }
		static bool Changed<T>(Dictionary<T, int> frames, T id) { int f; return frames.TryGetValue(id, out f) && f == Time.frameCount; }

		public static bool GetMouseButton(int button) { return Held(buttons, button); }
		public static bool GetMouseButtonDown(int button) { return Held(buttons, button) && Changed(buttonFrames, button); }
		public static bool GetMouseButtonUp(int button) { return !Held(buttons, button) && Changed(buttonFrames, button); }
		public static bool GetKeyDown(KeyCode key) { return Held(keys, key) && Changed(keyFrames, key); }
		/// <summary>
		/// Returns the value the driver set, with no smoothing or sensitivity applied; an unknown
		/// axis name gives 0, where Unity throws an ArgumentException.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
	}

	internal static class DriverFrame
	{
		// The frame number the loop's next Step will run with.
		internal static int Next { get { return Time.frameCount + 1; } }
	}
}
