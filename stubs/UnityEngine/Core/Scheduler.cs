// Stand-in for Unity's coroutine and Invoke scheduling (UnityEngine): stepped by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Scheduler
	{
		internal enum Phase { Update, Fixed, EndOfFrame }

		class Invocation { public MonoBehaviour owner; public string name; public float at; public float repeat; }

		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine, string name)
		{
			Coroutine co = new Coroutine { owner = mb, methodName = name, routine = routine };
			if (routine == null) { co.done = true; return co; }
			if (mb.destroyed || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.stepFrame = Time.frameCount;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; ResumeWaiters(co); }
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { co.stack.Push(nested); continue; }
				co.waitFor = y;
				WaitForSeconds w = y as WaitForSeconds;
				if (w != null) co.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		static void ResumeWaiters(Coroutine finished)
		{
			foreach (Coroutine co in routines.ToArray())
				if (!co.done && co.waitFor == finished && !co.owner.destroyed && co.owner.go.activeInHierarchy) Advance(co);
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			object w = co.waitFor;
			if (w is WaitForFixedUpdate) return phase == Phase.Fixed;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Update || co.stepFrame == Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= co.resumeAt;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}

		internal static void Run(Phase phase)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co, phase)) Advance(co);
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void Stop(MonoBehaviour mb, string name, IEnumerator routine)
		{
			foreach (Coroutine co in routines)
				if (co.owner == mb && (name != null ? co.methodName == name : co.routine == routine)) co.done = true;
		}

		internal static void StopAll(MonoBehaviour mb)
		{
			foreach (Coroutine co in routines) if (co.owner == mb) co.done = true;
		}

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = mb, name = name, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			invokes.RemoveAll(i => i.owner == mb && (name == null || i.name == name));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			return invokes.Exists(i => i.owner == mb && (name == null || i.name == name));
		}

		internal static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (!invokes.Contains(inv) || Time.time < inv.at) continue;
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.repeat > 0f) inv.at += inv.repeat;
				else invokes.Remove(inv);
				MethodInfo m = null;
				foreach (MethodInfo c in Magic.Methods(inv.owner.GetType(), inv.name)) if (c.GetParameters().Length == 0) m = c;
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
				else Magic.Call(inv.owner, m, null);
			}
		}

		internal static void Clear() { routines.Clear(); invokes.Clear(); }
	}
}
