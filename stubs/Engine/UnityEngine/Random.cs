// Stand-in for the Unity engine: UnityEngine.Random, the global random numbers (a System.Random under a settable seed).
namespace UnityEngine {
	public static class Random {
		static int sSeed = System.Environment.TickCount;
		static System.Random sRandom = new System.Random(sSeed);

		public static int seed {
			get { return sSeed; }
			set { sSeed = value; sRandom = new System.Random(value); }
		}

		// In [0, 1], both ends included.
		public static float value { get { return (float)(sRandom.Next() / (double)(int.MaxValue - 1)); } }

		// min included, max excluded; min when the range is empty.
		public static int Range(int min, int max) { return max > min ? sRandom.Next(min, max) : min; }
	}
}
