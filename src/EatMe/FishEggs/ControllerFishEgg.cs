/*
 * Drives one pooled fish egg on screen. SetData stores the egg's data, switches on the art that
 * matches its type and starts a timed interpolation from the start position toward the end
 * position. FixedUpdate advances that interpolation on each physics step. The spawner feeds later
 * server frames through UpdatePosition, which begins a new segment from wherever the egg is now.
 * These methods share startMoveTime, moveStepLength and the two movement positions, and SetData
 * must run first because the others read the egg data and frameMoveStepLength.
 */
using System;
using Calleza.Packets;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Pool;
using EatMe.Skills;
using EatMe.Scripts.GameData;
using EatMe.Character;
using Calleza.Enums;
using EatMe.Scripts.Util;
using EatMe.UI.Helper;
using EatMe.Achievement;
using BranoVex.Audio;
using Spine.Unity;

using CharacterController = EatMe.Character.CharacterController;
using SkillType = EatMe.Skills.SkillType;

namespace EatMe.FishEggs
{
    public class ControllerFishEgg : MonoBehaviour, IPoolItem<FishEggData>
    {
        /// <summary>
        /// Z depth at which the spawner places eggs when they appear.
        /// </summary>
        public const float DepthZ = 5f;
        /// <summary>
        /// Number of frames the velocity is projected ahead when a moving egg gets a new target. It
        /// is also the number of frame lengths the move to that target takes.
        /// </summary>
        private const int MAX_EXTRAPOLATION_FRAME_COUNT = 60;

        public GameObject RegularPooArt;
        public GameObject FishHook;
        public GameObject FishShadow;
        public GameObject FishSuicide;
        public GameObject FishForceSplit;
        public GameObject Smoke;
        public Transform FishShadowArt; 

        public LineRenderer HookLine;

        private FishEggData _fishEggData;
        private Vector3 destination;
        private float lerpTime;
        private Vector3 TargetMovementPosition;
        private Vector3 StartMovementPosition;
        private float startMoveTime;
        private float frameMoveStepLength;
        private float moveStepLength;
        private GameObject _skillObject;
        private CharacterController fishForHook;
        private ObjectRotator regularPooRotator;

        /// <summary>
        /// Last server frame the spawner applied to this egg. It starts at -1 so that the first
        /// frame, even frame 0, passes the processedAtFrame &lt; frame check.
        /// </summary>
        public long processedAtFrame = -1;

        public event Action OnDestroyed;

        public FishEggData FishEggData {
            get { return _fishEggData; }
        }

        public long Id {
            get { return _fishEggData.FishEggId; }
        }

        void Awake()
        {
            regularPooRotator = RegularPooArt.GetComponentInChildren<ObjectRotator>(true);
        }

        public void SetData(FishEggData data)
        {
            // The frame duration divided by 1000 is the time one still segment takes. It must be
            // set before SetupStartPosition, which reads it through SetTargetMovementPosition.
            frameMoveStepLength = GameDataContainer.WorldData.FrameDuration/1000f; 
            _fishEggData = data;
            SetupPooArt();
            SetupStartPosition ();
        }

        public void Explode(float explosionRadius)
        {
            if (_skillObject == null)
                _skillObject = Instantiate(Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillType.AREA_DAMAGE.ToString()));

            _skillObject.name = SkillType.AREA_DAMAGE + "_" + Id;
            _skillObject.transform.position = gameObject.transform.position;

            _skillObject.transform.localScale = new Vector3(explosionRadius, explosionRadius, 1);

            _skillObject.SetActive(true);

            // Schedules the effect to be hidden after 500 task-manager units and its scale reset
            // to one, leaving the object ready for reuse.
            MonoSingleton<UnityTaskManager>.Instance.AddTask(StopSkillEffectOnMyPlayer, 500);
        }

        private void StopSkillEffectOnMyPlayer() {
            _skillObject.SetActive(false);
            _skillObject.transform.localScale = Vector3.one;
        }

        void FixedUpdate()
        {
            ProcessStepToTargetPosition();
        }

        void OnDestroy()
        {
            if (OnDestroyed != null) OnDestroyed();
        }

        void SetupPooArt()
        {
            // This may be null when the eater is not known locally. Each Setup method below then
            // only toggles its art.
            CharacterController eatingPlayer = MonoSingleton<CharacterManager>.Instance.GetCharacterController(_fishEggData.EaterId);

            SetupRegularPooArt(eatingPlayer);
            SetupHookArt(eatingPlayer);
            SetupShadowArt(eatingPlayer);
            SetupSuicidalArt(eatingPlayer);
            SetupForceSplitArt(eatingPlayer);
            SetupSmokeArt(eatingPlayer);
        }

        private void SetupSmokeArt(CharacterController eater)
        {
            if (Smoke != null && IsSmokeFish())
            {
                Smoke.SetActive(true);

                var skeletonRenderer = Smoke.GetComponentInChildren<Spine.Unity.SkeletonRenderer>();
                var skeletonColor = skeletonRenderer.skeleton.GetColor();
                // Smoke laid by the local player is drawn at 35% opacity; any other smoke is fully
                // opaque.
                skeletonColor.a = eater != null && eater.IsMyPlayer ? 0.35f : 1f;
                skeletonRenderer.skeleton.SetColor(skeletonColor);

                var animator = Smoke.GetComponentInChildren<Animator>();
                // Rebind resets the animator, so a reused pooled egg replays the smoke animation
                // from its start.
                animator.Rebind();
            }
        }

        void SetupForceSplitArt(CharacterController character = null)
        {
            if(FishForceSplit != null)
            {
                FishForceSplit.SetActive(IsForceSplitPoo());
                if(character != null)
                {
                    // A fish view with a negative y scale is mirrored, so the art's z angle is
                    // turned back by 180 degrees. For example, z 30 with scale y -1 gives the art
                    // a z of -150.
                    FishForceSplit.transform.rotation = (character.fishView.localScale.y < 0)
                        ? Quaternion.Euler(0, 0, character.fishView.rotation.eulerAngles.z - 180)
                        : character.fishView.rotation;
                }
            }
        }

        void SetupRegularPooArt(CharacterController character = null)
        {
            if(RegularPooArt != null)
            {
                RegularPooArt.SetActive(IsRegularFishPoo());
                regularPooRotator.enabled = IsRegularFishPoo();
            }
        }

        void SetupHookArt(CharacterController character = null)
        {
            if (FishHook != null)
            {
                FishHook.SetActive(IsFishHook());
                if (character != null)
                {
                    FishHook.transform.rotation = character.fishView.rotation;
                    this.fishForHook = character;

                    // Both line ends start at the eater, so the line has zero length until the
                    // first movement step moves end 1 to the egg.
                    HookLine.SetPosition (0, fishForHook.transform.position);
                    HookLine.SetPosition (1, fishForHook.transform.position);
                }
            }
        }

        void SetupShadowArt(CharacterController character = null)
        {
            if (FishShadow != null)
            {
                FishShadow.SetActive(IsShadowFish());
                if (character != null)
                {
                    FishShadow.transform.rotation = character.fishView.rotation;
                    FishShadow.transform.localScale = character.transform.localScale;
                    UpdateArtFlipByRotation(FishShadow.transform, FishShadowArt);
                }
            }
        }

        void SetupSuicidalArt(CharacterController character = null)
        {
            if (FishSuicide != null)
            {
                FishSuicide.SetActive(IsSuicidalFish());
                if (character != null)
                {
                    FishSuicide.transform.localRotation = character.transform.localRotation;
                    FishSuicide.transform.localScale = character.transform.localScale;
                }
            }
        }

        /// <summary>
        /// Explosion types use the force-split art, and they are also the types the spawner
        /// explodes on removal.
        /// </summary>
        bool IsForceSplitPoo()
        {
            return _fishEggData.type == FishEggType.EXPLOSION || _fishEggData.type == FishEggType.EXPLOSION_II;
        }

        bool IsFishHook()
        {
            return _fishEggData.type == FishEggType.HOOK;
        }

        bool IsRegularFishPoo()
        {
            return _fishEggData.type == FishEggType.REGULAR_POO || _fishEggData.type == FishEggType.POO_II;
        }

        bool IsShadowFish()
        {
            return _fishEggData.type == FishEggType.SHADOW;
        }

        bool IsSuicidalFish()
        {
            return _fishEggData.type == FishEggType.BOMB;
        }

        bool IsSmokeFish()
        {
            return _fishEggData.type == FishEggType.SMOKE;
        }

        void SetupStartPosition()
        {
            Vector3 velocity = new Vector2(_fishEggData.Velocity.X, _fishEggData.Velocity.Y);
            Vector3 startPosition = new Vector3(_fishEggData.StartPosition.X, _fishEggData.StartPosition.Y);
            Vector3 endPosition = new Vector3(_fishEggData.EndPosition.X, _fishEggData.EndPosition.Y);

            StartMovementPosition = startPosition;
            transform.position = startPosition;

            SetTargetMovementPosition(endPosition, velocity);
        }

        void ProcessStepToTargetPosition ()
        {
            if (moveStepLength > 0) {
                // This is the elapsed fraction of the segment. Vector3.Lerp clamps it to 0..1, so
                // once moveStepLength has passed the egg rests on the target. The guard above
                // skips movement while moveStepLength is 0, as it is before the first SetData.
                float disFrac = (Time.time - startMoveTime) / moveStepLength;
                Vector3 location = Vector3.Lerp (StartMovementPosition, TargetMovementPosition, disFrac);

                // A position that is NaN or outside half the world size on either axis is dropped,
                // and the egg stays where it was. With a world size of 100, the limit is ±50.
                float maxCoordinate = GameDataContainer.WorldData.WorldWidthAndHeight / 2f;

                //Add base check for Nan
                if (!float.IsNaN (location.x) && !float.IsNaN (location.y)
					&& Math.Abs (location.x) <= maxCoordinate && Math.Abs (location.y) <= maxCoordinate) {
                    transform.position = location;
                    if(fishForHook != null && IsFishHook())
                    {
                        HookLine.SetPosition(0, fishForHook.transform.position);
                        HookLine.SetPosition(1, location);
                    }

                    if (IsRegularFishPoo()) {
                        // The regular poo keeps spinning only while disFrac < 1, that is, while it
                        // is still moving toward the target.
                        regularPooRotator.enabled = disFrac < 1f;
                    }
                }
            }
        }

        public void UpdatePosition(Vector3 startPosition, Vector2 endPosition, Vector3 velocity)
        {
            // Advances the current segment first, so transform.position reflects where the egg is
            // now before the new segment starts from it.
            ProcessStepToTargetPosition();

            // Drift of more than 3 units from the server start snaps the egg to it; smaller errors
            // are smoothed by lerping from the current spot.
            if ((transform.position - startPosition).magnitude > 3)
            {
                transform.position = startPosition;
            }

            StartMovementPosition = transform.position;
            SetTargetMovementPosition(endPosition, velocity);
        }

        void SetTargetMovementPosition(Vector2 position, Vector3 velocity)
        {
            TargetMovementPosition = position;
            startMoveTime = Time.time;

            //Add Velocity
			if (velocity.magnitude != 0) {
				// A moving egg aims past the server end by velocity * 60 * FrameDuration and takes
				// 60 frame lengths to get there. With FrameDuration 50 and velocity (0.01, 0), the
				// target shifts 30 units in x and the segment lasts 3. A still egg reaches the end
				// in one frame length.
				TargetMovementPosition = TargetMovementPosition + velocity * MAX_EXTRAPOLATION_FRAME_COUNT * GameDataContainer.WorldData.FrameDuration;
				moveStepLength = frameMoveStepLength * MAX_EXTRAPOLATION_FRAME_COUNT;
			} else {
				moveStepLength = frameMoveStepLength;
			}
        }

        void UpdateArtFlipByRotation(Transform origin, Transform art)
        {
            //Flip Shadow Fish Egg Art By Y axis in case it gets upside down
            var scale = art.localScale;
            
            // eulerAngles.magnitude is the length of the whole euler vector, which equals the z
            // angle when x and y are 0. Between 90 and 270 the art's y scale is made negative: z
            // 180 flips, while z 45 does not.
            if(Mathf.Abs(origin.eulerAngles.magnitude) > 90 && Mathf.Abs(origin.eulerAngles.magnitude) < 270)
                scale.y = -Mathf.Abs(scale.y);
            else 
                scale.y = Mathf.Abs(scale.y);

            art.localScale = scale;
        }
    }
}
