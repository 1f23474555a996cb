/*
 * Wires the popup's go button so that a click calls SkipTutorial on the shared
 * TutorialStateService singleton.
 */
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;

namespace EatMe.Tutorial
{
	public class TutorialEndPopupController : MonoBehaviour {
		public Button goButton;

		private void Awake()
		{
			// goButton must be assigned before Awake runs, since the listener is attached here.
			goButton.onClick.AddListener(OnGoClicked);
		}

		private void OnGoClicked()
		{
			Singleton<TutorialStateService>.Instance.SkipTutorial();
		}
	}
}
