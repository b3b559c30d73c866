// Stand-in for Unity's player loop (UnityEngine): the frame loop the host and tests drive, object registry, deferred destroy.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// Each frame advances the clock by this fixed amount, not by the real elapsed time as in
		/// Unity.
		/// </summary>
		public static float FrameTime = 1f / 60f;
		public static bool QuitRequested { get { return Application.quitRequested; } }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> tracked = new List<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Forget(GameObject go) { objects.Remove(go); }
		internal static void Track(Component c) { tracked.Add(c); }
		internal static void Untrack(Component c) { tracked.Remove(c); started.Remove(c); }
		internal static GameObject[] LiveObjects() { return objects.ToArray(); }

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject) Lifecycle.DestroyGameObject((GameObject)obj);
			else if (obj is Component) Lifecycle.DestroyComponent((Component)obj);
			else obj.destroyed = true;
		}

		static bool Live(Component c)
		{
			return !c.destroyed && c.awoken && Lifecycle.IsOn(c) && c.go.activeInHierarchy;
		}

		static void Call(string method, bool needStarted)
		{
			foreach (Component c in tracked.ToArray())
				if ((!needStarted || started.Contains(c)) && Live(c) && Magic.Has(c, method)) Magic.CallMagic(c, method);
		}

		static void RunStarts()
		{
			while (true)
			{
				List<Component> fresh = new List<Component>();
				foreach (Component c in tracked) if (!started.Contains(c) && Live(c)) fresh.Add(c);
				if (fresh.Count == 0) return;
				foreach (Component c in fresh)
				{
					if (!Live(c) || started.Contains(c)) continue;
					started.Add(c);
					Magic.CallMagic(c, "Start");
				}
			}
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !Application.quitRequested; i++) Frame();
		}

		static void Frame()
		{
			Application.FinishLevelLoad();
			Time.Advance(FrameTime);
			RunStarts();
			// Runs as many fixed steps as the clock owes, with no cap, while Unity limits them per
			// frame by Time.maximumDeltaTime.
			while (Time.FixedStepDue())
			{
				Time.BeginFixed();
				Call("FixedUpdate", true);
				Scheduler.Run(Scheduler.Phase.Fixed);
				Time.EndFixed();
			}
			Call("Update", true);
			Scheduler.RunInvokes();
			Scheduler.Run(Scheduler.Phase.Update);
			Call("LateUpdate", true);
			// OnGUI runs once per frame here, while Unity calls it several times a frame, once for
			// each GUI event such as layout and repaint.
			Call("OnGUI", true);
			Scheduler.Run(Scheduler.Phase.EndOfFrame);
			DestroyDue();
		}

		static void DestroyDue()
		{
			while (true)
			{
				int due = doomed.FindIndex(p => p.Value <= Time.time);
				if (due < 0) return;
				Object obj = doomed[due].Key;
				doomed.RemoveAt(due);
				DestroyNow(obj);
			}
		}

		public static void Quit()
		{
			if (Application.quitRequested) return;
			foreach (Component c in tracked.ToArray()) if (!c.destroyed && c.go.activeInHierarchy) Magic.CallMagic(c, "OnApplicationQuit");
			PlayerPrefs.SaveIfLoaded();
			Application.quitRequested = true;
		}

		public static void Reset()
		{
			foreach (GameObject go in LiveObjects()) if (go.transform.parentTf == null) DestroyNow(go);
			objects.Clear();
			tracked.Clear();
			started.Clear();
			doomed.Clear();
			Scheduler.Clear();
			Time.Reset();
			Application.Reset();
			Debug.Reset();
			Resources.Reset();
		}

		internal static void UnloadScene()
		{
			foreach (GameObject go in LiveObjects())
				if (!go.destroyed && go.transform.parentTf == null && !go.keepOnLoad) DestroyNow(go);
		}

		internal static void SendToAll(string method, object value)
		{
			foreach (Component c in tracked.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy) Magic.CallMagic(c, method, value, true);
		}
	}
}
