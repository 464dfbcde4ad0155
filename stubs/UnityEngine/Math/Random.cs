// Stand-in for UnityEngine's Random: Range, value and insideUnitCircle; InitState makes runs repeatable.
using System;

namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		public static float value { get { return rng.NextSingle(); } }
		// Float range: max inclusive (as near as floats allow).
		public static float Range(float min, float max) { return min + (max - min) * rng.NextSingle(); }
		// Int range: max exclusive; reversed bounds give (max, min] as Unity does.
		public static int Range(int min, int max) {
			return min < max ? min + rng.Next(max - min) : min > max ? max + 1 + rng.Next(min - max) : min;
		}
		public static Vector2 insideUnitCircle {
			get {
				float r = MathF.Sqrt(rng.NextSingle()), a = rng.NextSingle() * 2f * MathF.PI;
				return new Vector2(r * MathF.Cos(a), r * MathF.Sin(a));
			}
		}
	}
}
