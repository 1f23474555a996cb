using UnityEngine;
using BranoVex.Util;
using BranoVex.Network.Packets;
using Calleza.Packets;
using EatMe.UI.Game;
using EatMe.Character;
using EatMe.Scripts.Util;
using BranoVex.Util.TaskManager;

namespace EatMe.Skills
{
    public class SkillHook : BaseSkill
    {
        GameObject _HookMiniExpolsion;
        Animator _HookMiniExpolsionAnimator;

        public override SkillType SkillType { get { return SkillType.PULL_HOOK; } }

        public override void ActivateSkill<T>()
        {
            base.ActivateSkill<T>();

            ShowHookMiniExpolsion(true);

            MonoSingleton<UnityTaskManager>.Instance.AddTask(() =>
            {
#if !UNITY_FLASH
                ShowHookMiniExpolsion(false);
#endif
            }, (long)(_HookMiniExpolsionAnimator.GetCurrentAnimatorStateInfo(0).length * 1000));

        }

        public override void DeactivateSkill<T>()
        {
            base.DeactivateSkill<T>();

        }

        protected override void PlaySkillEffectActivatedByMyFish()
        {
            base.PlaySkillEffectActivatedByMyFish();
        }

        protected override void PlaySkillEffectActivatedByOtherFish()
        {
            base.PlaySkillEffectActivatedByOtherFish();
        }

        protected override void RemoveSkillEffectActivatedByMyfish()
        {
            base.RemoveSkillEffectActivatedByMyfish();
        }

        protected override void RemoveSkillEffectActivatedByOtherFish()
        {
            base.RemoveSkillEffectActivatedByOtherFish();
        }

        void ShowHookMiniExpolsion(bool show)
        {
            if (_HookMiniExpolsion == null)
            {
                LoadHookMiniExpolsion();
            }

            _HookMiniExpolsion.SetActive(show);
            if (show)
            {
                _HookMiniExpolsionAnimator.Play("HookMiniExplosion");
            }
        }

        void LoadHookMiniExpolsion()
        {
            _HookMiniExpolsion = GameObject.Instantiate(Singleton<ServiceSkills>.Instance.GetSkillPrefabObject(SkillType.ToString()));
            
            _HookMiniExpolsion.transform.SetParent(FishController.fishView.transform.parent, false);
            _HookMiniExpolsion.transform.SetAsLastSibling();

            _HookMiniExpolsionAnimator = _HookMiniExpolsion.GetComponentInChildren<Animator>();
            
            FishController.AddSpriteRenderers(_HookMiniExpolsion.GetComponentsInChildren<Renderer>(true));
        }
        
    }
}
