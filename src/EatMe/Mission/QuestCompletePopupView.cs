/*
 * Animates the quest-complete banner: it slides from startupAnchoredPos to the centre, waits one
 * second, then slides back unless the player closes it first. When the slide-out ends,
 * OnRequestClosePopupEvent asks the controller to show the next mission or hide. The close button
 * is disabled while the banner moves, so only one slide-out can start from a click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BranoVex.Util;
using System.Collections;
using Debug = UnityEngine.Debug;

namespace EatMe.Mission
{
	public class QuestCompletePopupView : MonoBehaviour, IQuestCompletePopupView
	{
		public event Action OnRequestClosePopupEvent;

		public Button closeBtn;

        public Text titleText;
		public Text questNameText;

		public RectTransform background;
		public Vector3 startupAnchoredPos;

		iTween moveTween;

		Coroutine autoMoveOut;

        private void Awake()
		{
			closeBtn.onClick.AddListener(OnCloseClicked);

            Debug.Log("== TODO : Localization of Quest_Complete ==");
		}

        private void OnCloseClicked()
		{
			MoveOut();
		}

		private void OnMoveInCompleted()
		{
			closeBtn.interactable = true;

			// The automatic close starts only after the slide-in ends, so the banner stays on
			// screen for at least one second.
			autoMoveOut = StartCoroutine(WaitForSecondAndAutoMoveOut(1f));
		}

		private void MoveIn()
		{
			closeBtn.interactable = false;

			background.anchoredPosition3D = startupAnchoredPos;
			moveTween = iTween.MoveTo(background.gameObject, iTween.Hash("position", Vector3.zero, "oncomplete", new Action(OnMoveInCompleted), "time", 0.5f, "islocal", true));
		}

		private void MoveOut()
		{
			// Stopping the pending automatic close makes sure a click and the timer cannot start
			// two slide-outs.
			if (autoMoveOut != null)
			{
				StopCoroutine(autoMoveOut);
				autoMoveOut = null;
			}
			closeBtn.interactable = false;

			background.localPosition = Vector3.zero;
			moveTween = iTween.MoveTo(background.gameObject, iTween.Hash("position", startupAnchoredPos, "oncomplete", new Action(OnMoveOutCompleted), "time", 0.5f, "islocal", true));
		}

		private void OnMoveOutCompleted()
		{
			if (OnRequestClosePopupEvent != null)
			{
				OnRequestClosePopupEvent();
			}
		}

		public void ShowPopup(Mission mission)
		{
			questNameText.text = mission.TaskName;

			MoveIn();
		}

        private IEnumerator WaitForSecondAndAutoMoveOut(float sec)
        {
            yield return new WaitForSeconds(sec);

            // The handle is cleared first, so MoveOut does not try to stop this coroutine, which
            // is the one running.
            autoMoveOut = null;
            MoveOut();
        }
	}
}
