// Stand-in for the Unity engine: UnityEngine.Time, advanced by PlayerLoop.Step. realtimeSinceStartup is the real clock
// when the loop runs in real time, else the loop's own clock, so stepped tests see one time.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime => 0.02f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup => PlayerLoop.RealTime ? (float)PlayerLoop.clock.Elapsed.TotalSeconds : unscaledTime;

		internal static void Reset()
		{
			time = deltaTime = unscaledTime = fixedTime = 0f;
			frameCount = 0;
		}
	}
}
