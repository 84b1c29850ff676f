// Stand-in for the Unity engine's Random: one seeded System.Random; the seed can be read back and set
// (setting it reseeds). Range(int, int) excludes max, Range(float, float) and value include both ends.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random rng = new System.Random(0);
		private static int lastSeed;

		public static int seed
		{
			get { return lastSeed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			lastSeed = seed;
			rng = new System.Random(seed);
		}

		// 0..1 with both ends included (Next() is 0..int.MaxValue-1).
		public static float value => (float)(rng.Next() / (double)(int.MaxValue - 1));

		public static float Range(float min, float max) => min + (max - min) * value;

		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = insideUnitSphere;
					if (p.sqrMagnitude > 1e-6f) return p.normalized;
				}
			}
		}
	}
}
