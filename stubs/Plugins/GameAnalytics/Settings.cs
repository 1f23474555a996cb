// Stand-in for the GameAnalytics SDK: its settings; Build holds the build name of each platform (here one).
namespace GameAnalyticsSDK
{
	public class Settings
	{
		public string[] Build { get; } = { "0.0.1" };
	}
}
