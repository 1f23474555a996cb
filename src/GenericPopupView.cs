/*
 * Shows a popup title, message and three buttons that are created once from a prefab and reused.
 * DisplayPopup fills in the content for each showing, and every button click or close-button press
 * raises OnRequestClosePopupEvent.
 */
using System;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

public class GenericPopupView : MonoBehaviour, IView
{
	public Text titleText;
	public Text msgText;
	public Button CloseButton;

	public GameObject ButtonsParent;
	public GenericButtonView ButtonPrefab;

	GenericButtonView leftButton;
	GenericButtonView middleButton;
	GenericButtonView rightButton;
	
	public event Action OnRequestClosePopupEvent;
	
	void Awake()
	{
		leftButton = GameObjectUtil.InstantiatePrefabInChildren<GenericButtonView>(ButtonsParent, ButtonPrefab);
		middleButton = GameObjectUtil.InstantiatePrefabInChildren<GenericButtonView>(ButtonsParent, ButtonPrefab);
		rightButton = GameObjectUtil.InstantiatePrefabInChildren<GenericButtonView>(ButtonsParent, ButtonPrefab);

		CloseButton.onClick.AddListener(OnCloseClicked);

		// The close subscription is added here in Awake, before any caller setup. A button raises
		// its event before running its own callback, so the close request comes before the action.
		leftButton.OnClickedEvent += OnCloseClicked;
		middleButton.OnClickedEvent += OnCloseClicked;
		rightButton.OnClickedEvent += OnCloseClicked;
	}

	public void DisplayPopup(string title, string msg, GenericButtonData left, GenericButtonData middle = null, GenericButtonData right = null)
	{
		titleText.text = title;
		msgText.text = msg;

		// SetupButton with null clears the button's data but leaves its old text and colour.
		leftButton.SetupButton(left);
		middleButton.SetupButton(middle);
		rightButton.SetupButton(right);

		// The left button's active state is never changed here. Middle and right are shown only
		// when data was given for them.
		middleButton .gameObject.SetActive( middle !=  null );
		rightButton .gameObject.SetActive( right !=  null );
	}

	void OnCloseClicked()
	{
		if(OnRequestClosePopupEvent != null)
			OnRequestClosePopupEvent();
	}
}
