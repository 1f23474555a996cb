// Stand-in for the Google Play Games plug-in: the client configuration and its builder (the options asked for are not kept).
namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder RequestServerAuthCode(bool forceRefresh) => this;
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}
