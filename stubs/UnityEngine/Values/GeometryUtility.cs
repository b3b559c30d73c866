// Stand-in for Unity's GeometryUtility (UnityEngine): camera frustum planes and box-in-frustum test.
using System;

namespace UnityEngine
{
	public static class GeometryUtility
	{
		/// <summary>
		/// Uses only the transform, fieldOfView, aspect and clip distances, so orthographic or
		/// custom projections are ignored, whereas Unity builds the planes from the camera's
		/// matrices.
		/// </summary>
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position, f = t.rotation * Vector3.forward, u = t.rotation * Vector3.up, r = t.rotation * Vector3.right;
			float v = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
			float h = (float)Math.Atan(Math.Tan(v) * camera.aspect);
			float cv = Mathf.Cos(v), sv = Mathf.Sin(v), ch = Mathf.Cos(h), sh = Mathf.Sin(h);
			return new Plane[]
			{
				new Plane(r * ch + f * sh, p),
				new Plane(-r * ch + f * sh, p),
				new Plane(u * cv + f * sv, p),
				new Plane(-u * cv + f * sv, p),
				new Plane(f, p + f * camera.nearClipPlane),
				new Plane(-f, p + f * camera.farClipPlane),
			};
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane pl in planes)
			{
				Vector3 n = pl.normal;
				Vector3 pv = new Vector3(c.x + (n.x >= 0f ? e.x : -e.x), c.y + (n.y >= 0f ? e.y : -e.y), c.z + (n.z >= 0f ? e.z : -e.z));
				if (pl.GetDistanceToPoint(pv) < 0f) return false;
			}
			return true;
		}
	}
}
