using UnityEngine;

namespace EatMe.GameOver
{
    // Gold, silver or bronze celebration shown over the results for the top three.
    public class MedalEffects : MonoBehaviour
    {
        public void PlayActive(bool flag)
        {
            gameObject.SetActive(flag);
        }
    }
}
