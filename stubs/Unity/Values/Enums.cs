// Stand-in for the Unity engine: the plain UnityEngine enums and constant holders the game reads (Unity's numbers).
namespace UnityEngine
{
	public enum KeyCode { None = 0, Return = 13, Escape = 27, B = 98, D = 100, F = 102, RightArrow = 275, LeftArrow = 276 }

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, WP8Player = 20 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public enum StackTraceLogType { None }

	public enum TextureFormat { RGB24 = 3 }

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

	public enum AnimatorCullingMode { AlwaysAnimate, CullCompletely = 2 }

	public enum TouchPhase { Began = 0, Stationary = 2, Ended = 3 }

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
