// Stand-in for the Facebook SDK for Unity: AccessToken of the signed-in user (null when signed out).
namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; }

		internal AccessToken(string userId)
		{
			UserId = userId;
		}
	}
}
