// Stand-in for the Adjust attribution SDK: Adjust, a component (the game requires one beside AdjustInitializer).
// start only logs; there is no attribution and no Google advertising id here, so neither callback is called.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		public static void start(AdjustConfig adjustConfig)
		{
			Debug.Log("Adjust: started (" + adjustConfig.environment + ")");
		}

		public static void getGoogleAdId(Action<string> onDeviceIdsRead) { }
	}
}
