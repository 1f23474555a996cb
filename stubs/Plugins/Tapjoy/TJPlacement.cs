// Stand-in for the Tapjoy SDK: TJPlacement, a named content placement. No content ever becomes available here:
// requests and shows are only logged, and the events (there for the game to subscribe) never fire.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		readonly string name;

		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;

		TJPlacement(string name)
		{
			this.name = name;
		}

		public static TJPlacement CreatePlacement(string placementName) => new TJPlacement(placementName);

		public string GetName() => name;

		public bool IsContentAvailable() => false;

		public void RequestContent()
		{
			Debug.Log("Tapjoy: content requested for " + name);
		}

		public void ShowContent()
		{
			Debug.Log("Tapjoy: no content to show for " + name);
		}
	}
}
