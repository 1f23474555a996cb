/*
 * Shows or hides a page through the CanvasGroup taken in Awake, switching visibility, input and
 * raycast blocking together while the page stays in place.
 */
using UnityEngine;

namespace EatMe.UI
{
    public class LobbyPage : MonoBehaviour
    {
        private CanvasGroup canvasGroup;

        protected virtual void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public virtual void ShowPage(bool active)
        {
            canvasGroup.alpha = (active ? 1 : 0);
            canvasGroup.interactable = active;
            canvasGroup.blocksRaycasts = active;
        }
    }
}
