// Stand-in for Unity's Random (UnityEngine): seeded pseudo-random numbers.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int sSeed = Environment.TickCount;
		static System.Random sRng = new System.Random(sSeed);


		public static float value { get { return (float)(sRng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return max > min ? sRng.Next(min, max) : min; }

		/// <summary>
		/// Private here, though Unity exposes onUnitSphere publicly.
		/// </summary>
		static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f), a = Range(0f, 2f * Mathf.PI), r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)Math.Cbrt(value); } }
	}
}
