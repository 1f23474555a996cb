// Stand-in for the Unity engine: UnityEngine.Screen, SystemInfo, Handheld and Profiler (a 1080x1920 phone).
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static string deviceName => Environment.MachineName;
		public static string deviceModel => "EatMe stand-in device";
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		// Stable per machine and user, as a device id is.
		public static string deviceUniqueIdentifier
		{
			get
			{
				var hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public static class Profiler
	{
		public static int maxNumberOfSamplesPerFrame { get; set; }
	}
}
