/*
 * Shows one food item that the spawner reuses. UpdateController gives it a fresh random sprite,
 * the food's id and name, and a position at z 0, then makes it visible. Hide only turns the
 * renderer off, so the object stays active for its next reuse.
 */
using System;
using Calleza.Packets;
using UnityEngine;

using Debug = BranoVex.Util.Debug;
using Random = UnityEngine.Random;
using Calleza.Enums;

namespace EatMe.Food
{
    public class FoodController : MonoBehaviour
    {
        private const float suctionTime = .2f;

        public GameObject deathEffect;
        public float deathEffectLifetime;
        public Sprite[] foodArts;
        public long FoodId;

        private SpriteRenderer spriteRenderer;

        public event Action OnDestroyed;

        private void Awake()
        {
            spriteRenderer = GetComponentInChildren<SpriteRenderer>();
            RandomFoodArt();
        }

        public void RandomFoodArt()
        {
            // Range with int bounds excludes the upper bound, so the index lies in 0..Length-1. An
            // empty foodArts array makes the lookup throw.
            int randomSpriteIndex = UnityEngine.Random.Range(0, foodArts.Length);
            spriteRenderer.sprite = foodArts[randomSpriteIndex];
        }

        public void UpdateController(FoodData data)
        {
            RandomFoodArt();

            gameObject.name = "Food_" + data.FoodId;

            FoodId = data.FoodId;

            transform.position = new Vector3(data.Position.X, data.Position.Y, 0);
            
            spriteRenderer.enabled = true;
        }

        public void Hide()
        {
            spriteRenderer.enabled = false;
        }

        private void OnDestroy()
        {
            if(OnDestroyed != null)
            {
                StopAllCoroutines();
                OnDestroyed();
            }
        }
    }
}
