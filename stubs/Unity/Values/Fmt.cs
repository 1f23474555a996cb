// Stand-in for the Unity engine: shared number formatting of the value types' ToString (invariant culture, like Unity).
using System.Globalization;

namespace UnityEngine
{
	internal static class Fmt
	{
		public static string F(string pattern, string format, params float[] v)
		{
			object[] s = new object[v.Length];
			for (int i = 0; i < v.Length; i++)
				s[i] = v[i].ToString(format, CultureInfo.InvariantCulture);
			return string.Format(pattern, s);
		}
	}
}
