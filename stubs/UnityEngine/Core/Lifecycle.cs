// Stand-in for Unity's component lifecycle (UnityEngine): Awake/OnEnable/OnDisable/OnDestroy on add, activation and destroy.
namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal static bool IsOn(Component c) { Behaviour b = c as Behaviour; return b == null || b.isEnabled; }

		internal static void Added(Component c)
		{
			EngineLoop.Track(c);
			if (!c.go.activeInHierarchy) return;
			Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; Magic.CallMagic(c, "Awake"); }
			Enable(c);
		}

		internal static void Enable(Component c)
		{
			if (c.onEnabled || c.destroyed || !IsOn(c) || !c.go.activeInHierarchy) return;
			c.onEnabled = true;
			Magic.CallMagic(c, "OnEnable");
		}

		internal static void Disable(Component c)
		{
			if (!c.onEnabled) return;
			c.onEnabled = false;
			Magic.CallMagic(c, "OnDisable");
		}

		internal static void ActivationChanged(GameObject go, bool isActive) { Visit(go, isActive, true); }

		static void Visit(GameObject go, bool isActive, bool isRoot)
		{
			if (go.destroyed || (!isRoot && !go.selfActive)) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is Transform || c.destroyed) continue;
				if (go.activeInHierarchy != isActive) return;
				if (isActive) Wake(c);
				else Sleep(c);
			}
			foreach (Transform child in go.transform.children.ToArray()) Visit(child.go, isActive, false);
		}

		static void Sleep(Component c)
		{
			Disable(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) Scheduler.StopAll(mb);
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (!(c is Transform)) Ending(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.go);
			go.destroyed = true;
			go.transform.destroyed = true;
			Transform p = go.transform.parentTf;
			if (p != null && !p.destroyed) p.children.Remove(go.transform);
			EngineLoop.Forget(go);
		}

		internal static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is Transform) { Debug.LogError("Destroying the Transform component is not permitted."); return; }
			Ending(c);
			c.go.components.Remove(c);
		}

		static void Ending(Component c)
		{
			if (c.destroyed) return;
			Disable(c);
			if (c.awoken) Magic.CallMagic(c, "OnDestroy");
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) { Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
			EngineLoop.Untrack(c);
		}
	}
}
