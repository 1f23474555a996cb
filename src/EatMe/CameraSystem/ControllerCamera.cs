/*
 * Keeps an orthographic game camera framed on the followed character and all its split pieces, and
 * adds screen shake and a near-death post effect. Each LateUpdate calls RefreshCamera. While the
 * followed character is alive, RefreshCamera first eases the orthographic size toward a value
 * derived from the owner's total food eaten and split count. It then rebuilds the ProCamera2D
 * target list from the owner's current splits. When that list shrinks, follow smoothness is raised
 * and then decayed to zero by a task-manager task. Game state events toggle the whole camera
 * object: the lobby unfollows and hides it, and the table shows it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Com.LuisPedroFonseca.ProCamera2D;

using Calleza.Enums;
using Calleza.Packets;

using BranoVex.Util;
using BranoVex.Util.TaskManager;

using EatMe.Config;
using EatMe.Character;
using EatMe.GameState;
using EatMe.Scripts.Util;
using EatMe.Scripts.GameData;

namespace EatMe.CameraSystem
{
    using CharacterController = EatMe.Character.CharacterController;
    using GameState = Calleza.Enums.GameState;

    [RequireComponent(typeof(Camera))]
    public class ControllerCamera : MonoSingleton<ControllerCamera>
    {
        const float cameraFollowSpeed = 0.0f;
        /// <summary>
        /// Z written into the computed look-at point, so a framed position keeps the camera at this
        /// depth instead of the characters' own Z.
        /// </summary>
        const float CamDepthZ = -10f;
        static Vector3 DefaultCameraPosition = new Vector3(0, 0, CamDepthZ);

        /// <summary>
        /// Read from GameDataContainer on every access, so every size calculation uses the current
        /// settings.
        /// </summary>
        SettingsData settingsData { get { return GameDataContainer.SettingsData; } }


        bool aboutToDie;
        Vector3 velocity = Vector3.zero;
        Vector3 myCamPosition = Vector3.zero;

        Camera myCamera;
        /// <summary>
        /// Velocity state that Mathf.SmoothDamp updates through its ref parameter; it must persist
        /// across frames or the size easing restarts from rest each call.
        /// </summary>
        float camSizeDamp;
        public Camera GameCamera { get { return myCamera; } }

        private Vector3 position;
        public CharacterController followingCharacter;
        float targetSize;
        int foodCount;
        float newCameraSize;

        public float CurrentCameraSize { get { return myCamera.orthographicSize; } }
        
        IEnumerable<CharacterController> myCharacters;

        public bool IsShaking { get; private set; }

        /// <summary>
        /// Centre the shake jitters around, captured when ShakeCamera is called; runTime and
        /// stopTime are in seconds.
        /// </summary>
        Vector3 originalCameraPosition;
        float runTime = 0.0f;
        float quakeAmt;
        float stopTime = 1.25f;

        public MonoBehaviour[] ComponentsToEnableOnFollow;

        VignetteAndChromaticAberration vignetteAndChromaticAberration;
        BloomOptimized bloomOptimized;
        bool ShowDeathEffect = true;

        public Action OnFollowCharacter;

        ProCamera2D proCamera2D;
        /// <summary>
        /// Target count from the previous UpdateCameraPosition call, compared against the new count
        /// to detect splits disappearing.
        /// </summary>
        int lastCameraFollowTargetCount = 0;
        RepeatableTask smoothCameraTask;
        /// <summary>
        /// Starting follow smoothness for the decay in ActiveProCamera2DSmooth;
        /// ProCamera2DSmoothTime is how many seconds the decay to zero takes.
        /// </summary>
        public float ProCamera2DSmoothless = 0.15f;
        public float ProCamera2DSmoothTime = 0.5f;
        float smoothTimer = 0;
        Vector3 pp;
        float xMin;
        float yMin;
        float xMax;
        float yMax;
        /// <summary>
        /// Reads the config on every access, so a vibration setting change applies to the next
        /// shake.
        /// </summary>
        private bool IsVibrationEnabled { get { return MonoSingleton<ConfigService>.Instance.GetConfigBool(ConfigNames.DEFAULT_VIBRATION); } }

        /// <summary>
        /// Post effects are zeroed so they are invisible until ZoomInAboutToDie raises them. They
        /// are enabled only on Android; on other platforms the components stay disabled, although
        /// ZoomInAboutToDie still writes their values.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            proCamera2D = GetComponent<ProCamera2D>();

            bloomOptimized = GetComponent<BloomOptimized>();
            vignetteAndChromaticAberration = GetComponent<VignetteAndChromaticAberration>();
            vignetteAndChromaticAberration.intensity = 0f;
            vignetteAndChromaticAberration.blur = 0f;
            vignetteAndChromaticAberration.blurSpread = 0f;
            vignetteAndChromaticAberration.chromaticAberration = 0f;

            bloomOptimized.intensity = 0f;
            bloomOptimized.blurSize = 0f;
            bloomOptimized.blurIterations = 0;

            vignetteAndChromaticAberration.enabled = (Application.platform == RuntimePlatform.Android);
            bloomOptimized.enabled = (Application.platform == RuntimePlatform.Android);
        }

        public bool IsFollowoingCharacter(CharacterController controller)
        {
            // Compares EaterId rather than references, so a different controller carrying the same
            // id counts as followed; either side being null gives false.
            return controller != null && followingCharacter != null && controller.EaterId == followingCharacter.EaterId;
        }

        public void FollowCharacter(CharacterController character)
        {
            // A null character is ignored, and the current target stays as it is.
            if (character != null)
            {
                followingCharacter = character;
                // Ends any shake and frames the new character right away instead of waiting for
                // the next LateUpdate.
                IsShaking = false;
                RefreshCamera();
                aboutToDie = false;
                if (OnFollowCharacter != null)
                {
                    OnFollowCharacter();
                }
            }
        }
        public void UnfollowCharacter()
        {
            if (followingCharacter != null)
            {
                // Clearing the targets stops ProCamera2D following; size easing also stops,
                // because RefreshCamera requires a followed character.
                proCamera2D.RemoveAllCameraTargets();
                followingCharacter = null;
                targetSize = settingsData.DefaultCamSize;
            }
        }
        /// <summary>
        /// Sets strong vignette, blur, chromatic aberration and bloom values when status is true,
        /// and zeroes them all when it is false.
        /// </summary>
        public void ZoomInAboutToDie(bool status)
        {
            aboutToDie = status;
            if (ShowDeathEffect)
            {
                vignetteAndChromaticAberration.intensity = status ? 5.0f : 0f;
                vignetteAndChromaticAberration.blur = status ? 2 : 0;
                vignetteAndChromaticAberration.blurSpread = status ? 1.2f : 0f;
                vignetteAndChromaticAberration.chromaticAberration = status ? 20 : 0;

                bloomOptimized.intensity = status ? .45f : 0f;
                bloomOptimized.blurSize = status ? 5.5f : 0f;
                bloomOptimized.blurIterations = status ? 3 : 0;
            }
        }
        /// <summary>
        /// Size is updated before position. Nothing changes when there is no target or the target
        /// is dead, so the camera keeps its last framing after death.
        /// </summary>
        public void RefreshCamera()
        {
            if (IsFollowingActivePlayer())
            {
                UpdateCameraSize();
                UpdateCameraPosition();
            }
        }
        /// <summary>
        /// Duration is in milliseconds: 1250 becomes stopTime 1.25 seconds, counted down by Update.
        /// </summary>
        public void ShakeCamera(float shakeDuration)
        {
            originalCameraPosition = transform.position;
            runTime = 0f;
            stopTime = shakeDuration / 1000f;
            IsShaking = true;
            BranoVex.Util.Debug.Log("#camera IsVibrationEnabled : " + IsVibrationEnabled);
            if (IsVibrationEnabled) Handheld.Vibrate();
        }

        void Start()
        {
            myCamera = GetComponent<Camera>();
            // The handler stays subscribed while the object is deactivated in the lobby, which is
            // how the TABLE state can reactivate it; only OnDestroy removes it.
            GameStateService.Instance.OnGameStateUpdated += OnStateUpdated;
        }
        void Update()
        {
            //shake
            if (IsShaking)
            {
                runTime += Time.deltaTime;
                // Shaking ends once accumulated deltaTime reaches stopTime, measured from the
                // runTime reset in ShakeCamera.
                if (runTime >= stopTime)
                {
                    IsShaking = false;
                }
            }
        }
        void OnDestroy()
        {
            GameStateService.Instance.OnGameStateUpdated -= OnStateUpdated;
        }

        void LateUpdate()
        {
            // Runs in LateUpdate so framing uses character positions already updated this frame.
            RefreshCamera();

            // Keyboard B starts a 1250 ms shake.
            if (Input.GetKeyDown(KeyCode.B))
            {
                ShakeCamera(1250);
            }
            if (IsShaking)
            {
                // Each frame picks a random sign per axis for an offset from the captured
                // position, then lerps the current X and Y toward it by 8 times deltaTime, leaving
                // Z unchanged.
                quakeAmt = UnityEngine.Random.Range(800, 1000);
                pp = originalCameraPosition;
                pp.x += quakeAmt * UnityEngine.Random.Range(0, 1000) % 2 == 0 ? 1 : -1;
                pp.y += quakeAmt * UnityEngine.Random.Range(0, 1000) % 2 == 0 ? 1 : -1;
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, pp.x, Time.deltaTime * 8), Mathf.Lerp(transform.position.y, pp.y, Time.deltaTime * 8), transform.position.z);
            }
        }
        /// <summary>
        /// Any earlier decay task is cancelled first, so only one task writes the smoothness
        /// values. With the defaults 0.15 and 0.5, a timer of 0.25 gives (1 - 0.5) * 0.15 = 0.075.
        /// The smoothness reaches 0 once the timer passes 0.5.
        /// </summary>
        void ActiveProCamera2DSmooth()
        {
            if (smoothCameraTask != null)
            {
                smoothCameraTask.Cancel();
                smoothCameraTask = null;
            }
            smoothTimer = 0;
            proCamera2D.HorizontalFollowSmoothness = ProCamera2DSmoothless;
            proCamera2D.VerticalFollowSmoothness = ProCamera2DSmoothless;
            smoothCameraTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(() =>
           {
               smoothTimer += Time.deltaTime;

               if (smoothTimer >= ProCamera2DSmoothTime)
               {
                   proCamera2D.HorizontalFollowSmoothness = 0;
                   proCamera2D.VerticalFollowSmoothness = 0;
               }
               else
               {
                   proCamera2D.HorizontalFollowSmoothness = (1 - smoothTimer / ProCamera2DSmoothTime) * ProCamera2DSmoothless;
                   proCamera2D.VerticalFollowSmoothness = (1 - smoothTimer / ProCamera2DSmoothTime) * ProCamera2DSmoothless;
               }
               // Returns whether the timer is still below ProCamera2DSmoothTime; the value is
               // false from the frame that wrote smoothness 0.
               return smoothTimer < ProCamera2DSmoothTime;
           });
        }
        void UpdateCameraPosition()
        {
            if (followingCharacter != null)
            {
                // Targets are rebuilt from scratch on every refresh, so splits that appear or
                // vanish are picked up within a frame.
                myCharacters = CharacterManager.Instance.GetAllSplitCharactersForOwner(followingCharacter.OwnerId);
                proCamera2D.RemoveAllCameraTargets();
                var followedCharacters = myCharacters.ToList();
                followedCharacters.ForEach((character) =>
                {
                    proCamera2D.AddCameraTarget(character.transform);
                });
                // Only a drop in count triggers smoothing, for example 3 targets to 2. Growth from
                // a split adds targets without it.
                if(lastCameraFollowTargetCount > followedCharacters.Count)
                {
                    ActiveProCamera2DSmooth();
                }
                lastCameraFollowTargetCount = followedCharacters.Count;
            }
        }
        void UpdateCameraSize()
        {
            // Size = DefaultCamSize + (1 - (1/CamConstant1)^((food - 1)/CamConstant2)) *
            // CamConstant3, multiplied by the split factor. With food 1 the exponent is 0, the
            // power is 1, and the size is DefaultCamSize times the factor.
            foodCount = CharacterManager.Instance.GetTotalFoodEatenCountForOwner(followingCharacter.OwnerId);

            newCameraSize = settingsData.DefaultCamSize + (1 - Mathf.Pow(1 / settingsData.CamConstant1, (foodCount - 1) / settingsData.CamConstant2)) * settingsData.CamConstant3;
            newCameraSize *= GetCameraMultiplierForSplits(CharacterManager.Instance.GetNumberOfSplits(followingCharacter.OwnerId));

            // With no food eaten, the formula result is discarded and DefaultCamSize is used
            // without the split multiplier.
            targetSize = foodCount > 0 ? newCameraSize : settingsData.DefaultCamSize;
            // The 0.01 dead band stops SmoothDamp from writing tiny corrections every frame once
            // the size is close; the 0.05 second smooth time makes the zoom settle quickly.
            if (Math.Abs(myCamera.orthographicSize - targetSize) > 0.01f) myCamera.orthographicSize = Mathf.SmoothDamp(myCamera.orthographicSize, targetSize, ref camSizeDamp, 0.05f);
        }

        public bool IsFollowingActivePlayer()
        {
            return followingCharacter != null && followingCharacter.IsAlive;
        }
        /// <summary>
        /// Maps split counts 1 to 8 to their configured multipliers; any other count, including 0,
        /// uses 1 and leaves the size unscaled.
        /// </summary>
        float GetCameraMultiplierForSplits(int splits)
        {
            switch (splits)
            {
                case 1: return settingsData.SplistCamMult1;
                case 2: return settingsData.SplistCamMult2;
                case 3: return settingsData.SplistCamMult3;
                case 4: return settingsData.SplistCamMult4;
                case 5: return settingsData.SplistCamMult5;
                case 6: return settingsData.SplistCamMult6;
                case 7: return settingsData.SplistCamMult7;
                case 8: return settingsData.SplistCamMult8;
            }
            return 1;
        }
        /// <summary>
        /// With several splits, returns the centre of their bounding box at CamDepthZ: splits at x
        /// 2 and x 6 give x 4. A single split's position is used as-is. A null result keeps the
        /// previously computed point.
        /// </summary>
        Vector3 GetCameraLookingAtPosition()
        {
            myCharacters = CharacterManager.Instance.GetAllSplitCharactersForOwner(followingCharacter.OwnerId);
            if (myCharacters != null)
            {
                if (myCharacters.Count() > 1)
                {
                    xMin = GetMinPosition(myCharacters, pos => pos.x);
                    yMin = GetMinPosition(myCharacters, pos => pos.y);
                    xMax = GetMaxPosition(myCharacters, pos => pos.x);
                    yMax = GetMaxPosition(myCharacters, pos => pos.y);

                    myCamPosition.x = (xMin + xMax) / 2.0f;
                    myCamPosition.y = (yMin + yMax) / 2.0f;
                    myCamPosition.z = CamDepthZ;
                }
                else
                {
                    myCamPosition = myCharacters.First().transform.position;
                }
            }

            return myCamPosition;
        }

        /// <summary>
        /// Aggregate keeps whichever character has the smaller selected coordinate, then returns
        /// that coordinate. An empty sequence makes Aggregate throw.
        /// </summary>
        float GetMinPosition(IEnumerable<CharacterController> characters, Func<Vector3, float> getPosition)
        {
            return getPosition(characters.Aggregate((a, b) =>
            {
                return getPosition(a.transform.position) < getPosition(b.transform.position) ? a : b;
            }).transform.position);
        }
        /// <summary>
        /// Same as GetMinPosition but keeps the larger coordinate.
        /// </summary>
        float GetMaxPosition(IEnumerable<CharacterController> characters, Func<Vector3, float> getPosition)
        {
            return getPosition(characters.Aggregate((a, b) =>
            {
                return getPosition(a.transform.position) > getPosition(b.transform.position) ? a : b;
            }).transform.position);
        }

        void OnStateUpdated(GameState newState)
        {
            switch (newState)
            {
                // The lobby drops the target and deactivates the camera object, which also stops
                // its Update and LateUpdate. OFFLINE leaves everything unchanged.
                case GameState.LOBBY:
                    UnfollowCharacter();
                    DisableWorldCamera();
                    break;
                case GameState.OFFLINE:
                    break;
                case GameState.TABLE:
                    EnableWorldCamera();
                    break;
            }
        }

        void EnableWorldCamera()
        {
            gameObject.SetActive(true);
        }

        void DisableWorldCamera()
        {
            gameObject.SetActive(false);
        }
    }
}
