/*
 * Drives one fish entry in a collection list: its icon and name, a green action button with a cost
 * label, and a ring that switches between two sprites. A click on the icon or on the green button
 * raises both events. One event carries the entry's position among its siblings so a listener can
 * tell entries apart. The view also supplies a callout for the lobby tutorial's customize step.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

using EatMe.Tutorial;
using EatMe.Character;

namespace EatMe.FishCollection
{
	public class FishIconView : MonoBehaviour, IGetLobbyTutorialAction
	{
		public event Action OnButtonClickedEvent;
		public event Action<int> OnButtonClickedWithIndexEvent;

		[SerializeField] public FishIcon fishIcon;
		[SerializeField] public Image Background;
		[SerializeField] public Image Ring;
		[SerializeField] public Button FishIconButton;
		[SerializeField] public Button GreenButton;
		[SerializeField] public Text GreenButtonText;

		[SerializeField] public Sprite defaultRing;
		[SerializeField] public Sprite greenRing;

		[SerializeField] public TextMeshProUGUI costText;

		[SerializeField] public int MinButtonHeight;
		[SerializeField] public int MaxButtonHeight;

		[SerializeField] public Text FishNameText;
		[SerializeField] public EatMe.UI.Bubble.BubbleMsgViewData bubbleData;

		private EatMe.Character.FishType currentFishType;
		private string FishName;

		#region UNITY_FUNCTIONS

		void Awake()
		{
			GreenButton.onClick.AddListener(OnButtonClicked);
			FishIconButton.onClick.AddListener(OnButtonClicked);
		}

		void OnButtonClicked()
		{
			if (OnButtonClickedEvent != null)
				OnButtonClickedEvent();

			if (OnButtonClickedWithIndexEvent != null)
				OnButtonClickedWithIndexEvent(transform.GetSiblingIndex());
		}

		#endregion


		public void SetFishIcon(FishType fishType, sbyte evolutionId, sbyte skinId, string fishName)
		{
			FishName = fishName;
			fishIcon.SetFish(fishType, evolutionId, skinId);

			FishNameText.text = fishName;
		}

		public void SetButtonVisible(bool visible)
		{
			GreenButton.gameObject.SetActive(visible);
		}

		public void SetButtonInteractable(bool interactable)
		{
			GreenButton.interactable = interactable;
		}

		public void SetButtonText(string text)
		{
			GreenButtonText.text = text;
		}

		public void EnableGreenRing(bool enable)
		{
			Ring.sprite = enable ? greenRing : defaultRing;
		}

		public void SetCost(int cost, bool enoughCoin)
		{
			// The <sprite=0> tag makes TextMesh Pro draw the first sprite of its sprite asset
			// after the number, so a cost of 150 shows as 150 followed by that sprite.
			costText.text = string.Format("{0}<sprite=0>", cost);
			costText.color = enoughCoin ? Color.white : Color.red;
		}

		public void SetButtonShowCost(bool flag)
		{
			// Showing the cost puts the name stored by SetFishIcon on the button and sets its
			// height to MaxButtonHeight; hiding it sets MinButtonHeight and leaves the text
			// unchanged.
			if (flag)
				GreenButtonText.text = FishName;
			var rt = GreenButton.transform as RectTransform;
			rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, flag ? MaxButtonHeight : MinButtonHeight);
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			switch (state)
			{
				case LobbyTutorialState.TAP_CUSTOMIZE:
					return new LobbyTutorialAction(LobbyTutorialActionType.CALLOUT, bubbleData, state, FishIconButton, transform);
			}

			return null;
		}
	}
}
