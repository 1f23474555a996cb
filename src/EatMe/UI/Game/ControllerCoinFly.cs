/*
 * Flies a coin from a start point to a target along a three-point curved iTween path, with a
 * randomised delay, duration and arc height. StartFlying positions the object, builds the path and
 * starts the move. iTween calls StopAnimation by name when the move finishes, which marks the
 * state completed. The path is drawn as an editor gizmo once it exists.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace EatMe.UI.Game
{
    public class ControllerCoinFly : MonoBehaviour
    {
        private AnimationState animationState;
        private Vector3[] path;
        private bool isNegativePath;
        private Vector3 moveTowards = Vector3.zero;

        private float animationDuration = 0.75f;

        private float variance = 40f;

        private void Awake()
        {
            iTween.Init(this.gameObject);
        }

        public void StartFlying(Vector3 startPosition, Vector3 endPosition, bool animationPath)
        {
            // Z is flattened so the start sits at z 0.
            startPosition.z = 0f;
            this.transform.position = startPosition;

            moveTowards = endPosition;
            isNegativePath = animationPath;

            CreateAnimationPath();
            StartAnimation();
        }

        private void CreateAnimationPath()
        {
            path = new Vector3[3];
            path[0] = this.transform.position;
            // The midpoint sits 80% of the way to the target before its height offset is added.
            path[1] = iTween.PointOnPath(new Vector3[] {this.transform.localPosition, moveTowards}, .80f);
            // With variance 40, a negative path dips by 0 to 20 units; otherwise the arc rises by
            // 60 to 120 units.
            path[1].y += isNegativePath ? UnityEngine.Random.Range(-variance * .5f, 0) : UnityEngine.Random.Range(variance * 1.5f, variance * 3.0f);
            path[2] = moveTowards;
        }

        private void StartAnimation()
        {
            animationState = AnimationState.IN_PROGRESS;
            Hashtable data = new Hashtable();
            data.Add("position", moveTowards);
            data.Add("oncomplete", "StopAnimation");
            data.Add("easeType", "easeInCubic");
            data.Add("delay", UnityEngine.Random.Range(.1f, .3f));
            data.Add("movetopath", false);
            data.Add("path", path);
            data.Add("islocal", true);
            // The total move time is 0.95 to 1.25 s, after a 0.1 to 0.3 s delay.
            data.Add("time", animationDuration + UnityEngine.Random.Range(0.2f, 0.5f));
            iTween.MoveTo(this.gameObject, data);
        }

        private void StopAnimation()
        {
            animationState = AnimationState.COMPLETED;
        }

        void Update()
        {
            if (IsAnimationCompleted())
            {
            }
        }

        /// <summary>
        /// Draws nothing until StartFlying has built a path.
        /// </summary>
        void OnDrawGizmos()
        {
            if (path != null && path.Any())
            {
                iTween.DrawPath(path, Color.yellow);
            }
        }

        private bool IsAnimationCompleted()
        {
            return animationState == AnimationState.COMPLETED;
        }

        private bool IsAnimating()
        {
            return animationState == AnimationState.IN_PROGRESS;
        }
    }
}
