// Stand-in for the engine's math helpers (UnityEngine.Mathf) and seedable random numbers (UnityEngine.Random).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Math helpers over System.Math and a shared random generator.
	/// </summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static float Atan(float f) { return (float)Math.Atan(f); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		/// <summary>
		/// Starts at seed 0, so every run repeats, unlike Unity, which seeds randomly at startup.
		/// </summary>
		static System.Random s_Rng = new System.Random(0);

		public static int seed { set { s_Rng = new System.Random(value); } }

		// [0, 1] inclusive
		public static float value { get { return (float)(s_Rng.Next(0, 16777217) / 16777216.0); } }

		// min inclusive, max exclusive (max when min == max)
		public static int Range(int min, int max) { return min >= max ? min : s_Rng.Next(min, max); }

		// min and max inclusive
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int RandomRange(int min, int max) { return Range(min, max); }
		public static float RandomRange(float min, float max) { return Range(min, max); }
	}
}
