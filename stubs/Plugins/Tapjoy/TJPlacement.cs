// Stand-in for the Tapjoy SDK: TJPlacement, a named content placement. A request makes its content ready the next
// frame (OnRequestSuccess, OnContentReady); shown, the content (an offer wall with no offers) opens and is closed the
// next frame (OnContentDismiss), with nothing earned. OnPurchaseRequest never fires.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		readonly string name;
		bool contentAvailable;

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

		public bool IsContentAvailable() => contentAvailable;

		public void RequestContent()
		{
			Debug.Log("Tapjoy: content requested for " + name);
			NextFrame.Post(() =>
			{
				contentAvailable = true;
				OnRequestSuccess?.Invoke(this);
				OnContentReady?.Invoke(this);
			});
		}

		public void ShowContent()
		{
			if (!contentAvailable)
			{
				Debug.Log("Tapjoy: no content to show for " + name);
				return;
			}
			contentAvailable = false;
			Debug.Log("Tapjoy: " + name + " opened (no offers)");
			NextFrame.Post(() =>
			{
				Debug.Log("Tapjoy: " + name + " closed, nothing earned");
				OnContentDismiss?.Invoke(this);
			});
		}
	}
}
