/*
 * Steers the computer fish in the poo tutorial toward the player's nearest fish. Once a second,
 * while the player is alive, a coroutine picks the nearest fish owned by the player as the target.
 * Every frame the fish heads for that target. If the target has more food than this fish, or
 * leaving is set, the fish instead heads far away along the line leading away from the target.
 */
using EatMe.Movement;
using EatMe.Scripts.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EatMe.Tutorial {
    public class TutorialPooFishController : MonoBehaviour {
        private TutorialFishController targetFish; 
        private TutorialFishController myFish;
        public bool leaving = false;
        private bool isChasingFish;

        private void Awake() {
            myFish = GetComponent<TutorialFishController>();
        }

        private void Update() {
            if(!isChasingFish && MonoSingleton<TutorialWorldService>.Instance.IsPlayerAlive) {
                StartCoroutine(ChaseFishUpdate());
            }
            // The flee distance is twice the diagonal of the visible world rectangle, so the flee
            // point lies well off screen.
            if(targetFish) {
                if(targetFish.FoodCount > myFish.FoodCount || leaving) {
                    Vector3 topLeft = Singleton<TutorialStateService>.Instance.GetMainCamera().ScreenToWorldPoint(Vector3.zero);
                    Vector3 bottomRight = Singleton<TutorialStateService>.Instance.GetMainCamera().ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));

                    float radius = Vector3.Distance(topLeft, bottomRight) * 2;

                    // Unit vector from this fish toward the target. Negating it points the flee
                    // target directly away.
                    Vector3 randomPointInCircle = Vector3.Normalize(targetFish.transform.position - this.transform.position);
                    myFish.UpdateTargetPosition(targetFish.transform.position + (-randomPointInCircle) * radius);
                }
                else {
                    myFish.UpdateTargetPosition(targetFish.transform.position);
                }
            }
        }

        /// <summary>
        /// Sorts the player's fish by distance from this fish, nearest first, and targets the first
        /// one, or null when there are none. The flag stays set for one second, which limits how
        /// often the target is chosen again.
        /// </summary>
        private IEnumerator ChaseFishUpdate() {
            isChasingFish = true;
            var fishs = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(MonoSingleton<TutorialWorldService>.Instance.PlayerId);
            if(fishs.Count > 0) {
                fishs.Sort(delegate (TutorialFishController a, TutorialFishController b) {
                    float aDistance = Vector3.Distance(this.transform.position, a.transform.position);
                    float bDistance = Vector3.Distance(this.transform.position, b.transform.position);
                    return aDistance.CompareTo(bDistance);
                });
                targetFish = fishs[0];
            }
            else {
                targetFish = null;
            }
            yield return new WaitForSeconds(1);
            isChasingFish = false;
        }
    }
}
