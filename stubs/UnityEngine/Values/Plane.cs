// Stand-in for Unity's Plane (UnityEngine): normal and distance from the origin.
using System;

namespace UnityEngine
{
	public struct Plane
	{
		Vector3 mNormal;
		float mDistance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { mNormal = inNormal.normalized; mDistance = -Vector3.Dot(mNormal, inPoint); }

		public Vector3 normal { get { return mNormal; } set { mNormal = value; } }
		public float distance { get { return mDistance; } set { mDistance = value; } }

		public float GetDistanceToPoint(Vector3 inPt) { return Vector3.Dot(mNormal, inPt) + mDistance; }

		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, mNormal);
			float ndot = -Vector3.Dot(ray.origin, mNormal) - mDistance;
			if (Math.Abs(vdot) < Mathf.Epsilon) { enter = 0f; return false; }
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
