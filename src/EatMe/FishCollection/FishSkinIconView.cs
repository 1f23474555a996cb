/*
 * Shows one selectable skin for a fish and reports that skin's id through OnSelectSkinEvent when
 * its button is clicked. A ring image marks the selected skin, and the view returns a tooltip
 * action for every lobby tutorial state.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using EatMe.Character;
using EatMe.Tutorial;
using EatMe.UI.Bubble;


namespace EatMe.FishCollection
{
	public class FishSkinIconView : MonoBehaviour, IGetLobbyTutorialAction
	{
		public event Action<sbyte> OnSelectSkinEvent;

		[SerializeField] public FishIcon fishIcon;
		[SerializeField] public Image ringImage; // selected ring
		[SerializeField] public Button button;
		[SerializeField] public BubbleMsgViewData bubbleData;

		private sbyte fishSkinId;
		#region UNITY_FUNCTIONS

		void Awake()
		{
			button.onClick.AddListener(OnSkinClicked);
		}

		void OnSkinClicked()
		{
			// Raises the id stored by the last SetFishSkinIcon call, which is 0 if that method was
			// never called.
			if (OnSelectSkinEvent != null)
				OnSelectSkinEvent(fishSkinId);
		}

		#endregion


		public void SetFishSkinIcon(FishType fishType, sbyte evolutionId, sbyte skinId)
		{
			fishSkinId = skinId;
			fishIcon.SetFish(fishType, evolutionId, skinId);
		}

		public void SetRingEnable(bool flag)
		{
			ringImage.enabled = flag;
		}

		public LobbyTutorialAction GetLobbyTutorialAction(LobbyTutorialState state)
		{
			return new LobbyTutorialAction(LobbyTutorialActionType.TOOLTIP, bubbleData, state);
		}
	}
}
