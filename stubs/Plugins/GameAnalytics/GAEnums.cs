// Stand-in for the GameAnalytics SDK: the flow of a resource event and the status of a progression event.
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType { Source, Sink }

	public enum GAProgressionStatus { Start, Complete, Fail }
}
