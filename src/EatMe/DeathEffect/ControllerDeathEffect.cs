/*
 * Pooled death-effect instance identified by the id from its DeathData. It rescales and restarts
 * its animator on demand. After an optional delay, it asks the spawner singleton to disable it by
 * that id.
 */
using EatMe.Pool;
using System;
using UnityEngine;
using System.Collections;

namespace EatMe.DeathEffect
{
    public class ControllerDeathEffect : MonoBehaviour, IPoolItem<DeathData>
    {
        public Animator animator;

        public event Action OnDestroyed;

        private long id;
        public long Id { get { return id; } }

        public void SetData(DeathData data)
        {
            id = data.id;
        }

        public void SetSize(Vector3 size)
        {
            transform.localScale = size;
            // Rebind resets the animator so the effect replays from the start at the new scale.
            animator.Rebind();
        }

        public void DisableDeathEffect(float delay = 0)
        {
            StartCoroutine(DisableEffect(delay));
        }

        IEnumerator DisableEffect(float delay)
        {
            yield return new WaitForSeconds(delay);
            // The effect passes its own id, so SetData must have run before this.
            FishDeathEffectSpawner.GetInstance().RemoveDeathEffect(id);
        }
    }
}
