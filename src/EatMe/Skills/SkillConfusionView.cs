/*
 * Positions, scales and orients the confusion area for one caster, and chooses between two visual
 * levels by evolution.
 */
using UnityEngine;

namespace EatMe.Skills
{
    public class SkillConfusionView : MonoBehaviour
    {
        private const string SKILL_NAME_FORMAT = "{0}_{1}";

        public GameObject confusionLv1;
        public GameObject confusionLv2;
        public SpriteRenderer confusionLv1SpriteRenderer;

        public void ShowConfusion(long eaterId, sbyte evolution, float effectRadius, Vector3 position, Vector3 eulerAngles)
        {
            name = string.Format(SKILL_NAME_FORMAT, SkillType.CONFUSION, eaterId);
            transform.position = position;

            // Any evolution above zero selects the second level, which is shown unrotated, while
            // zero or below keeps the first level aligned to the fish's Euler angles.
            bool confusionLv2Enabled = evolution > 0;
            bool flipX = false;


            Vector3 localScale = new Vector3(effectRadius, effectRadius, 1);

            // The test uses the length of the whole Euler vector, so (0, 0, 180) has length 180
            // and is mirrored on y with the sprite flipped, while (0, 0, 45) is not.
            if (!confusionLv2Enabled && Mathf.Abs(eulerAngles.magnitude) > 90f && Mathf.Abs(eulerAngles.magnitude) < 270)
            {
                localScale.y *= -1;
                flipX = true;
            }

            transform.localEulerAngles = confusionLv2Enabled ? Vector3.zero : eulerAngles;
            transform.localScale = localScale;
            confusionLv1SpriteRenderer.flipX = flipX;
            confusionLv1.SetActive(!confusionLv2Enabled);
            confusionLv2.SetActive(confusionLv2Enabled);

            gameObject.SetActive(true);
        }
    }
}
