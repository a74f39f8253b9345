// Stand-in for the Unity engine (UnityEngine): Random, one xorshift128 generator for the whole
// game, so that setting seed repeats the same sequence. Range with ints excludes max (min when
// they are equal); Range with floats includes both ends.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed;
		static uint s_X;
		static uint s_Y;
		static uint s_Z;
		static uint s_W;

		static Random()
		{
			InitState(Environment.TickCount);
		}

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		static void InitState(int seed)
		{
			s_Seed = seed;
			s_X = (uint)seed;
			s_Y = s_X * 1812433253u + 1u;
			s_Z = s_Y * 1812433253u + 1u;
			s_W = s_Z * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y;
			s_Y = s_Z;
			s_Z = s_W;
			s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
			return s_W;
		}

		// 0..1, both ends included.
		static float Unit()
		{
			return (Next() & 0x7FFFFFu) / 8388607f;
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * Unit();
		}

		// min..max-1; with max below min, max+1..min.
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (max > min)
			{
				return (int)(min + (long)(Next() % (ulong)((long)max - min)));
			}
			return (int)(min - (long)(Next() % (ulong)((long)min - max)));
		}
	}
}
