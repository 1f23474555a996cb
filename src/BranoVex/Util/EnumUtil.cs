/*
 * Parses a string into enum T with Enum.Parse, which is case-sensitive and throws on unknown
 * names.
 */
using System;

namespace BranoVex.Util
{
	public static class EnumUtil
	{
		public static T ParseEnum< T >( string value )
		{
			return ( T )Enum.Parse( typeof( T ), value );
		}
	}
}
