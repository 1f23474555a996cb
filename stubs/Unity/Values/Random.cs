// Stand-in for the Unity engine: UnityEngine.Random (one shared generator; int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		static float value => (float)rng.NextDouble();

		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		public static float Range(float min, float max) => min + (max - min) * value;

		public static Vector2 insideUnitCircle
		{
			get
			{
				float a = value * 2f * MathF.PI, r = MathF.Sqrt(value);
				return new Vector2(r * MathF.Cos(a), r * MathF.Sin(a));
			}
		}
	}
}
