/*
 * Button that switches between an active and an inactive look and forwards clicks as
 * OnClickedEvent. Awake hooks the Unity Button's onClick, and the IsActive setter goes through
 * SetToggleActive, which swaps the background sprite and, when a label is assigned, its text
 * color. Clicking does not change the active state by itself; OnClickedEvent listeners have to set
 * IsActive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BranoVex.Util
{
	[RequireComponent( typeof(Button), typeof(Image) )]
	public class ToggleButton: MonoBehaviour
	{
		public Sprite activeBG;
		public Sprite desactiveBG;
		public Button button;
		public Image bgImage;
		public Text btnText;
		public Color activeTextColor;
		public Color desactiveTextColor;

		public event Action OnClickedEvent;

		public bool interactable
		{
			get
			{
				return button.interactable;
			}
			set
			{
				button.interactable = value;
			}
		}

		/// <summary>
		/// Starts false, but no sprite or color is applied until SetToggleActive first runs.
		/// </summary>
		private bool isActive;

		public bool IsActive
		{
			get
			{
				return isActive;
			}
			set
			{
				SetToggleActive( value );
			}
		}

		public string text
		{
			get
			{
				// Returns an empty string when no label is assigned, and the setter then does
				// nothing.
				return btnText != null ? btnText.text : string.Empty;
			}
			set
			{
				if( btnText != null )
				{
					btnText.text = value;
				}
			}
		}

		void Awake()
		{
			button.onClick.AddListener( OnClicked );
		}

		private void OnClicked()
		{
			if( OnClickedEvent != null )
			{
				OnClickedEvent();
			}
		}

		public void SetToggleActive( bool active )
		{
			isActive = active;
			bgImage.sprite = active ?
				activeBG:
				desactiveBG;

			if( btnText != null )
			{
				btnText.color = active ?
					activeTextColor:
					desactiveTextColor;
			}
		}
	}
}
