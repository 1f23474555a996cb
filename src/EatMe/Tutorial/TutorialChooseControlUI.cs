using UnityEngine;

namespace EatMe.Tutorial
{
    // The control-choice panel of the tutorial; the bubble points at bubblePosition.
    public class TutorialChooseControlUI : MonoBehaviour
    {
        public Transform bubblePosition;
    }
}
