// Stand-in for Unity's Instantiate (UnityEngine): copies a hierarchy and its components' fields, remapping inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)go == null && (object)comp == null)
			{
				Object copy = original.ShallowCopy();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = go ?? comp.go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			GameObject root = CopyTree(src, null, map, made);
			root.name = src.name + "(Clone)";
			Transform rt = root.transform;
			rt.position = position ?? src.transform.position;
			rt.rotation = rotation ?? src.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			foreach (Component c in made) Lifecycle.Added(c);
			return (object)go != null ? root : map[comp];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject g = new GameObject(src.name);
			g.selfActive = src.selfActive;
			g.tag = src.tag;
			g.layer = src.layer;
			map[src] = g;
			Transform st = src.transform, t = g.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) { t.parentTf = parent; parent.children.Add(t); }
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.components.Add(n);
				map[c] = n;
				made.Add(n);
			}
			foreach (Transform child in st.children) CopyTree(child.go, t, map, made);
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Behaviour b = from as Behaviour;
			if (b != null) ((Behaviour)to).isEnabled = b.isEnabled;
			// Every instance field declared below MonoBehaviour is copied, private and
			// non-serialized ones included, whereas Unity copies only the fields it serializes and
			// leaves the rest at their defaults.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
					if (!f.IsLiteral) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if ((object)o != null) { Object n; return map.TryGetValue(o, out n) ? n : o; }
			Array arr = value as Array;
			if (arr != null)
			{
				Array copy = (Array)arr.Clone();
				if (arr.Rank == 1 && !arr.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) list.Add(Remap(item, map));
				return list;
			}
			return value;
		}
	}
}
