/*
 * Pulses the no-wifi icon's opacity every frame between 0.4 and 1, repeating about once a second,
 * since |sin(3t)| has a period of π/3.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using BranoVex.Util;

public class DisconnectPopupView : MonoBehaviour, IView
{
	public Image NoWifiIcon;
	public CanvasGroup NoWifiIconGroup;

	void Update()
	{
		NoWifiIconGroup.alpha = Mathf.Lerp(0.4f,1f,Mathf.Abs(Mathf.Sin(Time.time*3f)));
	}
}
