/*
 * Wraps the Tapjoy SDK for an offer wall placement and a starter-pack placement. Initialization
 * subscribes handlers to the static Tapjoy and placement events, and once the SDK reports a
 * connection both placements are created and their content requested. Starter-pack content-ready
 * events are forwarded to subscribers, and its purchase requests go to the in-app purchase
 * service. Dismissing a placement triggers a fresh request for both. The Show methods and
 * IsStarterPackReady do nothing or report false until the connection has created the placements.
 */
using System;
using EatMe.Scripts;
using EatMe.Scripts.Util;
using BranoVex.InAppPurchase;
using BranoVex.Util;
using TapjoyUnity;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Tapjoy
{
    public class TapjoyService : Singleton<TapjoyService>
    {
        /// <summary>
        /// Raised only when the starter-pack placement reports content ready, so subscribers can
        /// then call ShowStarterPack.
        /// </summary>
        public event Action OnStarterPackContentReady;

        private TJPlacement offerWallPlacement;

        private TJPlacement starterPack;

        /// <summary>
        /// Used both to create the starter pack and to recognize its events, because the static
        /// handlers receive events from every placement.
        /// </summary>
        private readonly string starterPackName = "StarterPack";

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // These events are static and shared by all placements, so handlers filter by
            // placement name where the placement matters.
            TJPlacement.OnRequestSuccess += OnContentRequestSuccess;

            TJPlacement.OnRequestFailure += OnRequestFailure;

            TJPlacement.OnContentReady += OnContentReady;

            TJPlacement.OnContentDismiss += OnContentDismiss;

            TapjoyUnity.Tapjoy.OnConnectSuccess += OnSuccessfullyConnected;

            TapjoyUnity.Tapjoy.OnConnectFailure += OnFailedToConnectToTapjoy;

            TapjoyUnity.Tapjoy.OnSetUserIDFailure += OnSetUserIDFailure;

            TJPlacement.OnPurchaseRequest += OnPurchaseRequest;
        }

        private void OnSetUserIDFailure(string errorMessage)
        {
            Debug.LogWarningFormat("Tapjoy Set UserId Failed : {0}", errorMessage);

            // Retries setting the user id, using the player's PlayerId from the game data.
            TapjoyUnity.Tapjoy.SetUserID(EatMe.Scripts.GameData.GameDataContainer.PlayerData.PlayerId.ToString());
        }

        private void OnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
        {
            Debug.Log("Tapjoy Content is now ready to Purchase! " + placement.GetName() + " ID :: " + productId);

            // Only starter-pack purchase requests are forwarded; requests from other placements
            // are just logged.
            if (placement.GetName() == starterPackName)
            {
                ServiceIAP.Instance.PurchaseConsumableProduct(productId);
            }
        }

        private void OnContentDismiss(TJPlacement placement)
        {
            Debug.Log("Tapjoy offerwall closed, requesting new content");

            // Dismissing any placement re-requests both, so each has content loaded for its next
            // show.
            offerWallPlacement.RequestContent();

            starterPack.RequestContent();
        }

        private void OnFailedToConnectToTapjoy()
        {
            Debug.LogWarning("Tapjoy Failed to connect to tapjoy");
        }

        private void OnSuccessfullyConnected()
        {
            Debug.Log("Tapjoy successfully connected!");

            // Placements are created only here, so both fields stay null until the SDK has
            // connected.
            offerWallPlacement = TJPlacement.CreatePlacement("OfferWallRequest");

            offerWallPlacement.RequestContent();

            starterPack = TJPlacement.CreatePlacement(starterPackName);

            starterPack.RequestContent();
        }

        private void OnRequestFailure(TJPlacement placement, string error)
        {
            Debug.LogWarning("Failed to request Tapjoy content! " + placement.GetName() + " error : " + error);
        }

        private void OnContentReady(TJPlacement placement)
        {
            Debug.Log("Tapjoy Content is now ready to show! " + placement.GetName());

            if (placement.GetName() == starterPackName)
            {
                if (OnStarterPackContentReady != null)
                {
                    OnStarterPackContentReady();
                }
            }
        }

        private void OnContentRequestSuccess(TJPlacement placement)
        {
            Debug.Log("Tapjoy Content Request Success: " + placement.GetName());
        }

        public void ShowOfferWall()
        {
            // The null check covers calls made before the SDK connected.
            if (offerWallPlacement != null && offerWallPlacement.IsContentAvailable())
            {
                Debug.Log("Calling Tapjoy Show Content!");

                offerWallPlacement.ShowContent();
            }
            else
            {
                Debug.Log("No Tapjoy content available!");
            }
        }

        public void ShowStarterPack()
        {
            if (starterPack != null && starterPack.IsContentAvailable())
            {
                Debug.Log("Calling Tapjoy Show StarterPack!");

                starterPack.ShowContent();
            }
            else
            {
                Debug.Log("No Tapjoy StarterPack available!");
            }
        }

        public bool IsStarterPackReady()
        {
            if (starterPack == null)
            {
                return false;
            }

            return starterPack.IsContentAvailable();
        }
    }
}
