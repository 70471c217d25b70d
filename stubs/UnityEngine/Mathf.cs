// Stand-in for the Unity engine: Mathf and Random, computed for real.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
		// Unity 는 .5 를 짝수 쪽으로 반올림한다.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
		public static float Clamp01(float v) { return v < 0f ? 0f : (v > 1f ? 1f : v); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		static System.Random s_Rand = new System.Random();
		static int s_Seed;

		public static int seed
		{
			get { return s_Seed; }
			// This reseeds System.Random, so a given seed produces a different sequence here than
			// in Unity, whose generator is not System.Random.
			set { s_Seed = value; s_Rand = new System.Random(value); }
		}

		// 0 이상 1 이하 (양 끝 포함)
		static float value01 { get { return (float)(s_Rand.Next() / (double)(int.MaxValue - 1)); } }

		public static float Range(float min, float max) { return min + (max - min) * value01; }

		// max 는 포함하지 않는다. min > max 이면 (max, min] 에서 고른다.
		public static int Range(int min, int max)
		{
			if (min < max) return min + (int)(s_Rand.NextDouble() * ((long)max - min));
			if (min > max) return min - (int)(s_Rand.NextDouble() * ((long)min - max));
			return min;
		}

		public static int RandomRange(int min, int max) { return Range(min, max); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double r = Math.Sqrt(s_Rand.NextDouble()), t = s_Rand.NextDouble() * 2.0 * Math.PI;
				return new Vector2((float)(r * Math.Cos(t)), (float)(r * Math.Sin(t)));
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				return onUnitSphere * (float)Math.Pow(s_Rand.NextDouble(), 1.0 / 3.0);
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				double z = s_Rand.NextDouble() * 2.0 - 1.0, t = s_Rand.NextDouble() * 2.0 * Math.PI, r = Math.Sqrt(1.0 - z * z);
				return new Vector3((float)(r * Math.Cos(t)), (float)(r * Math.Sin(t)), (float)z);
			}
		}
	}
}
