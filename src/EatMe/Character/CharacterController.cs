/*
 * Drives the on-screen view of one fish from server eater data: position, facing, size, evolution
 * visuals, effects and skill components. Awake builds the FishScaler and FishView transforms,
 * Start parents them under the root, and InitializeCharacter loads an EaterData packet and sets
 * IsAlive. While alive and the game state is TABLE, FixedUpdate moves the fish along the current
 * server segment, turns FishView toward the direction of travel and eases the scale toward a
 * target derived from the food count. UpdatePosition starts new segments, and setting IsAlive to
 * false runs the teardown in onDisable. Skills live as components on this GameObject and are
 * tracked in one list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using Calleza.Packets;
using BranoVex.Audio;
using BranoVex.Util;
using EatMe.Config;
using EatMe.Skills;
using EatMe.DeathEffect;
using EatMe.FishCollection;
using EatMe.GameState;
using EatMe.Achievement;
using EatMe.UI.Game;
using Spine.Unity;

namespace EatMe.Character {
    public class CharacterController : MonoBehaviour {

        private static Color MILD_RED_COLOR = new Color(200,0,0);
        private Calleza.Packets.EaterData eaterData;
        public SpriteRenderer Glow;

        /// <summary>
        /// Reset to -1 whenever the character is torn down in onDisable.
        /// </summary>
        public long processedAtFrame = -1;

        /// <summary>
        /// The current movement segment. FixedUpdate lerps from StartMovementPosition to
        /// TargetMovementPosition over moveStepLength seconds, counted from startMoveTime.
        /// frameMoveStepLength is one server frame in seconds.
        /// </summary>
        private Vector3 TargetMovementPosition;
        private Vector3 StartMovementPosition;
        private float startMoveTime;
        private float moveStepLength, frameMoveStepLength;

        public GameObject fishShellPrefab;
        public GameObject evolutionEffect;
        private bool isFishProtectingByShell;
        private SkeletonAnimation evoEffectAnimation;

        /// <summary>
        /// Degrees per second for RotateTowards. With a fixed step of 0.02 s the fish can turn at
        /// most 20 degrees per physics step.
        /// </summary>
        private float turnSpeed = 1000f;
        private const int MAX_EXTRAPOLATION_FRAME_COUNT = 60;
        /// <summary>
        /// Distance above which UpdatePosition stops continuing from the local position and snaps
        /// the fish to the server start position.
        /// </summary>
        private static float maxClientServerPositionDifference = 5f;

        private float eatingStartTimeSeconds;
        private bool isDamageEffectActive;

        private List<BaseSkill> skills;
        private ControllerLayer layer;

        public Transform fishView;
        public Transform fishScaler;

        public float deathEffectLifetime;

        public TrailRenderer tail;
        public GameObject electricEffectPrefab;

        GameObject shockEffect = null;

        CircleCollider2D _collider;

        /// <summary>
        /// Cache for FishSkillType, keyed by the FishEvolutionUniqueId it was looked up for, so the
        /// lookup runs again after an evolution change.
        /// </summary>
        private SkillType _fishSkillType = SkillType.NONE;
        private int _fishSkillEvolutionUniqueId = -1;
        private bool isFoodCountAmendedBySkill = false;

        [Serializable]
        public enum TestEvolveEvo {
            Evo_1 = 1,
            Evo_2 = 2,
        }

        public TestEvolveEvo EvoToTest;

        /// <summary>
        /// Zero means the cooldown has not been loaded yet. FishSkillType sets it back to zero
        /// whenever it fetches a new skill type.
        /// </summary>
        private float _fishSkillCooldownInSeconds = 0;

        public SpriteRenderer Crown;

        public enum AnimationNames {
            Entry,
            Idle,
            Swim,
            Omnom_small,
            Omnom,
            Puke,
            Merge,
        }

        private bool isAlive;
        private Vector3 initialNameScale;
        private bool isVisible;
        private List<TextMesh> playerName;
        public Color32 maxColor;
        public Color32 minColor;
        /// <summary>
        /// Static, so every instance shares these. Each Awake rebuilds both from its own minColor:
        /// the local player's fish fades to alpha 0.4, other fish fade to alpha 0.
        /// </summary>
        private static Color invisibleColor,  invisibleNotMyPlayerColor;

        public ParticleSystem bubbles;
        public Vector2 bubblerate;

        /// <summary>
        /// Stops only the active-skill animation on the current evolution's controller. Skill
        /// components are left untouched.
        /// </summary>
        internal void DeactivateSkill()
        {
            animationController.DeactivateActiveSkillAnimation();
        }

        private AudioSource audioSource;
        private Vector3 newMovementPosition, updatedPosition, moveDirection;
        private float worldMaxCoord;

        /// <summary>
        /// Particle-size component that Awake adds to the bubbles object, resized with the fish in
        /// UpdateNameAndTailScale.
        /// </summary>
        private particleSize bubbleParticleSize;
        /// <summary>
        /// Handles of the ToggleFishView coroutines started by PlayBlinkEffect, kept so
        /// ResetBlinkEffect can stop them.
        /// </summary>
        private List<Coroutine> blinkEffectRoutines;
        private bool IsDancePartyAffected = false;
        private float DancePartyRotateInAngle;
        private bool IsFlashShaderEnable = false;
        /// <summary>
        /// currScale is the displayed size, which SmoothDamp moves toward targetScale. scaleDamp is
        /// the velocity that SmoothDamp carries between calls.
        /// </summary>
        private float currScale, targetScale, scaleDamp;
        private googlyEyes fishEyes;
        private GameObject AffectedConfusionEffect;

        /// <summary>
        /// One controller per evolution, indexed by the evolution id. The animationController
        /// property picks the entry for the current EvolutionId, so the array needs an entry for
        /// every evolution a fish can reach.
        /// </summary>
        public CharacterAnimationController[] EvolutionAnimationControllers;

        public Calleza.Packets.EaterData EaterData {
            get { return eaterData; }
        }

        /// <summary>
        /// Packs fish and evolution into one key, for example FishId 3 at evolution 2 gives 32.
        /// Keys stay distinct while the evolution is between 0 and 9.
        /// </summary>
        public int FishEvolutionUniqueId {
            get { return eaterData.FishId * 10 + eaterData.evolution; }
        }

        public bool IsFishProtectingByShell {
            get { return isFishProtectingByShell; }
        }

        public sbyte FishId {
            get { return eaterData.FishId; }
        }

        public long OwnerId {
            get { return eaterData.OwnerId; }
        }

        public long EaterId {
            get { return eaterData.EaterId; }
        }

        public int FoodEatenCount {
            get { return eaterData.FoodCount; }
        }

        /// <summary>
        /// Divides the food count by the SIZE stat of the selected fish set's current evolution
        /// skill, but only for the local player and only when the amended flag is set. For example,
        /// 25 food with a stat of 2.0 gives floor(12.5) = 12. A stat of zero or less falls back to
        /// the raw count.
        /// </summary>
        public int EvolutionFoodCount {
            get {
                if (IsMyPlayer && isFoodCountAmendedBySkill) {
                    float sizeStat = Singleton<FishCollectionService>.Instance.SelectedFishSet.GetEvolutionInfo(eaterData.evolution).data.skill.GetStatValue(Calleza.Enums.SkillStatType.SIZE);
                    if (sizeStat > 0f)
                        return Mathf.FloorToInt(FoodEatenCount / sizeStat);
                }
                return FoodEatenCount;
            }
        }

        public sbyte EvolutionId {
            get { return eaterData.evolution; }
        }

        public Vector3 FishViewEulerAngles {
            get { return fishView.eulerAngles; }
        }

        public string PlayerName {
            get { return string.IsNullOrEmpty(eaterData.Name) ? string.Empty : eaterData.Name; }
        }

        public string DisplayName {
            // Debug builds add the food count after the name, for example "Name|42", which makes
            // the count visible in play.
            get { return UnityEngine.Debug.isDebugBuild ? PlayerName + "|" + FoodEatenCount : PlayerName; }
        }

        public SkillType FishSkillType {
            get {
                // Looks the skill up again when none is cached or when the evolution has changed
                // since the last lookup, and then clears the cached cooldown. If the service
                // returns NONE, the lookup repeats on every access.
                if (_fishSkillType == SkillType.NONE || _fishSkillEvolutionUniqueId != FishEvolutionUniqueId) {
                    _fishSkillEvolutionUniqueId = FishEvolutionUniqueId;
                    _fishSkillType = ServiceSkills.Instance.GetFishSkill(FishEvolutionUniqueId);
                    _fishSkillCooldownInSeconds = 0f;
                }
                return _fishSkillType;
            }
        }

        public float FishSkillCooldownInSeconds {
            get {
                // Reads FishSkillType first so that an evolution change clears the cached cooldown
                // before the zero check below. A cooldown of zero from the service is fetched
                // again on every read.
                var skillType = FishSkillType;
                if (_fishSkillCooldownInSeconds == 0f)
                    _fishSkillCooldownInSeconds = ServiceSkills.Instance.GetSkillCooldownInSeconds(skillType);
                return _fishSkillCooldownInSeconds;
            }
        }

        public bool IsAlive {
            get { return isAlive; }
            set {
                // The field is set before onDisable runs, so code called during teardown already
                // sees IsAlive as false. Setting true does nothing else.
                isAlive = value;
                if (!value)
                    onDisable();
            }
        }

        public bool IsVisible {
            get { return isVisible; }
            private set { isVisible = value; }
        }

        public bool GodModeEnabled {
            // True while the current render frame has not passed GodModeTillFrame; the last
            // protected frame counts as well.
            get { return eaterData.GodModeTillFrame >= WorldService.Instance.CurrentRenderFrame; }
        }

        public float FishScale {
            get { return targetScale; }
        }

        public bool IsMyPlayer {
            get { return eaterData.OwnerId == WorldService.Instance.PlayerId; }
        }

        // Use this for initialization
        void Awake() {
            // Every child TextMesh is treated as a name label. The code below uses playerName[0],
            // so the prefab needs at least one TextMesh.
            fishEyes = GetComponentInChildren<googlyEyes>();
            tail = GetComponentInChildren<TrailRenderer>();
            playerName = GetComponentsInChildren<TextMesh>().ToList();
            layer = GetComponent<ControllerLayer>();
            bubbleParticleSize = bubbles.gameObject.AddComponent<particleSize>();

            skills = new List<BaseSkill>();

            blinkEffectRoutines = new List<Coroutine>();
            initialNameScale = playerName[0].transform.localScale;
            playerName[0].transform.localScale = initialNameScale;
            currScale = 0;
            invisibleNotMyPlayerColor = invisibleColor = minColor;
            invisibleColor.a = 0.4f;
            invisibleNotMyPlayerColor.a = 0f;

            SetCrown(null);

            // Placeholder data so the property getters can read eaterData before
            // InitializeCharacter supplies the real packet.
            eaterData = new Calleza.Packets.EaterData();
            // Both transforms are new GameObjects created here, replacing any references set in
            // the inspector. Start places them in the hierarchy.
            fishView = new GameObject("FishView").transform;
            fishScaler = new GameObject("FishScaler").transform;
            evoEffectAnimation = evolutionEffect.GetComponent<SkeletonAnimation>();
        }

        // Use this for initialization
        void Start() {
            // Builds root → FishScaler → FishView → evolution controllers. The name, shell, glow
            // and evolution effect sit under FishScaler, so they grow with the fish but do not
            // turn with FishView, which is the only transform that UpdateSpriteRotation rotates.
            fishScaler.transform.parent = transform;
            SetFishScale(Vector3.one);
            fishScaler.localPosition = Vector3.zero;
            fishView.transform.parent = fishScaler.transform;
            fishView.localScale = Vector3.one;
            fishView.localPosition = Vector3.zero;
            playerName[0].transform.parent = fishScaler.transform;

            for (int i = 0; i < EvolutionAnimationControllers.Length; i++) {
                var controller = EvolutionAnimationControllers[i];
                controller.transform.parent = fishView.transform;
                controller.transform.localPosition = Vector3.zero;
                // Only the controller whose index equals the current EvolutionId is initialized as
                // active.
                controller.Initialize(i == EvolutionId, eaterData.skinId);
            }

            fishShellPrefab.transform.parent = fishScaler.transform;
            Glow.transform.parent = fishScaler.transform;
            evolutionEffect.transform.parent = fishScaler.transform;
            evolutionEffect.SetActive(false);
        }

        void FixedUpdate()
        {
            // Movement, rotation and scaling run only for a live fish in the TABLE state. Rotation
            // reads the same segment that the movement step interpolates.
            if (IsAlive && GameStateService.Instance.CurrentState == Calleza.Enums.GameState.TABLE)
            {
                ProcessStepToTargetPosition();
                UpdateSpriteRotation();
                UpdateScaleToTargetScale();
            }
        }

        /// <summary>
        /// Turns the current evolution's renderers and the name labels on or off. When switched on,
        /// the shell is shown only if god mode is still running.
        /// </summary>
        private void UpdateRenderersStatus(bool status, SByte skinId) {
            animationController.Initialize(status, skinId);
            if (playerName != null)
                playerName.ForEach((TextMesh mesh) => { mesh.gameObject.SetActive(status); });

            if (!status)
               StatusShellEffect(false);
            else if (GodModeEnabled)
                StatusShellEffect(true);
        }

        /// <summary>
        /// Runs when IsAlive is set to false. It stops all coroutines (blink, god mode, evolution
        /// effect), drops the seaweed shock and skills, hides the renderers, and resets the scale
        /// to one with currScale at zero. The next InitializeCharacter therefore grows the fish
        /// from zero instead of from its old size.
        /// </summary>
        private void onDisable() {
            this.StopAllCoroutines();
            FreedFromSeaWeed();
            DeactivateAllSkills();
            UpdateRenderersStatus(false, 0);
            processedAtFrame = -1;

            SetFishScale(Vector3.one);
            currScale = 0;

            isDamageEffectActive = false;
            IsDancePartyAffected = false;
            bubbles.gameObject.SetActive(false);
            tail.gameObject.SetActive(false);
            if (_collider != null)
                _collider.enabled = false;

            SetCrown(null);
            if (IsFlashShaderEnable) {
                UpdateRenderersFlashAmount(0);
            }
            Glow.enabled = false;
        }

        void OnDestroy() {
            this.StopAllCoroutines();
        }

        /// <summary>
        /// Every blinkInterval seconds this starts a fade that alternates direction, then restores
        /// full colour. For example, a total of 1.0 with an interval of 0.5 starts two fades, at 0
        /// s and 0.5 s, and resets at 1.0 s.
        /// </summary>
        IEnumerator PlayBlinkEffect(float totalDuration, float blinkInterval = 0.5f) {
            float activeBlinkDuration = 0f;

            bool visible = true;
            while (activeBlinkDuration < totalDuration) {
                blinkEffectRoutines.Add(StartCoroutine(ToggleFishView(visible, blinkInterval)));
                yield return new WaitForSeconds(blinkInterval);
                visible = !visible;
                activeBlinkDuration += blinkInterval;
            }

            ResetBlinkEffect();
        }

        /// <summary>
        /// Stops any fades still running and restores maxColor, so the fish never stays partly
        /// faded.
        /// </summary>
        private void ResetBlinkEffect() {
            if (blinkEffectRoutines.Any()) {
                blinkEffectRoutines.ForEach((Coroutine cr) => StopCoroutine(cr));
                blinkEffectRoutines.Clear();
            }

            UpdateRenderers(maxColor);
        }

        IEnumerator PlayGodModeEffect() {
            // Remaining god-mode frames times the frame length in seconds. For example, 30 frames
            // at a FrameDuration of 50 give 1.5 s of shell.
            var godModeEndTime = (eaterData.GodModeTillFrame - WorldService.Instance.CurrentRenderFrame) *
                (GameDataContainer.WorldData.FrameDuration / 1000.0f);
            StatusShellEffect(true);
            yield return new WaitForSeconds(godModeEndTime);
            StatusShellEffect(false);
        }

        /// <summary>
        /// When visible is true this fades from maxColor to minColor, otherwise from minColor to
        /// maxColor. Color32.Lerp clamps t, so the final call lands exactly on the end colour. With
        /// totalTime zero the loop is skipped and only the start colour is set.
        /// </summary>
        IEnumerator ToggleFishView(bool visible, float totalTime = 0f) {

            Color32 min = minColor;
            Color32 max = maxColor;

            if (visible) {
                min = maxColor;
                max = minColor;
            }

            Color32 newColor = min;
            float time = 0.0f;

            while (time < totalTime) {
                UpdateRenderers(newColor);
                yield return new WaitForEndOfFrame();
                time += Time.deltaTime;
                newColor = Color32.Lerp(min, max, time / totalTime);
            }

            UpdateRenderers(newColor);
        }

        public void UpdateRenderersFlashAmount(float amount) {
        }

        private void UpdateRenderers(Color color) {
            animationController.SetColor(color);
        }

        private void ProcessStepToTargetPosition() {
            // A moveStepLength of zero means no segment has been set yet, so the fish does not
            // move.
            if (moveStepLength > 0) { // for reconnected players start position and target position will be same
                // Vector3.Lerp clamps step to 0..1, so once the segment time has passed the fish
                // rests on the target until the next UpdatePosition.
                var step = (Time.time - startMoveTime) / moveStepLength;
                newMovementPosition = Vector3.Lerp(StartMovementPosition, TargetMovementPosition, step);
                updatedPosition = transform.position;

                // Each axis is applied separately and only if it is a number inside
                // ±worldMaxCoord. For example, with a world size of 200 the limit is 100, and a
                // lerped x of 101 keeps the old x while y still moves.
                if (!float.IsNaN(newMovementPosition.x) && Math.Abs(newMovementPosition.x) <= worldMaxCoord)
                    updatedPosition.x = newMovementPosition.x;
                if (!float.IsNaN(newMovementPosition.y) && Math.Abs(newMovementPosition.y) <= worldMaxCoord)
                    updatedPosition.y = newMovementPosition.y;

                // Swimming animation and the edge wave sound are triggered only when the position
                // actually changes in this step.
                if (transform.position != updatedPosition) {
                    PlaySwimAnimation();
                    UpdateAmbientWave();
                }

                transform.position = updatedPosition;
            }
        }

        private void UpdateSpriteRotation() {
            if (moveStepLength > 0) {
                moveDirection = TargetMovementPosition - StartMovementPosition;
                // A segment as long as a single frame comes from a zero-velocity update in
                // SetTargetMovementPosition. Skipping it keeps the last heading while the fish is
                // stopped.
                if (moveDirection != Vector3.zero && Math.Abs(moveStepLength - frameMoveStepLength) > 0.01f) {
                    float angle = Mathf.Atan2(moveDirection.y, moveDirection.x) * Mathf.Rad2Deg;
                    fishView.rotation = Quaternion.RotateTowards(fishView.rotation, Quaternion.Euler(0, 0, angle), turnSpeed * Time.fixedDeltaTime);

                    // With rotation only about z, the magnitude of the Euler angles is the z
                    // angle. Between 90 and 270 degrees the fish faces left, so y is flipped to
                    // keep the sprite upright.
                    if (Mathf.Abs(fishView.eulerAngles.magnitude) > 90 && Mathf.Abs(fishView.eulerAngles.magnitude) < 270)
                        fishView.localScale = new Vector3(1, -1, 1);
                    else
                        fishView.localScale = new Vector3(1, 1, 1);

                    // Mirrors the confusion effect the same way, so it matches the fish's flip.
                    if (AffectedConfusionEffect != null)
                        AffectedConfusionEffect.transform.localScale = fishView.localScale;
                }
            }
        }

        /// <summary>
        /// Order matters here. eaterData must be set before any getter is read, and
        /// frameMoveStepLength must be set before SetupStartPosition builds the segment. The render
        /// status reads the new evolution's controller before UpdateEvolution initializes every
        /// controller, and IsAlive is set last so FixedUpdate only runs once setup is complete.
        /// </summary>
        public void InitializeCharacter(Calleza.Packets.EaterData _eaterData) {
            eaterData = _eaterData;
            frameMoveStepLength = (GameDataContainer.WorldData.FrameDuration / 1000.0f);
            // Half the world size, because the world spans ±worldMaxCoord. For example, 200 gives
            // 100.
            worldMaxCoord = (GameDataContainer.WorldData.WorldWidthAndHeight / 2.0f);
            SetName(DisplayName);

            SetupStartPosition();
            ResetAnimator();

            UpdateScale();
            // Takes one SmoothDamp step from currScale right away, so the fish starts growing on
            // the first frame.
            UpdateScaleToTargetScale();

           UpdateRenderersStatus(true, eaterData.skinId);
            UpdateRenderers(maxColor);

            UpdateEvolution(_eaterData.evolution);

            AddCollider();
            tail.gameObject.SetActive(IsMyPlayer);
            bubbles.gameObject.SetActive(IsMyPlayer);

            if (GodModeEnabled)
                StartCoroutine(PlayGodModeEffect());
            else
                StatusShellEffect(false);

            IsAlive = true;

            if (IsMyPlayer) // Debug
                BranoVex.Util.Debug.LogFormat("InitializeCharacter Evolution:{0} | Food:{1} | Target Scale:{2}<<{3} | Current Scale:{4} | EaterId:{5}", _eaterData.evolution, _eaterData.FoodCount, targetScale, currScale, fishScaler.localScale, eaterData.EaterId);
        }

        void UpdateSkin(SByte skinId) {
            animationController.SetSkinId(skinId);
        }

        /// <summary>
        /// Without evolve, every controller is reinitialized so that only the one at evolutionId is
        /// active, and the id is then stored. With evolve, the old controller plays its evolve
        /// animation first. Its callback hides that controller, stores the new id so
        /// animationController switches to the new controller, then shows it and plays the merge
        /// animation. The effect hides itself after 1.5 s, and evolution 1 plays EvolveFish1 while
        /// any other plays EvolveFish2.
        /// </summary>
        void UpdateEvolution(SByte evolutionId, bool evolve = false) {
            if(IsMyPlayer)
                BranoVex.Util.Debug.LogFormat("UpdateEvolution: {0} >> {1} | evolve:{2}", EvolutionId, evolutionId, evolve);
            if (evolve) {
                animationController.PlayEvolveAnimation(() => {
                    evolutionEffect.SetActive(true);
                    evoEffectAnimation.state.SetAnimation(0, "animation", false);
                   StartCoroutine(DisableEvolutionEffect((1.5f)));
                    animationController.SetActive(false);
                    eaterData.evolution = evolutionId;
                    animationController.SetActive(true);
                    animationController.SetSkinId(eaterData.skinId);
                    animationController.PlayMergeAnimation();
                    MonoSingleton<AudioService>.Instance.PlaySound(evolutionId == 1 ? BranoVex.Audio.Sound.EvolveFish1 : BranoVex.Audio.Sound.EvolveFish2);
                });

            }
            else {
                for (int i = 0; i < EvolutionAnimationControllers.Length; i++) {
                    EvolutionAnimationControllers[i].Initialize(i == evolutionId, eaterData.skinId);
                }
                eaterData.evolution = evolutionId;
            }
        }

        IEnumerator DisableEvolutionEffect(float delay) {
            yield return new WaitForSeconds(delay);
            evolutionEffect.SetActive(false);
        }

        private void SetupStartPosition() {
            var moveDir = new Vector2(eaterData.Velocity.X, eaterData.Velocity.Y);
            var startPosition = new Vector3(eaterData.StartPosition.X, eaterData.StartPosition.Y);
            var endPosition = new Vector3(eaterData.EndPosition.X, eaterData.EndPosition.Y);

            // A NaN start position leaves the current position in place, but the target segment is
            // still set below.
            if (!float.IsNaN(startPosition.x) && !float.IsNaN(startPosition.y)) {
                StartMovementPosition = startPosition;
                transform.position = startPosition;
            }

            SetTargetMovementPosition(endPosition, moveDir);
        }

        /// <summary>
        /// Updates the position.
        /// </summary>
        /// <param name="startPosition">Start position.</param>
        /// <param name="endPosition">End position.</param>
        /// <param name="velocity">Velocity.</param>
        public void UpdatePosition(Vector3 startPosition, Vector2 endPosition, Vector3 velocity) {
            if (IsAlive) {
                // Advances the running lerp to the present moment first, so the new segment starts
                // from where the fish is drawn now.
                ProcessStepToTargetPosition();

                float diff = (transform.position - startPosition).magnitude;
                // For example, a fish at (0,0) with a server start of (3,4) is exactly 5 away and
                // is not snapped, while a start of (6,0) snaps it.
                if (diff > maxClientServerPositionDifference) {
                    transform.position = startPosition;
                }

                StartMovementPosition = transform.position;
                SetTargetMovementPosition(endPosition, velocity);
                if (velocity == Vector3.zero)
                    StopSwimAnimation();
            }
        }

        /// <summary>
        /// A moving fish gets a target pushed ahead by velocity × 60 × FrameDuration and a segment
        /// 60 frames long. A stopped fish gets a one-frame segment that lands on the position
        /// almost at once. The Vector2 position arrives with z set to 0.
        /// </summary>
        private void SetTargetMovementPosition(Vector2 position, Vector3 velocity) {
            TargetMovementPosition = position;
            startMoveTime = Time.time;
            if (velocity.magnitude != 0) {
                TargetMovementPosition += (velocity * 60f * GameDataContainer.WorldData.FrameDuration);
                moveStepLength = frameMoveStepLength * 60;
            }
            else {
                moveStepLength = frameMoveStepLength;
            }
        }

        /// <summary>
        /// Removes the shock effect if one exists and stops the controller's electric effect.
        /// Calling it twice is harmless.
        /// </summary>
        public void FreedFromSeaWeed() {
            if (shockEffect != null) {
                Destroy(shockEffect);
                shockEffect = null;
            }
            animationController.PlayElectricEffect(false);
        }

        public void EatSeaWeed() {
            // Only one shock effect exists at a time, so repeated calls while trapped do nothing.
            // The trap sound and the achievement count apply only to the local player's fish.
            if (shockEffect == null) {
                shockEffect = Instantiate(electricEffectPrefab);
                shockEffect.transform.SetParent(transform);
                shockEffect.transform.localPosition = Vector3.zero;

                var particle = shockEffect.GetComponent<particleSize>();
                // Sized from the root's x scale, not from FishScaler.
                if (particle)
                    particle.SetParticleSize(Mathf.Abs(transform.localScale.x));

                animationController.PlayElectricEffect(true);
                shockEffect.transform.localScale = Vector3.one;

                if (IsMyPlayer) {
                    MonoSingleton<AudioService>.Instance.PlaySound(BranoVex.Audio.Sound.FishBombTrapped);
                    MonoSingleton<AchievementService>.Instance.UpdateBombTrappCount(1);
                }
            }
        }

        /// <summary>
        /// Updates the food count.
        /// </summary>
        /// <param name="newFoodCount">New food count.</param>
        public void UpdateFoodCount(short newFoodCount) {
            eaterData.FoodCount = newFoodCount;
            UpdateScale();
            SetName(DisplayName);

            // Another player's fish glows when it has more food than the local player's smallest
            // fish. For example, with a smallest count of 10, a fish with 12 glows. The local
            // player's fish never glows.
            if (!IsMyPlayer) {
                var smallestFood = CharacterManager.Instance.GetSmallestFoodCountForOwner(WorldService.Instance.PlayerId);
                Glow.enabled = smallestFood < newFoodCount;
            }
            else
                Glow.enabled = false;
        }

        /// <summary>
        /// Eats the food.
        /// </summary>
        /// <param name="type">Type.</param>
        public void EatFood(FoodType foodType)
        {
            // Every fish plays the eat animation. Sound and game-level bookkeeping happen only for
            // the local player's fish.
            PlayEatingAnimation(foodType);

            if (IsMyPlayer)
            {
                AudioService.Instance.PlaySoundFxForEating(foodType, (FishType)eaterData.FishId);
                GameController.Instance.EatFood(foodType);
            }
        }

        /// <summary>
        /// Beens the eaten.
        /// </summary>
        public void BeEaten(bool showDeathAnimation = true) {
            StartCoroutine(StartPlayerEatenEffect(showDeathAnimation));

            if (IsMyPlayer) {
                // Only the local player's fish has a collider, added in AddCollider.
                if (_collider != null)
                    _collider.enabled = false;
                AudioService.Instance.StopLoopSound(BranoVex.Audio.Sound.AmbientWave);
            }

            Glow.enabled = false;
            SetCrown(null);
        }

        private void UpdateScaleToTargetScale() {
            if (targetScale != currScale) {
                // SmoothDamp with a smooth time of 0.05 s keeps this branch running each step
                // until currScale equals the target. The signs of the root scale are kept, and the
                // factor of 2.6 converts the scale into FishScaler units.
                currScale = Mathf.SmoothDamp(currScale, targetScale, ref scaleDamp, 0.05f);
                SetFishScale(new Vector3(Mathf.Sign(transform.localScale.x) * currScale, Mathf.Sign(transform.localScale.y) * currScale, 1f) * 2.6f);

                UpdateNameAndTailScale();
            }
        }

        private void SetFishScale(Vector3 scale) {
            fishScaler.localScale =  scale;
        }

        private void UpdateNameAndTailScale() {
            if (tail != null) {
                tail.startWidth = currScale * 2.5f;
                tail.time = 0.3f * currScale;
            }
            bubbleParticleSize.SetParticleSize(currScale);
            // Dividing by currScale cancels FishScaler's scale, so the name keeps one size. For
            // example, at currScale 2 FishScaler is 5.2 and the label's local scale is half its
            // initial value, which gives a world scale of 2.6 × initial at any size.
            playerName[0].transform.localScale = initialNameScale / currScale;
        }

        public float TargetScale { get { return this.targetScale; } }

        private void UpdateScale() {
            var settings = GameDataContainer.SettingsData;
            // Computes C1 + C2 × (1 − C3^(food / C4)). With C3 between 0 and 1, the size starts at
            // C1 with no food and levels off toward C1 + C2. For example, C1 = 1, C2 = 3, C3 =
            // 0.5, C4 = 10 and 10 food give 1 + 3 × 0.5 = 2.5.
            targetScale = ((float)(settings.ScaleConstant1 + settings.ScaleConstant2 * (1 - Math.Pow(settings.ScaleConstant3, eaterData.FoodCount / settings.ScaleConstant4))));
        }

        public void AddSpriteRenderers(Renderer[] arr) {
            layer.AddSpriteRenderers(arr);
        }

        public void UpdateLayer(int baseLayer) {
            // Skips the renderer update when the layer already matches.
            if (layer != null && layer.CurrentLayer != baseLayer)
                layer.UpdateRenderers(baseLayer);
        }

        private void AddCollider() {
            // Only the local player's fish gets a collider. An existing CircleCollider2D is reused
            // and reset to an enabled trigger with a radius of 1.25.
            if (IsMyPlayer)
            {
                // Retrieve Collider if there already is one
                _collider = gameObject.GetComponent<CircleCollider2D>();
                // if no Collider was there add one
                if (_collider == null)
                {
                    _collider = gameObject.AddComponent<CircleCollider2D>();
                }

                _collider.enabled = true;
                _collider.radius = 1.25f;
                _collider.isTrigger = true;
            }
        }

        IEnumerator StartPlayerEatenEffect(bool playAnimation = true) {
            // With playAnimation false nothing happens. Otherwise all work is done before the
            // single yield, so the death effect is already placed even if coroutines are stopped
            // right afterwards.
            if (playAnimation) {
                animationController.SetActive(false);
                // Death effect for this EaterId. It is placed at the fish, unrotated and sized
                // from FishScaler, then told to disable itself after deathEffectLifetime.
                var animationComponent = FishDeathEffectSpawner.GetInstance().GetDeathEffect(EaterId);

                // sets the position of the instantiated animation to the position of the fish
                animationComponent.transform.position = this.transform.position;
                animationComponent.transform.rotation = Quaternion.identity;
                animationComponent.SetSize(fishScaler.localScale);
                animationComponent.gameObject.SetActive(true);
                animationComponent.DisableDeathEffect(deathEffectLifetime);
                yield return null;
            }
        }

        private void PlayEatingAnimation(FoodType type) {
            // Skipped while the GameObject is inactive in the hierarchy. Algae and coin play the
            // small bite, a fish plays the full eat, poop plays the damage flash and Myself plays
            // the merge. Achievement counts apply only to the local player's fish.
            if (IsAnimatorActive()) {
                switch (type)
                {
                    case FoodType.Algea:
                    case FoodType.Coin:
                    animationController.PlaySmallEatAnimation();
                        break;

                    case FoodType.Fish:
                    if (IsMyPlayer)
                        MonoSingleton<AchievementService>.Instance.UpdateEatFishCount(1);
                        animationController.PlayEatAnimation();
                        break;

                    case FoodType.Poop:
                        animationController.PlayDamageFlashEffect();
                        if(IsMyPlayer)
                            MonoSingleton<AchievementService>.Instance.UpdateEatEggCount(1);
                        break;

                    case FoodType.Myself:
                        animationController.PlayMergeAnimation();
                        break;
                    default:
                        break;
                }
            }
        }

        private void ResetAnimator() {
            if (IsAnimatorActive()) {
                animationController.Initialize(true, eaterData.skinId );
            }
        }

        private void PlaySwimAnimation() {
            if (IsAnimatorActive()) {
                animationController.PlaySwimmingAnimation();
            }
        }

        private void StopSwimAnimation() {
            if (IsAnimatorActive()) {
                animationController.PlayIdleAnimation();
            }
        }

        private void SetName(string nameStr) {
            if (playerName != null)
                playerName.ForEach((TextMesh t) => { t.text = nameStr; });
        }

        public bool CanGetTrapped() {
            // Compares the target size, not the displayed size, so a growing fish counts as its
            // final size.
            return Mathf.Abs(targetScale) >= GameDataContainer.WorldData.SeaWeedAffectingRadius;
        }

        public void ResumeMovement() {
            FreedFromSeaWeed();
        }

        /// <summary>
        /// Orders by food count, then by EaterId, so two fish compare equal only when both values
        /// match.
        /// </summary>
        public int Compare(CharacterController next) {
            var result = this.FoodEatenCount.CompareTo(next.FoodEatenCount);
            return result != 0 ? result : this.EaterId.CompareTo(next.EaterId);
        }

        public int Compare(int food) {
            // Never returns 0: an equal count returns 1.
            return this.FoodEatenCount >= food ? 1 : -1;
        }

        #region Extensions

        /// <summary>
        /// Indexes EvolutionAnimationControllers by the current EvolutionId, so changing
        /// eaterData.evolution changes which controller every animation call goes to.
        /// </summary>
        private CharacterAnimationController animationController {
            get {
                return EvolutionAnimationControllers[EvolutionId];
            }
        }

        bool IsAnimatorActive() {
            return gameObject.activeInHierarchy;
        }

        public bool IsBigFishClose(CharacterController characterController) {
            // Close means within the danger distance plus the other fish's absolute root x scale.
            return (Mathf.Abs(Vector3.Distance(characterController.transform.position, transform.position)) <=
                        (GameDataContainer.WorldData.BigFishDangerDistance + Mathf.Abs(characterController.transform.localScale.x)));
        }

        public bool IsBigFish(CharacterController playerFish) {
            // For example, with a BigFishDangerScale of 1.5, this fish at root scale 2 counts as
            // big against a player fish at scale 1, since 2 ≥ 1.5.
            return Math.Abs(transform.localScale.x) >=
                   Math.Abs(playerFish.transform.localScale.x) * GameDataContainer.WorldData.BigFishDangerScale;
        }

        void UpdateAmbientWave() {
            if (IsMyPlayer) {
                float limitPosition = worldMaxCoord * 0.9f;
                // Plays only for the local player's fish in the top 10% of the world while the
                // timer is running. Otherwise the loop is stopped.
                if (Math.Abs(newMovementPosition.y) >= limitPosition && newMovementPosition.y > 0 && TimerMode.Instance.RemainingSec > 0) {
                    float totalDist = worldMaxCoord - limitPosition;
                    float currDist = Math.Abs(newMovementPosition.y) - limitPosition;
                    // The ratio is depth into that band. For example, with worldMaxCoord 100 the
                    // band starts at 90, and y = 95 gives a ratio of 0.5, so the volume is 2^(−5)
                    // = 1/32 of the default. At y = 100 the volume is full.
                    float newVolume = easeInExpo(0.0f, ConfigService.Instance.GetConfigFloat(ConfigNames.DEFAULT_SOUND_VOLUME), currDist / totalDist);
                    AudioService.Instance.PlayLoopSound(BranoVex.Audio.Sound.AmbientWave, volume: newVolume);
                }
                else {
                    AudioService.Instance.StopLoopSound(BranoVex.Audio.Sound.AmbientWave);
                }
            }
        }

        /// <summary>
        /// Exponential ease-in from start to end. At value 0 it gives start + (end − start)/1024
        /// rather than exactly start.
        /// </summary>
        float easeInExpo(float start, float end, float value) {
            end -= start;
            return end * Mathf.Pow(2, 10 * (value - 1)) + start;
        }
        #endregion

        public void SetCrown(Sprite sprite) {
            if (Crown != null)
                Crown.sprite = sprite;
        }

        public void Evolve(int evolve) {
            // Always plays the animated evolve path. The int is cast to sbyte.
            this.UpdateEvolution((sbyte)evolve, true);
        }

        public void ActivateSkill(SkillType skillType, short casterId, SM_SKILL_CAST skillCastPacket = null) {
            // Without a packet the effect time is −1 and the caster is null. isMyPlayerCaster is
            // still resolved from the casterId argument.
            float effectTimeInSec = skillCastPacket == null ? -1 : skillCastPacket.effectTimeInSec;
            bool isMyPlayerCaster = IsMyPlayerCaster(casterId);

            CharacterController caster = null;
            if (skillCastPacket != null)
                caster = CharacterManager.Instance.GetCharacterController(skillCastPacket.casterId);

            // Instant casts play PlaySkillAnimation. Invisible, speed-up and blow-up call
            // ActivateSkill, whose animation DeactivateSkill ends with
            // DeactivateActiveSkillAnimation. Any other type is only logged.
            switch (skillType) {
                case SkillType.CONFUSION:
                    ActivateConfusion(isMyPlayerCaster, skillCastPacket, caster);
                    animationController.PlaySkillAnimation();
                    break;
                case SkillType.POO_EXPLOSION_BOMB:
                    ActivatePooExplosion(isMyPlayerCaster, caster);
                    animationController.PlaySkillAnimation();
                    break;
                case SkillType.POO:
                    ActivatePooSkill(isMyPlayerCaster, caster);
                    animationController.PlaySkillAnimation();
                    break;
                case SkillType.INVISIBLE:
                    ActivateInvisibilitySkill(isMyPlayerCaster, caster, effectTimeInSec);
                    animationController.ActivateSkill();
                    break;
                case SkillType.SPEED_UP:
                    ActiveSuperSpeed(isMyPlayerCaster, caster, effectTimeInSec);
                    animationController.ActivateSkill();
                    break;
                case SkillType.BLOW_UP:
                    ActivateBlowUp(isMyPlayerCaster, caster, effectTimeInSec);
                    animationController.ActivateSkill();
                    break;
                case SkillType.SMOKE:
                    ActivateSmokeSkill(isMyPlayerCaster, caster, effectTimeInSec);
                    animationController.PlaySkillAnimation();
                    break;
                default:
                    BranoVex.Util.Debug.LogWarning("SkillType not supported: " + skillType);
                    break;
            }
        }

        public void DeactivateSkill(SkillType skillType) {
            // Acts on the first registered component of that type. If none exists, the null is
            // ignored below.
            DeactivateSkill(skills.Find(s => s.SkillType == skillType));
        }

        private void DeactivateSkill(BaseSkill skill) {
            // Only a registered skill that is still active is deactivated.
            if (skill != null && skill.IsSkillActive) {
                switch (skill.SkillType)
                {
                    case SkillType.CONFUSION:
                        skill.DeactivateSkill<SkillConfusion>();
                        break;
                    case SkillType.POO_EXPLOSION_BOMB:
                        skill.DeactivateSkill<SkillPooExplosion>();
                        break;
                    case SkillType.POO_ELECTRIC_BOMB:
                        skill.DeactivateSkill<SkillPooElectric>();
                        break;
                    case SkillType.POO:
                        skill.DeactivateSkill<SkillPoo>();
                        break;
                    case SkillType.INVISIBLE:
                        // Because IsAlive's setter stores false before onDisable runs,
                        // deactivating all skills during teardown leaves an active invisibility
                        // skill as it is.
                        if(IsAlive) {
                            skill.DeactivateSkill<SkillInvisible>();
                            animationController.DeactivateActiveSkillAnimation();
                        }
                        break;
                    case SkillType.SHELL:
                        skill.DeactivateSkill<SkillShell>();
                        break;
                    case SkillType.PULL_HOOK:
                        skill.DeactivateSkill<SkillHook>();
                        break;
                    case SkillType.LIVING_SHADOW:
                        skill.DeactivateSkill<SkillLivingShadow>();
                        break;
                    case SkillType.SPEED_UP:
                        skill.DeactivateSkill<SkillSuperSpeed>();
                        animationController.DeactivateActiveSkillAnimation();
                        break;
                    case SkillType.FOOD_SPAWNER:
                        skill.DeactivateSkill<SkillSuperFood>();
                        break;
                    case SkillType.SUICIDE_ATTACK:
                        skill.DeactivateSkill<SkillSuicideAttack>();
                        break;
                    case SkillType.BLOW_UP:
                        skill.DeactivateSkill<SkillBlowUp>();
                        animationController.DeactivateActiveSkillAnimation();
                        break;
                    case SkillType.DANCE_PARTY:
                        skill.DeactivateSkill<SkillDanceParty>();
                        break;
                    case SkillType.TELEPORTATION:
                        skill.DeactivateSkill<SkillTeleportation>();
                        break;
                    case SkillType.SOLAR_FLARE:
                        skill.DeactivateSkill<SkillSolarFlare>();
                        break;
                    case SkillType.SHRINK:
                        skill.DeactivateSkill<SkillShrink>();
                        break;
                    case SkillType.SMOKE:
                        skill.DeactivateSkill<SkillSmoke>();
                        break;
                    default:
                        BranoVex.Util.Debug.LogWarning("Skill type not supported: " + skill.SkillType);
                        break;
                }
            }
        }

        public void DeactivateAllSkills() {
            // Confusion, dance party and solar flare add their component to the list on every
            // activation, so one component can appear several times and is passed here once per
            // entry.
            skills.ForEach(DeactivateSkill);
        }

        public void StatusInvisibleEffect(bool _enabled) {
            this.IsVisible = !_enabled;
        }

        public void InvisibleEffectUpdate(float ratio) {
            // The ratio runs from 0 to 1. While visible, the fish fades from the invisible colour
            // up to maxColor; while invisible, it fades from maxColor down to the invisible
            // colour. Other players' names are hidden while they are invisible.
            UpdateRenderers(IsVisible ? Color.Lerp(IsMyPlayer ? invisibleColor : invisibleNotMyPlayerColor, maxColor, ratio) : Color.Lerp(maxColor, IsMyPlayer ? invisibleColor : invisibleNotMyPlayerColor, ratio));
            Glow.color = IsVisible ? Color.red : Color.clear;
            if (playerName != null && !IsMyPlayer && IsAlive)
                playerName.ForEach((TextMesh t) => { t.gameObject.SetActive(IsVisible); });
        }

        public void StatusShellEffect(bool _enabled) {
            isFishProtectingByShell = _enabled;

            fishShellPrefab.SetActive(_enabled);
            // Rebind resets the shell's animator so each showing starts from its default state.
            // The include-inactive search finds it even while the shell is hidden.
            fishShellPrefab.GetComponentInChildren<Animator>(true).Rebind();
        }

        public void SetAffectedConfusionEffect(GameObject effect) {
            AffectedConfusionEffect = effect;
        }

        public void PlaySuperFoodEffect() {
            StartCoroutine(PlayBlinkEffect(1.2f, 0.4f));
        }

        public void StatusSolarFlareEffect(bool _enabled) {
            fishEyes.CloseEyes(_enabled);
        }

        public void StatusTeleportation(bool _enabled) {
        }

        public void ChangeFishSpritesToFlashShader(bool _enable) {
        }

        void ActivateSolarFlare(bool isMyPlayerCaster, SM_AREA_SKILL_CAST skillCastPacket, CharacterController caster = null) {
            // Reuses the existing component or adds one. Without a packet it runs with a radius of
            // 0 and is not treated as cast by the local player.
            var solarFlare = (skills.Find(s => s.SkillType == SkillType.SOLAR_FLARE) ?? gameObject.AddComponent<SkillSolarFlare>()) as SkillSolarFlare;

            var skillCooldownInSec = ServiceSkills.Instance.GetSkillCooldownInSeconds(SkillType.SOLAR_FLARE);

            if (skillCastPacket != null)
                solarFlare.SetSkillData(caster, isMyPlayerCaster, skillCastPacket.radius, skillCooldownInSec);
            else
                solarFlare.SetSkillData(caster, false, 0f, skillCooldownInSec);

            solarFlare.ActivateSkill();
            skills.Add(solarFlare);
        }

        void ActivateDanceParty(bool isMyPlayerCaster, SM_AREA_SKILL_CAST skillCastPacket, CharacterController caster) {
            var danceParty = (skills.Find(s => s.SkillType == SkillType.DANCE_PARTY) ?? gameObject.AddComponent<SkillDanceParty>()) as SkillDanceParty;

            var skillCooldownInSec = ServiceSkills.Instance.GetSkillCooldownInSeconds(SkillType.DANCE_PARTY);

            if (skillCastPacket != null)
                danceParty.SetSkillData(caster, isMyPlayerCaster, skillCastPacket.radius, skillCooldownInSec);
            else
                danceParty.SetSkillData(caster, false, 0f, skillCooldownInSec);

            danceParty.ActivateSkill();
            skills.Add(danceParty);
        }

        void ActivateConfusion(bool isMyPlayerCaster, SM_SKILL_CAST skillCastPacket, CharacterController caster) {
            var castPacket = skillCastPacket as SM_AREA_SKILL_CAST;
            // The circle-sector cast is checked first so that its heading and angle are used. A
            // plain area cast gives a full radius with a zero sector, and no packet gives all
            // zeros.
            var areaCastPacket = skillCastPacket as SM_CIRCLE_SECTOR_AREA_SKILL_CAST;

            var confusionSkill = (skills.Find(s => s.SkillType == SkillType.CONFUSION) ?? gameObject.AddComponent<SkillConfusion>()) as SkillConfusion;
            var skillCooldownInSec = ServiceSkills.Instance.GetSkillCooldownInSeconds(SkillType.CONFUSION);

            if (areaCastPacket != null)
                confusionSkill.SetSkillData(caster, isMyPlayerCaster, areaCastPacket.radius, areaCastPacket.heading, areaCastPacket.angDeg, skillCooldownInSec);
            else if (castPacket != null)
                confusionSkill.SetSkillData(caster, isMyPlayerCaster, castPacket.radius, 0, 0, skillCooldownInSec);
            else
                confusionSkill.SetSkillData(caster, false, 0, 0, 0, skillCooldownInSec);

            confusionSkill.ActivateSkill();
            skills.Add(confusionSkill);
        }

        void ActivatePooExplosion(bool isMyPlayerCaster, CharacterController caster) {
            ActivateBaseSkill<SkillPooExplosion>(SkillType.POO_EXPLOSION_BOMB, isMyPlayerCaster, caster);
        }

        void ActivatePooElectric(bool isMyPlayerCaster, CharacterController caster) {
            ActivateBaseSkill<SkillPooElectric>(SkillType.POO_ELECTRIC_BOMB, isMyPlayerCaster, caster);
        }

        void ActivatePooSkill(bool isMyPlayerCaster, CharacterController caster) {
            ActivateBaseSkill<SkillPoo>(SkillType.POO, isMyPlayerCaster, caster);
        }

        void ActivateInvisibilitySkill(bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec) {
            BranoVex.Util.Debug.LogFormat("===== ActivateInvisibilitySkill : isMyPlayerCaster {0} | effectTime {1} =====", isMyPlayerCaster, effectTimeInSec);

            ActivateBaseSkill<SkillInvisible>(SkillType.INVISIBLE, isMyPlayerCaster, caster, effectTimeInSec);
        }

        void ActivateShellSkill(bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec) {
            ActivateBaseSkill<SkillShell>(SkillType.SHELL, isMyPlayerCaster, caster, effectTimeInSec);
        }

        void ActivateFishHook(bool isMyPlayerCaster, CharacterController caster) {
            ActivateBaseSkill<SkillHook>(SkillType.PULL_HOOK, isMyPlayerCaster, caster);
        }

        void ActivateLivingShadow(bool isMyPlayerCaster, SM_SKILL_CAST skillCastPacket, CharacterController caster) {
            var shadowSkill = skills.Find(s => s.SkillType == SkillType.LIVING_SHADOW) as SkillLivingShadow;
            if (shadowSkill == null) {
                shadowSkill = gameObject.AddComponent<SkillLivingShadow>();
                skills.Add(shadowSkill);
            }
            int endShieldFrameId = WorldService.Instance.CurrentRenderFrame;
            // The end frame defaults to the current render frame. Only a packet whose exact type
            // is SM_CAST_ACTIVE_SKILL supplies endFrameId; derived types are not matched.
            if (skillCastPacket != null && skillCastPacket.GetType() == typeof(SM_CAST_ACTIVE_SKILL)) {
                endShieldFrameId = ((SM_CAST_ACTIVE_SKILL)skillCastPacket).endFrameId;
            }
            shadowSkill.SetSkillData(endShieldFrameId, caster, isMyPlayerCaster, ServiceSkills.Instance.GetSkillCooldownInSeconds(SkillType.LIVING_SHADOW));
            shadowSkill.ActivateSkill<SkillLivingShadow>();
        }

        void ActivateSuicideBomb(bool isMyPlayerCaster, SM_SKILL_CAST skillCastPacket, CharacterController caster) {
            var suicideBombSkill = skills.Find(s => s.SkillType == SkillType.SUICIDE_ATTACK) as SkillSuicideAttack;
            if (suicideBombSkill == null) {
                suicideBombSkill = gameObject.AddComponent<SkillSuicideAttack>();
                skills.Add(suicideBombSkill);
            }
            int endShieldFrameId = WorldService.Instance.CurrentRenderFrame;
            if (skillCastPacket != null && skillCastPacket.GetType() == typeof(SM_CAST_ACTIVE_SKILL)) {
                endShieldFrameId = ((SM_CAST_ACTIVE_SKILL)skillCastPacket).endFrameId;
            }
            suicideBombSkill.SetSkillData(endShieldFrameId, caster, isMyPlayerCaster, ServiceSkills.Instance.GetSkillCooldownInSeconds(SkillType.SUICIDE_ATTACK));
            suicideBombSkill.ActivateSkill<SkillSuicideAttack>();
        }

        void ActiveSuperSpeed(bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec) {
            ActivateBaseSkill<SkillSuperSpeed>(SkillType.SPEED_UP, isMyPlayerCaster, caster, effectTimeInSec);
        }

        void ActivateFoodSpawner(bool isMyPlayerCaster, CharacterController caster) {
            ActivateBaseSkill<SkillSuperFood>(SkillType.FOOD_SPAWNER, isMyPlayerCaster, caster);
        }

        void ActivateShrinkDown(bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec) {
            ActivateBaseSkill<SkillShrink>(SkillType.SHRINK, isMyPlayerCaster, caster, effectTimeInSec);
        }

        void ActivateBlowUp(bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec) {
            ActivateBaseSkill<SkillBlowUp>(SkillType.BLOW_UP, isMyPlayerCaster, caster, effectTimeInSec);
        }

        void ActivateTeleportation(bool isMyPlayerCaster, CharacterController caster) {
            ActivateBaseSkill<SkillTeleportation>(SkillType.TELEPORTATION, isMyPlayerCaster, caster);
        }

        void ActivateSmokeSkill(bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec) {
            ActivateBaseSkill<SkillSmoke>(SkillType.SMOKE, isMyPlayerCaster, caster);
        }

        void ActivateBaseSkill<T>(SkillType type, bool isMyPlayerCaster, CharacterController caster, float effectTimeInSec = 0) where T : BaseSkill {
            // Keeps one component per skill type, adding and registering it only on the first
            // activation. The data is set before activation, so the skill starts with this caster,
            // cooldown and effect time.
            var skill = skills.Find(s => s.SkillType == type) as T;
            if (skill == null) {
                skill = gameObject.AddComponent<T>();
                skills.Add(skill);
            }
            skill.SetSkillData(caster, isMyPlayerCaster, ServiceSkills.Instance.GetSkillCooldownInSeconds(type), effectTimeInSec);
            skill.ActivateSkill<T>();
        }

        /**
         *  Returns true if caster is my player
        **/

        bool IsMyPlayerCaster(short casterId) {
            // False if the caster is unknown or the local character is missing. Any fish with the
            // same owner as the local character counts as the local player.
            var caster = CharacterManager.Instance.GetCharacterController(casterId);
            return caster != null && CharacterManager.Instance.MyCharacterController != null &&
                    caster.OwnerId == CharacterManager.Instance.MyCharacterController.OwnerId;
        }

        public void PlaySplitAnimation()
        {
            animationController.PlaySplitAnimation();
        }

    }
}
