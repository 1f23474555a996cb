namespace Toolbox.Util
{
	public static class Debug
	{
		public enum Tag
		{
			NONE
		}

		public static void Log(object message, Tag tag)
		{
			UnityEngine.Debug.Log(tag == Tag.NONE ? message : "[" + tag + "] " + message);
		}

		public static void LogWarning(object message)
		{
			UnityEngine.Debug.LogWarning(message);
		}

		public static void LogError(object message)
		{
			UnityEngine.Debug.LogError(message);
		}
	}
}
