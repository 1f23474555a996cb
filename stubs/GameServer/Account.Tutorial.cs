// Stand-in for the game's auth and master server: the account's tutorial state.
namespace LocalServer
{
	public partial class Account
	{
		// The tutorial's reward bowl has been given (it is given once per account).
		public bool TutorialRewardGiven;
	}
}
