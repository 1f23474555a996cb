/*
 * Drives one sea weed obstacle's look: spikes out (danger) or in (harmless) through an animator
 * bool, plus an electric effect when it traps a fish. The spawner positions, scales and pools
 * instances, and polls IsFishClose to pick a mode. It also calls ShowElectricEffect and
 * ExecuteDeathAnimation; the trapped eater id stored by the first is released by the second.
 */
using EatMe.Character;
using EatMe.Scripts.GameData;
using EatMe.Scripts.Util;
using Calleza.Enums;
using BranoVex.Audio;
using BranoVex.Util;
using UnityEngine;

namespace EatMe.SeaWeed
{
    public class SeaWeedController : MonoBehaviour
    {
        private static string SEA_WEED_SPIKES = "spikes";

        public short SeaWeedId;

        public Animator animator;
        public ParticleSystem ElectricEffect;

        /// <summary>
        /// -1 means no eater is trapped. Any other value is passed to CharacterManager when the
        /// weed is despawned.
        /// </summary>
        private short trappedEaterId = -1;

        void Awake()
        {
            if (ElectricEffect != null)
            {
                ElectricEffect.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            // debug
            if (Input.GetKeyDown(KeyCode.D))
                SetDanger();
            else if (Input.GetKeyDown(KeyCode.F))
                SetHarmless();
        }

        public void ShowElectricEffect(short trapped)
        {
            trappedEaterId = trapped;

            SetMode(SeaWeedMode.Danger);
            ElectricEffect.gameObject.SetActive(true);


            var effectSize = ElectricEffect.GetComponent<particleSize>();

            // The effect is scaled by the x scale, which the spawner sets to the weed's radius.
            if (effectSize != null)
                effectSize.SetParticleSize(transform.localScale.x);
        }

        public bool IsFishClose(EatMe.Character.CharacterController characterController)
        {
            // The threshold grows with fish size: with a danger distance of 2 and FishScale 1.5, a
            // fish 3.5 units away counts as close and one 3.6 away does not.
            return (Mathf.Abs(Vector3.Distance(characterController.transform.position, transform.position)) <=
                    (GameDataContainer.WorldData.SeaWeedDangerDistance + characterController.FishScale));
        }

        public void ExecuteDeathAnimation()
        {
            if (ElectricEffect != null)
                ElectricEffect.gameObject.SetActive(false);

            if (trappedEaterId != -1 && CharacterManager.Instance != null)
            {
                CharacterManager.Instance.FreedFromSeaWeed(trappedEaterId);
                trappedEaterId = -1;
            }

            SetMode(SeaWeedMode.Harmless);

            transform.position = Vector3.one * GameDataContainer.WorldData.WorldWidthAndHeight;
        }

        public void SetMode(SeaWeedMode mode)
        {
            switch (mode)
            {
                case SeaWeedMode.Danger:
                    SetDanger();
                    break;
                case SeaWeedMode.Harmless:
                    SetHarmless();
                    break;
            }
        }

        private void SetDanger()
        {
            // Checking the current bool first makes the sound play only on a real change, since
            // SetMode is called on every poll.
            if (animator != null && animator.GetBool(SEA_WEED_SPIKES) == false)
            {
                AudioService.Instance.PlaySoundFx(Sound.SpinesOut);
                animator.SetBool(SEA_WEED_SPIKES, true);
            }
        }

        private void SetHarmless()
        {
            if (animator != null && animator.GetBool(SEA_WEED_SPIKES))
            {
                AudioService.Instance.PlaySoundFx(Sound.SpinesIn);
                animator.SetBool(SEA_WEED_SPIKES, false);
            }
        }
    }
}
