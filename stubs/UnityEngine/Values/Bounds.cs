// Stand-in for Unity's Bounds (UnityEngine): axis-aligned box (center, extents).
using System;

namespace UnityEngine
{
	public struct Bounds : IEquatable<Bounds>
	{
		Vector3 mCenter, mExtents;

		public Bounds(Vector3 center, Vector3 size) { mCenter = center; mExtents = size * 0.5f; }

		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
		public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
		public Vector3 min { get { return mCenter - mExtents; } }
		public Vector3 max { get { return mCenter + mExtents; } }

		public void SetMinMax(Vector3 min, Vector3 max) { mExtents = (max - min) * 0.5f; mCenter = min + mExtents; }
		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z;
		}

		public bool IntersectRay(Ray ray)
		{
			float tmin = 0f, tmax = float.PositiveInfinity;
			Vector3 o = ray.origin, d = ray.direction, a = min, b = max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1E-08f)
				{
					if (o[i] < a[i] || o[i] > b[i]) return false;
					continue;
				}
				float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			return true;
		}

		public static bool operator ==(Bounds a, Bounds b) { return a.mCenter == b.mCenter && a.mExtents == b.mExtents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public bool Equals(Bounds other) { return mCenter.Equals(other.mCenter) && mExtents.Equals(other.mExtents); }
		public override bool Equals(object other) { return other is Bounds && Equals((Bounds)other); }
		public override int GetHashCode() { return mCenter.GetHashCode() ^ (mExtents.GetHashCode() << 2); }
		public override string ToString() { return "Center: " + mCenter + ", Extents: " + mExtents; }
	}
}
