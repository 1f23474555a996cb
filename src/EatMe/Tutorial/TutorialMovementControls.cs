/*
 * Reads the player's steering input once per frame while the player is alive and passes it to
 * TutorialWorldService. The movement type from TutorialWorldService.PlayerMovementType picks the
 * source. In joystick mode the stick position becomes a world target ahead of the camera. In tap
 * mode the touched screen point, converted to world space, becomes the target. OnPointerClick also
 * sorts taps in tap mode: one tap requests an egg poop after a 0.35 s wait, and a second tap
 * inside that wait cancels it and requests a split. Start fills the joystick reference that
 * Enable, Disable and Reset use, so it must run before them.
 */
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using System;
using System.Collections;
using System.Collections.Generic;
using EatMe.Movement;
using EatMe.Scripts.Util;
using BranoVex.Util;
using Calleza.Packets;
using Calleza;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using SmartLocalization;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Tutorial{
    public class TutorialMovementControls : MonoBehaviour
    {
        private UltimateJoystick joystick;

        /// <summary>
        /// Joystick mode stores the stick position here. Tap mode stores the world offset from the
        /// player to the touch point. A zero value means there is nothing to move toward.
        /// </summary>
        private Vector2 lastMovementDirection;

        /// <summary>
        /// World position of the last touch. It is kept across frames so the fish goes on heading
        /// to it after the finger lifts.
        /// </summary>
        private Vector2 lastTouchPosition;

        private TutorialTapControl tapControls;

        private float a;
        private float b;
        private float c;
        private float discriminant;
        private float t1;
        private float t2;

        private DateTime lastClickTime = DateTime.MinValue;

        private Vector2 touchPosition = Vector2.zero;

        private Vector3 centerToRayStart = Vector3.zero;

        private readonly List<Vector3> hitPoints = new List<Vector3>();

        /// <summary>
        /// Handle of the pending single-tap coroutine. A non-null value means a first tap is
        /// waiting for a possible second tap.
        /// </summary>
        private Coroutine singleTap;

        /// <summary>
        /// Both references come from the TutorialGameUI singleton, so that singleton must exist
        /// before this Start runs.
        /// </summary>
        protected void Start() {
            joystick = MonoSingleton<TutorialGameUI>.Instance.joystick;
            tapControls = MonoSingleton<TutorialGameUI>.Instance.tapControl;
        }

        public virtual void Disable(){
            joystick.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows only the control that matches the current movement type, then clears any stored
        /// direction and target.
        /// </summary>
        public virtual void Enable(){
            UpdateControlObjects(GetCurrentMovementType());
            Reset();
        }

        /// <summary>
        /// While the player is dead, nothing is read and nothing is sent.
        /// </summary>
        void Update(){
            if(MonoSingleton<TutorialWorldService>.Instance.IsPlayerAlive){
                UpdateCurrentMovementDirection();
                SendCurrentMovementDirection();
            }
        }
        
        public void Reset(){
            Debug.Log("[MovementControls] Reset!");
            lastTouchPosition = Vector2.zero;
            lastMovementDirection = Vector2.zero;
            lastClickTime = DateTime.MinValue;
            joystick.ResetPosition();
        }
        
        private Transform myPlayer{
            get { return MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish.transform; }
        }
        
        /// <summary>
        /// Movement types other than joystick and tap leave the stored direction unchanged.
        /// </summary>
        private void UpdateCurrentMovementDirection(){
            switch(GetCurrentMovementType()){
                case(MovementType.JOYSTICK):
                    UpdateJoystickDirection();
                break;
                
                case(MovementType.TAP):
                    UpdateTapDirection();
                break;
            }
        }
        
        private void UpdateControlObjects(MovementType movement){
            Debug.Log("[MovementControls] update movement controls: " + movement);
            joystick.gameObject.SetActive(movement == MovementType.JOYSTICK);
            tapControls.gameObject.SetActive(movement == MovementType.TAP);
        }
        
        /// <summary>
        /// A zero touch position counts as no touch, so the previous target and direction are kept.
        /// The Vector2 screen point becomes a Vector3 with z = 0 before ScreenToWorldPoint converts
        /// it.
        /// </summary>
        private void UpdateTapDirection(){
            touchPosition = tapControls.GetCurrentTouchPosition();
            if(touchPosition != Vector2.zero) {
                lastTouchPosition = Singleton<TutorialStateService>.Instance.GetMainCamera().ScreenToWorldPoint(touchPosition);
                lastMovementDirection = GetDirectionFromPlayer(lastTouchPosition);
            }
            // When always-move is off, a target closer than 5 world units to the player clears
            // both the target and the direction. The fish then stops once it arrives.
            if(!IsAlwaysMoveOn()){
                Vector3 dir = GetDirectionFromPlayer(lastTouchPosition);
                if (dir.magnitude < 5f)
                    lastTouchPosition = lastMovementDirection = Vector2.zero;
            }
        }
        
        private Vector3 GetDirectionFromPlayer(Vector3 position){
            return position - myPlayer.position;
        }
        
        /// <summary>
        /// While the stick is held, its position is copied directly. After release, always-move
        /// keeps the last direction, so the fish keeps swimming. Without always-move, the stick's
        /// current position is taken instead.
        /// </summary>
        private void UpdateJoystickDirection(){
            if(joystick.isPointerDown) {
                lastMovementDirection = joystick.JoystickPosition;
                return;
            }
            lastMovementDirection = IsAlwaysMoveOn() ? lastMovementDirection : joystick.JoystickPosition;
        }
        
        /// <summary>
        /// Joystick mode sends a zero direction through UpdateDirection and any other direction as
        /// a world target. Tap mode sends only while there is a nonzero direction, so an idle tap
        /// control sends nothing.
        /// </summary>
        private void SendCurrentMovementDirection(){
            switch(GetCurrentMovementType()){
                case(MovementType.JOYSTICK):
                    if(lastMovementDirection == Vector2.zero) {
                        MonoSingleton<TutorialWorldService>.Instance.UpdateDirection(lastMovementDirection, true);
                    }
                    else {
                        MonoSingleton<TutorialWorldService>.Instance.UpdateTargetPosition(GetPositionFromJoystickDirection(lastMovementDirection));
                    }
                break;
                
                case(MovementType.TAP):
                    if(lastMovementDirection != Vector2.zero) {
                        MonoSingleton<TutorialWorldService>.Instance.UpdateTargetPosition(lastTouchPosition);
                    }
                break;
            }
        }
        
        private MovementType GetCurrentMovementType(){
            return TutorialWorldService.PlayerMovementType;
        }
        
        private bool IsAlwaysMoveOn(){
            return true;
        }
        
        /// <summary>
        /// The target is the camera centre pushed out by direction times the full view height (2 ×
        /// orthographicSize). For example, a camera at (10,5) with size 5 and direction (0.5,0)
        /// gives height 10 and target (15,5). A zero direction returns Vector2.zero.
        /// </summary>
        private Vector2 GetPositionFromJoystickDirection(Vector2 direction){
            if(!direction.Equals(Vector2.zero)){
                Camera camera = Singleton<TutorialStateService>.Instance.GetMainCamera();
                Vector2 targetPosition = camera.transform.position;

                float height = camera.orthographicSize * 2;
                Vector2 centerOfCamera = new Vector2(camera.transform.position.x, camera.transform.position.y);
                Vector2 circleCenter   = centerOfCamera + direction * height;

                targetPosition = circleCenter;

                return targetPosition;
            }
            return Vector2.zero;
        }

        /// <summary>
        /// Clicks are acted on only in tap mode. A second click while singleTap is pending stops
        /// the poop coroutine, so a double tap requests a split only and never a poop.
        /// </summary>
        public void OnPointerClick( PointerEventData eventData ) {
            if(GetCurrentMovementType() == MovementType.TAP) {
                if(this.singleTap == null) {
                    lastClickTime = DateTime.Now;
                    this.singleTap = StartCoroutine(StartSingleTap());
                } else {
                    StopCoroutine(singleTap);
                    singleTap = null;
                    Debug.LogWarning("Double tap! " + (DateTime.Now - lastClickTime).TotalMilliseconds);
                    lastClickTime = DateTime.MinValue;
                    MonoSingleton<TutorialWorldService>.Instance.RequestSplit();
                }
            }
        }

        /// <summary>
        /// After the wait, the handle is cleared so that the next click starts a new single-tap
        /// check.
        /// </summary>
        IEnumerator StartSingleTap() {
            yield return new WaitForSeconds(0.35f);
            Debug.LogWarning("Single tap!");
            MonoSingleton<TutorialWorldService>.Instance.RequestEggPoop();
            singleTap = null;
        }

        Vector2 LineCircleIntersection(Vector2 center, float radius, Vector2 directionRay )
        {
            centerToRayStart = center - center;

            a = Vector3.Dot(directionRay, directionRay);
            b = 2 * Vector3.Dot(centerToRayStart, directionRay);
            c = Vector3.Dot(centerToRayStart, centerToRayStart) - radius * radius;
            discriminant = b * b - 4 * a * c;
            discriminant = Mathf.Sqrt(discriminant);

            t1 = (-b - discriminant) / (2 * a);
            t2 = (-b + discriminant) / (2 * a);

            hitPoints.Clear();
            if (t1 >= 0 && t2 >= 0)
            {
                hitPoints.Add(center + directionRay * t1);
                hitPoints.Add(center + directionRay * t2);
            }
            else
            {
                hitPoints.Clear();
                if (t1 >= 0)
                {
                    hitPoints.Add(center + directionRay * t1);
                }
                else if (t2 >= 0)
                {
                    hitPoints.Add(center + directionRay * t2);
                }
            }

            return center;
        }
    }
}
