// Stand-in for the GameAnalytics SDK: GameAnalytics. Nothing is sent anywhere; each event is logged.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static Settings SettingsGA { get; } = new Settings();

		public static void NewDesignEvent(string eventName) => Log("design " + eventName);
		public static void NewDesignEvent(string eventName, float eventValue) => Log("design " + eventName + " = " + eventValue);

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
			=> Log("resource " + flowType + " " + amount + " " + currency + " (" + itemType + ", " + itemId + ")");

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
			=> Log("business " + amount + " " + currency + " " + itemType + "/" + itemId + " from " + cartType);

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score)
			=> Log("progression " + status + " " + progression01 + ":" + progression02 + " score " + score);

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03)
			=> Log("progression " + status + " " + progression01 + ":" + progression02 + (progression03 == null ? "" : ":" + progression03));

		public static void SetCustomDimension01(string dimension) => Log("dimension01 " + dimension);
		public static void SetCustomDimension02(string dimension) => Log("dimension02 " + dimension);
		public static void SetCustomId(string customId) => Log("custom id " + customId);

		static void Log(string message) => Debug.Log("GameAnalytics: " + message);
	}
}
