/*
 * Drives the tutorial camera after each frame's updates: it follows every fish owned by the
 * player's parent fish and zooms out as their combined food count grows. Targets are rebuilt every
 * frame, and when the number of followed fish falls a short smoothing ramp eases the jump. Camera,
 * ProCamera2D and settings are fetched from singleton services on each access, and nothing runs
 * while no player fish exists.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using EatMe.Scripts.GameData;
using BranoVex.Util;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;

namespace EatMe.Tutorial
{
    public class TutorialCameraController : MonoBehaviour
    {
        public float ProCamera2DSmoothless = 0.15f;
        public float ProCamera2DSmoothTime = 0.5f;

        private int lastCameraFollowTargetCount = 0;

        private RepeatableTask smoothCameraTask;
        /// <summary>
        /// Seconds elapsed in the current smoothing ramp, reset to zero each time a ramp starts.
        /// </summary>
        private float smoothTimer = 0f;

        private float foodCount;
        private float newCameraSize;
        private float targetSize;
        /// <summary>
        /// Velocity state that Mathf.SmoothDamp carries between frames.
        /// </summary>
        private float camSizeDamp;

        public TutorialFishController followingCharacter
        {
            get { return MonoSingleton<TutorialWorldService>.Instance.PlayerParentFish; }
        }

        private ProCamera2D proCamera2D
        {
            get { return Singleton<TutorialStateService>.Instance.GetProCamera2D(); }
        }

        private Camera myCamera
        {
            get { return Singleton<TutorialStateService>.Instance.GetMainCamera(); }
        }

        private Calleza.Packets.SettingsData settingsData
        {
          get { return GameDataContainer.SettingsData; }
        }

        private void LateUpdate()
        {
            RefreshCamera();
        }

        private void ActiveProCamera2DSmooth()
        {
            // A running ramp is cancelled so only one task writes the smoothness at a time.
            if (smoothCameraTask != null)
            {
                smoothCameraTask.Cancel();
                smoothCameraTask = null;
            }

            smoothTimer = 0f;
            proCamera2D.HorizontalFollowSmoothness = ProCamera2DSmoothless;
            proCamera2D.VerticalFollowSmoothness = ProCamera2DSmoothless;
            smoothCameraTask = MonoSingleton<UnityTaskManager>.Instance.AddRepetableTask(() =>
               {
                   smoothTimer += Time.deltaTime;

                   if (smoothTimer >= ProCamera2DSmoothTime)
                   {
                       proCamera2D.HorizontalFollowSmoothness = 0f;
                       proCamera2D.VerticalFollowSmoothness = 0f;
                   }
                   else
                   {
                       // Linear fade from the configured smoothness to zero: with 0.15 and 0.5 s,
                       // at 0.25 s both axes get (1 - 0.5) × 0.15 = 0.075.
                       proCamera2D.HorizontalFollowSmoothness = (1 - smoothTimer / ProCamera2DSmoothTime) * ProCamera2DSmoothless;
                       proCamera2D.VerticalFollowSmoothness = (1 - smoothTimer / ProCamera2DSmoothTime) * ProCamera2DSmoothless;
                   }

                   // The lambda returns false once the ramp time is reached, by which point both
                   // smoothness values have been set to zero.
                   return smoothTimer < ProCamera2DSmoothTime;
               });
        }

        private void UpdateCameraPosition()
        {
            if (followingCharacter != null)
            {
                // Targets are cleared and re-added every frame so fish that split off or disappear
                // are tracked without separate bookkeeping.
                proCamera2D.RemoveAllCameraTargets(0f);
                var characters = MonoSingleton<TutorialFishSpawner>.Instance.GetFishsByOwnerId(followingCharacter.OwnerId);
                characters.ForEach(character =>
                 {
                     proCamera2D.AddCameraTarget(character.transform);
                 });

                // A drop, such as 3 followed fish down to 2, starts the smoothing ramp; a rise
                // does not.
                if (lastCameraFollowTargetCount > characters.Count)
                {
                    ActiveProCamera2DSmooth();
                }

                lastCameraFollowTargetCount = characters.Count;



            }
        }

        private void UpdateCameraSize()
        {
            foodCount = MonoSingleton<TutorialFishSpawner>.Instance.GetTotalFoodCount(followingCharacter.OwnerId);
            // At one food the exponent is zero and the size equals DefaultCamSize; when
            // CamConstant1 exceeds 1 the power shrinks as food grows, so the size approaches
            // DefaultCamSize + CamConstant3. With CamConstant1 2, CamConstant2 10 and food 11 the
            // power is 0.5, adding half of CamConstant3.
            newCameraSize = settingsData.DefaultCamSize + (1 - Mathf.Pow(1 / settingsData.CamConstant1, (foodCount - 1) / settingsData.CamConstant2)) * settingsData.CamConstant3;
            newCameraSize *= GetCameraMultiplierForSplits(MonoSingleton<TutorialFishSpawner>.Instance.GetNumberOfSplits(followingCharacter.OwnerId));
            // With no food the default size is used, without the split multiplier.
            targetSize = foodCount > 0f ? newCameraSize : settingsData.DefaultCamSize;
            // Differences of 0.01 or less are left alone; larger ones ease toward the target with
            // a 0.05 s smoothing time.
            if (Mathf.Abs(myCamera.orthographicSize - targetSize) > 0.01f)
            {
                myCamera.orthographicSize =
                    Mathf.SmoothDamp(myCamera.orthographicSize, targetSize, ref camSizeDamp, 0.05f);
            }
        }

        private float GetCameraMultiplierForSplits(int splits)
        {
            // Split counts 1 to 8 read their own multiplier; 0, negatives and counts above 8 get
            // 1.
            switch (splits)
            {
                case 1:
                    return settingsData.SplistCamMult1;
                case 2:
                    return settingsData.SplistCamMult2;
                case 3:
                    return settingsData.SplistCamMult3;
                case 4:
                    return settingsData.SplistCamMult4;
                case 5:
                    return settingsData.SplistCamMult5;
                case 6:
                    return settingsData.SplistCamMult6;
                case 7:
                    return settingsData.SplistCamMult7;
                case 8:
                    return settingsData.SplistCamMult8;
                default:
                    return 1f;
            }
        }

        public void RefreshCamera()
        {
            // UpdateCameraSize reads followingCharacter.OwnerId, so this null check must come
            // first.
            if (IsFollowingActivePlayer())
            {
                UpdateCameraSize();
                UpdateCameraPosition();
            }
        }

        public bool IsFollowingActivePlayer()
        {
            return followingCharacter != null;
        }

        public bool IsFollowoingCharacter(TutorialFishController controller)
        {
            // Matches by EaterId, not by object reference.
            return controller != null && followingCharacter != null && controller.EaterId == followingCharacter.EaterId;
        }
    }
}
