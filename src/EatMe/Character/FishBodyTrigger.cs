/*
 * Lets a tutorial fish eat egg objects it touches: when a collider on the FishEgg layer enters the
 * trigger, the parent fish controller eats it and the egg is destroyed, unless both share an
 * owner.
 */
using UnityEngine;
using EatMe.Tutorial;

namespace EatMe.Character
{
    public class FishBodyTrigger : MonoBehaviour
    {
        private TutorialFishController myFish;

        private void Awake()
        {
            myFish = GetComponentInParent<TutorialFishController>();
        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.gameObject.layer == LayerMask.NameToLayer("FishEgg"))
            {
                EatPoo(collider);
            }
        }

        void OnTriggerExit2D(Collider2D collider)
        {
        }

        private void EatPoo(Collider2D collider)
        {
            var pooController = collider.GetComponent<TutorialFishEggController>();

            // A fish never eats eggs with its own OwnerId; those stay untouched.
            if (pooController.OwnerId != myFish.OwnerId)
            {
                myFish.EatPoo();

                pooController.DestroyPoo();
            }
        }
    }
}
