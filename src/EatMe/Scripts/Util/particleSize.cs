using UnityEngine;

namespace EatMe.Scripts.Util {
    public class particleSize : MonoBehaviour {
        private Vector3 baseScale;

        void Awake() {
            baseScale = transform.localScale;
        }

        public void SetParticleSize(float size) {
            transform.localScale = baseScale * size;
        }
    }
}
