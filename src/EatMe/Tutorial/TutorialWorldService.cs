/*
 * Runs the tutorial's local fish world: it spawns and removes the player's fish and one computer
 * fish through TutorialFishSpawner, splits the player and lays eggs on request, steers every
 * player-owned fish, and settles what happens when food, poo or a fish is eaten. Player fish are
 * grouped by owner id; PlayerParentFish holds the group's id, and PlayerId falls to 0 once no
 * parent is left. When the parent is eaten the heaviest survivor takes over, all remaining fish
 * are moved to its id, and the split, death, regroup and eat events tell the tutorial steps what
 * happened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using EatMe.Scripts.Util;
using EatMe.Character;
using UnityEngine;
using BranoVex.Util;
using BranoVex.Audio;
using EatMe.Movement;
using EatMe.Scripts.GameData;
using EatMe.Analytics;
using Calleza.Packets;
using Calleza.Enums;

namespace EatMe.Tutorial
{
    using Debug = BranoVex.Util.Debug;
    using Vector2 = UnityEngine.Vector2;
    public class TutorialWorldService : MonoSingleton<TutorialWorldService>
    {
        /// <summary>
        /// Both cameras are looked up on TutorialStateService on every access instead of being
        /// cached here.
        /// </summary>
        public Camera mainCamera { get { return Singleton<TutorialStateService>.Instance.GetMainCamera(); } }
        public ProCamera2D proCamera2D { get { return Singleton<TutorialStateService>.Instance.GetProCamera2D(); } }

        public event Action OnSplitEvent;
        public event Action OnPlayerDeadEvent;
        public event Action<int> OnRegroupEvent;
        public event Action<TutorialFishController> OnPlayerEatFishEvent;
        public event Action OnPlayerEatFoodEvent;

        private bool forceSendMovementUpdate = false;
        private bool lastSentDirection = true;
        private Vector2 lastPointToMoveToward = new Vector2(0, 0);
        private DateTime lastSplitRequestTime = DateTime.Now;
        private DateTime lastEggPoopTime = DateTime.Now;

        // player fish
        public TutorialFishController PlayerParentFish;
        public TutorialFishController ComputerFish;

        public int KillCount;

        public static string PlayerName
        {
            get
            {
                return Singleton<TutorialStateService>.Instance.TutorialPlayerName;
            }
        }

        public static MovementType PlayerMovementType
        {
            get 
            {
                // The preference is stored as an enum name and parsed back; JOYSTICK is the
                // fallback when nothing is stored, and Enum.Parse throws if the stored text is not
                // a MovementType name.
                return (MovementType)System.Enum.Parse(typeof(MovementType), MonoSingleton<EatMe.Config.ConfigService>.Instance.GetPlayerPref(EatMe.Config.ConfigNames.DEFAULT_CONTROLS, MovementType.JOYSTICK)); 
            }
            set { MonoSingleton<EatMe.Config.ConfigService>.Instance.SetPlayerPref(EatMe.Config.ConfigNames.DEFAULT_CONTROLS, value); }
        }

        /// <summary>
        /// Code that passes PlayerId while no parent exists gets 0, so owner lookups and player
        /// checks then compare against id 0.
        /// </summary>
        public int PlayerId { get { return IsPlayerAlive ? PlayerParentFish.EaterId : 0; } }
        public bool IsPlayerAlive { get { return PlayerParentFish != null; } }

        public int PlayerTotalFoodCount
        {
            get
            {
                var fishs = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(PlayerId);
                // Total food of the whole player group, adding up every fish that shares the
                // parent's owner id.
                return fishs.Sum(fish => fish.FoodCount);
            }
        }

        protected virtual void LateUpdate()
        {
            // Run in LateUpdate so character layers are refreshed after all fish have moved this
            // frame.
            MonoSingleton<TutorialFishSpawner>.Instance.RefreshCharacterLayers();
        }

        public TutorialFishController SpawnComputerFishForEatFishTutorial(short foodCount, Vector3 startPos, string fishName, sbyte fishId = 0, sbyte skinId = 0)
        {
            // Start and end positions are equal, so the fish appears standing at startPos instead
            // of gliding in from elsewhere.
            TutorialFishController fish = MonoSingleton<TutorialFishSpawner>.Instance.SpawnFish(new EaterData()
                {
                    FoodCount = foodCount,
                    StartPosition = new Calleza.Packets.Vector2() { X = startPos.x, Y = startPos.y },
                    EndPosition = new Calleza.Packets.Vector2() { X = startPos.x, Y = startPos.y },
                    skinId = skinId,
                    FishId = fishId
                });

            fish.SetFishName(fishName);
            return fish;
        }

        public void SpawnComputerFishForPooTutorial(short foodCount)
        {
            // convert screen point to world
            Vector3 screenTopLeft = mainCamera.ScreenToWorldPoint(Vector3.zero);
            Vector3 screenCenter = mainCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2));
            // Half the screen diagonal in world units; with a 16 by 9 world view this is about
            // 9.2.
            float radius = (Vector3.Distance(screenTopLeft, screenCenter));

            // spawn position behind the player fish
            Vector3 pos = screenCenter + -PlayerParentFish.faceDirection * radius;

            // The fish is placed one half-diagonal from the screen centre on the side opposite the
            // player's facing direction, which puts it around the screen edge behind the player.
            SpawnComputerFish(foodCount, pos);
        }
        public void SpawnComputerFish(short foodCount, Vector3 worldPos)
        {
            // Only one computer fish exists at a time; a later call reuses it instead of spawning
            // another.
            if (ComputerFish == null)
            {
                Vector3 pos = worldPos;

                ComputerFish = MonoSingleton<TutorialFishSpawner>.Instance.SpawnFish(new EaterData()
                { 
                    FoodCount = foodCount,
                    StartPosition = new Calleza.Packets.Vector2() { X = pos.x, Y = pos.y },
                    skinId = (sbyte)UnityEngine.Random.Range(0,2),
                    FishId = (sbyte)UnityEngine.Random.Range(0,7)
                });
                ComputerFish.SetFishName("Fish A");
            }
            else
            {
                ComputerFish.FoodCount = foodCount;
                // Target and transform are both set so the fish stays at the new spot instead of
                // swimming back to its old target.
                ComputerFish.TargetPosition = ComputerFish.transform.position = worldPos;
            }
        }

        public void SpawnPlayerFish(short foodCount = 0, int split = 0)
        {
            if (PlayerParentFish == null)
            {
                PlayerParentFish =
                    MonoSingleton<TutorialFishSpawner>.Instance.SpawnFish(new EaterData()
                        {
                            FoodCount = foodCount,
                            StartPosition = new Calleza.Packets.Vector2() { X = proCamera2D.transform.position.x, Y = proCamera2D.transform.position.y },
                            EndPosition = new Calleza.Packets.Vector2() { X = proCamera2D.transform.position.x, Y = proCamera2D.transform.position.y }
                        });
                PlayerParentFish.SetFishName(PlayerName);
                // The camera target is added only when the parent is first created; a reused
                // parent keeps the target it already had.
                proCamera2D.AddCameraTarget(PlayerParentFish.transform);
            }
            else
            {
                // A reused parent only ever gains food here; a lower foodCount never shrinks it.
                if (PlayerParentFish.FoodCount < foodCount)
                {
                    PlayerParentFish.FoodCount = foodCount;
                }
            }

            PlayerParentFish.gameObject.SetActive(true);

            // if player only has one fish
            if (MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(PlayerId).Count == 1 && split > 0)
            {
                // One split is requested every 0.5 seconds, splitCount times; RequestSplit's own
                // limits decide whether each one happens.
                StartCoroutine(SplitPlayerFish(split));
            }
        }

        public void RemoveComputerFish()
        {
            if (ComputerFish != null)
            {
                MonoSingleton<TutorialFishSpawner>.Instance.RemoveFish(ComputerFish);
                ComputerFish = null;
            }
        }

        public void RemovePlayerFish()
        {
            if (PlayerParentFish != null)
            {
                var fishs = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(PlayerId);
                // Every child fish is eaten through EatFish, which removes it and drops its camera
                // target, while the parent is kept, emptied and hidden so SpawnPlayerFish can
                // reuse it.
                fishs.Where(fish => fish.EaterId != PlayerParentFish.EaterId).ToList().ForEach(fish => EatFish(fish, PlayerId));

                PlayerParentFish.FoodCount = 0;
                PlayerParentFish.gameObject.SetActive(false);
            }
        }

        IEnumerator SplitPlayerFish(int splitCount)
        {
            for (int i = 0; i < splitCount; ++i)
            {
                RequestSplit();
                yield return new WaitForSeconds(0.50f);
            }
        }

        public void RequestEggPoop()
        {
            if (PlayerParentFish)
            {
                // Only fish holding food lay an egg; the sound plays once for the whole group and
                // not at all if none laid.
                var fishs = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(PlayerId).Where(fish => fish.FoodCount > 0).ToList();
                fishs.ForEach(fish => MonoSingleton<TutorialPooSpawner>.Instance.SpawnPoo(fish));
                if (fishs.Count > 0)
                {
                    MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.FishLayEgg);
                }
            }
        }

        public void RequestSplit()
        {
            if (PlayerParentFish)
            {
                // Iterating a copied list keeps the new fish spawned inside the loop out of this
                // pass.
                var fishList = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(PlayerId).ToList();
                var splitCount = 0;
                // A split needs every player fish to hold at least 50 food and fewer than two
                // fish, so the group grows to two fish at most.
                if (fishList.All(fish => fish.FoodCount >= 50) && fishList.Count < 2)
                {
                    fishList.ForEach(fish =>
                    {
                        var startPos = fish.transform.position;
                        // The new fish is sent forward by ten times the fish's scale, capped at 20
                        // world units; scale 1.5 gives 15, scale 3 gives 20.
                        var endPos = fish.transform.position + fish.faceDirection * Mathf.Min(10 * fish.transform.localScale.x, 20f);
                        var newFish = MonoSingleton<TutorialFishSpawner>.Instance.SpawnFish(new EaterData()
                            {
                                OwnerId = PlayerId,
                                StartPosition = new Calleza.Packets.Vector2() { X = startPos.x, Y = startPos.y },
                                EndPosition = new Calleza.Packets.Vector2() { X = endPos.x, Y = endPos.y },
                                FoodCount = (short)(fish.FoodCount / 2)
                            });
                        // Food is conserved: 120 becomes 60 and 60, and 101 becomes 50 for the new
                        // fish and 51 left in the old one.
                        fish.FoodCount -= newFish.FoodCount;
                        newFish.isSplitting = true;
                        newFish.SetFishName(PlayerName);
                        proCamera2D.AddCameraTarget(newFish.transform);
                        Debug.LogFormat("Spawn Fish : {0}", newFish.EaterId);
                        splitCount++;
                    });
                }

                // The split sound and OnSplitEvent fire only when a fish was actually spawned.
                if (splitCount > 0)
                {
                    MonoSingleton<AudioService>.Instance.PlaySound(Sound.FishSplit);
                    if (OnSplitEvent != null)
                        OnSplitEvent();
                }
            }
        }

        /**
         * updates direction for all player fish
         * */
        public void UpdateDirection(Vector2 direction, bool stopMovement)
        {
            if (PlayerParentFish != null)
            {
                var fishs = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(PlayerId);
                fishs.ForEach(fish => fish.UpdateDirection(direction, stopMovement));
            }
        }

        public void UpdateTargetPosition(Vector2 pos)
        {
            if (PlayerParentFish != null)
            {
                var fishs = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(PlayerId);
                fishs.ForEach(fish => fish.UpdateTargetPosition(pos));
            }
        }

        public void EatPoo(TutorialFishController fish)
        {
            if (fish.OwnerId == PlayerId)
            {
                // Only fish owned by the player trigger the eating sound; poo eaten by other fish
                // is silent here.
                MonoSingleton<AudioService>.Instance.PlaySoundFxForEating(FoodType.Poop, FishType.Piranha);
            }
        }

        public void EatFood(short id, int EaterOwnerId)
        {
            // Food is respawned whoever ate it; only the sound and event are limited to the
            // player.
            MonoSingleton<TutorialFoodSpawner>.Instance.RespawnEatenFood(id);
            if (EaterOwnerId == PlayerId)
            {
                if (MonoSingleton<AudioService>.Instance)
                {
                    MonoSingleton<AudioService>.Instance.PlaySoundFxForEating(FoodType.Algea, FishType.Piranha);
                }

                if (OnPlayerEatFoodEvent != null)
                    OnPlayerEatFoodEvent();
            }
        }

        /// <summary>
        /// Removes the eaten fish first so the remaining-group count below no longer includes it.
        /// </summary>
        public void EatFish(TutorialFishController fish, int EaterOwnerId)
        {
            MonoSingleton<TutorialFishSpawner>.Instance.RemoveFish(fish);
            if (fish.OwnerId == PlayerId)
            {
                proCamera2D.RemoveCameraTarget(fish.transform);

                // check if dead
                var fishsSorted = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(PlayerId);
                // With no fish left the player is dead; clearing the parent makes PlayerId 0 for
                // all later calls.
                if (fishsSorted.Count == 0)
                {
                    PlayerParentFish = null;
                    if (OnPlayerDeadEvent != null)
                        OnPlayerDeadEvent();
                }
                else
                {
                    // If the eaten fish was the parent, the heaviest survivor becomes parent, for
                    // example survivors with 80 and 40 food make the 80 fish parent, and every
                    // survivor is moved to its id, since PlayerId is read again after the
                    // reassignment.
                    if (fish.EaterId == PlayerId)
                    {
                        fishsSorted.Sort((a, b) => b.FoodCount.CompareTo(a.FoodCount));

                        PlayerParentFish = fishsSorted[0];
                        fishsSorted.ForEach(f => f.OwnerId = PlayerId);
                    }
                }

                // Fires on every player loss, with 0 on death and the survivor count otherwise.
                if (OnRegroupEvent != null)
                    OnRegroupEvent(fishsSorted.Count);
            }
            else
            {
                // Rewards the player only for eating a fish owned by someone else.
                if (EaterOwnerId == PlayerId && fish.OwnerId != PlayerId)
                {
                    MonoSingleton<AudioService>.Instance.PlaySoundFxForEating(FoodType.Fish, FishType.Piranha);

                    if (OnPlayerEatFishEvent != null)
                        OnPlayerEatFishEvent(fish);
                }
            }
        }

        public void SetPlayerName(string name)
        {
            // The name is stored in player data and reported as a tutorial step before the
            // parent's label changes.
            GameDataContainer.PlayerData.Name = name;
            Singleton<AnalyticsService>.Instance.SendClientAnalyticEvent(ClientAnalyticEvent.TUTORIAL_STEP, "SET_NAME");

            if (PlayerParentFish)
            {
                // Only the parent's label is renamed; split children keep the name they were given
                // when spawned.
                PlayerParentFish.SetFishName(name);
            }
        }

        public void ResetCamera()
        {
            // Moves the camera to the world origin, which also sets its z to 0.
            proCamera2D.transform.position = Vector3.zero;
        }
    }
}
