/*
 * Places, updates and removes fish egg controllers through the pooled spawner base, keyed by egg
 * id. New and existing eggs go through the same spawning path, which positions and sizes each egg
 * and credits the local player's eggs. Frame updates are applied at most once per frame for each
 * egg. Removal explodes explosion-type eggs before returning them to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;
using BranoVex.Util;
using BranoVex.Util.TaskManager;

using EatMe.Pool;
using Calleza.Packets;

using Vector3 = UnityEngine.Vector3;

using Debug = BranoVex.Util.Debug;
using BranoVex.Audio;
using EatMe.Scripts.Util;

namespace EatMe.FishEggs
{
    public class FishEggSpawner : PoolSpawner<ControllerFishEgg, FishEggData>
    {
        public static FishEggSpawner GetInstance()
        {
            return MonoSingleton<PoolSpawner<ControllerFishEgg, FishEggData>>.Instance as FishEggSpawner;
        }

        public void SpawnExistingFishEggs(FishEggData[] fishEggs)
        {
            foreach (var eggData in fishEggs)
            {
                // GetItem's result is tested through UnityEngine.Object's bool conversion.
                // Duplicates are only logged, and the whole array is still spawned.
                if (GetItem(eggData.FishEggId))
                {
                    Debug.LogError("Spawning fish egg: " + eggData.FishEggId + " already exists!");
                }
            }

            SpawnItems(fishEggs).ForEach((egg) =>
            {
                egg.gameObject.name = "FishEgg_" + egg.FishEggData.FishEggId;
                egg.transform.position = new Vector3(egg.FishEggData.StartPosition.X, egg.FishEggData.StartPosition.Y, ControllerFishEgg.DepthZ);
                // The scale is the diameter, so a radius of 0.5 gives unit scale.
                egg.transform.localScale = 2 * egg.FishEggData.radius * Vector3.one;
                egg.gameObject.SetActive(true);

                var eater = MonoSingleton<Character.CharacterManager>.Instance.GetCharacterController(egg.FishEggData.EaterId);
                // Only eggs laid by the local player count toward the achievement and play the
                // laying sound.
                if (eater != null && eater.IsMyPlayer)
                {
                    MonoSingleton<Achievement.AchievementService>.Instance.UpdateLayEggCount(1);
                    MonoSingleton<AudioService>.Instance.PlaySoundFx(Sound.FishLayEgg);
                }
            });
        }

        public void SpawnNewFishEggs(FishEggData[] fishEggs)
        {
            //Identical, but separate method for easier separation of behavior.
            SpawnExistingFishEggs(fishEggs);
        }

        public void UpdateFishEggFrameData(long frame, IEnumerable<FishEggData> fishEggData)
        {
            foreach (var eggData in fishEggData)
            {
                var controller = GetItem(eggData.FishEggId);
                // Stale or repeated frames are ignored. With processedAtFrame at 10, frame 10 is
                // skipped and frame 11 is applied.
                if (controller != null && controller.processedAtFrame < frame)
                {
                    controller.processedAtFrame = frame;
                    // The start converts to a Vector3 with z 0. The end is passed into a Vector2
                    // parameter, so its z is dropped.
                    controller.UpdatePosition(new Vector2(eggData.StartPosition.X, eggData.StartPosition.Y),
                        new Vector3(eggData.EndPosition.X, eggData.EndPosition.Y),
                        new Vector2(eggData.Velocity.X, eggData.Velocity.Y));
                }
            }
        }

        public void RemoveFishEgg(long eggId)
        {
            var egg = GetItem(eggId);
            if (egg != null)
            {
                if (egg.FishEggData.type == FishEggType.EXPLOSION || egg.FishEggData.type == FishEggType.EXPLOSION_II)
                {
                    Debug.Log("#eggs Explode: " + eggId);
                    // Explode runs before Disable so the effect is placed at the egg's last
                    // position.
                    egg.Explode(5);
                }

                Disable(egg);
            }
        }

        public void RemoveAllFishEggs(bool forceCleanup)
        {
            DisableAllItems(forceCleanup);
        }

        public ControllerFishEgg GetFishEgg(short fishEggId)
        {
            return GetItem(fishEggId);
        }
    }
}
