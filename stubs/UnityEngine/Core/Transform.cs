// Stand-in for Unity's Transform (UnityEngine): hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTf;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTf == null ? localPos : parentTf.TransformPoint(localPos); }
			set { localPos = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTf == null ? localRot : parentTf.rotation * localRot; }
			set { localRot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores parent rotation, so it differs from Unity
		/// under a rotated parent with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale
		{
			get { return parentTf == null ? localScl : Vector3.Scale(parentTf.lossyScale, localScl); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Transform parent { get { return parentTf; } set { SetParent(value); } }
		void SetParent(Transform newParent)
		{
			if (!newParent) newParent = null;
			if (newParent == parentTf) return;
			// Parenting to itself or to one of its own descendants is silently ignored here,
			// whereas Unity refuses it and logs an error.
			for (Transform t = newParent; t != null; t = t.parentTf) if (t == this) return;
			Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
			bool wasActive = go.activeInHierarchy;
			if (parentTf != null) parentTf.children.Remove(this);
			parentTf = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = p;
			rotation = r;
			localScl = parentTf == null ? s : Div(s, parentTf.lossyScale);
			bool isActive = go.activeInHierarchy;
			if (wasActive != isActive) Lifecycle.ActivationChanged(go, isActive);
		}

		public Transform root { get { Transform t = this; while (t.parentTf != null) t = t.parentTf; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.go.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTf == null ? v : parentTf.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = parentTf == null ? p : parentTf.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(localRot) * (v - localPos), localScl);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRot = localRot * q;
			else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x != 0f ? a.x / b.x : 0f, b.y != 0f ? a.y / b.y : 0f, b.z != 0f ? a.z / b.z : 0f);
		}
	}

	public enum Space { World = 0, Self = 1 }
}
