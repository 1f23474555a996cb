/*
 * Caches the coin's child SpriteRenderers once in Awake, then shows or hides them all together.
 */
using UnityEngine;

public class CoinArtController : MonoBehaviour 
{
    public byte CoinType;

    SpriteRenderer[] spritesRenderer;
    void Awake()
    {
        spritesRenderer = this.GetComponentsInChildren<SpriteRenderer>();
    }

    /// <summary>
    /// Needs Awake to have run first, since it reads the cached array.
    /// </summary>
    public void SetCoinSpritesEnable(bool enabled)
    {
        for (int i = 0; i < spritesRenderer.Length; ++i)
        {
            spritesRenderer[i].enabled = enabled;
        }
    }
}
