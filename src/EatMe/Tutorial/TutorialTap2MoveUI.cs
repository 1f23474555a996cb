/*
 * Holds the arrow hint for tap-to-move and starts it hidden.
 */
using UnityEngine;

namespace EatMe.Tutorial {
    public class TutorialTap2MoveUI : MonoBehaviour {
        public GameObject Arrows;

        private void Awake () {
            Arrows.SetActive(false);
        }
    }
}
