// Stand-in for the Unity engine: UnityEngine.Application (an Android player; Quit is honoured by PlayerLoop at the end of the frame).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static bool quitRequested;

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static string productName => "EatMe";
		public static string version => "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath => Directory.GetCurrentDirectory();

		public static void Quit() => quitRequested = true;
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }

		internal static void Reset()
		{
			quitRequested = false;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			targetFrameRate = -1;
		}
	}
}
