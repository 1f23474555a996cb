// Stand-in for the Unity engine: UnityEngine.WWW, only its URL escaping.
namespace UnityEngine
{
	public class WWW
	{
		public static string EscapeURL(string s) => System.Uri.EscapeDataString(s ?? "").Replace("%20", "+");
	}
}
