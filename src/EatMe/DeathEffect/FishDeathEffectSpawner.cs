/*
 * Pool spawner for fish death effects, keyed by death id. On start it spawns seven effects with
 * ids 0 to 6, one per frame, and then calls DisableAllItems. Later calls spawn an effect by id and
 * name the object after it, or disable one or all effects.
 */
using System.Collections;
using EatMe.Pool;
using EatMe.Scripts.Util;
using UnityEngine;

namespace EatMe.DeathEffect
{
    public class FishDeathEffectSpawner : PoolSpawner<ControllerDeathEffect, DeathData>
    {
        public static FishDeathEffectSpawner GetInstance()
        {
            // The singleton is registered under the generic PoolSpawner type, so it is looked up
            // there and cast; the cast gives null if that instance is another spawner type.
            return MonoSingleton<PoolSpawner<ControllerDeathEffect, DeathData>>.Instance as FishDeathEffectSpawner;
        }

        void Start()
        {
            StartCoroutine(CacheDeathEffects());
        }

        IEnumerator CacheDeathEffects()
        {
            for (int i = 0; i < 7; i++)
            {
                GetDeathEffect(i);
                yield return 0;
            }
            DisableAllItems(false);
        }

        public ControllerDeathEffect GetDeathEffect(long deathId)
        {
            var controllerDeathEffect = SpawnItem(new DeathData { id = deathId });
            // A name like DeathEffect_3 makes each pooled effect easy to tell apart in the
            // hierarchy.
            controllerDeathEffect.gameObject.name = "DeathEffect_" + deathId;
            return controllerDeathEffect;
        }

        public void RemoveDeathEffect(long deathId)
        {
            Disable(GetItem(deathId));
        }

        public void RemoveAllDeathEffects()
        {
            DisableAllItems(false);
        }
    }
}
