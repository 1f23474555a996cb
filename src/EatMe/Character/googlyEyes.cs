using UnityEngine;

namespace EatMe.Character {
    // The fish's eyes; closed while the fish is blinded (solar flare).
    public class googlyEyes : MonoBehaviour {
        public GameObject openEyes;
        public GameObject closedEyes;

        public void CloseEyes(bool close) {
            openEyes.SetActive(!close);
            closedEyes.SetActive(close);
        }
    }
}
