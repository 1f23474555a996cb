// Stand-in for the Unity engine: UnityEngine.Debug (to the console: logs to stdout, warnings and errors to stderr).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild => true;

		public static void Log(object message) => Write(LogType.Log, message);
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);

		static void Write(LogType type, object message)
		{
			string text = message is Object o && Object.IsNull(o) ? "Null" : message?.ToString() ?? "Null";
			if (type == LogType.Log) Console.Out.WriteLine(text);
			else Console.Error.WriteLine(type + ": " + text);
		}
	}
}
