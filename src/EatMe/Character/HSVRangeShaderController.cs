using System;
using System.Collections.Generic;
using UnityEngine;

namespace EatMe.Character {
    // Shifts the saturation and value of every renderer under this object (FishIcon greys out locked fish with it).
    public class HSVRangeShaderController : MonoBehaviour {
        public event Action<Material> OnMaterialUpdatedEvent;

        private readonly Dictionary<Renderer, Color> originalColors = new Dictionary<Renderer, Color>();
        private float saturation;
        private float value;

        public void Init() {
            foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true)) {
                if (!originalColors.ContainsKey(renderer))
                    originalColors.Add(renderer, renderer.material.color);
            }
            Apply();
        }

        // -1 is fully grey, 0 the original colours.
        public void SetSaturation(float saturation) {
            this.saturation = Mathf.Clamp(saturation, -1f, 0f);
            Apply();
        }

        // Added to each colour channel, e.g. -0.1 to darken.
        public void SetValue(float value) {
            this.value = value;
            Apply();
        }

        private void Apply() {
            foreach (KeyValuePair<Renderer, Color> entry in originalColors) {
                if (entry.Key == null)
                    continue;

                Color c = entry.Value;
                float grey = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
                float t = -saturation;
                Color shifted = new Color(
                    Mathf.Clamp01(Mathf.Lerp(c.r, grey, t) + value),
                    Mathf.Clamp01(Mathf.Lerp(c.g, grey, t) + value),
                    Mathf.Clamp01(Mathf.Lerp(c.b, grey, t) + value),
                    c.a);
                entry.Key.material.color = shifted;
                if (OnMaterialUpdatedEvent != null)
                    OnMaterialUpdatedEvent(entry.Key.material);
            }
        }
    }
}
