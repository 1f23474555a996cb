/*
 * Drives one popup button. SetupButton applies the label and colour from the data, and a click
 * raises OnClickedEvent and then runs the data's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GenericButtonView : MonoBehaviour
{
	public Color[] buttonColors;
	public Image buttonImage;
	public Button button;
	public Text buttonText;

	public event Action OnClickedEvent;
	
	GenericButtonData buttonData;

	void Awake()
	{
		button.onClick.AddListener(OnButtonClicked);
	}

	void OnButtonClicked()
	{
		if(OnClickedEvent != null)
			OnClickedEvent();

		if(buttonData != null && buttonData.callback != null)
			buttonData.callback();

		// The data is cleared after one click, so a later click without new setup only raises the
		// event.
		buttonData = null;
	}

	public void SetupButton(GenericButtonData data)
	{
		buttonData = data;
		if(buttonData != null)
		{
			SetText(data.text);
			// The colour enum's numeric value indexes buttonColors, so the array needs one entry
			// per enum value, in the same order.
			SetColor (buttonColors[(int)data.color]);
		}
	}

	public void SetText(string text)
	{
		buttonText.text = text;
	}

	public void SetColor(Color color)
	{
		buttonImage.color = color;
	}
}
