/*
 * Joins a sequence's items with a space after each, so the result ends in a space, and null items
 * add just the space.
 */
using System.Collections;

namespace BranoVex.Util
{
	public static class EnumerableUtil
	{
		public static string PrintToString( this IEnumerable enumerable )
		{
			string result = string.Empty;
			foreach( object item in enumerable )
			{
				result += item + " ";
			}

			return result;
		}
	}
}
