// Stand-in for Unity's message dispatch (UnityEngine): magic methods and SendMessage found by reflection, cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Magic
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		internal static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			return byName[name] = list.ToArray();
		}

		internal static bool Has(Component c, string name) { return Methods(c.GetType(), name).Length > 0; }

		static MethodInfo Pick(MethodInfo[] ms, object value, bool hasValue)
		{
			MethodInfo none = null, one = null;
			foreach (MethodInfo m in ms)
			{
				if (m.DeclaringType.Namespace == "UnityEngine") continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) one = m;
			}
			return hasValue && one != null ? one : (none ?? one);
		}

		static object Invoke(Component c, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try { return m.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		internal static void Call(Component c, MethodInfo m, object value)
		{
			IEnumerator routine = Invoke(c, m, value) as IEnumerator;
			MonoBehaviour mb = c as MonoBehaviour;
			if (routine != null && mb != null && !mb.destroyed) Scheduler.Start(mb, routine, m.Name);
		}

		internal static bool CallMagic(Component c, string name)
		{
			foreach (MethodInfo m in Methods(c.GetType(), name))
				if (m.GetParameters().Length == 0) { Call(c, m, null); return true; }
			return false;
		}
		internal static bool CallMagic(Component c, string name, object value, bool hasValue)
		{
			MethodInfo[] ms = Methods(c.GetType(), name);
			if (ms.Length == 0) return false;
			MethodInfo m = Pick(ms, value, hasValue);
			if (m == null) return false;
			Call(c, m, value);
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool got = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				got |= CallMagic(c, name, value, value != null);
			}
			return got;
		}

		internal static IEnumerator InvokeForRoutine(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Pick(Methods(mb.GetType(), name), value, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + name + "' couldn't be started!"); return null; }
			return Invoke(mb, m, value) as IEnumerator;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (typesByName.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name)) { found = t; break; }
				if (found != null) break;
			}
			if (found != null) typesByName[name] = found;
			return found;
		}
	}
}
