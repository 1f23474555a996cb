// Stand-in for the Unity engine: UnityEngine.Application (an Android player on a network; Quit is honoured by PlayerLoop at the end of the frame).
namespace UnityEngine
{
	public static class Application
	{
		internal static bool quitRequested;

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor => false;
		public static string productName => "EatMe";
		public static int targetFrameRate { get; set; } = -1;

		public static void Quit() => quitRequested = true;
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }
	}
}
