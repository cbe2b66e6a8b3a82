// Stand-in for the Unity engine: Random, a seeded pseudo-random source (seed 0 at start, so runs repeat).
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static System.Random s_Rng = new System.Random(0);

		public static int seed
		{
			get { return s_Seed; }
			set { s_Seed = value; s_Rng = new System.Random(value); }
		}

		/// A float in [0, 1].
		public static float value { get { return (float)s_Rng.NextDouble(); } }

		/// A float between min and max (both may come out).
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// An int from min up to max, max excluded (min when they are equal).
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return s_Rng.Next(min, max);
			return max + 1 + s_Rng.Next(0, min - max);
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
