/*
 * Reports in-game currency flows, design events, purchases, progression steps and custom
 * dimensions to GameAnalytics through one shared singleton. Some of these calls also send a packet
 * to the game server through Server.INSTANCE. The four currency methods share FormatItemId to
 * build the event's item id from a source and an optional item. DimensionRange adds an extension
 * that turns an int into a fixed bucket label.
 */
using Calleza.Enums;
using BranoVex.Network;
using BranoVex.Util;
using Calleza.Packets;
using EatMe.Scripts.GameData;
using GameAnalyticsSDK;
using UnityEngine;

namespace EatMe.Analytics
{
    public class AnalyticsService : Singleton<AnalyticsService>
    {
        /// <summary>
        /// Sentinel value that means "no specific item". Every resource and business event passes
        /// it as the item type, and FormatItemId drops it from the item id.
        /// </summary>
        private const string DEFAULT_ITEM_ID= "DEFAULT";
        private const string COINS_RESOURCE = "Coins";
        private const string SHELLS_RESOURCE = "Shells";

        /// <summary>
        /// Records spent shells as a Sink flow. Unlike the other three currency methods, itemId has
        /// no default here, so callers must pass one.
        /// </summary>
        public void LogDecreaseShells(long amount, string source, string itemId)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, SHELLS_RESOURCE, amount, DEFAULT_ITEM_ID, FormatItemId(source, itemId));
        }

        public void LogIncreaseShells(long amount, string source, string itemId = DEFAULT_ITEM_ID)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, SHELLS_RESOURCE, amount, DEFAULT_ITEM_ID, FormatItemId(source, itemId));
        }

        public void LogDecreaseCoins(long amount, string source, string itemId = DEFAULT_ITEM_ID)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, COINS_RESOURCE, amount, DEFAULT_ITEM_ID, FormatItemId(source, itemId));
        }

        public void LogIncreaseCoins(long amount, string source, string itemId = DEFAULT_ITEM_ID)
        {
            GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, COINS_RESOURCE, amount, DEFAULT_ITEM_ID, FormatItemId(source, itemId));
        }

        /// <summary>
        /// Builds the item id from the source and item, for example ("Shop", "Sword") gives
        /// "Shop-Sword", while ("Shop", "DEFAULT") gives just "Shop".
        /// </summary>
        private static string FormatItemId(string source, string itemId)
        {
            // The check is plain string equality, so a null itemId is not treated as the default;
            // concatenating null gives "Shop-".
            return itemId == DEFAULT_ITEM_ID ? source : source + "-" + itemId;
        }

        public void SendEvent(AnalyticEvent type)
        {
            GameAnalytics.NewDesignEvent(type.ToString());
        }

        public void SendClientAnalyticEvent(ClientAnalyticEvent type)
        {
            GameAnalytics.NewDesignEvent(type.ToString());
        }

        /// <summary>
        /// The design event id is the enum name, a colon and value.ToString(); a null value yields
        /// an id ending in the colon.
        /// </summary>
        public void SendClientAnalyticEvent(ClientAnalyticEvent type, object value)
        {
            GameAnalytics.NewDesignEvent(type + ":" + value);
        }
        
        /// <summary>
        /// The subValue becomes part of the event id, and the float is attached as the event's
        /// numeric value.
        /// </summary>
        public void SendClientEventWithFloatValue(ClientAnalyticEvent type, object subValue, float value)
        {
            GameAnalytics.NewDesignEvent(type + ":" + subValue, value);
        }
        
        public void SendClientEventWithFloatValue(ClientAnalyticEvent type, float value)
        {
            GameAnalytics.NewDesignEvent(type.ToString(), value);
        }
        
        public void SendEvent(AnalyticEvent type, object value)
        {
            // A null value is swapped for an empty string so the ToString call for the packet
            // cannot throw.
            if (value == null)
            {
                value = string.Empty;
            }
            
            // The server packet is sent before the GameAnalytics event, and both carry the same
            // value text.
            Server.INSTANCE.SendPacket(new CM_CLIENT_EVENT_WITH_VALUE
            {
                type = type,
                value = value.ToString()
            });

            GameAnalytics.NewDesignEvent(type + ":" + value);
        }

        public void SendPurchaseEvent(int amount, string itemId, string location, string receipt="", string signature="")
        {
            // Purchases are reported only for non-test users in non-debug builds. The currency is
            // fixed to "USD" and the amount is passed through unchanged.
            if (!GameDataContainer.IsTestUser && !UnityEngine.Debug.isDebugBuild)
            {
                BranoVex.Util.Debug.Log("Sending successful analytic event for item id: " + itemId + " referral : "+location);
                GameAnalytics.NewBusinessEventGooglePlay("USD", amount, DEFAULT_ITEM_ID, itemId, location, receipt, signature);
            }
        }

        private static void LogGameAnalyticsEvent(AnalyticEvent type, object value)
        {
            long valueToBeSent;
            if (long.TryParse(value.ToString(), out valueToBeSent))
            {
            }
        }

        /// <summary>
        /// Attribution details go only to the game server, not to GameAnalytics.
        /// </summary>
        public void SendAttributionDetails(string network, string campaign, string adgroup, string creative)
        {
            Server.INSTANCE.SendPacket(new CM_CLIENT_CAMPAIGN_INFO
            {
                network = network,
                campaign = campaign,
                adgroup = adgroup,
                creative = creative
            });
        }

        public void UpdateDimension01(string value)
        {
            GameAnalytics.SetCustomDimension01(value);
        }

        public void UpdateDimension02(string value)
        {
            GameAnalytics.SetCustomDimension02(value);
        }

        /// <summary>
        /// Always reports a Complete status, with the score attached to the event.
        /// </summary>
        public void SendProgressionEventWithScore(ClientAnalyticEvent name, string subProgressionName, int score)
        {
            GameAnalytics.NewProgressionEvent(
                GAProgressionStatus.Complete,
                name.ToString(),
                subProgressionName,
                score);
        }

        /// <summary>
        /// The third progression level is optional and stays null when it is omitted.
        /// </summary>
        public void StartEvent(string subProgressionName, string subProgressionName2, string subProgressionName3 = null)
        {
            GameAnalytics.NewProgressionEvent(
                GAProgressionStatus.Start,
                subProgressionName,
                subProgressionName2,
                subProgressionName3);
        }

        /// <summary>
        /// The success flag picks the status: true gives Complete and false gives Fail.
        /// </summary>
        public void SendProgressionEvent(ClientAnalyticEvent name, string subProgressionName, string subProgressionName2, bool success)
        {
            GameAnalytics.NewProgressionEvent(
                success ? GAProgressionStatus.Complete : GAProgressionStatus.Fail,
                name.ToString(),
                subProgressionName,
                subProgressionName2);
        }
    }
    
    public static class DimensionRange
    {
        /// <summary>
        /// Maps a count to a bucket label, for example 75 gives "50-99" and 1000 gives "1000+".
        /// Negative values fall into "0-9" because they are below 10.
        /// </summary>
        public static string ToRangedString(this int value)
        {
            var range = value < 10 ? "0-9" :
                        value < 50 ? "10-49" :
                        value < 100 ? "50-99" :
                        value < 200 ? "100-199" :
                        value < 500 ? "200-499" :
                        value < 1000 ? "500-999" :
                        "1000+";
            return range;
        }
    }
}
