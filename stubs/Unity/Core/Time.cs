// Stand-in for the Unity engine: UnityEngine.Time, advanced by PlayerLoop.Step. realtimeSinceStartup is the real clock
// when the loop runs in real time, else the loop's own (unscaled) clock, so stepped tests see one time.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup => PlayerLoop.RealTime ? (float)PlayerLoop.clock.Elapsed.TotalSeconds : unscaledTime;

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
