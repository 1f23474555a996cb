/*
 * Turns player input into movement requests for the world service each frame, using either an
 * on-screen joystick or tap-to-move input polled from TapControls, as chosen by the
 * DEFAULT_CONTROLS config. Update first refreshes lastMovementDirection from the active input,
 * then sends it. A non-zero direction becomes a target point on a circle around the camera, while
 * zero becomes a stop. Game state changes and Enable show or hide the matching control objects,
 * and Reset clears the stored direction. In joystick mode, clicks on this object are sorted into
 * single taps, which request an egg, and double taps, which request a split.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EatMe.Character;
using EatMe.Config;
using EatMe.GameState;
using EatMe.Scripts.Util;
using EatMe.UI.Game;
using EatMe.Util;
using Calleza.Enums;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = BranoVex.Util.Debug;

namespace EatMe.Movement
{
    public class MovementControls : MonoSingleton<MovementControls>, IPointerClickHandler
    {
        /// <summary>
        /// Seconds a zero joystick direction must last before a stop is sent; OnPointerUp uses the
        /// same window.
        /// </summary>
        private const float WAIT_TIME_TO_STOP = .5f;

        UltimateJoystick joystick;

        /// <summary>
        /// Time of the first click of a possible double tap, read only for the double-tap log
        /// message; MinValue means no click is pending.
        /// </summary>
        private DateTime lastClickTime = DateTime.MinValue;

        /// <summary>
        /// Direction chosen by the active control scheme. It persists across frames, so the player
        /// keeps moving when input gives nothing new; zero means stop.
        /// </summary>
        Vector2 lastMovementDirection;
        Vector2 lastTouchPosition;
        
        private Vector2 touchPosition = Vector2.zero;

        /// <summary>
        /// Pending single-tap coroutine; while it is non-null, a second click counts as a double
        /// tap.
        /// </summary>
        private Coroutine singleTap;
        private TapControls tapControls;

        private Transform myPlayer => MonoSingleton<CharacterManager>.Instance.MyCharacterController.gameObject.transform;

        public override void Disable()
        {
            joystick.gameObject.SetActive(false);
            base.Disable();
        }

        public override void Enable()
        {
            base.Enable();
            // The control objects are switched on before Reset, which repositions the joystick and
            // sets its positioning mode from config.
            UpdateControlObjects(GetCurrentMovementType());
            Reset();
        }

        protected override void Awake()
        {
            base.Awake();
            // Expects an object tagged Tags.Joystick whose first child carries the
            // UltimateJoystick; if no such object exists, the chained calls throw.
            joystick = GameObject
                .FindGameObjectWithTag(Tags.Joystick)
                .transform.GetChild(0)
                .GetComponent<UltimateJoystick>();
            joystick.gameObject.SetActive(false);
            tapControls = FindObjectOfType<TapControls>();

            // Releasing the joystick runs OnPointerUp, which may clear the direction right after a
            // short centre tap.
            joystick.OnPointerUpEvent += OnPointerUp;
            
            // Computed once; with 1920x1080 it is (960, 540), and integer division drops half a
            // pixel on odd sizes.
            screenCenter = new Vector2(Screen.width / 2, Screen.height / 2);
        }

        private void Start()
        {
            // Subscribed here and removed in OnDestroy, so the handler is active only while this
            // object lives.
            GameStateService.Instance.OnGameStateUpdated += OnGameStateUpdated;
        }
        private void OnDestroy()
        {
            GameStateService.Instance.OnGameStateUpdated -= OnGameStateUpdated;
        }

        private void OnGameStateUpdated(Calleza.Enums.GameState state)
        {
            // Only LOBBY, OFFLINE and TABLE are handled; other states leave the control objects as
            // they are.
            switch (state)
            {
                case Calleza.Enums.GameState.LOBBY:
                    joystick.gameObject.SetActive(false);
                    break;
                case Calleza.Enums.GameState.OFFLINE:
                    joystick.gameObject.SetActive(false);
                    break;
                case Calleza.Enums.GameState.TABLE:
                    UpdateControlObjects(GetCurrentMovementType());
                    break;
            }
        }

        void Update()
        {
            // Nothing is read or sent while the player is dead, so the stored direction stays
            // frozen until the player is alive again.
            if(WorldService.Instance.IsPlayerAlive)
            {
                UpdateCurrentMovementDirection();
                SendCurrentMovementDirection();
            }
        }

        public void Reset()
        {
            lastTouchPosition = Vector2.zero;
            lastMovementDirection = Vector2.zero;
            lastClickTime = DateTime.MinValue;
            
            joystick.ResetPosition();
            // Touch-based positioning is the opposite of the FIXED_JOYSTICK setting.
            joystick.touchBasedPositioning = !ConfigService.Instance.GetConfigBool(ConfigNames.FIXED_JOYSTICK);
        }

        private void UpdateCurrentMovementDirection()
        {
            switch (GetCurrentMovementType())
            {
                case MovementType.JOYSTICK:
                    UpdateJoystickDirection();
                    break;
                case MovementType.TAP:
                    UpdateTapDirection();
                    break;
            }
        }

        private void UpdateControlObjects(MovementType movement)
        {
            // Exactly one control object is active afterwards, unless the config value matches
            // neither scheme, in which case both are hidden.
            joystick.gameObject.SetActive(movement == MovementType.JOYSTICK);
            tapControls.gameObject.SetActive(movement == MovementType.TAP);
            if (movement == MovementType.JOYSTICK)
            {
                UpdateJoyStickPosition(GetButtonPositionType());
            }
        }

        private void UpdateJoyStickPosition(ButtonPositionType position)
        {
            // Any value other than LEFT anchors the joystick on the right.
            joystick.anchor = position == ButtonPositionType.LEFT ? UltimateJoystick.Anchor.LEFT : UltimateJoystick.Anchor.RIGHT;
        }

        private void UpdateTapDirection()
        {
            touchPosition = tapControls.GetCurrentTouchPosition();
            // A zero position means no fresh touch, or one too close to the centre, so the
            // previous direction is kept and the player keeps moving.
            if (touchPosition != Vector2.zero)
            {
                lastTouchPosition = Camera.main.ScreenToWorldPoint(touchPosition);
                lastMovementDirection = GetDirectionForMovement(touchPosition);
            }
        }

        private Vector2 screenCenter;
       
        /// <summary>
        /// Returns the unit vector from the screen centre toward the touch; with centre (960, 540)
        /// and a touch at (960, 740), the angle is π/2, giving (0, 1). The touch's distance from
        /// the centre does not affect the result.
        /// </summary>
        private Vector2 GetDirectionForMovement(Vector2 touchPos)
        {
            
            float angle = Mathf.Atan2(touchPos.y - screenCenter.y, touchPos.x - screenCenter.x);

            return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
        }

        private Vector3 GetDirectionFromPlayer(Vector3 position)
        {
            return position - myPlayer.position;
        }

        private void UpdateJoystickDirection()
        {
            if (joystick.isPointerDown)
            {
                // While the joystick is held but centred, the previous direction is kept instead
                // of stopping.
                lastMovementDirection = joystick.JoystickPosition.Equals(Vector2.zero) ? lastMovementDirection : joystick.JoystickPosition;
                if (isCentreTap)
                {
                    centerTapTime = Time.time;
                }
            }
            else
            {
                // After release, the last direction is kept when always-move is on; otherwise the
                // joystick's current position is taken, and a zero there leads to a stop in
                // SendCurrentMovementDirection.
                lastMovementDirection = IsAlwaysMoveOn() ? lastMovementDirection : joystick.JoystickPosition;
            }
        }

        void OnPointerUp()
        {
            // Clears the direction only when isCentreTap is set and the release comes less than
            // WAIT_TIME_TO_STOP seconds after centerTapTime was last stamped during a hold.
            if(isCentreTap && Time.time - centerTapTime < WAIT_TIME_TO_STOP)
            {
                lastMovementDirection = Vector2.zero;
            }
        }

        /// <summary>
        /// Time a zero joystick direction was first seen; MinValue means the stop timer is idle.
        /// </summary>
        private DateTime requestStopTime = DateTime.MinValue;

        private void SendCurrentMovementDirection()
        {
            switch (GetCurrentMovementType())
            {
                case MovementType.JOYSTICK:
                    // A zero direction must persist for WAIT_TIME_TO_STOP before a stop is sent,
                    // and after that the stop is sent every frame. For example, zero at t=0 and
                    // t=0.3 sends nothing, and the stop goes out at t=0.5. Brief zero readings
                    // therefore do not halt the player.
                    if (lastMovementDirection == Vector2.zero)
                    {
                        if (requestStopTime == DateTime.MinValue)
                        {
                            requestStopTime = DateTime.Now;
                        }
                        else if ((DateTime.Now - requestStopTime).TotalSeconds >= WAIT_TIME_TO_STOP)
                        {
                            WorldService.Instance.UpdateDirection(lastMovementDirection);
                        }
                    }
                    else
                    {
                        // Any non-zero direction restarts the stop timer.
                        requestStopTime = DateTime.MinValue;
                        WorldService.Instance.UpdateMoveTowardPoint(GetPositionFromMoveDirection(lastMovementDirection));
                    }
                    break;
                case MovementType.TAP:
                {
                    // Tap mode sends a stop at once, without the joystick's delay.
                    if (lastMovementDirection == Vector2.zero)
                    {
                        WorldService.Instance.UpdateDirection(lastMovementDirection);
                    }
                    else
                    {
                        WorldService.Instance.UpdateMoveTowardPoint(GetPositionFromMoveDirection(lastMovementDirection));
                    }

                    break;
                }
            }
        }

        private MovementType GetCurrentMovementType()
        {
            return ConfigService.Instance.GetConfigEnum<MovementType>(ConfigNames.DEFAULT_CONTROLS);
        }
        
        private bool IsAlwaysMoveOn()
        {
            return ConfigService.Instance.GetConfigBool(ConfigNames.DEFAULT_ALWAYS_MOVE);
        }

        private ButtonPositionType GetButtonPositionType()
        {
            return ConfigService.Instance.GetConfigEnum<ButtonPositionType>(ConfigNames.DEFAULT_BUTTON_POSITION);
        }

        /// <summary>
        /// Maps a direction to a world point on a circle around the camera whose radius is the
        /// camera's full orthographic height. Both callers pass only non-zero directions, and a
        /// zero direction would return Vector2.zero.
        /// </summary>
        private Vector2 GetPositionFromMoveDirection(Vector2 direction)
        {
            if (!direction.Equals(Vector2.zero))
            {
                Vector2 circleCenter;
                float camSize = Camera.main.orthographicSize * 2;
                Vector2 camPosition = new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.y);

                circleCenter = LineCircleIntersection(camPosition, camSize, direction);
                return circleCenter;
            }
            return Vector2.zero;
        }

        
        public void OnPointerClick(PointerEventData eventData)
        {
            // Only joystick mode interprets clicks. The first click starts a 0.35 s wait, and a
            // second click before the wait ends cancels it and requests a split, so an egg is
            // requested only when no second click follows.
            if(GetCurrentMovementType() == MovementType.JOYSTICK)
            {
                Debug.Log("pointer click: " + eventData.clickCount + " time: " + eventData.clickTime);
                if(singleTap == null)
                {
                    lastClickTime = DateTime.Now;
                    singleTap = StartCoroutine(StartSingleTap());
                }
                else
                {
                    StopCoroutine(singleTap);
                    singleTap = null;
                    Debug.LogWarning("Double tap! " + (DateTime.Now - lastClickTime).TotalMilliseconds);
                    lastClickTime = DateTime.MinValue;
                    WorldService.Instance.RequestSplit();
                }
            }
        }

        private IEnumerator StartSingleTap()
        {
            yield return new WaitForSeconds(.35f);
            Debug.LogWarning("Single tap!");
            if (WorldService.Instance.IsValidPoopEggRequest())
            {
                WorldService.Instance.RequestEggPoop();
            }           
            // Cleared so the next click starts a fresh single-or-double decision.
            singleTap = null;
        }

        /// <summary>
        /// Scratch fields reused by LineCircleIntersection on every call.
        /// </summary>
        Vector3 centerToRayStart = Vector3.zero;
        float a;
        float b;
        float c;
        float discriminant;
        float t1;
        float t2;
        List<Vector3> hitPoints = new List<Vector3>();

        /// <summary>
        /// Solves |centerToRayStart + t·d|² = r² with the quadratic formula and returns the hit for
        /// the first stored non-negative root. Because centerToRayStart is zero, b is 0 and c is
        /// -r², so t = ±r/|d|. For example, orthographicSize 5 gives r = 10, and d = (0.6, 0.8)
        /// gives a = 1, a discriminant of √400 = 20, t1 = -10 and t2 = 10, so the result is the
        /// camera position + (6, 8).
        /// </summary>
        private Vector2 LineCircleIntersection(Vector2 center, float radius, Vector2 directionRay)
        {
            centerToRayStart = center - center; // Cam Position
            a = Vector3.Dot(directionRay, directionRay);
            b = 2 * Vector3.Dot(centerToRayStart, directionRay);
            c = Vector3.Dot(centerToRayStart, centerToRayStart) - radius * radius;

            discriminant = b * b - 4 * a * c;
            discriminant = Mathf.Sqrt(discriminant);
            t1 = (-b - discriminant) / (2 * a);
            t2 = (-b + discriminant) / (2 * a); 
            if(t1>=0 && t2 >=0)
            {
                hitPoints.Clear();
                hitPoints.Add(center + directionRay * t1);
                hitPoints.Add(center + directionRay * t2);
            }
            else
            {
                hitPoints.Clear();
                if (t1 >= 0)
                    hitPoints.Add(center + directionRay * t1);
                else if (t2 >=0)
                    hitPoints.Add(center + directionRay * t2);
            }
            return hitPoints[0];
        }

        private float centerTapTime;
        private bool isCentreTap;
    }
}
