// Stand-in for the Google Play Games plug-in: the status handed to GetServerAuthCode's callback.
namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes { Success, SignInRequired }
}
