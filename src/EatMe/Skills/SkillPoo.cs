/*
 * Plays a short explosion animation on the fish when the poo skill activates, then deactivates the
 * skill on its own once the animator's current state length has passed. The explosion object is
 * created once as a child of the fish view and then reused.
 */
using Calleza.Enums;
using BranoVex.Network.Packets;
using Calleza.Packets;
using BranoVex.Util;
using BranoVex.Util.TaskManager;
using EatMe.Character;
using UnityEngine;
using EatMe.Scripts.Util;

namespace EatMe.Skills
{
    public class SkillPoo : BaseSkill
    {
        public override bool IsMyPlayerActivatedSkill { get { return true; } }
        public override SkillType SkillType { get { return SkillType.POO; } }
        private GameObject miniExplosion;
        private Animator miniExplosionAnimator;

        public override void ActivateSkill<T>()
        {
            base.ActivateSkill<T>();
            EnableMiniExplosion(true);
        }

        public override void DeactivateSkill<T>()
        {
            base.DeactivateSkill<T>();
            EnableMiniExplosion(false);
        }

        void LoadMiniExplosion()
        {
            if (miniExplosion == null)
            {
                miniExplosion = GameObject.Instantiate(Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillType.ToString()));
                // The explosion sits at the fish view's local origin, so it follows the fish.
                miniExplosion.transform.SetParent(FishController.fishView.transform, false);
                miniExplosion.transform.localPosition = Vector3.zero;

                miniExplosionAnimator = miniExplosion.GetComponentInChildren<Animator>();
            }
        }

        void EnableMiniExplosion(bool enable)
        {
            if (enable)
            {
                LoadMiniExplosion();
            }

            if (miniExplosion != null)
            {
                miniExplosion.SetActive(enable);
            }

            // The delay is the animator state length in milliseconds, so 0.75 seconds becomes 750.
            // The animator is read only after LoadMiniExplosion has assigned it.
            if (enable)
            {
                MonoSingleton<UnityTaskManager>.Instance.AddTask(() => { DeactivateSkill<SkillPoo>(); }, (long)(miniExplosionAnimator.GetCurrentAnimatorStateInfo(0).length * 1000));
            }
        }
    }
}
