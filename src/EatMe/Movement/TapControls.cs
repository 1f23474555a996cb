/*
 * Records the screen position of pointer presses and drags on this object when the
 * DEFAULT_CONTROLS config selects tap movement, and MovementControls polls that position once per
 * frame through GetCurrentTouchPosition. Presses and releases also flash a click effect at the
 * touch for 0.4 s, while drags only update the stored position.
 */
using System;
using System.Collections;
using EatMe.Config;
using UnityEngine;
using UnityEngine.EventSystems;

namespace EatMe.Movement
{
	public class TapControls : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		protected GameObject clickEffect;

		/// <summary>
		/// True between pointer down and pointer up; while it is true, polling does not clear the
		/// stored position.
		/// </summary>
		public bool isFollowingTouch;
		protected Coroutine _singleTap;
		protected DateTime _lastClickTime;

		protected virtual Camera mainCamera
		{
			get { return Camera.main; }
		}

		protected Vector2 lastTouchPosition = Vector2.zero;

		protected virtual void Awake()
		{
			// The first child is used as the click effect.
			clickEffect = transform.GetChild(0).gameObject;
			clickEffect.SetActive(true);
		}

		public Vector2 GetCurrentTouchPosition()
		{
			// When no touch is being followed, the position is handed out once and then cleared,
			// so a finished tap yields a single reading and later polls return zero.
			var returnPosition = lastTouchPosition;
			if (isFollowingTouch == false)
			{
				lastTouchPosition = Vector2.zero;
			}
			return returnPosition;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			isFollowingTouch = true;
			ProcessTouch(eventData);
		}

		public void OnDrag(PointerEventData eventData)
		{
			ProcessTouch (eventData, false);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			isFollowingTouch = false;
			ProcessTouch(eventData);
		}

		private void ProcessTouch(PointerEventData eventData, bool showTouch = true)
		{
			if (GetCurrentMovementType() == MovementType.TAP)
			{
				// Touches within 5 world units of the camera are stored as zero, which the poller
				// treats as no new touch.
				lastTouchPosition = IsPointTooCloseToCenter(eventData.position) ? Vector2.zero : eventData.position;

				if (showTouch)
				{
					// Stopping earlier coroutines lets a new touch restart the 0.4 s display, so
					// an older coroutine cannot hide the effect early.
					StopAllCoroutines ();
					StartCoroutine (ShowTouch (eventData.position));
				}
			}
		}
		
		protected virtual MovementType GetCurrentMovementType()
		{
            return ConfigService.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS);
        }

		protected bool IsPointTooCloseToCenter(Vector2 position)
		{
			var dist = (mainCamera.transform.position - mainCamera.ScreenToWorldPoint (position)).magnitude;
			return dist <= 5f;
		}

		protected IEnumerator ShowTouch(Vector2 screenPosition)
		{
			if (clickEffect != null && screenPosition != Vector2.zero)
			{
				var position = mainCamera.ScreenToWorldPoint(screenPosition);
				clickEffect.transform.position = position;
				clickEffect.SetActive(true);
				yield return new WaitForSeconds(.4f);
				clickEffect.SetActive(false);
			}
		}
	}
}
