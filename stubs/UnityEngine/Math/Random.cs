// Stand-in for UnityEngine.Random: real math, as the scripts compute with it.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		// In [0, 1], both ends included.
		public static float value { get { return rng.Next(0, 0x1000001) / (float)0x1000000; } }

		// In [min, max], both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// In [min, max); min if they are equal; in (max, min] if max < min.
		public static int Range(int min, int max)
		{
			if (min < max) return (int)(min + rng.NextInt64((long)max - min));
			if (min > max) return (int)(min - rng.NextInt64((long)min - max));
			return min;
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
