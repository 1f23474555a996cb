using UnityEngine;

namespace EatMe.UI.Bubble
{
    // Marks where a message bubble points (this object's transform) and whether it shows the guide fish and its OK button.
    public class BubbleMsgViewData : MonoBehaviour
    {
        public bool ShowFish;
    }
}
