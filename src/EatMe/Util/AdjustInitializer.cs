/*
 * Starts the Adjust SDK when this singleton wakes, using the app token for the current platform
 * and the sandbox environment in debug builds or production otherwise. Each attribution update
 * Adjust later reports is passed on to the analytics service. The Google advertising id is stored
 * in AdId whenever the SDK's callback returns it.
 */
using EatMe.Analytics;
using BranoVex.Util;
using com.adjust.sdk;
using UnityEngine;
using BranoVex.Network.Packets;
using EatMe.Lobby;
using Calleza.Packets;
using EatMe.Skills;
using EatMe.Scripts.Util;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Util
{
    [RequireComponent(typeof(Adjust))]
    public class AdjustInitializer : MonoSingleton<AdjustInitializer>
    {
        public string AppTokenAndroid;
        public string AppTokeniOS;
        public string AdId;

        protected override void Awake()
        {
            base.Awake();
            // Any platform other than Android, including the editor, gets the iOS token.
            var appToken = (Application.platform == RuntimePlatform.Android) ? AppTokenAndroid : AppTokeniOS;
            var environment = UnityEngine.Debug.isDebugBuild ? AdjustEnvironment.Sandbox : AdjustEnvironment.Production;
            var adjustConfig = new AdjustConfig(appToken, environment);
            // The delegate is set on the config before Adjust.start so the SDK starts with it in
            // place.
            adjustConfig.attributionChangedDelegate = OnUpdateAttributionDetails;
            Adjust.start(adjustConfig);
            Debug.Log("Adjust is waking up!");

            Adjust.getGoogleAdId((string id) =>
            {
                // AdId keeps its previous value until this callback runs, so code reading it early
                // does not see the id.
                AdId = id;
                Debug.Log("Setting Adjust AD_ID = " + AdId);
            });
        }

        void OnUpdateAttributionDetails(AdjustAttribution attributionDetails)
        {
            Debug.Log("Received attribution settings from adjust!");
            AnalyticsService.Instance.SendAttributionDetails(
                attributionDetails.network, 
                attributionDetails.campaign, 
                attributionDetails.adgroup, 
                attributionDetails.creative
            );
        }
    }
}
