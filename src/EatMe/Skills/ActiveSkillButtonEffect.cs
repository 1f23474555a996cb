using UnityEngine;

namespace EatMe.Skills
{
    // The glow that pulses on the skill button while an active skill is running.
    public class ActiveSkillButtonEffect : MonoBehaviour
    {
        public bool IsSkillActivated { get; private set; }

        private void Update()
        {
            if (IsSkillActivated)
            {
                float value = 1f + 0.1f * Mathf.Abs(Mathf.Sin(Time.time * 4f));
                transform.localScale = Vector3.one * value;
            }
        }

        public void StartEffect()
        {
            IsSkillActivated = true;
            gameObject.SetActive(true);
        }

        public void StopEffect()
        {
            IsSkillActivated = false;
            transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        }
    }
}
