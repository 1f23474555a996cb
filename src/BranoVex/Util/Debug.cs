/*
 * Wraps UnityEngine.Debug so that every call logs only while isDebugBuild is true. The flag is
 * read from Unity once when the type initializes, and it is public and writable, so other code can
 * switch logging on or off at runtime.
 */
namespace BranoVex.Util
{
	public class Debug
	{
		public static bool isDebugBuild = UnityEngine.Debug.isDebugBuild;

		/// <summary>
		/// Calls ToString on the argument, so a null argument throws while logging is on; the
		/// context overloads pass the object through unchanged.
		/// </summary>
		public static void Log( object obj )
		{
			if( isDebugBuild )
			{
				UnityEngine.Debug.Log( obj.ToString() );
			}
		}

		public static void Log( object message, UnityEngine.Object context )
		{
			if( isDebugBuild )
			{
				UnityEngine.Debug.Log( message, context );
			}
		}

		public static void LogWarning( object obj )
		{
			if( isDebugBuild )
			{
				UnityEngine.Debug.LogWarning( obj.ToString() );
			}
		}

		public static void LogError( object obj )
		{
			if( isDebugBuild )
			{
				UnityEngine.Debug.LogError( obj.ToString() );
			}
		}

		public static void LogError( object message, UnityEngine.Object context )
		{
			if( isDebugBuild )
			{
				UnityEngine.Debug.LogError( message, context );
			}
		}

		public static void LogFormat( string format, params object[] args )
		{
			if( isDebugBuild )
			{
				UnityEngine.Debug.LogFormat( format, args );
			}
		}

		public static void LogErrorFormat( string format, params object[] args )
		{
			if( isDebugBuild )
			{
				UnityEngine.Debug.LogErrorFormat( format, args );
			}
		}

		public static void LogWarningFormat( string format, params object[] args )
		{
			if( isDebugBuild )
			{
				UnityEngine.Debug.LogWarningFormat( format, args );
			}
		}
	}
}
