// Stand-in for Unity's Object (UnityEngine): identity, Unity null semantics, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		internal int instanceId = ++nextId;
		internal bool destroyed;
		string objName = "";

		public string name { get { return GetName(); } set { SetName(value); } }

		internal virtual string GetName() { return objName; }
		internal virtual void SetName(string value) { objName = value; }

		public int GetInstanceID() { return instanceId; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
		public override bool Equals(object o) { Object other = o as Object; return (o == null || (object)other != null) && this == other; }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) EngineLoop.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { if (obj) EngineLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				// When the type is GameObject or a base of it, such as Object, only GameObjects
				// are returned and their components are skipped, while Unity's
				// FindObjectsOfType(typeof(Object)) includes the components too.
				if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			Object[] arr = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < arr.Length; i++) arr[i] = found[i];
			return arr;
		}

		internal Object ShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			o.instanceId = ++nextId;
			return o;
		}
	}
}
