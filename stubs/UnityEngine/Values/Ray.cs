// Stand-in for Unity's Ray (UnityEngine): origin and normalised direction.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 mOrigin, mDirection;

		public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }

		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }
		public override string ToString() { return "Origin: " + mOrigin + ", Dir: " + mDirection; }
	}
}
